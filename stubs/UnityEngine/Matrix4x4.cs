// Stand-in for the engine's UnityEngine.Matrix4x4.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		[System.Runtime.CompilerServices.InlineArray(16)]
		struct Elements { float e; }

		Elements m;

		/// <summary>
		/// Unlike Unity, which throws for a row or column past 3, only the flat index is checked
		/// here: [0, 5] reads [1, 1].
		/// </summary>
		public float this[int row, int column] { get { return m[row * 4 + column]; } set { m[row * 4 + column] = value; } }

		public static Matrix4x4 identity { get { Matrix4x4 r = new Matrix4x4(); for (int i = 0; i < 4; i++) r[i, i] = 1; return r; } }

		public void SetRow(int i, Vector4 v) { this[i, 0] = v.x; this[i, 1] = v.y; this[i, 2] = v.z; this[i, 3] = v.w; }

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(this[0, 0] * p.x + this[0, 1] * p.y + this[0, 2] * p.z + this[0, 3],
				this[1, 0] * p.x + this[1, 1] * p.y + this[1, 2] * p.z + this[1, 3],
				this[2, 0] * p.x + this[2, 1] * p.y + this[2, 2] * p.z + this[2, 3]);
		}
	}
}
