/*
 * Maps sound types to clips, keyed by each enum value's name, in a table built at Start. The
 * public PlaySound stores the loop flag on this object's AudioSource. The private overload then
 * reads that flag to choose how the clip plays. The Audio property does not add a source, so this
 * object needs its own AudioSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CommonSoundInfo
{
	public eCommonSound	_type;
	public AudioClip	_clip;
}

public class CommonSoundManager : Singleton_DontDestroy<CommonSoundManager>
{
	private AudioSource _audio_source;

	[SerializeField]
	private CommonSoundInfo[] _sound_info;

	protected Dictionary<string,AudioClip> _sound_dictionary = new Dictionary<string, AudioClip>();

	public static CommonSoundManager Instance{
		get{ return InstanceBase; }
	}

	private AudioSource Audio{
		get{ 
			if( _audio_source==null ){
				_audio_source = GetComponent<AudioSource>();
			}
			return _audio_source; 
		}
	}

	void Start()
	{
		InitSoundDictionary();
	}

	void InitSoundDictionary()
	{
		for( int i=0; i<_sound_info.Length; i++ ){
			_sound_dictionary.Add( _sound_info[i]._type.ToString(), _sound_info[i]._clip ); 
		}
	}

	/// <summary>
	/// A looping sound plays on this manager's own source, where StopSound ends it; the others play
	/// via SoundManager.
	/// </summary>
	public void PlaySound(eCommonSound sound_type, bool loop=false)
	{
		string key = sound_type.ToString();

		// The flag must be stored before the private call, because that call reads it back to
		// route the clip. A later non-looping call clears loop on the source, so a running looped
		// clip finishes its current pass and ends.
		Audio.loop = loop;
		PlaySound(key);
	}

	public void StopSound()
	{
		Audio.loop = false;
		Audio.Stop();
	}
	
	private void PlaySound(string key)
	{
		// Types that are not listed, and listed types with no clip, are ignored without any
		// message.
		if( !_sound_dictionary.ContainsKey(key) ){
			return;	
		}

		AudioClip sound_clip = _sound_dictionary[key];
		if( sound_clip==null ) return;

		if( Audio.loop ){
			Audio.clip = sound_clip;
			Audio.Play();
			return;
		}

		SoundManager.Instance.PlaySFX( sound_clip );
	}
}
