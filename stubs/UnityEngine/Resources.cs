// Stand-in for the engine's Resources, TextAsset and WWW: assets are files under Assets/Resources (a .prefab file is a blank GameObject unless the start built it, a .png a blank texture, a .xml/.txt/.bytes a text asset); WWW reads a local path.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string basePath = Path.Combine(StandIn.dataPath, "Resources", path);
			foreach (string ext in new[] { ".prefab", ".png", ".xml", ".txt", ".bytes", ".asset" })
			{
				if (!File.Exists(basePath + ext)) continue;
				Object loaded;
				if (ext == ".prefab") loaded = StandIn.builtAsset(path) ?? StandIn.prefab(path);
				else if (ext == ".png") loaded = new Texture2D(0, 0);
				else if (ext == ".asset") loaded = type == typeof(Mesh) ? new Mesh() : new Object();
				else loaded = new TextAsset(File.ReadAllBytes(basePath + ext));
				loaded.name = Path.GetFileName(path);
				return type.IsInstanceOfType(loaded) ? loaded : null;
			}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		public static void UnloadAsset(Object assetToUnload) { }
	}

	public class TextAsset : Object
	{
		readonly byte[] bytes;
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	/// <summary>Reads a local file or file:// address at once.</summary>
	public class WWW
	{
		public readonly bool isDone = true;
		public readonly string error;
		public readonly byte[] bytes;

		public WWW(string url)
		{
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try { bytes = File.ReadAllBytes(path); }
			catch (Exception e) { error = e.Message; bytes = new byte[0]; }
		}
	}
}
