/*
 * Keeps one persistent audio manager that tracks every registered WbAudioSource. It gives each
 * clip requested through registerComponentInWbAudioSource one shared source, and it stores music,
 * SFX and speech volumes in PlayerPrefs. Awake creates the static collections and loads the saved
 * volumes, so the static register calls need it to have run first. Callers register a component
 * against a clip. The WbAudioSource then plays while it has components, and when it finishes it
 * calls unregisterAudioSource and destroys itself, which frees the clip key for a new source. Each
 * WbAudioSource reads getVolume every frame, so setVolume changes reach playing sounds without a
 * separate broadcast.
 */
using UnityEngine;
using System.Xml.Serialization;

using System.Collections.Generic;

public class WbAudioManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static methods that create or clone objects under the manager dereference
    /// it.
    /// </summary>
    public static WbAudioManager instance;

    public List<WbAudioClip> audioClips = new List<WbAudioClip>();

    /// <summary>
    /// Built by init from audioClips; when names repeat, the first entry wins.
    /// </summary>
    public Dictionary<string, WbAudioClip> audioClipsDictionary = new Dictionary<string, WbAudioClip>();

    public GameObject constructionSiteAmbient;

    private WbAudioSource constructionSiteSource;

    /// <summary>
    /// Sources that pauseAudio walks, whether created here or added through registerAudioSource.
    /// </summary>
    private static List<WbAudioSource> audioSources;
    
    public static bool isPaused;
    
    private static float musicVolume = 1;

    private static float sfxVolume = 1;

    private static float speechVolume = 1;

    /// <summary>
    /// One shared source per clip, keyed by its mainClip and removed when that source unregisters.
    /// </summary>
    private static Dictionary<AudioClip, WbAudioSource> registeredWbAudioSources;

    #region< s >
    #endregion

    #region< l_f > 

    public void Awake()
    {
        // DontDestroyOnLoad on the component keeps its GameObject, and every source parented under
        // it, across scene loads.
        DontDestroyOnLoad(this);

        instance = this;

        registeredWbAudioSources = new Dictionary<AudioClip, WbAudioSource>();

        audioSources = new List<WbAudioSource>();

        isPaused = false;

        musicVolume = 1;

        sfxVolume = 1;

        speechVolume = 1;

        // Runs after the volume defaults are reset, since init writes them back when PlayerPrefs
        // has no saved value.
        init();
    }

    /// <summary>
    /// Wraps an existing AudioSource. Without a mainClip the wrapper is not keyed by clip and its
    /// Update returns early, so it neither plays nor removes itself.
    /// </summary>
    public static WbAudioSource registerAudioSource(AudioSource source, WbAudioType type, bool pause, float maxVolume = 1)
    {
        if (source == null)
        {
            return null;
        }

        WbAudioSource wbSource = source.gameObject.AddComponent<WbAudioSource>();

        wbSource.source = source;

        wbSource.type = type;

        wbSource.pause = pause;

        wbSource.maxVolume = maxVolume;

        wbSource.currentVolume = source.volume;

        wbSource.updateVolume();

        audioSources.Add(wbSource);

        return wbSource;
    }

    /// <summary>
    /// WbAudioSource calls this just before destroying itself; dropping the clip key lets the next
    /// request for that clip build a new source.
    /// </summary>
    public static void unregisterAudioSource(WbAudioSource source)
    {
        if (audioSources.Contains(source))
        {
            audioSources.Remove(source);
        }

        // source.mainClip is used as a dictionary key, and a null key throws, so the lookup is
        // skipped for a source without a main clip.
        if(source.mainClip != null && registeredWbAudioSources.ContainsKey(source.mainClip)){
            registeredWbAudioSources.Remove(source.mainClip);
        }
    }

    /// <summary>
    /// Returns the shared source for this clip, creating it on first use. Volume, pitch and the
    /// component are applied on every call; the other options only take effect on creation. The
    /// defaults give a one-shot SFX at full volume that keeps playing while the game is paused.
    /// </summary>
    public static WbAudioSource registerComponentInWbAudioSource(AudioClip clip, Object component, WbAudioType type = WbAudioType.SFX, bool pause = false, float volume = 1, float pitch = 1, bool loop = false, AudioClip precedingClip = null, AudioClip endClip = null, bool startPlaying = true, float maxVolume = 1, float offsetBetweenSounds = 0, bool fadeOut = false, float fadeOutTime = 1)
    {
        if (clip == null)
        {
            return null;
        }

        WbAudioSource wbSource;

        // A clip already in use gets no second source: the caller joins the existing one, and only
        // volume, pitch and component are applied.
        if (!registeredWbAudioSources.ContainsKey(clip))
        {
            GameObject sourceObject = new GameObject();

            sourceObject.transform.parent = instance.transform;

            AudioSource source = sourceObject.AddComponent<AudioSource>();

            source.pitch = pitch;

            source.volume = volume;

            source.loop = loop;

            source.clip = clip;

            // Playback is left to WbAudioSource.Update.
            source.playOnAwake = false;

            wbSource = sourceObject.AddComponent<WbAudioSource>();

            wbSource.maxVolume = maxVolume;

            wbSource.pause = pause;

            wbSource.source = source;

            wbSource.type = type;

            // Example: volume 0.5, maxVolume 1 and SFX volume 0.8 give a final AudioSource volume
            // of 0.4 after updateVolume.
            wbSource.currentVolume = source.volume;
            
            wbSource.loop = loop;

            wbSource.mainClip = clip;

            wbSource.precedingClip = precedingClip;

            wbSource.endClip = endClip;
            
            wbSource.offsetBetweenSoundfiles = offsetBetweenSounds;
            
            wbSource.startPlaying = startPlaying;

            wbSource.fadeOut = fadeOut;

            // Used as a per-second rate against currentVolume, so a value of 2 takes full volume
            // to silence in about half a second.
            wbSource.fadeOutSpeed = fadeOutTime;
            
            sourceObject.name = clip.name;

            wbSource.updateVolume();

            // Registering before the first Update matters: with an empty list the source would
            // take its stop path and destroy itself.
            wbSource.registerComponent(component);

            registeredWbAudioSources.Add(clip, wbSource);

            audioSources.Add(wbSource);
        }
        else
        {
            wbSource = null;

            registeredWbAudioSources.TryGetValue(clip, out wbSource);

            if (wbSource != null)
            {
                wbSource.registerComponent(component);
                // setCurrentVolume clamps to 0 to 1 and reapplies the type and max factors at
                // once.
                wbSource.setCurrentVolume(volume);
                wbSource.source.pitch = pitch;
            }
        }

        return wbSource;
    }

    /// <summary>
    /// Removing the last component does not stop the sound here. The source's next Update sees the
    /// empty list and runs its end clip, fade or stop before removing itself.
    /// </summary>
    public static void unregisterComponentInWbAudioSource(AudioClip clip, Object component)
    {
        if (clip == null)
        {
            return;
        }

        if (registeredWbAudioSources.ContainsKey(clip))
        {
            WbAudioSource source = null;

            registeredWbAudioSources.TryGetValue(clip, out source);

            if (source != null)
            {
                source.unregisterComponent(component);
            }
        }
    }

    public static void registerAmbientSound(Vector3 position, float maxDistance)
    {
        if (instance.constructionSiteAmbient != null)
        {

            GameObject sourceGo = Instantiate(instance.constructionSiteAmbient, position, Quaternion.identity) as GameObject;

            if (sourceGo != null)
            {
                WbAudioSource source = sourceGo.GetComponent<WbAudioSource>();

                sourceGo.transform.parent = instance.transform;

                // A second call overwrites this reference, so earlier clones are not destroyed by
                // unregisterAmbientSound.
                instance.constructionSiteSource = source;

                sourceGo.GetComponent<AudioSource>().maxDistance = maxDistance;

                audioSources.Add(source);
            }
        }
        else
        {
            Debug.Log("No Sound defined for construction site in audio manager");
        }
    }

    public static void unregisterAmbientSound()
    {
        if (instance.constructionSiteAmbient != null && instance.constructionSiteSource != null)
        {
            if (audioSources.Contains(instance.constructionSiteSource))
            {
                audioSources.Remove(instance.constructionSiteSource);
            }

            Destroy(instance.constructionSiteSource.gameObject);
        }
    }

    /// <summary>
    /// The flag is stored even when there are no sources, so sources registered later still read it
    /// in their Update.
    /// </summary>
    public static void pauseAudio(bool pause)
    {
        isPaused = pause;

        if (audioSources == null)
        {
            return;
        }

        foreach (WbAudioSource source in audioSources)
        {
            if (source == null || source.source == null)
            {
                continue;
            }

            // Only sources with pause set that have already started, with time above zero, are
            // paused or resumed here.
            if (source.pause && source.source.time > 0)
            {
                if (pause)
                {
                    source.source.Pause();
                }
                else
                {
                    source.source.Play();
                }
            }
        }

    }

    /// <summary>
    /// Values are clamped before saving, so 1.4 is stored as 1 and -0.2 as 0; any other type
    /// changes nothing. Playing sources pick up the new value on their next updateVolume.
    /// </summary>
    public static void setVolume(float volume, WbAudioType audioType)
    {

        switch (audioType)
        {
            case WbAudioType.Music:

                musicVolume = Mathf.Clamp01(volume);

                PlayerPrefs.SetFloat("audioSettings_musicVolume", musicVolume);

                break;

            case WbAudioType.SFX:

                sfxVolume = Mathf.Clamp01(volume);

                PlayerPrefs.SetFloat("audioSettings_sfxVolume", sfxVolume);

                break;

            case WbAudioType.Speech:

                speechVolume = Mathf.Clamp01(volume);

                PlayerPrefs.SetFloat("audioSettings_speechVolume", speechVolume);

                break;

        }
    }

    public static float getVolume(WbAudioType audioType)
    {

        switch (audioType)
        {
            case WbAudioType.Music:
                return musicVolume;

            case WbAudioType.SFX:

                return sfxVolume;

            case WbAudioType.Speech:

                return speechVolume;

            default:
                // Any other type yields 0, which silences a source of that type because this
                // factor is multiplied into its volume.
                return 0.0f;
        }
    }

    /**
     * Initialization for instance and settings values registration
     */
    private void init()
    {
        // Can run more than once: names already present are skipped, so calls from the list
        // builders add only new entries.
        foreach (WbAudioClip audioClip in this.audioClips)
        {
            if (!this.audioClipsDictionary.ContainsKey(audioClip.name))
            {
                this.audioClipsDictionary.Add(audioClip.name, audioClip);
            }
        }

        // A saved value goes back through setVolume, which clamps and rewrites it. Without one the
        // default is written, so after the first run each key exists.
        if (PlayerPrefs.HasKey("audioSettings_musicVolume"))
        {
            WbAudioManager.setVolume(PlayerPrefs.GetFloat("audioSettings_musicVolume"), WbAudioType.Music);
        }
        else
        {
            WbAudioManager.setVolume(WbAudioManager.musicVolume, WbAudioType.Music);
        }

        if (PlayerPrefs.HasKey("audioSettings_sfxVolume"))
        {
            WbAudioManager.setVolume(PlayerPrefs.GetFloat("audioSettings_sfxVolume"), WbAudioType.SFX);
        }
        else
        {
            WbAudioManager.setVolume(WbAudioManager.sfxVolume, WbAudioType.SFX);
        }

        if (PlayerPrefs.HasKey("audioSettings_speechVolume"))
        {
            WbAudioManager.setVolume(PlayerPrefs.GetFloat("audioSettings_speechVolume"), WbAudioType.Speech);
        }
        else
        {
            WbAudioManager.setVolume(WbAudioManager.speechVolume, WbAudioType.Speech);
        }

    }
    #endregion

    #region< met >

    /**
     * Helper method are object exist in dictionary
     */
    public bool isClipInDictionary(string name)
    {
        return this.audioClipsDictionary.ContainsKey(name);
    }

    /**
     * Get the object from dictionary
     */
    public WbAudioClip getClipInDictionary(string name)
    {
        // Returns null for an unknown name.
        if (this.audioClipsDictionary.ContainsKey(name))
        {

            WbAudioClip value;

            this.audioClipsDictionary.TryGetValue(name, out value);

            return value;

        }

        return null;
    }

    /**
     * Create a string list with all clip names for inspector choice
     */
    public static List<string> createSoundList(bool firstNone, WbAudioCategory category)
    {
        // init is rerun so that entries added to audioClips since Awake are listed; with no
        // instance only the optional placeholder comes back.
        if (instance != null)
        {
            instance.init();
        }

        List<string> soundList = new List<string>();

        if (firstNone)
        {
            soundList.Add("---None---");
        }

        if (instance != null && instance.audioClipsDictionary != null)
        {
            foreach (KeyValuePair<string, WbAudioClip> pair in instance.audioClipsDictionary)
            {
                if (instance.getClipInDictionary(pair.Key).audioCategory == category)
                {
                    soundList.Add(pair.Key);
                }
            }
        }

        return soundList;
    }

    /**
     * Create a clip list with all clips for inspector choice
     */
    public static List<AudioClip> createClipList(bool firstNone, WbAudioCategory category)
    {
        if (instance != null)
        {
            instance.init();
        }

        List<AudioClip> soundList = new List<AudioClip>();

        if (firstNone)
        {
            // A null entry stands for no clip. With the same arguments it sits at the index of the
            // "---None---" entry of createSoundList, and both lists then follow the same
            // dictionary walk.
            soundList.Add(null);
        }

        if (instance != null && instance.audioClipsDictionary != null)
        {
            foreach (KeyValuePair<string, WbAudioClip> pair in instance.audioClipsDictionary)
            {
                if (instance.getClipInDictionary(pair.Key).audioCategory == category)
                {
                    soundList.Add(pair.Value.audioClip);
                }
            }
        }

        return soundList;
    }
    #endregion

}
