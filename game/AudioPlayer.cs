/*
 * Keeps audio state in static fields so any code can play sounds and music without holding a
 * reference to this component. Awake copies the inspector arrays into those statics, restores the
 * on/off settings, then starts the environment loop. The audioComponents entries act as channels:
 * index 0 carries music and one-shot sounds, index 1 a second sound channel, and index 2 the
 * looping environment clip. The static play methods index audioComponents directly, so Awake must
 * have run first.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class AudioPlayer : MonoBehaviour {
    
	[System.NonSerialized] public static bool isSoundOn;
    [System.NonSerialized] public static bool isMusicOn;
	[System.NonSerialized] public static float musicVolume = 0.15f;
	[System.NonSerialized] public static float defaultVolume = 0.3f;
	[System.NonSerialized] public static float environmentVolume = 0.8f;
    public AudioSource[] audioPrefabs;
    [System.NonSerialized] public static AudioSource[] audioComponents;
    public AudioClip[] soundPrefabs;
    [System.NonSerialized] public static AudioClip[] soundPlaylist;
    [System.NonSerialized] public static int soundPlaylistLength;
    public AudioClip[] musicPrefabs;
    [System.NonSerialized] public static AudioClip[] musicPlaylist;
    public AudioClip environmentPrefab;
    [System.NonSerialized] public static AudioClip environmentClip;

    public void Awake()
    {
        // Assets go first because LoadSettings can call UpdateSoundSettings, which calls
        // PlayEnvironment and reads audioComponents and environmentClip.
        LoadAssets();
		LoadSettings(); //load previous settings
		PlayEnvironment(); //play looping background noise
    }
	
	
	public virtual void LoadAssets()
	{
		soundPlaylist = soundPrefabs;
        soundPlaylistLength = soundPlaylist.Length;
		musicPlaylist = musicPrefabs;
		audioComponents = audioPrefabs;
		environmentClip = environmentPrefab;
	}
    
	
    /// <summary>
    /// On the first run a missing key turns the flag on and stores it; later runs read the stored
    /// value.
    /// </summary>
    public static void LoadSettings()
    {
        //sound settings
        if (!PlayerPrefs.HasKey("AudioSoundOn"))
            UpdateSoundSettings(true);
        else
            isSoundOn = PlayerPrefsX.GetBool("AudioSoundOn");

        //music settings
        if (!PlayerPrefs.HasKey("AudioMusicOn"))
            UpdateMusicSettings(true);
        else
            isMusicOn = PlayerPrefsX.GetBool("AudioMusicOn");
    }
	
	
	public static void UpdateSoundSettings(bool inBool)
    {
        isSoundOn = inBool;
		PlayerPrefsX.SetBool("AudioSoundOn", isSoundOn);
		// Called here so that toggling sound starts or stops the environment loop at once.
		PlayEnvironment();
    }
	
	
	public static void UpdateMusicSettings(bool inBool)
    {
        isMusicOn = inBool;
		PlayerPrefsX.SetBool("AudioMusicOn", isMusicOn);
    }
	
	
	public static void PlaySound(int inTrack)
    {
        // PlayOneShot layers the clip over channel 0 without replacing the music clip assigned to
        // it.
        if (isSoundOn)
            audioComponents[0].PlayOneShot(soundPlaylist[inTrack]); //sound and ui button press
    }
	
	
	public static void PlayMusic(int inTrack, bool inLoop, float inVolume)
    {
		// With music off or an index outside the playlist, channel 0 is stopped instead, so
		// inTrack -1 stops the current music.
		if((isMusicOn)&&(inTrack >= 0)&&(inTrack < musicPlaylist.Length))
        {
            audioComponents[0].volume = inVolume;
			audioComponents[0].loop = inLoop;
			audioComponents[0].clip = musicPlaylist[inTrack];
			audioComponents[0].Play();
        }
        else audioComponents[0].Stop();
    }
	
	
	public static void PlaySecondChannel(int inTrack)
    {
		// This is gated by the music flag, not the sound flag, and a call while channel 1 is still
		// playing falls to the else branch and stops it.
		if((isMusicOn)&&(inTrack >= 0)&&(inTrack < soundPlaylistLength)&&(!audioComponents[1].isPlaying))
        {
            audioComponents[1].volume = 0.7f;
			audioComponents[1].loop = false;
			audioComponents[1].clip = soundPlaylist[inTrack];
			audioComponents[1].Play();
        }
        else audioComponents[1].Stop();
    }
	
	
	/// <summary>
	/// With a clip set, this starts the loop only when sound is on and it is idle; with sound off
	/// it stops it.
	/// </summary>
	public static void PlayEnvironment()
    {
        if(environmentClip)
            if((isSoundOn)&&(!audioComponents[2].isPlaying))
            {
                audioComponents[2].volume = environmentVolume;
                audioComponents[2].loop = true;
                audioComponents[2].clip = environmentClip;
                audioComponents[2].Play();
            }
            else if (!isSoundOn) audioComponents[2].Stop();
		
    }
	
	
	/// <summary>
	/// Runs only when a MonoBehaviour passes it to StartCoroutine. SmoothDamp eases the volume
	/// toward zero, one step per frame, until it is at or below 0.01. Channel 0 then stops, its
	/// volume becomes 0.1, and a non-negative track plays at defaultVolume.
	/// </summary>
	public static IEnumerator FadeMusic(int inNextTrack)
	{
		if (isMusicOn)
        {
            float audioVelocity = 0;
            while (audioComponents[0].volume > 0.01f)
            {
                audioComponents[0].volume = Mathf.SmoothDamp(audioComponents[0].volume, 0, ref audioVelocity, 0.25f);
                yield return null;
            }
            audioComponents[0].Stop();
            audioComponents[0].volume = 0.1f;
            if (inNextTrack >= 0) PlayMusic(inNextTrack, false, defaultVolume);
        }
	}
	
	
	public virtual void StartFadeMusic()
	{
		// Started by name so that StopFadeMusic can stop it with StopCoroutine(string). The -1
		// fails the inNextTrack >= 0 check, so no next track plays.
		StartCoroutine("FadeMusicRoutine", -1);
	}
	
	
	public virtual void StopFadeMusic()
	{
		StopCoroutine("FadeMusicRoutine");
		audioComponents[0].Stop();
		// Volume returns to musicVolume because an interrupted fade may have left it near zero.
		audioComponents[0].volume = musicVolume;
	}
	
	
	public virtual IEnumerator FadeMusicRoutine(int inNextTrack)
	{
		if (isMusicOn)
        {
            float audioVelocity = 0;
            while (audioComponents[0].volume > 0.01f)
            {
                audioComponents[0].volume = Mathf.SmoothDamp(audioComponents[0].volume, 0, ref audioVelocity, 0.25f);
                yield return null;
            }
            audioComponents[0].Stop();
			audioComponents[0].volume = musicVolume;
            if (inNextTrack >= 0) PlayMusic(inNextTrack, false, defaultVolume);
        }
	}
}
