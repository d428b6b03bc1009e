// Stand-in for the engine's UnityEngine.AnimationCurve and UnityEngine.Keyframe.
namespace UnityEngine
{
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	public class AnimationCurve
	{
		readonly Keyframe[] keys;

		/// <summary>Keys in time order.</summary>
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		/// <summary>Hermite interpolation between the keys around time; clamped to the end keys outside them; 0 with no keys.</summary>
		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			int i = 1;
			while (i < keys.Length && keys[i].time < time) i++;
			if (i == keys.Length) return keys[i - 1].value;
			Keyframe a = keys[i - 1], b = keys[i];
			float dt = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
