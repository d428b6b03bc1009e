/*
 * Drives one sound each frame as a small state machine that plays while at least one component is
 * registered and startPlaying is true. A looping source may first play precedingClip once and then
 * switch to mainClip on loop, while a one-shot plays mainClip once. When the components are gone
 * or Stop is called, it plays endClip, fades or pitches down as configured, then unregisters from
 * WbAudioManager and destroys its GameObject. The final volume is recomputed every frame as the
 * manager's type volume times maxVolume times currentVolume, and the pause fades move only
 * currentVolume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class WbAudioSource : MonoBehaviour
{

    public bool play;

    public bool isPlaying;

    /// <summary>
    /// When true, the source fades out while the game is paused, a cutscene camera is active or the
    /// loading screen shows, and fades back in afterwards.
    /// </summary>
    public bool pause = true;

    public float maxVolume = 1F;

    /// <summary>
    /// Held in 0 to 1 by setCurrentVolume; the pause and stop fades lower this value, not
    /// maxVolume.
    /// </summary>
    public float currentVolume = 1F;

    public AudioSource source;
    
    public AudioClip mainClip;

    public AudioClip precedingClip;

    public AudioClip endClip;

    public List<Object> registredComponents = new List<Object>();

    public WbAudioType type;

    public bool loop;
    
    public float offsetBetweenSoundfiles;
    
    public bool startPlaying = true;

    public bool fadeOut;

    public float fadeOutSpeed = 1;

    public bool pitchDownOnEnd;

    public float pitchTo = 0.5f;

    public float pitchSpeed = 1;

    private bool precedingClipPlayed;

    private bool followingClipPlayed;

    private float precedingTime = 0f;

    private float followingTime = 0f;

    private bool audioPlayed;

    /// <summary>
    /// Set once the pause fade brings currentVolume to 0.02 or below, and cleared when the fade-in
    /// reaches the saved level. While set, the stop fade without an end clip waits.
    /// </summary>
    public bool isPaused;

    private float savedDeltaTime;

    private float prePauseVolume;

    private bool prePauseVolumeSaved;

    #region< s > 
    #endregion

    #region< l_f >

    public void setCurrentVolume(float volume){

        this.currentVolume = Mathf.Clamp01(volume);

        this.updateVolume();

    }

    public void updateVolume()
    {

        if (this.source != null)
        {
            this.source.volume = WbAudioManager.getVolume(this.type) *this.maxVolume * this.currentVolume;
        }
    }

    public void registerComponent(Object component)
    {

        if (!this.registredComponents.Contains(component))
        {
            this.registredComponents.Add(component);
        }
    }

    public void unregisterComponent(Object component)
    {

        if (this.registredComponents.Contains(component))
        {
            this.registredComponents.Remove(component);
        }
    }
    
    public void Play(){

        this.startPlaying = true;
    }

    public void Stop(){

        this.startPlaying = false;
    }

    public void Update()
    {

        // Without a main clip nothing below runs, including self-removal.
        if (this.mainClip == null)
        {
            return;
        }

        // Reapplied each frame so that WbAudioManager.setVolume changes reach this source.
        this.updateVolume();

        if (this.savedDeltaTime == 0)
        {
            this.savedDeltaTime = Time.deltaTime;
        }

        //  pause sounds at game pause 
        if (this.pause)
        {
            if (WbAudioManager.isPaused || WbCameraManager.cutsceneCameraActive || WbLoadingScreen.isActive())
            {
                if (this.currentVolume > 0)
                {
                    StartCoroutine(this.fadeOutOnPause());
                }
            }
            else
            {
                // Fading back in also waits for WbAdministration.gamePaused to clear.
                if (this.isPaused && !WbAdministration.gamePaused)
                {
                    StartCoroutine(this.fadeInOnPause());
                }
            }
        }

        if (this.registredComponents.Count > 0 && this.startPlaying)
        {

            this.followingClipPlayed = false;

            this.followingTime = 0f;

            if (this.loop)
            {
                if (this.precedingClip != null)
                {

                    // On the first frame of a play cycle the preceding clip plays once, not
                    // looped, and precedingTime marks its end. Example: a 2 s clip started at time
                    // 10 with offsetBetweenSoundfiles 0.5 hands over to mainClip at 12.5.
                    if (!this.precedingClipPlayed && this.precedingTime == 0)
                    {

                        this.source.clip = this.precedingClip;

                        this.source.loop = false;

                        this.source.Play();

                        this.isPlaying = true;

                        this.precedingClipPlayed = true;

                        this.precedingTime = Time.time + this.precedingClip.length;
                    }
                    else
                    {
                        if (Time.time >= this.precedingTime + this.offsetBetweenSoundfiles)
                        {

                            if (this.source.clip != this.mainClip)
                            {
                                this.source.clip = this.mainClip;

                                this.source.loop = true;
                            }

                            if (!this.source.isPlaying)
                            {
                                this.source.Play();

                                this.isPlaying = true;
                            }
                        }
                    }
                }
                else
                {
                    if (this.source.clip != this.mainClip)
                    {
                        this.source.clip = this.mainClip;

                        this.source.loop = true;
                    }

                    if (!this.source.isPlaying)
                    {
                        this.source.Play();
                    }
                }
            }
            else
            {

                if (this.source.clip != this.mainClip)
                {
                    this.source.clip = this.mainClip;

                }

                // A one-shot plays once; once its AudioSource stops, the object removes itself
                // even if components are still registered.
                if (!this.audioPlayed)
                {

                    this.source.Play();

                    this.audioPlayed = true;

                }
                else
                {
                    if (!this.source.isPlaying)
                    {
                        WbAudioManager.unregisterAudioSource(this);

                        Destroy(this.gameObject);
                    }
                }
            }
        }
        else
        {
            // Clearing the preceding-clip state means the next start plays the preceding clip
            // again.
            this.precedingClipPlayed = false;

            this.precedingTime = 0f;

            if (this.source.isPlaying)
            {
                if (this.endClip != null)
                {

                    // On the first frame after stopping, the main sound is cut and endClip plays
                    // once, with followingTime marking its end.
                    if (!this.followingClipPlayed)
                    {

                        this.source.Stop();

                        this.source.clip = this.endClip;

                        this.source.loop = false;

                        this.followingTime = Time.time + this.endClip.length;

                        this.source.Play();

                        this.isPlaying = false;

                        this.followingClipPlayed = true;


                    }
                    else
                    {

                        // Without fadeOut the object goes once endClip has run or the volume is 0.
                        // With fadeOut the volume drops instead, and when endClip ends the branch
                        // at the bottom removes it.
                        if (!this.fadeOut)
                        {
                            if (this.source.volume == 0 || Time.time >= this.followingTime)
                            {
                                this.isPlaying = false;

                                WbAudioManager.unregisterAudioSource(this);

                                Destroy(this.gameObject);
                            }
                        }
                        else
                        {
                            this.setCurrentVolume(this.currentVolume - Time.deltaTime * this.fadeOutSpeed);
                        }
                    }
                }
                else
                {
                    // Example: fadeOutSpeed 1 empties full volume in about one second, and pitch 1
                    // falling to pitchTo 0.5 at pitchSpeed 1 takes about half a second.
                    if (this.fadeOut && !this.isPaused)
                    {
                        this.setCurrentVolume(this.currentVolume - Time.deltaTime * this.fadeOutSpeed);

                    }

                    if (this.pitchDownOnEnd && this.source.pitch > this.pitchTo)
                    {
                        this.source.pitch -= Time.deltaTime * this.pitchSpeed;
                    }

                    // Ends at once when neither fade nor pitch-down is set; otherwise it ends when
                    // the volume reaches 0 or the pitch reaches pitchTo.
                    if ((!this.fadeOut && !this.pitchDownOnEnd) || (this.source.volume == 0 || (this.pitchDownOnEnd && this.source.pitch <= this.pitchTo)))
                    {
                        this.source.Stop();

                        if (!this.source.isPlaying)
                        {
                            this.isPlaying = false;

                            WbAudioManager.unregisterAudioSource(this);

                            Destroy(this.gameObject);
                        }
                    }
                }
            }
            else
            {
                // Reached when nothing is registered, or startPlaying is false, while the source
                // is silent. This includes a source created with startPlaying false that never
                // started.
                WbAudioManager.unregisterAudioSource(this);

                Destroy(this.gameObject);
            }
        }
    }

    #endregion

    #region< met >

    private IEnumerator fadeOutOnPause()
    {
        // The level is saved only once per pause, so the repeated starts from Update do not
        // overwrite it with an already lowered value.
        if (!this.prePauseVolumeSaved)
        {
            this.prePauseVolume = this.currentVolume;
            this.prePauseVolumeSaved = true;
        }

        while (this.source.audio.volume > 0)
        {

            if (!this.source.isPlaying&&this.source.enabled)
            {
                this.source.Play();
            }

            this.setCurrentVolume(this.currentVolume - 0.01f);

            if (this.currentVolume <= 0.02f)
            {
                this.isPaused = true;
            }

			// pauses the loop
			yield return null;
        }
		
		yield return null;
    }

    private IEnumerator fadeInOnPause()
    {

        if (!this.isPaused)
        {
            yield return null;
        }

        // If the volume is already back at the saved level, the saved value is discarded and no
        // fade runs.
        if (this.currentVolume >= this.prePauseVolume)
        {
            this.prePauseVolumeSaved = false;
        }

        if (this.prePauseVolumeSaved)
        {

            while (this.currentVolume < this.prePauseVolume)
            {

                if (!this.source.isPlaying&&this.source.enabled)
                {
                    this.source.Play();
                }

                this.setCurrentVolume(this.currentVolume + 0.01f);

                if (this.currentVolume >= this.prePauseVolume)
                {
                    this.isPaused = false;
                }

			    // pauses the loop
			    yield return null;
            }
        }
		
		yield return null;
    }

    #endregion


    #region< ctrl > 
    #endregion

}
