using UnityEngine;

/// <summary>
/// Plays the music and the sound effects. Sound on or off is kept in the save and mutes or unmutes
/// everything heard, the characters' own sources included.
/// </summary>
public class SoundManager : Singleton_DontDestroy<SoundManager>
{
	public static SoundManager Instance
	{
		get { return InstanceBase; }
	}

	AudioSource _sfx;
	AudioSource _bgm;

	protected override void Awake()
	{
		base.Awake();
		_sfx = gameObject.AddComponent<AudioSource>();
		_bgm = gameObject.AddComponent<AudioSource>();
		_bgm.loop = true;
		AudioListener.volume = IsSoundOn() ? 1f : 0f;
	}

	public bool IsSoundOn()
	{
		return DataManager.Instance.IsSoundOn();
	}

	public void SetSoundOn(bool on)
	{
		DataManager.Instance.SetSoundOn(on);
		AudioListener.volume = on ? 1f : 0f;

		if (!on)
		{
			_bgm.Stop();
		}
		else if (_bgm.clip != null)
		{
			_bgm.Play();
		}
	}

	public void PlaySFX(AudioClip clip)
	{
		if (clip == null || !IsSoundOn())
		{
			return;
		}
		_sfx.PlayOneShot(clip);
	}

	/// <summary>
	/// A null clip stops the music. The speed goes back to normal with each new clip.
	/// </summary>
	public void PlayBGM(AudioClip clip)
	{
		_bgm.clip = clip;
		_bgm.pitch = 1f;

		if (clip == null || !IsSoundOn())
		{
			_bgm.Stop();
			return;
		}
		_bgm.Play();
	}

	public void SetBGMSpeed(float speed)
	{
		_bgm.pitch = speed;
	}
}
