/*
 * Plays the AudioClips of the mobile music library in order, through one AudioSource that Start
 * creates and registers with WbAudioManager as music. enableMusicPlayer either loads the clip at
 * the current index or stops playback. Update then starts a ready clip, and in the clip's last
 * second it advances to the next one, wrapping at the end of the list. The index is kept while the
 * player is disabled, so turning it back on resumes the same track.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class WbMusicPlayer : MonoBehaviour 
{
	public static WbMusicPlayer instance;
	
	private WbAudioSource musicAudioSource;

    /// <summary>
    /// loadMusicDirectory fills this with full file paths, and Awake replaces it with an empty
    /// list.
    /// </summary>
    private static List<string> musicAudioClipList = new List<string>();
	private int audioClipIndex;

	public bool musicEnabled = false;

    public WbMobileMusicLibrary mobileMusicLibrary;

	
	public void Awake()
	{
		DontDestroyOnLoad(this);

        instance = this;
        musicAudioClipList = new List<string>();
	}
	
	public void Start()
	{
		AudioSource src = gameObject.AddComponent<AudioSource>();
		src.playOnAwake = false;
		
		musicAudioSource = WbAudioManager.registerAudioSource(src, WbAudioType.Music, true, 1f);
		// This runs here and not in Awake because both branches of enableMusicPlayer use
		// musicAudioSource, which only exists after the registration above.
		enableMusicPlayer(musicEnabled);
	}
	
	public void Update()
	{
		if(WbAudioManager.isPaused || !musicEnabled || musicAudioSource.source.clip == null || !musicAudioSource.source.clip.isReadyToPlay)
			return;
		
		if(!musicAudioSource.source.isPlaying)
		{
			// Play is called on any frame the source is idle, so after playNextMusicClip stops the
			// old clip and swaps in the new one, playback restarts on the next frame.
			musicAudioSource.source.Play();
			return;
		}
		
		//check if clip is about to finish > start next clip
		if(musicAudioSource.source.clip.length - musicAudioSource.source.time < 1.0f)
			playNextMusicClip();
		
	}

	public void enableMusicPlayer(bool enable)
	{
        // With an empty library, music stays off even when enable is true.
        if (enable && instance.mobileMusicLibrary.library.Length > 0)
		{
			musicEnabled = true;
			loadMusicClip(audioClipIndex);
		}
		else
		{
			musicEnabled = false;
			musicAudioSource.source.Stop();
		}

	}

	private void loadMusicDirectory()
	{
		DirectoryInfo dir = new DirectoryInfo(WbSystemSettings.getMusicPath());
		
		if(dir.Exists)
		{
			FileInfo[] aFileInfos;
			
			if(WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.IOS || WbSystemSettings.wbPlatform.platformMain == WbPlatformMain.Android)
			{
					aFileInfos = dir.GetFiles("*.mp3",SearchOption.AllDirectories);
					foreach (FileInfo fInfo in aFileInfos) 
					{
							// The Extension test keeps only files whose extension is exactly the
							// lowercase ".mp3".
							if (fInfo.Extension == ".mp3")
									musicAudioClipList.Add(fInfo.FullName);
					}
			}
			else
			{
					aFileInfos = dir.GetFiles("*.ogg", SearchOption.AllDirectories);
					foreach (FileInfo fInfo in aFileInfos) 
					{
							if (fInfo.Extension == ".ogg" && !fInfo.Name.Contains("#"))
									musicAudioClipList.Add(fInfo.FullName);
					}
			}
		}
		
		Debug.Log("Added " + musicAudioClipList.Count + " tracks to playlist.");
	}

	private void loadMusicClip(int clipNr)
	{
        // An index outside the library is ignored and the current clip stays in place.
        if (clipNr >= 0 && clipNr < instance.mobileMusicLibrary.library.Length)
		{
        		
				if (musicAudioSource.source.clip != null)
						musicAudioSource.source.Stop();

                musicAudioSource.source.clip = instance.mobileMusicLibrary.library[clipNr];
		}

	}

	public void playNextMusicClip()
	{	

			if (instance.mobileMusicLibrary.library.Length > 0)
			{
					// The index wraps forward: with 5 clips, index 4 becomes 0. For example, with
					// a 180-second clip at time 179.2, Update sees 0.8 left and calls this.
					audioClipIndex = (audioClipIndex + 1) % instance.mobileMusicLibrary.library.Length;
					loadMusicClip(audioClipIndex);
			}

	}
	
	public void playPreviousMusicClip()
	{
		if (instance.mobileMusicLibrary.library.Length > 0)
		{
			// The index wraps backward: with 5 clips, index 0 becomes 4.
			audioClipIndex = audioClipIndex - 1 < 0 ? instance.mobileMusicLibrary.library.Length - 1 : audioClipIndex - 1;
			loadMusicClip(audioClipIndex);
		}
	}
}
