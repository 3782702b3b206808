/*
 * A single persistent audio player that survives scene loads. It has one looping source for music
 * and one for sound effects. On Awake it reads the saved audio setting from DataLoader, creating
 * that DataLoader if none exists yet, and mutes both sources when audio is disabled.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
	[SerializeField] AudioClip m_menuMusic;
	[SerializeField] AudioClip m_gameMusic;
	
	AudioSource m_musicSource;
	AudioSource m_sfxSource;
	
	#region Singleton
	
	static AudioManager _instance = null;
	public static AudioManager Instance
	{
		get { return _instance; }
	}
	
	void Awake()
	{
		// A second AudioManager, for example from a reloaded scene, destroys itself so the first
		// keeps playing.
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		DontDestroyOnLoad(gameObject);
		
		m_musicSource = gameObject.AddComponent<AudioSource>();
		m_musicSource.loop = true;
		m_sfxSource = gameObject.AddComponent<AudioSource>();
		
		Mute(!DataLoader.Instance.GetBool("Settings_AudioEnabled", true));
	}
	
	#endregion
	
	public void PlayMenuMusic()
	{
		PlayMusic(m_menuMusic);
	}
	
	public void PlayGameMusic()
	{
		PlayMusic(m_gameMusic);
	}
	
	void PlayMusic(AudioClip clip)
	{
		// When the same clip is already playing, it is not restarted, so music carries on across
		// scenes that request it again.
		if (m_musicSource.clip == clip && m_musicSource.isPlaying)
			return;
		
		m_musicSource.clip = clip;
		m_musicSource.Play();
	}
	
	public void PlaySFX(AudioClip clip, float volume = 1.0f, bool loop = false)
	{
		// A looped effect replaces the effect source's clip; one-shots play over it without
		// replacing it.
		if (loop)
		{
			m_sfxSource.clip = clip;
			m_sfxSource.volume = volume;
			m_sfxSource.loop = true;
			m_sfxSource.Play();
		}
		else
		{
			m_sfxSource.PlayOneShot(clip, volume);
		}
	}
	
	public void Mute(bool mute)
	{
		m_musicSource.mute = mute;
		m_sfxSource.mute = mute;
	}
}
