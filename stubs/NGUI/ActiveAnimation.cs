// Stand-in for NGUI's ActiveAnimation and the AnimationOrTween enums: plays a UI animation clip, which here finishes at once, enabling the object before and disabling it after as asked.
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Forward = 1 }
	public enum EnableCondition { EnableThenPlay }
	public enum DisableCondition { DisableAfterReverse = -1 }
}

public class ActiveAnimation : MonoBehaviour
{
	/// <summary>Plays the clip on the animation's object; an inactive object is played only when enableBeforePlay is EnableThenPlay. As the clip ends at once, the object is disabled at once when the condition names this direction. Null when nothing was played.</summary>
	public static ActiveAnimation Play(Animation anim, string clipName, AnimationOrTween.Direction playDirection, AnimationOrTween.EnableCondition enableBeforePlay, AnimationOrTween.DisableCondition disableCondition)
	{
		GameObject go = anim.gameObject;
		if (!go.activeInHierarchy)
		{
			if (enableBeforePlay != AnimationOrTween.EnableCondition.EnableThenPlay) return null;
			go.SetActive(true);
		}
		ActiveAnimation active = go.GetComponent<ActiveAnimation>();
		if (active == null) active = go.AddComponent<ActiveAnimation>();
		if ((int)disableCondition == (int)playDirection) go.SetActive(false);
		return active;
	}

	/// <summary>Rewinds the clip; it has already ended, so there is nothing to rewind.</summary>
	public void Reset() { }
}
