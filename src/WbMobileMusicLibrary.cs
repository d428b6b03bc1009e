using UnityEngine;

/// <summary>
/// The music clips shipped with the game, which WbMusicPlayer plays in turn.
/// </summary>
public class WbMobileMusicLibrary : MonoBehaviour
{
	public AudioClip[] library = new AudioClip[0];
}
