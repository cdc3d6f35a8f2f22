/*
 * Runs one round of the crane game and its result screen. StartGame checks coins, resumeGame shows
 * a short countdown, and RealGameStart charges the cost, spawns or resumes the characters and
 * starts the timer. Update moves this object with the virtual joystick until the stick is released
 * or time runs out; CatchEffect then has the UFO grab and later sets b_end_game, so Update
 * detaches, stops the beam and calls EndGame. EndGame shows the prize and then either offers one
 * ad-paid continue or clears the board. The continue offer is tracked in GameManager's
 * craingameContinueState, which the ad callback, the offer countdown in Update and the skip button
 * write, and which UpdateForSecondChance polls.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class CrainGame : MonoBehaviour
{
	public  float 	alturaMaxima;
	public  float 	MinimunHeight;
	public  float 	correctorSeparacionTubos;
	GameObject 	Tubos;
	GameObject 	Motor;
	
	public  GameObject UFOObj;
	
	public  GameObject StartUI;
	public  GameObject ResultUI;
	public  GameObject ResultUIType1;
	public  GameObject ResultUIType2;
	public  GameObject ResultUIType_Continue;
	public	GameObject ThemeSelectUI;
	public	GameObject ResultPickedEffect;
	public	GameObject CrainGameControlObj;
	public	GameObject CharacterLiet;

	public	AudioClip CrainGameReadyBGM;
	public	AudioClip CrainGameBGM;
	public	AudioClip GetCharacterSound;
	public	AudioClip FailedGetCharacterSound;

	public	GameObject Character_pos;

	UFO _script_UFO = null;

	public  Text coin_for_game_start;
	public  Text coin_for_game_result;
	public  Text coin_amount_start;
	public  Text coin_amount_result;
	public	Text timer_for_game;
	public	Text MapTitle;
	public	Text CharacterName;
	public	Text ContinueCount;
	public	Text ContinueCoin;
	
	public bool Cheat = false;
	
	eCharacterID 	picked_character_ID;		
	bool 			b_tried_catch  			 = false;
	bool 			b_move_start 			 = false;
	bool 			_b_watched_video_for_continue = false;
	bool			_b_check_watched_video = false;	// check ad finishing		
	Vector2			clicked_mouse_pos;
	
	public const float TIMER_FOR_GAME 	 = 15f;
	bool 		b_time_over;
	/// <summary>
	/// Counts down in seconds during play; StartTimer sets it one above TIMER_FOR_GAME.
	/// </summary>
	float 		current_timer 	 = TIMER_FOR_GAME;
	
	public float speed;
	public float speed_Claw;
	
	public Transform AlturaGancho;

	public GameObject CharacterSpwanPosObj;

	public GameObject[]	_spawned_character = new GameObject[7];

	GameObject picked_character = null;
	 
	public Transform limitadorLeft;
	public Transform limitadorRight;
	public Transform limitadorFront;
	public Transform limitadorBack;
	
	protected eMouseButtonState 		_buttonState;
	
	bool 	b_end_game 			 	 = false; 
	bool	b_can_playgame			 = false;
	bool	b_can_continue_game 	 = false;
	bool	_b_start_timer_for_continue	 = false;
	float	_current_leftTime = 10f;
	/// <summary>
	/// play_game_num counts continues used in this run, so a value of 1 allows one continue before
	/// the board must be cleared.
	/// </summary>
	const int MAX_CONTINUE_GAME 	 = 1;
	int 	current_continue_game_num = 0;
	/// <summary>
	/// Also picks the path in RealGameStart: 0 spawns a fresh board, and anything higher resumes
	/// the characters that EndGame paused.
	/// </summary>
	int 	play_game_num			 = 0;
	const int COUNT_DOWN_SECOND		 = 10;

	public VirtualJoystick 	virtual_joystic;		

	Vector2 touchDeltaPosition;
	public float touch_speed = 1f;

	#region UnityAds delegate variables
	bool						_b_ads_closed_event = false;
	bool						_b_ads_rewarded_event = false;
	bool 						_b_ads_reward_completed = false;
	string						_str_reward_type = string.Empty;

	void InitAdsVariable()
	{
		_b_ads_closed_event = false;
		_b_ads_rewarded_event = false;
		_b_ads_reward_completed = false;
		_str_reward_type = string.Empty;
	}

	/// <summary>
	/// Grants a rewarded-ad result from event flags instead of from a ShowResult callback.
	/// </summary>
	void CheckRewardedAdsCompleted()
	{
		// After one grant, later calls do nothing until InitAdsVariable clears the flags.
		if(_b_ads_reward_completed)
			return;

		// Both the closed and the rewarded events must have arrived, in either order, before the
		// reward is given.
		if(_b_ads_closed_event && _b_ads_rewarded_event)
		{
			_b_ads_rewarded_event = false;
			_b_ads_closed_event = false;
			_b_ads_reward_completed = true;

			// Reward
			if(_str_reward_type == "ContinueCraneGame")
			{
				GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_FINISHED;
				_b_watched_video_for_continue = true;
			}

			Debug.Log("unity-script: I got RewardedVideoAdRewardedEvent reward name = " + _str_reward_type);
		}
	}

	#endregion

	// Start is called before the first frame update
	void Start()
	{
		_script_UFO = UFOObj.GetComponent<UFO>();

		b_tried_catch			 = false;
		b_end_game 				 = false;
		current_continue_game_num = 0;
		play_game_num			 = 0;
		b_can_continue_game		= false;

		SetTimerText((int) TIMER_FOR_GAME);
		// Draw coin amount of user and for game play
		SetCoinAmount();
		// BGM
		SoundManager.Instance.PlayBGM( CrainGameReadyBGM );

		// The timer panel stays hidden until RealGameStart shows it.
		timer_for_game.gameObject.transform.parent.gameObject.SetActive(false);
	}
	void OnEnable()
	{
	}
	void OnDisable()
	{
	}

	#region UnityAd functions
	public void StartAdsForContinueCrainGame()
	{
		_b_watched_video_for_continue = false;
		// Stopping the offer countdown keeps Update from writing VFCGS_TIMEOVER while the ad is
		// playing.
		_b_start_timer_for_continue = false;

		GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_STARTED;

		// If no ad is ready nothing is shown, and the offer ends as a failed ad does.
		if (Advertisement.IsReady("ContinueCrain"))
		{
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("ContinueCrain", options);
        }
		else
		{
			HandleShowResult(ShowResult.Failed);
		}
	}

	/// <summary>
	/// Only Finished marks the video as watched, which lets StartGame and RealGameStart skip the
	/// coin check and the charge; Skipped and Failed both become canceled, which
	/// UpdateForSecondChance treats as a declined continue.
	/// </summary>
	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
			case ShowResult.Finished:
				Debug.Log("The ad was successfully shown.");
				_b_watched_video_for_continue = true;
				GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_FINISHED;
				break;
			case ShowResult.Skipped:
				GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_CANCELED;
				Debug.Log("The ad was skipped before reaching the end.");
				break;
			case ShowResult.Failed:
				GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_CANCELED;
				Debug.LogError("The ad failed to be shown.");
				break;
		}
	}
	public void onClick_SkipWatchVideoForContinue()
	{
		_b_start_timer_for_continue = false;
		GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_TIMEOVER;
	}
	#endregion

	public void SetCoinAmount()
	{
		if(DataManager.Instance)
		{
			int coin_for_game = GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky);

			coin_for_game_start.text  = coin_for_game.ToString();
			coin_for_game_result.text = coin_for_game.ToString();

			coin_amount_start.text 	 = DataManager.Instance.Coin.ToString();
			coin_amount_result.text  = DataManager.Instance.Coin.ToString();
		}
	}
	/// <summary>
	/// Chooses which result buttons are active: Cheat always shows the first group, an open
	/// continue offer shows the continue group, and otherwise the coin balance decides between the
	/// play-again and not-enough-coins groups.
	/// </summary>
	void CheckCoinForCrainGame()
	{
		if(Cheat)
		{
			ResultUIType1.SetActive(true);
			ResultUIType2.SetActive(false);
		}
		else
		{
			int coin_for_game = GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky);

			ResultUIType1.SetActive(false);
			ResultUIType2.SetActive(false);
			ResultUIType_Continue.SetActive(false);
			if(DataManager.Instance)
			{
				if(b_can_continue_game)
				{
					ResultUIType_Continue.SetActive(true);
				}
				else
				{
					if( DataManager.Instance.Coin >= coin_for_game )
					{			
						ResultUIType1.SetActive(true);
					}
					else
					{
						ResultUIType2.SetActive(true);
					}
				}
			}
			else
			{
				// Without a DataManager, the choice rests only on whether the game has a positive
				// cost.
				if( coin_for_game > 0 )
				{			
					ResultUIType1.SetActive(true);
				}
				else
				{
					ResultUIType2.SetActive(true);
				}
			}
		}
	}

	public void BackToMainPage()
	{
		if(LevelManager.Instance)
		{
			GameManager.Instance.gameState = eGameState.GS_UI;
			
			// More than one loaded scene means the crain scene was added on top, so it is
			// unloaded; otherwise the jump scene is loaded in its place.
			if(UnityEngine.SceneManagement.SceneManager.sceneCount > 1)
			{
				LevelManager.Instance.UnLoadedAddiveScene("crain");
			}
			else
			{
				LevelManager.Instance.LoadLevel("jump", false);
			}
			LevelManager.Instance.PlayBGM(true);			         
		}
	}

	public void StartGame()
	{
		// Check play game availability
		// check point or advertisement
		int coin_for_game = GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky);
		// A watched continue video bypasses the coin check.
		if( !_b_watched_video_for_continue && coin_for_game > DataManager.Instance.Coin )
		{
			return;
		}

		StartCoroutine(resumeGame());
	}

	void RealGameStart()
	{
		// Check play game availability and use coin
		int coin_for_game = GameDynamics.Instance.CoinForCrainGame(eCrainTheme.Theme_Sky);
		// The coin is taken only here, after the countdown, and a round bought with a watched ad
		// is not charged.
		if( !_b_watched_video_for_continue )
		{
			if( coin_for_game > DataManager.Instance.Coin )
			{
				return;
			}
			UseCoin();
		}

		SoundManager.Instance.PlayBGM( CrainGameBGM );

		CrainGameControlObj.SetActive(true);
		b_can_playgame = true;
		b_tried_catch = false;
		virtual_joystic.gameObject.SetActive(true);
		// A first round builds a new board, while a continue resumes the characters left paused by
		// EndGame.
		if(play_game_num < 1)
		{
			CharacterSpawner.Instance.RemoveCharacters();
			CharacterSpawner.Instance.SpawnCharacters();
		}
		else
		{
			CharacterSpawner.Instance.ResumeCharacters();
		}
		timer_for_game.gameObject.transform.parent.gameObject.SetActive(true);
		StartTimer();
	}

	public GameObject countDownGo;
	public GameObject resumeGo;
	public Text resumeText;
	private float delayTime = 3;
	private float _currDealy;
	private IEnumerator resumeGame()
	{
		StartUI.SetActive(false);
		ResultUI.SetActive(false);
		ThemeSelectUI.SetActive(false);
		CharacterLiet.SetActive(false);
		
		countDownGo.SetActive(true);
		_currDealy = delayTime;
		
		resumeGo.SetActive(false);
		resumeText.gameObject.SetActive(true);
		virtual_joystic.gameObject.SetActive(false);
		timer_for_game.gameObject.transform.parent.gameObject.SetActive(false);
		
		resumeText.text = _currDealy.ToString();

		// Waits in real time, so Time.timeScale does not slow it; with delayTime 3 the text reads
		// 3, then 2, 1 and 0 a second apart.
		for(int i = 0; i < delayTime; i++)
		{
			yield return new WaitForSecondsRealtime(1f);
			_currDealy -= 1f;
			resumeText.text = _currDealy.ToString();
		}

		countDownGo.SetActive(false);

		RealGameStart();
	}

	/// <summary>
	/// Polls the continue state once per frame, waiting through ready and started and ending on
	/// finished, timeover or canceled.
	/// </summary>
	IEnumerator UpdateForSecondChance()
	{
		while(true)
		{
			yield return null;
			
			switch(GameManager.Instance.craingameContinueState)
			{
				case eVideoForContinueCrainGameState.VFCGS_FINISHED:
				{
					// You can play game here
					b_can_continue_game = false;
					_current_leftTime = 10f;
					
					yield return null;

					UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_CRAINGAME_CONTINUE_COMPLATED.ToString());

					// StartGame finds _b_watched_video_for_continue already set by the ad result,
					// so it needs no coins here.
					StartGame();
					
					yield break;
				}
				
				case eVideoForContinueCrainGameState.VFCGS_READY:
				{
					break;
				}
				
				case eVideoForContinueCrainGameState.VFCGS_STARTED:
				{
					// You can go to play game; the offer is closed and counted once, when the ad starts.
					if (ResultUIType_Continue.activeSelf)
					{
						ResultUIType_Continue.SetActive(false);

						UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.ADS_CONTINUE_CRANEGAME.ToString());
					}
					
					break;
				}
				
				case eVideoForContinueCrainGameState.VFCGS_TIMEOVER:
				{
					ContinueCount.text = string.Empty;
					CharacterLiet.SetActive(true);
					// check Coin for result btn
					b_can_continue_game = false;
					// Removing the characters and zeroing play_game_num ends the run, so the next
					// round spawns a new board and may offer a continue again.
					CharacterSpawner.Instance.RemoveCharacters();
					play_game_num = 0;
					CheckCoinForCrainGame();
					
					yield break;
				}
				
				case eVideoForContinueCrainGameState.VFCGS_CANCELED:
				{
					ContinueCount.text = string.Empty;
					// You can't go to play game
					CharacterLiet.SetActive(true);
					
					b_can_continue_game = false;
					CharacterSpawner.Instance.RemoveCharacters();
					play_game_num = 0;
					CheckCoinForCrainGame();

					UnityAnalyticsManager.Instance.AddCustomEvent(eAnalyticsType.B_CRAINGAME_CONTINUE_ADS_CANCEL.ToString());

					yield break;
				}
			}
		}
	}

	void StartTimer()
	{
		// Starting one above the limit shows the full value for a whole second: 16 truncates to
		// 16, and 15.99 already reads 00:15.
		current_timer = TIMER_FOR_GAME + 1f;

		int _time = (int)current_timer;
		SetTimerText(_time);
		b_time_over = false;
	}

	void SetTimerText(int _time)
	{
		// Because _time is an int this holds only at 6, and since it is called every frame during
		// play, the speed-up is reapplied throughout that second.
		if(_time <= 6f && _time > 5.9f)
		{
			// Play Bgm Speed Up
			SoundManager.Instance.SetBGMSpeed(1.2f);
		}

		string str = "00:";
		// Values under 10 get a leading zero, so 7 reads 00:07 and 12 reads 00:12.
		if(_time >= COUNT_DOWN_SECOND)
		{
			timer_for_game.text = str + _time.ToString();
		}
		else
		{
			timer_for_game.text = str + "0" + _time.ToString();
		}
	}

	void UseCoin()
	{	
		int coin_for_game = GameDynamics.Instance.CoinForCrainGame( eCrainTheme.Theme_Sky );
		DataManager.Instance.UseCoinAndSave(coin_for_game);

		// Draw coin amount of user and for game play
		coin_amount_start.text 	 = DataManager.Instance.Coin.ToString();
		coin_amount_result.text  = DataManager.Instance.Coin.ToString();
	}

	public void StartJumpGameWithPickedCharacter()
	{
		// Check PickedCharacter
		if( picked_character_ID != eCharacterID.CID_None_For_Crain )
		{
			if( picked_character_ID			  != eCharacterID.CID_MiniGame_failed )
			{
				DataManager.Instance.SaveLastPlayedCharacter( picked_character_ID );
				// Turn off random character option
				DataManager.Instance.SetRandomCharacterOn( false );
			}
		}
		BackToMainPage();
	}

	void ShowPickedCharacterEffect()
	{
		if(picked_character)
		{
			picked_character.SetActive(false);
			picked_character = null;
		}

		// The UFO's picked index is read as a character ID, with two special IDs for the coin
		// prize and a miss.
		picked_character_ID = (eCharacterID)_script_UFO.PickedCharacterIndex ();
		if(picked_character_ID == eCharacterID.CID_None_For_Crain)
		{
			ResultPickedEffect.SetActive(true);
			SoundManager.Instance.PlaySFX(GetCharacterSound);
			// The coin prize is shown as a copy of the spawner's coin object and pays the coin
			// value for the selected theme.
			picked_character = Instantiate(CharacterSpawner.Instance.CoinObj);
			picked_character.transform.SetParent(Character_pos.transform);
			picked_character.transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f);
			picked_character.transform.localPosition = new Vector3( 0f, 0.015f, 0f);

			SetMapNameAndCharacterName( (int)picked_character_ID );
			int coin_amount = GameDynamics.Instance.ValueOfCoinItem( DataManager.Instance.selected_theme_for_crain );
			DataManager.Instance.AddCoinAndSave( coin_amount, true );
		}
		else if(picked_character_ID == eCharacterID.CID_MiniGame_failed)
		{
			SoundManager.Instance.PlaySFX(FailedGetCharacterSound);
			SetMapNameAndCharacterName( (int)eCharacterID.CID_MiniGame_failed );
			ResultPickedEffect.SetActive(false);
		}		
		else
		{
			ResultPickedEffect.SetActive(true);
			SoundManager.Instance.PlaySFX(GetCharacterSound);
			picked_character = CharacterGenerator.Instance.InstantiateCharacter( picked_character_ID, new Vector3(0f, 0f, 0f), Quaternion.identity );
			picked_character.transform.SetParent(Character_pos.transform);
			picked_character.transform.localScale = new Vector3( 0.1f, 0.1f, 0.1f);
			picked_character.transform.localPosition = new Vector3( 0f, 0f, 0f);

			Vector3 _player_rotation = picked_character.transform.rotation.eulerAngles;
			// Turns the shown character half a turn around y from its spawn rotation.
			_player_rotation.y += 180f;
			picked_character.transform.rotation = Quaternion.Euler( _player_rotation );

			Animator animator = picked_character.gameObject.GetComponentInChildren<Animator>();
			if(animator)
			{
				animator.PlayInFixedTime("Catched");
			}

			SetMapNameAndCharacterName( (int)picked_character_ID );

			// A character is added only if it is not owned already, so a repeat catch changes no
			// saved data.
			if( !DataManager.Instance.DoIHaveThisCharacter( picked_character_ID ) )
			{
				DataManager.Instance.AddCharacterAndSave( picked_character_ID );
			}
		}
	}

	void SetMapNameAndCharacterName(int character_ID)
	{
		// CID_None_For_Crain (-1) is compared here as the value of the coin prize ID.
		if(character_ID == (int)eCharacterID.CID_None_For_Crain)
		{
			MapTitle.text = "Bonus";
			
			int coin_amount = GameDynamics.Instance.ValueOfCoinItem( DataManager.Instance.selected_theme_for_crain );
			CharacterName.text = "Coin " + coin_amount.ToString();
		}
		else if(character_ID == (int)eCharacterID.CID_MiniGame_failed)
		{
			MapTitle.text = string.Empty;
			// While the continue offer is open, the failure text is left blank.
			if(b_can_continue_game)
			{
				CharacterName.text = string.Empty;
			}
			else
			{
				CharacterName.text = Lean.Localization.LeanLocalization.GetTranslationText("Failed");
			}
		}
		else
		{
			// Both the map title and the name come from the character's DicCharacter entry.
			MapTitle.text = GameManager.Instance.GetMapNameByTheme ( CharacterGenerator.Instance.DicCharacter[ (eCharacterID)character_ID].Theme );
			CharacterName.text = CharacterGenerator.Instance.DicCharacter[ (eCharacterID)character_ID].Name;
		}
	}

	void EndGame() 
	{
		Debug.Log("endgame");
		picked_character_ID = (eCharacterID)_script_UFO.PickedCharacterIndex ();

		// Clearing b_end_game stops Update from calling EndGame again on the next frame.
		b_end_game = false;		
		b_can_playgame = false;

		ResultUI.SetActive(true);
		CrainGameControlObj.SetActive(false);

		_b_watched_video_for_continue = false;
		// A continue is offered only when an ad is ready, no continue has been used in this run,
		// and the catch failed.
		if (Advertisement.IsReady ("ContinueCrain") && play_game_num < MAX_CONTINUE_GAME && picked_character_ID == eCharacterID.CID_MiniGame_failed)
		{
			GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_READY;
			b_can_continue_game = true;

			// Characters are paused rather than removed so that RealGameStart can resume the same
			// board.
			CharacterSpawner.Instance.PauseCharacters();
			ThemeSelectUI.SetActive(false);
			CharacterLiet.SetActive(false);

			_b_start_timer_for_continue = true;
			_current_leftTime = 10f;

			play_game_num ++;

			// Show Ads for continue game play
			StartCoroutine(UpdateForSecondChance());
		}
		else
		{
			b_can_continue_game = false;
			CharacterSpawner.Instance.RemoveCharacters();
			play_game_num = 0;
		}
		ShowPickedCharacterEffect();

		// Must run after b_can_continue_game is set and the coin prize is paid so the matching
		// result buttons show.
		CheckCoinForCrainGame();
		// Draw coin amount of user and for game play
		SetCoinAmount();
		
		// BGM
		SoundManager.Instance.PlayBGM( CrainGameReadyBGM );
	}	

	void Update() 
	{
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			BackToMainPage();
		}

		if(_b_start_timer_for_continue)
		{
			_current_leftTime -= Time.deltaTime;
			// For example, 9.4 seconds left shows 9; the % 60 has no effect on values under 60.
			if(_current_leftTime > 0)
			{
				// Draw left time for continue
				ContinueCount.text = Mathf.FloorToInt(_current_leftTime % 60).ToString(); // second
			}
			else
			{
				_b_start_timer_for_continue = false;
				b_can_continue_game = false;
				_current_leftTime = 10f;
				GameManager.Instance.craingameContinueState = eVideoForContinueCrainGameState.VFCGS_TIMEOVER;
			}
		}

		if(!b_can_playgame)
			return;

		if(b_can_playgame && !b_time_over)
		{
			// Once the timer reaches zero it is clamped, then lowered by one frame's time, and the
			// int cast truncates that small negative value to 0, so the display holds at 00:00.
			if(current_timer <= 0)
			{
				SoundManager.Instance.SetBGMSpeed(1f);
				b_time_over = true;
				current_timer = 0f;
			}
			current_timer -= Time.deltaTime;

			int _time = (int)current_timer;

			SetTimerText(_time);
		}

		if(b_end_game) 
		{
			_script_UFO.DetachCharacter();		
			_script_UFO.deactiveBeam();			
			EndGame();			
		}

		// Joystick steering and the catch trigger stay live until one catch attempt has begun.
		if(!b_tried_catch)
		{
			transform.Translate(virtual_joystic.InputDirection * speed * Time.deltaTime);

			if(!_script_UFO.isAttachedCharacter())
			{
				// Releasing the stick or running out of time starts the single catch attempt for
				// this round.
				if(virtual_joystic.bTouchUp || b_time_over)
				{			
					b_tried_catch = true;
					SoundManager.Instance.SetBGMSpeed(1f);					
					StartCoroutine(CatchEffect(1f));				
					b_move_start = false;
				}
			}
		}		
	}

	IEnumerator CatchEffect(float waitTime) 
	{
		// With waitTime 1, the grab starts after 0.5 s and the round ends 4 s later, 4.5 s after
		// the catch was triggered.
		yield return new WaitForSeconds(0.5f);
		_script_UFO.CatchCharacter();
		yield return new WaitForSeconds(waitTime + 3f);
		b_end_game = true;
	}
}
