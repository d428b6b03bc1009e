// Stand-in for the engine's PlayerPrefs: keys and values kept in a file under the persistent-data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> all
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(file))
					foreach (string line in File.ReadAllLines(file))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
					}
				return values;
			}
		}

		/// <summary>
		/// Each set rewrites the whole file at once, unlike Unity, which writes changes to disk
		/// only on PlayerPrefs.Save or when the application quits.
		/// </summary>
		static void set(string key, string value)
		{
			all[key] = value;
			save();
		}

		static void save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> p in all) lines.Add(p.Key + "\t" + p.Value.Replace("\n", "\\n"));
			File.WriteAllLines(file, lines);
		}

		/// <summary>Reads the file again at the next access (a new start of the player).</summary>
		internal static void reload() { values = null; }

		public static bool HasKey(string key) { return all.ContainsKey(key); }
		public static void DeleteKey(string key) { if (all.Remove(key)) save(); }
		public static void DeleteAll() { all.Clear(); File.Delete(file); }
		public static void SetInt(string key, int value) { set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { set(key, value); }
		/// <summary>
		/// Values are kept as text, so a key set as one type reads as another: SetInt 3 then
		/// GetFloat gives 3f, where Unity gives the default.
		/// </summary>
		public static int GetInt(string key, int defaultValue = 0) { string v; int r; return all.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r : defaultValue; }
		public static float GetFloat(string key) { string v; float r; return all.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out r) ? r : 0f; }
		public static string GetString(string key, string defaultValue = "") { string v; return all.TryGetValue(key, out v) ? v : defaultValue; }
	}
}
