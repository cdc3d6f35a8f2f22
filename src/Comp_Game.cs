/*
 * Runs the in-game HUD: distance and coin texts, the stage level and stage countdown, and combo
 * and perfect effects that feed the eagle progress bar. It also handles the helper line and ride
 * eagle buttons, which can be paid for with rewarded ads. OnEnable resets the per-run flags,
 * chooses the helper line button, prepares stage mode and hides parts of the HUD during the
 * tutorial. In stage mode, the first JumpStart starts the countdown, and Update then decrements it
 * every frame and calls EndTimer once when it runs out. A helper line ad result sets closed and
 * rewarded flags, and CheckRewardedAdsCompleted grants the reward once both are set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lean.Localization;

public class Comp_Game : MonoBehaviour
{
	//game score.
	public GameObject	top_score;
	public GameObject 	eagle_progress;
	public GameObject 	coin_icon;
	public GameObject 	bonus_perfect;
	public GameObject 	helper_line_button;
	public GameObject 	free_helper_line_button;
	public GameObject 	ride_eagle_button;
	public GameObject 	tutorial_img;
	public GameObject 	level_completed;
	public GameObject 	stage_timer;

	public Text 		topRecordText;
	public Text 		nowScoreText;
	public Text 		nowCoinText;
	public Text 		bonusScoreText;
	public Text 		bonusScoreNumberText;
	public Text 		bonusPerfectScoreText;
	public Text 		bonusPerfectScoreNumberText;
	public Text			eagleLevelText;
	public Text			helperLineCountdown;
	public Text 		tCurrentStageLevel;
	public Text 		tStageTimer;

	public AudioClip FailedGetCharacterSound;
	
	/// <summary>
	/// Seconds left on the stage countdown; zero or less means the stage has no timer.
	/// </summary>
	private float				current_timer;
										
	public ProgressBar.ProgressRadialBehaviour progressBar;	
	
	bool bWatchedEagleAds;
	bool bWatchedHelperLineAds;
	bool bFreeHelperLine;
	bool _b_check_watched_video;
	bool _b_start_stage_timer;
	bool _b_time_over;

	/// <summary>
	/// The closed and rewarded flags must both be set before a reward is granted.
	/// _b_ads_reward_completed then blocks further grants until InitAdsVariable clears it.
	/// </summary>
	bool _b_ads_closed_event;
	bool _b_ads_rewarded_event;
	bool _b_ads_reward_completed;
	bool _b_text_color;

	bool _b_jump_begin;
	
	string _str_reward_type = string.Empty;

	//-------------------------------------------------
	public void JumpStart()
	{
		// Only the first jump after OnEnable counts, because OnEnable clears this flag.
		if (_b_jump_begin)
		{
			return;
		}

		_b_jump_begin = true;

		tutorial_img.SetActive(false);

		// The countdown starts only if CheckStageMode loaded a positive stage time.
		if ( current_timer > 0 )
		{
			_b_start_stage_timer = true;
		}
	}

	//-------------------------------------------------
	private void EndTimer()
	{
		// Puts the music back to normal speed, plays the failure sound and tells the jumper the
		// stage time is up.
		SoundManager.Instance.SetBGMSpeed(1);
		SoundManager.Instance.PlaySFX(FailedGetCharacterSound);

		GameManager.Instance.Jumper.TimedUpStageMode();
	}
	
	//-------------------------------------------------
	public void CompletedTimerMode()
	{
		_b_start_stage_timer = false;
		// Clearing the colour flag lets the next countdown turn red again at six seconds.
		_b_text_color = false;

		SoundManager.Instance.SetBGMSpeed(1);
	}
	
	//-------------------------------------------------

	private void StartTimer()
	{
		// Shows the full time in white and clears the time-over flag; counting does not start
		// until JumpStart.
		SetTimerText((int)current_timer);
		
		_b_time_over = false;
		_b_text_color = false;
	}
	
	//-------------------------------------------------

	private void SetTimerText(int _time)
	{
		string time_text = "00:";
		
		SoundManager.Instance.SetBGMSpeed(1);

		tStageTimer.color = Color.white;
		BlinkingObject blinking = tStageTimer.GetComponent<BlinkingObject>();
		// Switches off the blinking component so a restarted timer starts steady.
		blinking.enabled = false;
		
		// The "00" format pads to two digits: 7 seconds shows "00:07" and 45 shows "00:45".
		tStageTimer.text = time_text + _time.ToString("00");
	}
	
	//-------------------------------------------------

	private void SetTimerCountText(float _time)
	{
		// Only the first frame at or below six seconds turns the text red and speeds the music to
		// 1.2; the flag stops it from repeating.
		if ( _time <= 6f && !_b_text_color )
		{
			_b_text_color = true;
			tStageTimer.color = Color.red;
			SoundManager.Instance.SetBGMSpeed(1.2f);
		}
				
		string time_text = "00:";
		int _time_int = (int)_time;
		
		// The time is truncated, not rounded: 12.7 shows "00:12" and 9.7 shows "00:09".
		if ( _time >= 10f )
		{
			tStageTimer.text = time_text + _time_int.ToString();
		}
		else
		{
			tStageTimer.text = time_text + "0" + _time_int.ToString();
		}
	}
	
	//-------------------------------------------------
	private void InitAdsVariable()
	{
		_b_ads_closed_event = false;
		_b_ads_rewarded_event = false;
		_b_ads_reward_completed = false;

		_str_reward_type = string.Empty;
	}

	//-------------------------------------------------
	
	private void CheckRewardedAdsCompleted()
	{
		if (_b_ads_reward_completed)
		{
			return;
		}

		// Both the close and the rewarded events are needed. The reward type stored when the ad
		// was shown decides which effect is granted.
		if (_b_ads_closed_event && _b_ads_rewarded_event)
		{
			_b_ads_rewarded_event = false;
			_b_ads_closed_event = false;
			_b_ads_reward_completed = true;

			if (_str_reward_type == "RideEagle")
			{
				GameManager.Instance.CurrentEagleLevel++;
				onClickEagleButton();
			}
			else if (_str_reward_type == "UseHelperLine")
			{
				GameManager.Instance.Jumper.ShowCharacterMovementMarker(true);
				GameManager.Instance.startHelperLineeByAdsTimer ();	

				Debug.Log("ShowCharacterMovementMarker");
			}
			
			Debug.Log("unity-script: I got RewardedVideoAdRewardedEvent reward name = " + _str_reward_type);
		}
	}

	//-------------------------------------------------
	void OnEnable()
	{
		// The texts are refreshed before the per-run flags below are reset.
		UpdateUI();
		
		bWatchedEagleAds = false;
		bWatchedHelperLineAds = false;
		_b_check_watched_video = false;

		bFreeHelperLine = false;
		
		_b_jump_begin = false;

		InitAdsVariable();

		helper_line_button.SetActive(false);
		 
		helperLineCountdown.gameObject.SetActive(false);

		CheckFreeHelperLine();

		// The ride eagle button appears only if the game is ready for a ride and the "RideEagle"
		// ad is ready.
		if (GameManager.Instance.IsreadyToRideEagle())
			UpdateRideEagleButton();

     	CheckStageMode();
     	
     	// The tutorial check runs as a coroutine because TutorialManager may not exist yet.
     	StartCoroutine(CheckUIForTutorial());
	}
	
	//-------------------------------------------------
	
	private void CheckStageMode()
	{		
		if (DataManager.Instance.IsStageMode())
		{
			top_score.SetActive(false);
			eagle_progress.SetActive(false);
			bonus_perfect.gameObject.SetActive(false);
			helper_line_button.gameObject.SetActive(false);
			
			// The tutorial image is shown only while fewer than five stages are open: 4 shows it,
			// 5 does not.
			if ( DataManager.Instance.GetOpenedStage() < 5 )
			{
				tutorial_img.SetActive(true);
			}
			
			// The stage time is read at index 0. A value of zero or less keeps the timer object
			// hidden and the countdown off.
			current_timer = LevelManager.Instance.GetStageLevelTime(0);
			
			if ( current_timer > 0 )
			{				
				stage_timer.SetActive(true);
				
				StartTimer();
			}
		}
		else
		{
			// An endless run has no stage timer, whatever a stage left behind.
			current_timer = 0;
			_b_start_stage_timer = false;
		}
	}
	
	
	//-------------------------------------------------

	void OnDisable()
	{
	}
	
	//-------------------------------------------------

	void CheckFreeHelperLine()
	{
		// Stage mode and an already running helper line skip this setup. Otherwise a free helper
		// line is offered while the player's high score is below the game's threshold.
		if ( DataManager.Instance.IsStageMode() )
   		{
   			return;
   		}
   		
   		if ( GameManager.Instance.IsRunningHelpLine() )
   		{
   			return;
   		}
   		
   		if ( DataManager.Instance.MyHighScore < GameDynamics.Instance.FreeHelperLineTopScore )
   		{
   			bFreeHelperLine = true;
   			helper_line_button.SetActive(false);
   			free_helper_line_button.SetActive(true);
   		}
   		else
   		{
   			helper_line_button.SetActive(true);
   			free_helper_line_button.SetActive(false);
   		}
   	}
	
	public void OnEndedEableMode()
	{		
		progressBar.OnEndedEableMode();
		// The ride-by-ads timer is reset only when the "RideEagle" ad is ready.
		if (UnityEngine.Advertisements.Advertisement.IsReady("RideEagle"))
		{
			GameManager.Instance.resetRideEagleByAdsTimer();
		}
	}
	
	void HandleShowResult(UnityEngine.Advertisements.ShowResult result)
	{
		// Only a finished ad raises the eagle level and starts the ride; a skipped or failed ad
		// grants nothing.
		switch (result)
		{
			case UnityEngine.Advertisements.ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
				
				GameManager.Instance.CurrentEagleLevel++;
				onClickEagleButton();
				break;
			case UnityEngine.Advertisements.ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				
				break;
			case UnityEngine.Advertisements.ShowResult.Failed:
				Debug.LogError ("The ad failed to be shown.");
				
				break;
		}
	}
	
	public void OnClickedUseEagleByAds()
	{
		if (UnityEngine.Advertisements.Advertisement.IsReady("RideEagle"))
		{
			UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions {resultCallback = HandleShowResult};
			
			UnityEngine.Advertisements.Advertisement.Show("RideEagle", options);	
			InitAdsVariable();
			// The analytics event is sent whenever the ad is shown, whatever the ad's result.
			UnityAnalyticsManager.Instance.AddCustomEvent (eAnalyticsType.ADS_RIDE_EAGLE.ToString());
		}
	}
	
	public void OnClickedUseHelperLineAds()
	{
		// The free helper line starts at once; otherwise the "UseHelperLine" ad is shown and its
		// result is granted through CheckRewardedAdsCompleted.
		if ( bFreeHelperLine )
		{
			// The free use is spent here. OnEnable clears the flag and CheckFreeHelperLine can set
			// it again, so there is at most one free use per enable.
			bFreeHelperLine = false;
			
			free_helper_line_button.SetActive(false);
			helper_line_button.SetActive(false);
			
			GameManager.Instance.Jumper.ShowCharacterMovementMarker(true);
			GameManager.Instance.startHelperLineeByAdsTimer();	
		}
		else if (UnityEngine.Advertisements.Advertisement.IsReady("UseHelperLine"))
		{
			InitAdsVariable();
			// The reward type is set after InitAdsVariable, because that call clears it.
			_str_reward_type = "UseHelperLine";
			UnityEngine.Advertisements.Advertisement.Show("UseHelperLine", new UnityEngine.Advertisements.ShowOptions {resultCallback = HandleHelperLineAdResult});
		}
	}

	// The ad closes with every result; only a finished ad counts as rewarded.
	void HandleHelperLineAdResult(UnityEngine.Advertisements.ShowResult result)
	{
		_b_ads_closed_event = true;
		_b_ads_rewarded_event = result == UnityEngine.Advertisements.ShowResult.Finished;
		CheckRewardedAdsCompleted();
	}

	//-------------------------------------------------
	// 튜토리얼 관련
	//-------------------------------------------------
	public bool Tutorial_update_eagle_progress
	{
		set { _tutorial_update_eagle_progress = value; }
		get { return _tutorial_update_eagle_progress; }
	}
	private bool _tutorial_update_eagle_progress;

	IEnumerator CheckUIForTutorial()
	{
		// Polls once per frame until TutorialManager exists.
		while (TutorialManager.Instance == null)
		{
			yield return null;
		}

		if ( !TutorialManager.Instance.IsTutorialOn ) { yield break; }

		// With the tutorial on, the score, coin, eagle and helper widgets are hidden.
		top_score.SetActive(false);
		eagle_progress.SetActive(false);
		coin_icon.SetActive(false);
		
		nowScoreText.gameObject.SetActive(false);
		nowCoinText.gameObject.SetActive(false);
		bonus_perfect.gameObject.SetActive(false);
		helper_line_button.gameObject.SetActive(false);
		ride_eagle_button.gameObject.SetActive(false);
		free_helper_line_button.gameObject.SetActive(false);
	}

	public void ShowCoinUI(Boolean val)
	{
		coin_icon.SetActive(val);
		nowCoinText.gameObject.SetActive(val);
	}

	public void ShowEagleUI(Boolean val)
	{
		eagle_progress.SetActive(val);
	}

	public void IncreaseEagleProgress(float val)
	{
		progressBar.IncrementValue(val);
	}

	//-------------------------------------------------
	// 튜토리얼 관련 끝
	//-------------------------------------------------

	public void UpdateCountForHelperLine()
	{
		// While the helper line count is above zero, the countdown number is shown instead of the
		// button. At zero, the button returns and the movement marker is hidden.
		helper_line_button.SetActive(false);
		helperLineCountdown.gameObject.SetActive(false);
		
		if ( GameManager.Instance.GetCurrentHelperLineCount() > 0 )
		{
			helper_line_button.SetActive(false);
			helperLineCountdown.gameObject.SetActive(true);			
			helperLineCountdown.text = GameManager.Instance.GetCurrentHelperLineCount().ToString();
		}
		else
		{
			helper_line_button.SetActive(true);
			helperLineCountdown.gameObject.SetActive(false);

			GameManager.Instance.Jumper.ShowCharacterMovementMarker(false);
		}
	}

	public void UpdateEagleLevelText()
	{
		// The level is shown 1-based and capped at MAX_EAGLE_LEVEL, so CurrentEagleLevel 0 shows
		// "Level1". Level 1 keeps the text's current colour.
		int nCurrentEagleLevel = GameManager.Instance.CurrentEagleLevel + 1;

		if (nCurrentEagleLevel > GameManager.MAX_EAGLE_LEVEL)
		{
			nCurrentEagleLevel = GameManager.MAX_EAGLE_LEVEL;
		}

		switch (nCurrentEagleLevel)
		{
			case 1: break;
			case 2: eagleLevelText.color = Color.black;break;
			case 3: eagleLevelText.color = Color.red;break;
			case 4: eagleLevelText.color = Color.white;break;
			case 5: eagleLevelText.color = Color.yellow;break;
		}

		eagleLevelText.text = "Level" + nCurrentEagleLevel.ToString();
	}

	public void UpdateRideEagleButton()
	{
		if (UnityEngine.Advertisements.Advertisement.IsReady ("RideEagle"))
		{
			ride_eagle_button.SetActive(true);
		}
	}

	void Set_TopRecord(int p_Record)
	{
		topRecordText.text = p_Record.ToString() + "m";
	}

	void Set_NowScore(int p_Score)
	{
		SteppingStoneManager ssm = LevelManager.Instance.GetSteppingStoneManager();
		// The stage end position is truncated to whole metres. In stage mode a score of 12 with
		// end 150 shows "12m/150m".
		int end_score = (int)ssm.GetStageEndPos();
		
		if (DataManager.Instance.IsStageMode())
		{
    		nowScoreText.text = p_Score.ToString() + "m" + "/" + end_score.ToString() + "m";
		}
		else
		{
			nowScoreText.text = p_Score.ToString() + "m";
		}
	}

	void Set_StageLevel()
	{
		if (DataManager.Instance.IsStageMode())
		{
			// The parent object of the level text is switched on so its background shows together
			// with it.
			tCurrentStageLevel.gameObject.transform.parent.gameObject.SetActive(true);
    		tCurrentStageLevel.text = "LEVEL " + DataManager.Instance.GetStageLevel().ToString();
		}
	}

	void Set_NowCoin(int p_Coin)
	{
		nowCoinText.text = p_Coin.ToString();
	}

	IEnumerator ShowPerfectStepEffect(float wait_time)
	{
		yield return new WaitForSeconds(wait_time);
		
		if ( TutorialManager.Instance.IsTutorialOn )
		{
			ShowPerfectStepEffect_Tutorial();
		}
		else
		{
			ShowPerfectStepEffect();
		}
	}

	void ShowPerfectStepEffect()
	{
		string result_score_text = string.Empty;

		// The eagle bar grows by the current perfect combo count. The animation is stopped before
		// it plays, so repeated perfects restart it from the beginning.
		int perfect_combo = GameManager.Instance.MyPerfectComboCurrent;

		if ( perfect_combo > 0 )
		{
			result_score_text = "PERFFECT X" + perfect_combo.ToString();

			bonusPerfectScoreText.color = Color.white;
			bonusPerfectScoreText.text = result_score_text;
			
			progressBar.IncrementValue(perfect_combo);
			
			Animation _ani = bonusPerfectScoreText.gameObject.GetComponent<Animation>();

			if ( _ani.isPlaying )
			{
				_ani.Stop();
			}
			
			_ani.Play();
		}
	}

	void ShowPerfectStepEffect_Tutorial()
	{
		if (Tutorial_update_eagle_progress)
		{
			int perfect_combo = GameManager.Instance.MyPerfectComboCurrent;
			progressBar.IncrementValue(perfect_combo);
		}
	}

	IEnumerator ShowBonusScoreEffect(int p_BonusScore)
	{
		string bonus_score_text = string.Empty;
		
		// Bonus values 1 to 5 pick the label, colour and sound. Any other value leaves the label
		// empty but still adds to the progress bar.
		switch ( p_BonusScore )
		{			
			case 1:
				bonus_score_text = "GOOD  ";
				bonusScoreText.color = new Color(0.5f, 0.5f, 0.5f, 1f);

				if ( CommonSoundManager.Instance )
				{
					CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Combo1);
				}

				break;
				
			case 2:
				bonus_score_text = "NICE  ";
				bonusScoreText.color = new Color(1f, 0.894117665f, 0f);

				if ( CommonSoundManager.Instance )
				{
					CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Combo2);
				}

				break;
				
			case 3:
				bonus_score_text = "COOL  ";
				bonusScoreText.color = new Color(0.588235259f, 1f, 0f);

				if ( CommonSoundManager.Instance )
				{
					CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Combo3);
				}

				break;
			case 4:
				bonus_score_text = "AWESOME  ";
				bonusScoreText.color = new Color(1f, 0.635294137f, 0f);

				if ( CommonSoundManager.Instance )
				{
					CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Combo4);
				}

				break;
				
			case 5:
				bonus_score_text = "UNBELIEVABLE  ";
				bonusScoreText.color = new Color(1f, 0.129411772f, 0.352941185f);

				if ( CommonSoundManager.Instance )
				{
					CommonSoundManager.Instance.PlaySound(eCommonSound.CS_Combo5);
				}

				break;
		}
	
		progressBar.IncrementValue(p_BonusScore);
		bonusScoreText.text = bonus_score_text;
		
		Animation _ani = bonusPerfectScoreText.gameObject.GetComponent<Animation>();

		// Waits half a second if the perfect animation is running, so the two popups do not
		// overlap.
		if ( _ani.isPlaying )
		{
			yield return new WaitForSeconds(0.5f);
		}
					
		Animation anim_bonus_score = bonusScoreText.gameObject.GetComponent<Animation>();
		
		anim_bonus_score.Play();
	}
	
	//--------------------------------
	

	public void UpdateUI()
	{
		// Nothing is drawn until a GameManager exists.
		if(GameManager.Instance == null)
		{
			return;
		}

		Set_TopRecord(GameManager.Instance.MyScoreHigh);
		Set_NowScore(GameManager.Instance.MyScoreCurrent);
		Set_NowCoin(DataManager.Instance.Coin);
		Set_StageLevel();

		// The last and total bonus scores in DataManager are reset to 0 each time the HUD is
		// refreshed.
		DataManager.Instance.SetLastBonusScore(0);
		DataManager.Instance.SetTotalBonusScore(0);
	}

	public void UpdatePerfectEffectUI()
	{
		StartCoroutine(ShowPerfectStepEffect(0));
	}

	public void UpdateComboEffectUI()
	{
		int bonus_point = DataManager.Instance.GetLastBonusScore();
		
		// A combo popup appears only for a positive bonus.
		if ( bonus_point > 0 )
		{
			StartCoroutine(ShowBonusScoreEffect(bonus_point));
		}
	}

	//하이점프
	public void HighJumpBonus(int bonus_point)
	{
		StartCoroutine(ShowHighJumpBonusScoreEffect(bonus_point));
	}

	IEnumerator ShowHighJumpBonusScoreEffect(int p_BonusScore)
	{
		progressBar.IncrementValue(p_BonusScore);
		bonusScoreText.color = new Color(1f, 0.894117665f, 0f);
		bonusScoreText.text = "NICE  ";
		
		Animation _ani = bonusPerfectScoreText.gameObject.GetComponent<Animation>();

		if ( _ani.isPlaying )
		{
			yield return new WaitForSeconds(0.5f);
		}
					
		Animation anim_bonus_score = bonusScoreText.gameObject.GetComponent<Animation>();
		
		anim_bonus_score.Play();
	}
	
	//--------------------------------
	
	public void onClick_Pause()
	{
		// The game state is switched to UI before the pause screen is opened.
		GameManager.Instance.gameState = eGameState.GS_UI;
		UI_Manager.Instance.Set_State(UI_State.Pause);		
	}

	public void onClickEagleButton()
	{
		GameManager.Instance.OnClickedEagleButton();
		
		// The parent of the progress bar is re-enabled. The helper line and ride eagle buttons are
		// hidden while the eagle ride runs.
		progressBar.transform.parent.gameObject.SetActive(true);
		
		SendAnalyticsEventForEagle();
		
		ride_eagle_button.SetActive(false);
		helper_line_button.SetActive(false);
	}

	void SendAnalyticsEventForEagle()
	{
		IDictionary<string, object> customEvent = new Dictionary<string, object>();
		
		customEvent.Add("RideEagle_Level", GameManager.Instance.CurrentEagleLevel.ToString());
		
		UnityAnalyticsManager.Instance.AddCustomEvent (eAnalyticsType.I_RIDE_EAGLE_LEVEL.ToString(), customEvent);
	}
	
	//--------------------------------

	void Update()
	{
		if( Input.GetKeyUp(KeyCode.Escape) )
		{
			onClick_Pause();
		}

		if ( _b_start_stage_timer )
		{
			if ( !_b_time_over )
			{
				// The timer is checked before it is decremented, so EndTimer fires on the frame
				// after the time reaches zero or less. That frame still subtracts and shows the
				// time once, and the truncated small negative value displays as "00:00".
				if ( current_timer <= 0f )
				{
					_b_time_over = true;
					current_timer = 0;
					
					EndTimer();
				}
				
				current_timer -= Time.deltaTime;
				
				SetTimerCountText(current_timer);
			}
		}
	}
}
