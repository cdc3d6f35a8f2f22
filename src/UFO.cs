/*
 * Controls a crane-game UFO that catches whatever enters its sphere trigger. CatchCharacter turns
 * on the trigger and starts ActiveBeam. ActiveBeam shows the beam after one delay and starts the
 * catch effect after a further delay. Update then spins the UFO and shrinks and pulls the caught
 * object toward it until that object's scale drops below zero. PickedCharacterIndex reports what
 * was caught, and DetachCharacter unparents and hides the caught object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UFO : MonoBehaviour {

	private CrainCharacter mCharacter;
	private GameObject mCoin;

	/// <summary>
	/// These are the values PickedCharacterIndex returns for a caught object without a
	/// CrainCharacter (TYPE_COIN) and for no catch (TYPE_FAIL).
	/// </summary>
	public const int TYPE_COIN = -1;
	public const int TYPE_FAIL = 10000;

	[SerializeField] GameObject _beamObj;
	public float _beam_delay_time = 0.5f;
	public float _ufo_catch_effect_delay_time = 2f;
	private bool bAttachedCharacter;
	private bool bActiveCatchEffect;
	private bool bCatchedCharacter;
	private SphereCollider _collider_for_character;

	void Start() {
		mCharacter = null;
		bAttachedCharacter = false;
		bActiveCatchEffect = false;
		bCatchedCharacter = false;
		_collider_for_character = new SphereCollider ();
		// The trigger comes from this GameObject and stays off until CatchCharacter, so nothing is
		// attached before that call.
		_collider_for_character = gameObject.GetComponent<SphereCollider> ();
		_collider_for_character.enabled = false;

	}

	void Update() {
		if (bActiveCatchEffect) {
			gameObject.transform.Rotate (0, Time.deltaTime * 150.0f, 0);
			if (mCoin && bCatchedCharacter) {
				// Example: at 60 fps the step is 0.05 per frame, so a scale of 1 passes zero on
				// about the 21st frame, roughly 0.35 seconds, and the effect then stops.
				if (mCoin.gameObject.transform.localScale.x >= 0.0f) {
					float step = Time.deltaTime * 3;
					mCoin.gameObject.transform.localScale -= new Vector3 (step, step, step);
					mCoin.gameObject.transform.position = Vector3.MoveTowards (mCoin.gameObject.transform.position, 
						transform.position, step);
				} else {
					bActiveCatchEffect = false;

				}
			} else if (mCharacter) {
				if (mCharacter.gameObject.transform.localScale.x >= 0.0f) {
					float step = Time.deltaTime * 3;
					mCharacter.gameObject.transform.localScale -= new Vector3 (step, step, step);
					mCharacter.gameObject.transform.position = Vector3.MoveTowards (mCharacter.gameObject.transform.position, 
						transform.position, step);
				} else {
					bActiveCatchEffect = false;

				}

			}
		}
	}

	public void DetachCharacter() {
		if (bAttachedCharacter && mCoin) {
			mCoin.transform.SetParent (null);
			mCoin.SetActive (false);
			mCoin = null;
			bAttachedCharacter = false;
		} else if (bAttachedCharacter && mCharacter) {
			mCharacter.gameObject.transform.SetParent (null);
			mCharacter.gameObject.SetActive (false);
			bAttachedCharacter = false;
		}
	}

	/// <summary>
	/// This returns the character's ID when a CrainCharacter was caught, TYPE_COIN when some other
	/// object was caught, and TYPE_FAIL when nothing has entered since CatchCharacter.
	/// </summary>
	public int PickedCharacterIndex() {
		if (bCatchedCharacter) {
			if (mCharacter) {
				return (int)mCharacter.CharacterID;
			} else {
				return TYPE_COIN;
			}
		} else {
			return TYPE_FAIL;
		}
	}

	private void AttachCharacter(GameObject character) {
		character.transform.SetParent (this.transform);
		// If the object has no CrainCharacter, it is kept as the coin instead.
		mCharacter = character.GetComponent<CrainCharacter> ();
		if (mCharacter) {
			mCharacter.CatchedByUFO ();
		} else {
			mCoin = character;
		}

	}
		
	private IEnumerator ActiveBeam(float time) {
		yield return new WaitForSeconds (time);
		if (_beamObj) {
			_beamObj.SetActive (true);
		}

		// The second wait adds the effect delay to the same time. With the defaults of 0.5 and 2,
		// the beam shows at 0.5 seconds and the catch effect starts at 3.0 seconds.
		yield return new WaitForSeconds (time+_ufo_catch_effect_delay_time);

		bActiveCatchEffect = true;
	}

	public void deactiveBeam(){
		if (_beamObj) {
			_beamObj.SetActive (false);

			// The trigger and the catch effect are turned off only when a beam object is assigned.
			_collider_for_character.enabled = false;
			bActiveCatchEffect = false;
		}
	}

	public bool isAttachedCharacter(){
		if (bAttachedCharacter) {
			return true;
		} else {
			return false;
		}
	}

	public void CatchCharacter(){
		// Only the caught flag is reset here. The attached flag stays set until DetachCharacter
		// clears it.
		bCatchedCharacter = false;
		_collider_for_character.enabled = true;
		StartCoroutine (ActiveBeam (_beam_delay_time));
	}

	private void OnTriggerEnter(Collider other) {
		// Only the first object to enter is attached; later entries are ignored until
		// DetachCharacter runs.
		if (bAttachedCharacter) { return; }
		AttachCharacter (other.gameObject);
		bAttachedCharacter = true;
		bCatchedCharacter = true;
	}
}
