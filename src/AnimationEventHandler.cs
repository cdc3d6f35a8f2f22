/*
 * Handles animation events for this object. It can spawn a particle prefab at the object's
 * position and rotation, play a one-shot clip, or set an Animator bool to false. The AudioSource,
 * taken from this object or its children, and the Animator on this object are each looked up the
 * first time they are used and then kept in fields.
 */
using UnityEngine;

public class AnimationEventHandler : MonoBehaviour {

    protected AudioSource MyAudioSource {
        get {
            if (_audio_source == null) {
                _audio_source = GetComponentInChildren<AudioSource>();
            }
            return _audio_source;
        }
    }
		
	public void ShowEffect(GameObject particle) {
		if (particle) {
			GameObject.Instantiate (particle, transform.position, transform.rotation);
		}
	}

    public void PlaySound(Object clip) {
        // The clip arrives as a plain Object, so an argument that is not an AudioClip throws
        // InvalidCastException here.
        MyAudioSource.PlayOneShot((AudioClip)clip);
    }

	private AudioSource _audio_source;
    protected Animator MyAnimator {
        get {
            if (_animator == null) {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }
    }

    public void SetAnimationParamOff(string name) {
		// If there is no Animator, the call does nothing.
		if ( MyAnimator ) {
			MyAnimator.SetBool (name, false);
		}
    }

	protected Animator _animator;
}
