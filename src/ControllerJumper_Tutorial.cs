/*
 * Runs a scripted jump tutorial on top of the normal jumper controller. Init swaps the scene's
 * follow camera for a tutorial camera and starts one coroutine chain: wait for play state, three
 * automatic demo jumps with growing charge, then user control until the rounded z position reaches
 * the goal score. GoalAchieved then grants coins and key data and starts the eagle demo, which
 * reloads the "jump" level after a timer. `MyInput.UserInput` is turned off during every scripted
 * move. `_is_stone_arranging` keeps stone coroutines from overlapping, and `_is_jump_tutorial`
 * turns off scoring and fall resets once the goal is reached.
 */
using UnityEngine;
using System.Collections;

public class ControllerJumper_Tutorial : ControllerJumper {
	
	/// <summary>
	/// Last rounded z handled by Snapped, so repeated snaps on the same stone do nothing;
	/// ResetToJumpReady sets it back to 0.
	/// </summary>
	int _score_prev = 0;
	bool _is_user_turn = false;
	SteppingStoneTutorial _stone_tutorial;
	GameObject _cam_obj;
	CameraFollowJump_Tutorial _cam_script;
	CharacterMovementDrawing _movement_marker;

	AutoInput _auto_input;
	Comp_Game _game_hud;

	/// <summary>
	/// Shared guard for co_UpdateScore and co_ArrangeStone; while it is set, a second call returns
	/// at once without doing anything.
	/// </summary>
	bool _is_stone_arranging = false;

	SteppingStoneTutorial StoneTutorial {
		get {
			if(_stone_tutorial == null) {
				_stone_tutorial = GameObject.FindObjectOfType<SteppingStoneTutorial>();
			}
			return _stone_tutorial;
		}
	}
	GameObject MyCameraObject {
		get {
			if(_cam_obj == null) {
				// Init reads this before destroying the CameraFollowJump component, so the
				// GameObject is cached and later calls don't need to search for it.
				_cam_obj = GameObject.FindObjectOfType<CameraFollowJump>().gameObject;
			}
			return _cam_obj;
		}
	}
	CameraFollowJump_Tutorial MyTutCam {
		get {
			if(_cam_script == null) {
				// The first access adds the component and later accesses reuse it, so Init's first
				// call creates the single tutorial camera.
				_cam_script = MyCameraObject.AddComponent<CameraFollowJump_Tutorial>();
			}
			return _cam_script;
		}
	}
	CharacterMovementDrawing MovementMarker {
		get {
			if(_movement_marker == null) {
				_movement_marker = GetComponent<CharacterMovementDrawing>();
			}
			return _movement_marker;
		}
	}

	public override PPInput GameInput {
		get {
			if(_game_input==null){
				// MyInput casts this value to the tutorial mouse type, so it depends on this
				// override being what creates the input object.
				_game_input = new PPInput_Mouse_Tutorial();
			}
			return _game_input;
		}
	}
	PPInput_Mouse_Tutorial MyInput {
		get {
			return (PPInput_Mouse_Tutorial)GameInput;
		}
	}
	AutoInput AutoInput {
		get {
			if(_auto_input == null) {
				_auto_input = GetComponent<AutoInput>();
			}
			return _auto_input;
		}
	}
	public Comp_Game GameHud {
		get {
			if(_game_hud == null) {
				_game_hud = UI_Manager.Instance.uiList.goGameUI.GetComponent<Comp_Game>();
			}
			return _game_hud;
		}
	}


	/// <summary>
	/// Reaching z of 4 ends the jump part; stones 1 to 3 each trigger co_UpdateScore.
	/// </summary>
	int _goal_score = 4;
	bool _is_jump_tutorial = true;
	/// <summary>
	/// Charge times in seconds per stone distance; the demo uses index 1 (0.15) and index 2 (0.30).
	/// </summary>
	float[] _jump_touch_time_for_dist = new float[]{0.0f, 0.15f, 0.30f, 0.45f, 0.60f, 0.75f};
	int _jump_tutorial_stone_count = 4;

	/// <summary>
	/// Copies the original camera's properties onto the tutorial camera and then destroys the
	/// original, so only one script moves the camera.
	/// </summary>
	protected override void Init() {
		base.Init();
		CameraFollowJump cam_script = MyCameraObject.GetComponent<CameraFollowJump>();
		if(cam_script!=null) {
			MyTutCam.SetProperty(cam_script);
			MyTutCam.UpdateCam = true;
			Destroy(cam_script);
		}
		MyTrailRenderer.enabled = false;
		StartCoroutine(co_TutorialSequence_Jump());
	}

	IEnumerator co_TutorialSequence_Jump() {

		while(GameManager.Instance.gameState != eGameState.GS_Play) {
			yield return null;
		}

		// Stops the camera following during the demo jumps.
		MyTutCam.UpdateCam = false;

		MyInput.UserInput = false;
		// Dummy coins show only for a player with no coins, which matches GoalAchieved paying 100
		// coins only in that case.
		yield return StartCoroutine(co_ShowStone(0, true));			StoneTutorial.ShowRewardDummyCoins(DataManager.Instance.Coin == 0);
		TutorialManager.Instance.ShowFinger(true);
		yield return StartCoroutine(ShowJumpSequence());

		// Rearranges the stones to the start layout and puts the character back at the start
		// before input is handed over.
		yield return StartCoroutine(co_ArrangeStone(0));
		ResetToJumpReady();
		yield return new WaitForSeconds(2.0f);
		TutorialManager.Instance.ShowFinger(false);
		ShowCharacterMovementMarker(true);
		// The turn flag is set before input is enabled, so Snapped counts the very first user
		// landing.
		_is_user_turn = true;
		MyInput.UserInput = true;
	}

	/// <summary>
	/// Demo of three jumps: each hides the previous stone, shows the next one and charges longer
	/// (0.1, 0.15, then 0.30 seconds before the JumpRate scaling). The last jump is left for the
	/// caller to reset.
	/// </summary>
	IEnumerator ShowJumpSequence() {

		yield return new WaitForSeconds(1.0f);	// wait for stone to appear (animation)
		yield return StartCoroutine(co_InitialAutoJump(0.1f));
		yield return new WaitForSeconds(1.0f);
		ResetToJumpReady();

		yield return StartCoroutine(co_ShowStone(0, false));
		yield return StartCoroutine(co_ShowStone(1, true));
		yield return new WaitForSeconds(1.0f);	// wait for stone to appear (animation)
		yield return StartCoroutine(co_InitialAutoJump(_jump_touch_time_for_dist[1]));
		yield return new WaitForSeconds(1.0f);
		ResetToJumpReady();

		yield return StartCoroutine(co_ShowStone(1, false));
		yield return StartCoroutine(co_ShowStone(2, true));
		yield return new WaitForSeconds(1.0f);	// wait for stone to appear (animation)
		yield return StartCoroutine(co_InitialAutoJump(_jump_touch_time_for_dist[2]));
		yield return new WaitForSeconds(1.0f);
	}

	/// <summary>
	/// Fills the eagle bar to 85, adds 15 after three auto jumps to reach 100, taps the eagle
	/// button, and then sends three bursts of three taps while the finish timer runs alongside.
	/// </summary>
	IEnumerator co_TutorialSequence_Eagle() {

		yield return new WaitForSeconds(2.0f);
		ResetToJumpReady();

		GameHud.ShowEagleUI(true);
		yield return null;
		GameHud.IncreaseEagleProgress(85.0f);
		GameHud.Tutorial_update_eagle_progress = true;
		
		yield return new WaitForSeconds(1.0f);
		TutorialManager.Instance.ShowFinger(true);
		AttachFingerToCamera();
		// The camera follows again here, and the finger is now parented to it, so it stays on
		// screen while the character moves.
		MyTutCam.UpdateCam = true;

				yield return StartCoroutine(co_ShowStone(1, true));
				yield return StartCoroutine(co_ShowStone(5, true));
				yield return new WaitForSeconds(1.0f);	// wait for stone to appear (animation)
				yield return StartCoroutine(co_InitialAutoJump(_jump_touch_time_for_dist[2]));
				yield return new WaitForSeconds(1.0f);
				yield return StartCoroutine(co_InitialAutoJump(_jump_touch_time_for_dist[2]));
				yield return new WaitForSeconds(1.0f);
				yield return StartCoroutine(co_InitialAutoJump(_jump_touch_time_for_dist[2]));
				GameHud.IncreaseEagleProgress(15.0f);
		yield return new WaitForSeconds(2.0f);
		TutorialManager.Instance.MoveFingerToEagleButton();
		yield return new WaitForSeconds(1.0f);
		// Started without waiting, so the button click happens in the same frame the touch begins.
		StartCoroutine(co_FingerTouch(0.1f));
		GameHud.onClickEagleButton();
		// Runs alongside the taps below. With 7 it locks the camera at 3.5 s and loads the level 7
		// s later, 10.5 s in total.
		StartCoroutine(co_TutorialFinishied(7.0f));

		yield return new WaitForSeconds(2.0f);
		yield return StartCoroutine(co_ContinuousTouch(0.1f, 0.1f, 3));
		yield return new WaitForSeconds(2.0f);
		yield return StartCoroutine(co_ContinuousTouch(0.1f, 0.1f, 3));
		yield return new WaitForSeconds(2.0f);
		yield return StartCoroutine(co_ContinuousTouch(0.1f, 0.1f, 3));
	}

	void AttachFingerToCamera() {
		TutorialManager.Instance.transform.SetParent(MyTutCam.transform);
	}

	IEnumerator co_TutorialFinishied(float delay) {

		yield return new WaitForSeconds(delay*0.5f);
		MyTutCam.LockPosition = true;
		yield return new WaitForSeconds(delay);

		// finishied
		CharacterGenerator.Instance.CharacterID2Index(eCharacterID.Char_Chicken);
		// Makes the chicken the saved last-played character and turns random selection off before
		// the tutorial flag is cleared.
		DataManager.Instance.SaveLastPlayedCharacter(eCharacterID.Char_Chicken);
		DataManager.Instance.SetRandomCharacterOn(false);
		TutorialManager.Instance.IsTutorialOn = false;

		// Switches to UI state before loading so play logic stops while the level changes.
		GameManager.Instance.gameState = eGameState.GS_UI;
		LevelManager.Instance.LoadLevel("jump", false);
	}

	/// <summary>
	/// Score is the rounded z position. For example, a landing at z 2.96 gives 3, which shows the
	/// next stone through co_UpdateScore, and z 4 reaches the goal. Landings during the demo are
	/// ignored.
	/// </summary>
	protected override void Snapped() {
		if(_is_jump_tutorial) {
			if(!_is_user_turn) {
				return;
			}
			int score = Mathf.RoundToInt(transform.position.z);
			if(score == _score_prev) {
				return;
			}
			_score_prev = score;
			if(score > 0 && score < _jump_tutorial_stone_count) {
				StartCoroutine(co_UpdateScore(score));
			}
			if(score == _goal_score) {
				MyInput.UserInput = false;
				StartCoroutine(GoalAchieved());
			}
		}
		else {
		}
	}

	/// <summary>
	/// Blocks input for about 1.7 s plus the stone animation. Because of the guard at the top, a
	/// landing that happens during an arrangement shows no stone.
	/// </summary>
	IEnumerator co_UpdateScore(int score) {
		if(_is_stone_arranging) {
			yield break;
		}
		MyInput.UserInput = false;
		_is_stone_arranging = true;
		yield return new WaitForSeconds(0.5f);
		if(score > 0) {
			// Puts the character back at the start after each scored landing, so every user jump
			// starts from z 0.
			ResetToJumpReady();
		}
		yield return new WaitForSeconds(1.0f);
		yield return StartCoroutine(StoneTutorial.ShowOneStone(score));
		yield return new WaitForSeconds(0.2f);
		ShowCharacterMovementMarker(true);
		_is_stone_arranging = false;
		MyInput.UserInput = true;
	}
	/// <summary>
	/// Waits 0.5 s and then lays the stones out for the given score. It shares the guard with
	/// co_UpdateScore.
	/// </summary>
	IEnumerator co_ArrangeStone(int score) {
		if(_is_stone_arranging) {
			yield break;
		}
		_is_stone_arranging = true;
		yield return new WaitForSeconds(0.5f);
		StoneTutorial.RearrangeStone(score);
		_is_stone_arranging = false;
	}
	IEnumerator co_ShowStone(int score, bool val) {
		StoneTutorial.ShowStone(score, val);
		yield return new WaitForSeconds(0.4f);
	}

	/// <summary>
	/// The hold time is divided by JumpRate; for example, 0.30 at a JumpRate of 2 gives a real hold
	/// of 0.15 s. The marker shows only while charging.
	/// </summary>
	IEnumerator co_InitialAutoJump(float charging_time) {
		TutorialManager.Instance.Finger_Touch(true);
		this.AutoInput.Touch_Start();
		ShowCharacterMovementMarker(true);
		yield return new WaitForSeconds(charging_time/GameDynamics.Instance.JumpRate);
		this.AutoInput.Touch_End();
		TutorialManager.Instance.Finger_Touch(false);
		ShowCharacterMovementMarker(false);
	}

	IEnumerator co_FingerTouch(float touch_time) {
		this.AutoInput.Touch_Start();
		TutorialManager.Instance.Finger_Touch(true);
		yield return new WaitForSeconds(touch_time);
		this.AutoInput.Touch_End();
		TutorialManager.Instance.Finger_Touch(false);
	}

	/// <summary>
	/// Takes touch_count × (hold + interval) seconds; (0.1, 0.1, 3) takes about 0.6 s.
	/// </summary>
	IEnumerator co_ContinuousTouch(float touch_hold_time, float touch_interval, int touch_count) {
		for(int i = 0; i < touch_count; i ++) {
			yield return StartCoroutine(co_FingerTouch(touch_hold_time));
			yield return new WaitForSeconds(touch_interval);
		}
	}

	/// <summary>
	/// Clears the landing state so the next landing is not taken as the previous stone, and puts
	/// the character at (0, 4, 0) in the fly animation.
	/// </summary>
	void ResetToJumpReady() {
		ResetJumpProperty();
		StopJumpChargingEffect();
		MyTrailRenderer.enabled = false;
		MyAnimator.SetBool("jump_ready", false);
		MyAnimator.SetBool("jump_landing", false);
		MyAnimator.SetBool("jump_fly", true);
		_hit_stone_flag = false;
		_hit_stone = null;
		_hit_collider_prev = null;
		_score_prev = 0;
		transform.position = new Vector3(0.0f, 4.0f, 0.0f);
	}

	/// <summary>
	/// During the jump part, dropping below Height_Death resets the character after 0.5 s and
	/// restores the start stone layout.
	/// </summary>
	protected override void UpdateFallingState() {
		if(transform.position.y < 0.0f) {
			MyTrailRenderer.enabled = false;
		}
		if(_is_jump_tutorial) {
			if(transform.position.y < Height_Death) {
				Invoke("ResetToJumpReady", 0.5f);
				StartCoroutine(co_ArrangeStone(0));
			}
		}
	}
	void LockCamPosition() {
		MyTutCam.LockPosition = true;
	}

	/// <summary>
	/// A perfect or side hit counts only past z 0 and on a stone different from the last judged
	/// one, so landing on the start stone or landing twice on the same stone doesn't change the
	/// combo.
	/// </summary>
	protected override void ProcessLanding() {
		MyAnimator.SetBool("jump_start", false);
		MyAnimator.SetBool("jump_landing", true);
		transform.rotation = Quaternion.identity;

		SteppingStone stone_script = _hit_stone.GetComponent<SteppingStone>();
		if(stone_script) {
			if(transform.position.z > 0.0f && _hit_stone != _center_hit_stone_prev) {
				if(CheckLandingAccuracy(_hit_stone)) {
					_cur_combo_perfect ++;
					MySound.Play_Landing_Perfect();
					ShowCenterHit();
					Vibrate_PerfectCombo();
					UI_Manager.Instance.UpdatePerfectEffectUI();
				}
				else {
					_cur_combo_perfect = 0;
					ShowSideHit();
				}
				_center_hit_stone_prev = _hit_stone;
			}
			ShowCharacterMovementMarker(false);
			MySound.Play_Landing();
			Invoke("HideTrail", 0.4f);
		}
	}

	protected override void ShowCenterHit() {
		SteppingStone cur_stone = _hit_stone.GetComponent<SteppingStone>();
		// The effect plays only when the stone accepts the highlight and an effect manager exists.
		if(cur_stone != null && cur_stone.HighlightForCenterHit() && CommonEffectManager.Instance) {
			CommonEffectManager.Instance.PlayEffect(eCommonEffect.CE_Center_Hit, transform.position, PerfectEffectScale);
		}
	}

	public void ShowCharacterMovementMarker(bool val) {
		MovementMarker.ShowMarker = val;
	}
	/// <summary>
	/// The eagle sequence is started without waiting, so the key, key-piece and tutorial-end saves
	/// run right after the coin reward.
	/// </summary>
	IEnumerator GoalAchieved() {
		GameHud.ShowCoinUI(true);
		StoneTutorial.ShowRewardDummyCoins(false);
		if(DataManager.Instance.Coin == 0) {
			yield return StartCoroutine(Reward_Coins(100));
		}
		_is_jump_tutorial = false;
		StartCoroutine(co_TutorialSequence_Eagle());
		ShowCharacterMovementMarker(false);
		if(DataManager.Instance) {
			DataManager.Instance.SaveKeyItemAcquired(eConditionalItemType.COIT_Key_Sky);
		}
		DataManager.Instance.PlayCountForRandomItemKeyPiece = 0;			// overide for RandomItemKeyPiece condition for tutorial
		DataManager.Instance.IncrementKeyPieceCount();
		DataManager.Instance.EndTutorial();
	}
	/// <summary>
	/// Spawns one coin per frame above the character, so 100 coins take 100 frames. The integer
	/// ranges exclude their maximum, which gives a pitch of -45 to 44, a yaw of 0 to 364 and a
	/// speed of 5 to 9.
	/// </summary>
	IEnumerator Reward_Coins(int coin_count) {
		GameObject coin_item_prefab = TutorialManager.Instance._reward_item;
		for(int i = 0; i < coin_count; i ++) {
			Vector3 spawn_pos = transform.position;
			spawn_pos.y += 1;
			GameObject coin = PoolMan.Instance.SpawnItem(coin_item_prefab, spawn_pos, Quaternion.identity);
			Item_Coin item_coin = coin.GetComponent<Item_Coin>();
			item_coin.SetMagnetRandomItemMode(true);
			coin.transform.Rotate(Random.Range(-45, 45), Random.Range(0, 365), 0);
			item_coin.SetInitialSpeedForRandomItem(Random.Range(5, 10), 0.0f);
			item_coin.ShowTrail(true);
			yield return null;
		}
	}
}
