/*
 * Runs the title screen's play menu: it sets up the buttons and mode labels when the panel is
 * enabled, fades the prompt text before starting a game, and builds a paged grid of stage buttons.
 * When the panel is enabled it may send the player to the free-coin scene, shows the free gift if
 * allowed, and hides most buttons during the tutorial. The stage grid is built once by
 * ShowStageList into StageItem, where index equals stage level minus one. UpdateStageItem then
 * shows only the current page. Pressing play runs the startFade coroutine, and Update finishes the
 * fade before calling GameManager to start play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Comp_Play : MonoBehaviour {

	public GameObject goCharactersBtn;
	public GameObject goActiveBtn;
	public GameObject goDeactiveBtn;
	public GameObject goPopupExit;
	public GameObject goHelpBtn;
	public GameObject goFreeGift;
	public GameObject goSetting;

	public Image recording_ready;
	public Image recording;


	public Animation fadeAnimation;
	public Text fadeText;
	public GameObject goFinger;

	public Text _coin_acquired;
	public Text _character_acquired;

	public Text _game_mode;
	public Text _stage_level;
	public Text _stage_page;
	public GameObject goStageSelect;
	public GameObject goStageList;
	public GameObject leftButton;
	public GameObject rightButton;
	public GameObject gameModeButton;

	public GameObject goHelp;


	/// <summary>
	/// Blocks the character and crane-game buttons and repeated play presses from the moment play
	/// is pressed until the fade ends in Update.
	/// </summary>
	bool _isPlaying;
	bool _isFading;
	float _targetTime;
	/// <summary>
	/// Seconds startFade waits after starting the animation before the text fade begins; playTime
	/// is how long that fade lasts, and Update divides by it.
	/// </summary>
	public float delayTime = 1.5f;
	public float playTime = 1.0f;


	/// <summary>
	/// Alpha the fade starts from, captured in OnEnable after the text is forced to full opacity.
	/// </summary>
	Color _destColor;

	[SerializeField] GameObject _coin_effect;
	[SerializeField] AudioClip _sound_for_coin_reward;


	int _current_stage_page = 1;
	int _max_stage_page = 1;
	/// <summary>
	/// Reassigned to 5 × 5 in CreatStageList; GetCurrentPagebyStageNum and UpdateStageItem rely on
	/// it matching the grid size.
	/// </summary>
	int MAX_STAGES_PER_PAGE = 25;
	bool _isCreateStageList = false;
	GameObject[] StageItem = null;

	void OnEnable()
	{
		_isPlaying = false;
		fadeAnimation.enabled = false;
		// Resets the prompt to full opacity, because a previous fade left it at alpha 0.
		fadeText.color = new Color (fadeText.color.r, fadeText.color.g, fadeText.color.b, 1.0f);

		_destColor = fadeText.color;

		fadeText.gameObject.SetActive (true);
		goFinger.SetActive (true);
		goPopupExit.SetActive (false);

		CheckGameMode ();

		// The scene load is requested here, but the rest of this method still runs in the current
		// frame.
		if (DataManager.Instance.CheckNewCharacterAcquired () == true) {
			GameManager.Instance.gameState = eGameState.GS_FreeCoin;
			LevelManager.Instance.LoadScene ("freecoin", UnityEngine.SceneManagement.LoadSceneMode.Single);
		}

		if (DataManager.Instance.IsEnableGetFreeCoin ()) {
			CheckForFreeGift ();
		}

		// Runs after the free-gift check so that, during the tutorial, the gift button is hidden
		// even when a gift is available.
		CheckButtonsForTutorial ();


	}

	void CheckForFreeGift()
	{
		goFreeGift.SetActive (true);
	}

	//tutorial
	void CheckButtonsForTutorial()
	{
		if(true == TutorialManager.Instance.IsTutorialOn)
		{
			goCharactersBtn.SetActive (false);
			goActiveBtn.SetActive (false);
			goHelpBtn.SetActive (false);
			goFreeGift.SetActive (false);
			goSetting.SetActive (false);
		}
	}


	/// <summary>
	/// The crane game counts as affordable only when the coin total is at least the cost of the Sky
	/// theme; exactly one of the active and inactive buttons is shown.
	/// </summary>
	void CheckCoinForCrainGame()
	{
		if (DataManager.Instance.Coin < GameDynamics.Instance.CoinForCrainGame (eCrainTheme.Theme_Sky)) {
			goActiveBtn.SetActive (false);
			goDeactiveBtn.SetActive (true);
		} else {
			goActiveBtn.SetActive (true);
			goDeactiveBtn.SetActive (false);
		}
	}


	public void onClick_FreeCoin()
	{
		Debug.Log ("onClick FreeCoin");
		GameManager.Instance.gameState = eGameState.GS_FreeCoin;
		LevelManager.Instance.LoadScene ("freecoin", UnityEngine.SceneManagement.LoadSceneMode.Single);

		UnityAnalyticsManager.Instance.AddCustomEvent (
			eAnalyticsType.B_FREE_COIN.ToString());
	}

	void CheckGameMode()
	{
		// The mode label is set to the name of the other mode, so in stage mode it reads ENDLESS
		// MODE. The stage picker is offered only in stage mode.
		if (DataManager.Instance.IsStageMode () == true) {
			_game_mode.text = "ENDLESS MODE";
			_stage_level.gameObject.SetActive (true);
			_stage_level.text = "LEVEL " + DataManager.Instance.GetStageLevel ().ToString ();

			goStageSelect.SetActive (true);
		} else {
			_stage_level.gameObject.SetActive (true);
			goStageSelect.SetActive (false);
			_stage_level.text = "ENDLESS MODE";
			_game_mode.text = "LEVEL MODE";


		}

	}

	public void OnClick_StageLeft()
	{
		if (_current_stage_page > 1) {
			_current_stage_page --;
		}
		// Passing 0 keeps the page just set instead of recomputing it from a stage number.
		// StageItem must already be built by ShowStageList.
		UpdateStageItem (0);
	}

	public void OnClick_StageRight()
	{
		if (_current_stage_page < _max_stage_page) {
			_current_stage_page ++;
		}
		UpdateStageItem (0);
	}

	int GetCurrentPagebyStageNum(int stage_num)
	{
		// Stages up to one page stay on page 1; beyond that, the page is the rounded-up quotient:
		// stage 30 gives 30/25 = 1.2, which rounds up to page 2, and stage 50 gives exactly 2.
		float quotient = 1;
		float divisor = MAX_STAGES_PER_PAGE;

		if (stage_num > MAX_STAGES_PER_PAGE) {			
			quotient = stage_num / divisor;		
		}
		return Mathf.CeilToInt (quotient);
	}

	void UpdateStageItem(int current_stage_num = 0)
	{		
		if (current_stage_num > 0) {
			_current_stage_page = GetCurrentPagebyStageNum (current_stage_num);
		}

		// Converts the 1-based page to a 0-based index range: page 2 covers indices 25 to 49,
		// which are stages 26 to 50.
		int start = ((_current_stage_page - 1) * MAX_STAGES_PER_PAGE);   //index          
		int end = start + MAX_STAGES_PER_PAGE - 1;

		for (int i = 0; i < StageItem.Length; i++) {			
			if (i >= start && i <= end) {
				StageItem [i].SetActive (true);
			} else {
				StageItem [i].SetActive (false);
			}
		}
		CheckPageArrows ();

		_stage_page.text = _current_stage_page.ToString () + "/" + _max_stage_page.ToString ();
	}

	/// <summary>
	/// Checks page 1 before the last page; with a single page neither arrow is shown.
	/// </summary>
	void CheckPageArrows()
	{
		if (_current_stage_page == 1) {			
			leftButton.SetActive (false);
			rightButton.SetActive (_max_stage_page > 1);
		} else if (_current_stage_page == _max_stage_page) {			
			leftButton.SetActive (true);
			rightButton.SetActive (false);
		} else {
			leftButton.SetActive (true);
			rightButton.SetActive (true);
		}
	}

	void CreatStageList()
	{
		// The number of stages in the level table decides how many buttons and pages are built;
		// for example, 60 stages gives 2.4, rounded up to 3 pages.
		float total_count = (float)LevelManager.Instance._Stages.StageLevels.Length;   //Get count from table       

		int block_form = 5;
		if ((StageItem != null) && (StageItem.Length > 0)) {			
			StageItem.Initialize ();
		}

		if (StageItem == null) {			
			StageItem = new GameObject[(int)total_count];
		}

		MAX_STAGES_PER_PAGE = block_form * block_form;

		float stages_per_page = MAX_STAGES_PER_PAGE;
		float max_page = total_count / stages_per_page;
		_max_stage_page = Mathf.CeilToInt (max_page);

		// With an empty table, CeilToInt gives 0, so the page count is raised to 1 to keep the
		// page label and arrows valid.
		if (_max_stage_page < 1) {
			_max_stage_page = 1;
		}
			
		GameObject oStageItem = (GameObject)Resources.Load ("Prefabs/StageItem");
		Button sample = oStageItem.GetComponent<Button> ();
			
		int level = 1;
		// Walks page, then row, then column, handing out levels in order. The break only leaves
		// the column loop, so after the last stage the remaining rows and pages each break at
		// once.
		for (int page = 0; page < _max_stage_page; page++) {
			for (int row = 0; row < block_form; row++) {
				for (int col = 0; col < block_form; col++) {

					if (total_count < level) {						
						break;
					}

					// Every page uses the same grid positions, so buttons on different pages
					// overlap; UpdateStageItem keeps only one page active.
					Vector3 pos = new Vector3 (sample.image.rectTransform.anchoredPosition.x + sample.image.rectTransform.rect.width * col, sample.image.rectTransform.anchoredPosition.y + sample.image.rectTransform.rect.height * row);
					Button copy = Instantiate (sample);
					copy.image.rectTransform.SetParent (goStageList.gameObject.transform);

					// block_form/2 is integer division and gives 2, so the grid is shifted two
					// sprite widths left and up. Rows go downward because the y offset is negated.
					float half_width = sample.image.sprite.rect.width * (block_form/2);						
					copy.image.rectTransform.anchoredPosition = new Vector2 (pos.x - half_width, -pos.y + half_width);

					Debug.Log ("transform x=" + copy.image.rectTransform.anchoredPosition.x + 
						" y=" + copy.image.rectTransform.anchoredPosition.y + "  stage_number" + level);

					Text level_number = copy.gameObject.GetComponentInChildren<Text> ();
					
					// Stages up to the opened level are unlocked. Character and key stages become
					// clickable only until their completion flag is set, after which they show a
					// check instead. Timer stages stay clickable either way and show their number
					// once completed.
					if (DataManager.Instance.GetOpenedStage () >= level) {
						if (LevelManager.Instance.GetStageInfo (level).stage_type == StageType.ST_BALLOON_CHAR) {
							Transform character = copy.gameObject.transform.Find ("character");
							Image character_image = character.GetComponent<Image> ();
							character_image.enabled = true;

							if ((DataManager.Instance.GetLevelStates (level) & (int)eStageLevelStates.SLS_Completed_Character) != 0) {
								Transform check = copy.gameObject.transform.Find ("check");
								Image check_image = check.GetComponent<Image> ();
								check_image.enabled = true;
							} else {
								AddListener (copy, level);
							}

						} else if (LevelManager.Instance.GetStageInfo (level).stage_type == StageType.ST_BALLOON_KEY) {
							Transform key = copy.gameObject.transform.Find ("key");
							Image key_image = key.GetComponent<Image> ();
							key_image.enabled = true;

							if ((DataManager.Instance.GetLevelStates (level) & (int)eStageLevelStates.SLS_Completed_Key) != 0) {
								Transform check = copy.gameObject.transform.Find ("check");
								Image check_image = check.GetComponent<Image> ();
								check_image.enabled = true;
							} else {
								AddListener (copy, level);
							}
						} else if (LevelManager.Instance.GetStageInfo (level).stage_type == StageType.ST_TIMER) {
							Transform timer = copy.gameObject.transform.Find ("timer_image");
							Image timer_image = timer.GetComponent<Image> ();
							timer_image.enabled = true;

							if ((DataManager.Instance.GetLevelStates (level) & (int)eStageLevelStates.SLS_Completed_Timer) != 0) {
								level_number.text = level.ToString ();
								AddListener (copy, level);
							} else {
								AddListener (copy, level);
							}
						} else {
							// Only the stage matching the current stage level gets the highlight
							// image.
							if (level == DataManager.Instance.GetStageLevel ()) {
								Transform highlight = copy.gameObject.transform.Find ("Image");
								Image highlight_image = highlight.GetComponent<Image> ();
								highlight_image.enabled = true;
							}

							level_number.text = level.ToString ();
							AddListener (copy, level);
						}
					} else {
						if (LevelManager.Instance.GetStageInfo (level).stage_type == StageType.ST_BALLOON_CHAR) {
							Transform character = copy.gameObject.transform.Find ("character");
							Image character_image = character.GetComponent<Image> ();
							character_image.enabled = true;
						} else if (LevelManager.Instance.GetStageInfo (level).stage_type == StageType.ST_BALLOON_KEY) {
							Transform key = copy.gameObject.transform.Find ("key");
							Image key_image = key.GetComponent<Image> ();
							key_image.enabled = true;
						} else if (LevelManager.Instance.GetStageInfo (level).stage_type == StageType.ST_TIMER) {
							Transform timer = copy.gameObject.transform.Find ("timer_image");
							Image timer_image = timer.GetComponent<Image> ();
							timer_image.enabled = true;
						} else {
							Transform locked_image = copy.gameObject.transform.Find ("locked_image");
							Image locked_image_image = locked_image.GetComponent<Image> ();
							locked_image_image.enabled = true;
						}						
					}

					// The highest earned combo flag wins, so a stage with both the combo 3 and
					// combo 1 flags shows only the combo 3 badge.
					if ((DataManager.Instance.GetLevelStates (level) & (int)eStageLevelStates.SLS_Completed_Combo3) != 0) {
						Transform combo_badge = copy.gameObject.transform.Find ("balloon_combo3");
						combo_badge.gameObject.SetActive (true);
					} else if ((DataManager.Instance.GetLevelStates (level) & (int)eStageLevelStates.SLS_Completed_Combo2) != 0) {
						Transform combo_badge = copy.gameObject.transform.Find ("balloon_combo2");
						combo_badge.gameObject.SetActive (true);					
					} else if ((DataManager.Instance.GetLevelStates (level) & (int)eStageLevelStates.SLS_Completed_Combo1) != 0) {
						Transform combo_badge = copy.gameObject.transform.Find ("balloon_combo1");
						combo_badge.gameObject.SetActive (true);
					} 

					StageItem [level - 1] = copy.gameObject;
					level++;
				}
			}  
		}

		_isCreateStageList = true;


	}

	public void ShowStageList()
	{		
		// The grid is built only once per component instance; later calls only re-page it to the
		// current stage level.
		if (!_isCreateStageList) {
			CreatStageList ();
		}

		UpdateStageItem (DataManager.Instance.GetStageLevel ());	
		goStageList.SetActive (true);


	}
		
	void AddListener(Button b, int value)
	{
		// The lambda captures this call's parameter, so each button keeps its own level number.
		b.onClick.AddListener (() => {
			StageButtonClicked (value);
		});
	}

	void StageButtonClicked(int stage_num)
	{	
		StartCoroutine (GotoNextStageLevel(stage_num));
	}

	IEnumerator GotoNextStageLevel(int stage_num)
	{
		// After half a second, stores the chosen level and hands control to the UI manager's
		// Result state, if a UI manager exists.
		yield return new WaitForSeconds (0.5f);

		DataManager.Instance.SetStageLevel (stage_num);
		GameManager.Instance.gameState = eGameState.GS_UI;

		if(UI_Manager.Instance) {
			UI_Manager.Instance.Set_State (UI_State.Result);
		}
	}
		
	public void ToggleStageMode()
	{		
		// The labels are refreshed before the mode is flipped, and then the "jump" level is
		// reloaded.
		CheckGameMode ();
		DataManager.Instance.SetStageMode (!DataManager.Instance.IsStageMode ());
		LevelManager.Instance.LoadLevel ("jump", false);
	}

	public void onClick_Fade()
	{
		// Play presses are ignored until the game dynamics values are ready, and while a start is
		// already in progress.
		if (GameDynamics.Instance.IsGameDynamicsValuesReady == false) {
			return;
		}

		if (_isPlaying) {
			return;
		}			

		StartCoroutine (startFade ());
	}

	/// <summary>
	/// Starts play at once without the fade; the fade path instead calls OnClick_Button_Play from
	/// Update.
	/// </summary>
	void StartGame()
	{		
		_isPlaying = true;
		goFinger.SetActive (false);
		GameManager.Instance.OnClick_Button_Play ();
	}

	IEnumerator startFade()
	{
		_isPlaying = true;
		fadeAnimation.enabled = true;
		// Stop and Rewind make the animation restart from its first frame if it ran before.
		fadeAnimation.Stop ();
		fadeAnimation.Rewind ();
		fadeAnimation.Play ();

		goHelpBtn.SetActive (false);
		goCharactersBtn.SetActive (false);
		goSetting.SetActive (false);
		goFinger.SetActive (false);

		goStageList.SetActive (false);
		goStageSelect.SetActive (false);
		_stage_level.gameObject.SetActive (false);

		gameModeButton.SetActive (false);
		goActiveBtn.SetActive (false);

		yield return new WaitForSeconds (delayTime);

		// The text fade starts only after delayTime; from here Update lowers the alpha until
		// Time.time passes _targetTime.
		_targetTime = Time.time + playTime;
		_isFading = true;
	}

	void Update()
	{
		if (_isFading) {					

			float distanceBetweenFromAndTo = _targetTime - Time.time;

			if (distanceBetweenFromAndTo < 0) {
				// complete.
				_isFading = false;
				_isPlaying = false;
				fadeText.color = new Color (fadeText.color.r, fadeText.color.g, fadeText.color.b, 0);
				GameManager.Instance.OnClick_Button_Play ();
				return;
			}

			// The remaining time is scaled to a 1-to-0 fraction: with playTime 1 and 0.25 seconds
			// left, the alpha is 0.25 × the starting alpha.
			distanceBetweenFromAndTo /= playTime;


			float alpha = distanceBetweenFromAndTo * _destColor.a;   
			fadeText.color = new Color (fadeText.color.r, fadeText.color.g, fadeText.color.b, alpha);

		} else if (Input.GetKeyUp (KeyCode.Escape)) {
			
			if (goHelp.activeSelf == true) {
				goHelp.SetActive (false);
			} else if (goStageList.activeSelf == true) {
				goStageList.SetActive (false);
			} else if (goPopupExit.activeSelf == true) {
				onClick_ClosePopup ();
			} else {
				onClick_ShowExitPopup ();
			}
		}
	}


	public void onClick_MoveCharacter()
	{
		if (_isPlaying == true) {
			return;
		}
		UI_Manager.Instance.Set_State (UI_State.Character);
	}

	public void onClick_MoveCoin()
	{
		Debug.Log ("onClick Move Coin");
	}

	public void onClick_CrainGame()
	{		
		if (_isPlaying == true) {
			return;
		}			

		UnityAnalyticsManager.Instance.AddCustomEvent (
			eAnalyticsType.B_CRAINGAME.ToString());
		
		LevelManager.Instance.LoadCrainMode ("crain");
		// The crane scene is requested before this menu's GameObject is destroyed.
		Destroy (this.gameObject);
	}

	public void onClick_ShowExitPopup()
	{
		goPopupExit.SetActive (true);
	}

	public void onClick_ClosePopup()
	{
		goPopupExit.SetActive (false);
	}

	public void onClick_ExitApp()
	{
		Application.Quit ();
	}

}
