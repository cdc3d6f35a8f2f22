/*
 * Scenes.Build takes the same arguments as SceneManager.sceneLoaded and dispatches on the scene's
 * name, building nothing for any other name. Jump makes the follow camera, the spawn, marker,
 * effect and background managers from Prefabs, then a canvas whose UI_Manager gets every panel
 * through one uiList. The HUD is built before that list because the tutorial later takes its eagle
 * button. Each panel builder adds its Comp_ component, stores the labels and objects it reads, and
 * wires buttons to that component's handlers. Prefabs.Build must already have run, since Jump
 * reads its fields and dictionaries.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Lean.Localization;

/// <summary>
/// Part of the game's start (scene files are not shipped): when a scene's name loads, its objects
/// are built into it under one root that wakes once everything is in place, as a loaded scene file
/// does. Buttons are wired to the handlers the scenes wired and named so a player can click them.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// The load mode is not used.
	/// </summary>
	public static void Build(Scene scene, LoadSceneMode mode)
	{
		GameObject root;
		switch (scene.name)
		{
			case "jump": root = Jump(); break;
			case "crain": root = Crain(); break;
			case "freecoin": root = FreeCoin(); break;
			default: return;
		}
		// The root is moved into the loaded scene first. It is activated last, once every
		// component is wired.
		SceneManager.MoveGameObjectToScene(root, scene);
		root.SetActive(true);
	}

	// ---------------------------------------------------------------- jump

	static GameObject Jump()
	{
		GameObject root = Ui.SceneRoot("jump");
		Transform r = root.transform;

		GameObject cam = Ui.Obj(r, "Camera_Jump", new Vector3(0f, 4f, -6f));
		// Camera.main finds a camera through the "MainCamera" tag.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// The settings' camera position repeats the object's own position of (0, 4, -6).
		SceneFile.Set(cam.AddComponent<CameraFollowJump>(), "_settings", new CameraSettings
		{
			_damping_position_height = 2f, _damping_position_forward = 5f, _damping_look_at = 5f,
			_look_target = new Vector3(0f, 0f, 3f), _cam_position = new Vector3(0f, 4f, -6f),
		});
		Ui.Obj(r, "EventSystem", Vector3.zero).AddComponent<EventSystem>();

		SceneFile.Set(Ui.Obj(r, "ItemSpawnManager", Vector3.zero).AddComponent<ItemSpawnManager>(), "_item_spawn_channel", Channels());
		BlankSpaceMarkerGenerator markers = Ui.Obj(r, "BlankSpaceMarkerGenerator", Vector3.zero).AddComponent<BlankSpaceMarkerGenerator>();
		SceneFile.Set(markers, "_marker_prefab", Prefabs.Marker);
		SceneFile.Set(markers, "_marker_prefab_curve", Prefabs.MarkerCurve);
		SceneFile.Set(markers, "_marker_prefab_landing", Prefabs.MarkerLanding);
		// The array is sized by the effect count, and slot i holds the effect whose enum value is
		// i.
		CommonEffectInfo[] effects = new CommonEffectInfo[Prefabs.Effects.Count];
		foreach (var e in Prefabs.Effects)
		{
			effects[(int)e.Key] = new CommonEffectInfo { _type = e.Key, _effect_prefab = e.Value };
		}
		SceneFile.Set(Ui.Obj(r, "CommonEffectManager", Vector3.zero).AddComponent<CommonEffectManager>(), "_effect_info", effects);
		BGGenerator bg = Ui.Obj(r, "BGGenerator", Vector3.zero).AddComponent<BGGenerator>();
		SceneFile.Set(bg, "_height_offset", -3f);
		// Hills repeat every 20 units and clouds every 40, both three units below the course.
		SceneFile.Set(bg, "_BG_Channels", new[]
		{
			new BGChannel { _unit_prefabs = new[] { Prefabs.BgHill }, _length = 20f },
			new BGChannel { _unit_prefabs = new[] { Prefabs.BgCloud }, _length = 40f },
		});

		GameObject canvas = Ui.Go(r, "Canvas");
		canvas.AddComponent<Canvas>();
		UI_Manager ui = canvas.AddComponent<UI_Manager>();
		// The HUD is made here rather than inside the list because its progress bar is needed
		// again for the tutorial.
		Comp_Game hud = GameUI(canvas.transform);
		ui.uiList = new uiList
		{
			goMainUI = Ui.Go(canvas.transform, "MainUI", false),
			goGameUI = hud.gameObject,
			goPlayUI = PlayUI(canvas.transform),
			goResultUI = ResultUI(canvas.transform),
			goSettingUI = SettingUI(canvas.transform),
			goPauseUI = PauseUI(canvas.transform),
			goChracterUI = CharacterUI(canvas.transform),
			goItemUI = ItemUI(canvas.transform, Ui.Obj(r, "ItemCamera", new Vector3(0f, 5000f, -1f), false)),
			goResultLevelUI = StageResultUI(canvas.transform),
		};
		Ui.Label(ui.uiList.goMainUI.transform, "MainTitle", "MAIN");

		TutorialManager tutorial = Ui.Obj(r, "TutorialManager", Vector3.zero).AddComponent<TutorialManager>();
		tutorial._reward_item = Prefabs.Coin;
		GameObject finger = Ui.Obj(tutorial.transform, "Finger", Vector3.zero);
		SceneFile.Set(tutorial, "_finger", finger);
		SceneFile.Set(tutorial, "_finger_touch", Ui.Obj(finger.transform, "Touch", Vector3.zero, false));
		// The tutorial's eagle button is the HUD's radial progress bar on the eagle meter.
		SceneFile.Set(tutorial, "_eagle_button", hud.progressBar.transform);
		return root;
	}

	static SpawnRangeInfo R(int start, int end, int min, int max)
	{
		// For example, R(5, 60, 8, 15) spawns 8 to 15 items between distances 5 and 60.
		return new SpawnRangeInfo { _distance_range_start = start, _distance_range_end = end, _spawn_count_min = min, _spawn_count_max = max };
	}

	/// <summary>
	/// Ranges along the course for each endless world, then the stage mode's own.
	/// </summary>
	static ItemSpawnChannel Channel(eCollectableItemType type, GameObject prefab, float offset, eItemPlacementProperty placement,
		bool no_stone, System.Func<SpawnRangeInfo[]> endless, System.Func<SpawnRangeInfo[]> stage)
	{
		ItemSpawnChannel channel = new ItemSpawnChannel
		{
			_item_type = type, _item_prefab = prefab, _offset_height = offset, _eItemPlacementProperty = placement,
			_allow_no_stone_spawn = no_stone, _SpawnRangeTheme = new SpawnRangeInfo_theme[0],
		};
		// Without an endless delegate, _SpawnRangeTheme stays an empty array. The three character
		// channels are built this way.
		if (endless != null)
		{
			// There is one entry per eThemeItem value up to Theme_Stage inclusive. The Theme_Stage
			// slot gets stage() and every other slot gets endless(). The delegates are called once
			// per slot, so each theme gets its own arrays rather than sharing one.
			channel._SpawnRangeTheme = new SpawnRangeInfo_theme[(int)eThemeItem.Theme_Stage + 1];
			for (int i = 0; i < channel._SpawnRangeTheme.Length; i++)
			{
				channel._SpawnRangeTheme[i] = new SpawnRangeInfo_theme
				{
					_theme = (eThemeItem)i,
					_spawn_range = i == (int)eThemeItem.Theme_Stage ? stage() : endless(),
				};
			}
		}
		return channel;
	}

	static ItemSpawnChannel[] Channels()
	{
		return new[]
		{
			Channel(eCollectableItemType.coin, Prefabs.Coin, 0f, eItemPlacementProperty.IPP_Multiple, true,
				() => new[] { R(5, 60, 8, 15), R(60, 200, 15, 30), R(200, 2000, 40, 100) }, () => new[] { R(0, 100, 4, 8) }),
			Channel(eCollectableItemType.combo, Prefabs.Combo, 0.3f, eItemPlacementProperty.IPP_Exclusive, false,
				() => new[] { R(10, 90, 6, 10), R(110, 260, 8, 14), R(300, 2000, 20, 60) }, () => new[] { R(0, 100, 3, 4) }),
			Channel(eCollectableItemType.key, Prefabs.Key, 0f, eItemPlacementProperty.IPP_Exclusive, false,
				() => new[] { R(100, 240, 1, 2) }, () => new SpawnRangeInfo[0]),
			Channel(eCollectableItemType.character_i, Prefabs.CharacterItem_i, 0f, eItemPlacementProperty.IPP_Exclusive, false, null, null),
			Channel(eCollectableItemType.character_ii, Prefabs.CharacterItem_ii, 0f, eItemPlacementProperty.IPP_Exclusive, false, null, null),
			Channel(eCollectableItemType.character_iii, Prefabs.CharacterItem_iii, 0f, eItemPlacementProperty.IPP_Exclusive, false, null, null),
		};
	}

	// ---------------------------------------------------------------- jump: panels

	static Comp_Play PlayUI(Transform canvas)
	{
		GameObject panel = Ui.Go(canvas, "PlayUI", false);
		Comp_Play p = panel.AddComponent<Comp_Play>();
		Transform t = panel.transform;
		p.fadeText = Ui.AnimatedLabel(t, "TapToStart", "TAP TO START");
		// The fade handler plays the Animation on the TapToStart label.
		p.fadeAnimation = p.fadeText.GetComponent<Animation>();
		Ui.Btn(t, "Play", p.onClick_Fade);
		p.goFinger = Ui.Go(t, "Finger");
		p._stage_level = Ui.Label(t, "StageLevel");
		p.gameModeButton = Ui.Btn(t, "Mode", p.ToggleStageMode).gameObject;
		p._game_mode = Ui.Label(p.gameModeButton.transform, "ModeLabel");
		p.goStageSelect = Ui.Btn(t, "Stages", p.ShowStageList).gameObject;
		p.goCharactersBtn = Ui.Btn(t, "Characters", p.onClick_MoveCharacter).gameObject;
		p.goActiveBtn = Ui.Btn(t, "CraneGame", p.onClick_CrainGame).gameObject;
		p.goDeactiveBtn = Ui.Go(t, "CraneGameLocked", false);
		p.goFreeGift = Ui.Btn(t, "FreeGift", p.onClick_FreeCoin, false).gameObject;
		// Settings has no handler on Comp_Play, so the lambda switches UI_Manager's state to
		// "Setting" directly.
		p.goSetting = Ui.Btn(t, "Settings", () => UI_Manager.Instance.Set_State("Setting")).gameObject;
		p.goHelp = Ui.Go(t, "Help", false);
		Ui.Label(p.goHelp.transform, "HelpText", "Hold to charge, release to jump from stone to stone.");
		// Both help lambdas capture `p` and toggle the same help panel.
		Ui.Btn(p.goHelp.transform, "CloseHelp", () => p.goHelp.SetActive(false));
		p.goHelpBtn = Ui.Btn(t, "HelpButton", () => p.goHelp.SetActive(true)).gameObject;

		p.goStageList = Ui.Go(t, "StageList", false);
		p.leftButton = Ui.Btn(p.goStageList.transform, "PagePrev", p.OnClick_StageLeft).gameObject;
		p.rightButton = Ui.Btn(p.goStageList.transform, "PageNext", p.OnClick_StageRight).gameObject;
		p._stage_page = Ui.Label(p.goStageList.transform, "Page");
		Ui.Btn(p.goStageList.transform, "CloseStages", () => p.goStageList.SetActive(false));

		p.goPopupExit = Ui.Go(t, "ExitPopup", false);
		Ui.Label(p.goPopupExit.transform, "ExitQuestion", "Exit the game?");
		Ui.Btn(p.goPopupExit.transform, "Exit", p.onClick_ExitApp);
		Ui.Btn(p.goPopupExit.transform, "Stay", p.onClick_ClosePopup);
		SceneFile.Blanks(panel);
		return p;
	}

	static Comp_Game GameUI(Transform canvas)
	{
		GameObject panel = Ui.Go(canvas, "GameUI", false);
		Comp_Game g = panel.AddComponent<Comp_Game>();
		Transform t = panel.transform;
		g.top_score = Ui.Go(t, "TopScore");
		g.topRecordText = Ui.Label(g.top_score.transform, "TopRecord");
		g.nowScoreText = Ui.Label(t, "Score");
		g.coin_icon = Ui.Go(t, "CoinIcon");
		g.nowCoinText = Ui.Label(t, "Coins");
		g.eagle_progress = Ui.Go(t, "EagleMeter");
		Button eagle = Ui.Btn(g.eagle_progress.transform, "EagleButton", g.onClickEagleButton);
		// The eagle button starts non-interactable.
		eagle.interactable = false;
		g.progressBar = eagle.gameObject.AddComponent<ProgressBar.ProgressRadialBehaviour>();
		// The eagle button's fill picture is handed to the radial progress bar by field name.
		SceneFile.Set(g.progressBar, "m_Filler", Ui.Picture(eagle.transform, "EagleFill"));
		g.eagleLevelText = Ui.Label(g.eagle_progress.transform, "EagleLevel", "Level1");
		g.ride_eagle_button = Ui.Btn(t, "RideEagle", g.OnClickedUseEagleByAds, false).gameObject;
		g.helper_line_button = Ui.Btn(t, "HelperLineAd", g.OnClickedUseHelperLineAds, false).gameObject;
		// The ad and free helper-line buttons call the same handler.
		g.free_helper_line_button = Ui.Btn(t, "HelperLineFree", g.OnClickedUseHelperLineAds, false).gameObject;
		g.helperLineCountdown = Ui.Label(t, "HelperLineCount", "", false);
		g.bonus_perfect = Ui.Go(t, "BonusPerfect");
		g.bonusPerfectScoreText = Ui.AnimatedLabel(g.bonus_perfect.transform, "PerfectText");
		g.bonusScoreText = Ui.AnimatedLabel(t, "BonusText");
		g.tutorial_img = Ui.Go(t, "TutorialImage", false);
		g.stage_timer = Ui.Go(t, "StageTimer", false);
		g.tStageTimer = Ui.Label(g.stage_timer.transform, "Timer");
		g.tStageTimer.gameObject.AddComponent<BlinkingObject>();
		g.tCurrentStageLevel = Ui.Label(Ui.Go(t, "LevelBadge", false).transform, "LevelText");
		Ui.Btn(t, "Pause", g.onClick_Pause);
		g.FailedGetCharacterSound = Ui.Sound("Failed");
		SceneFile.Blanks(panel);
		return g;
	}

	static GameObject ResultUI(Transform canvas)
	{
		GameObject panel = Ui.Go(canvas, "ResultUI", false);
		Comp_Result c = panel.AddComponent<Comp_Result>();
		Transform t = panel.transform;
		c.tTopRecord = Ui.Label(t, "BestScore");
		c.tCurrentRecord = Ui.Label(t, "RunScore");

		c.goResult = Ui.Go(t, "Result");
		Transform res = c.goResult.transform;
		Ui.Btn(res, "Replay", c.onClick_Replay);
		Ui.Btn(res, "Share", c.onClick_Shared);
		Ui.Btn(res, "ResultSettings", c.onClick_Setting);
		c.goGameCenterOn = Ui.Go(res, "Online");
		c.goGameCenterOff = Ui.Go(res, "Offline", false);
		// Three podium points sit 300 apart at y -400. MiddlePos shares SecondPos's spot.
		c.goFirstPos = Ui.Go(res, "FirstPos", true, -300f, -400f);
		c.goSecondPos = Ui.Go(res, "SecondPos", true, 0f, -400f);
		c.goThirdPos = Ui.Go(res, "ThirdPos", true, 300f, -400f);
		c.goMiddlePos = Ui.Go(res, "MiddlePos", true, 0f, -400f);
		// There are five result slots, and slot 4, the review slot, gets no button.
		c.TypeOfResult = new GameObject[5];
		c.TypeOfResult[0] = Ui.Go(res, "CraneSlot", false);
		Ui.Btn(c.TypeOfResult[0].transform, "PlayCrane", c.onClick_CrainGame);
		c.TypeOfResult[1] = Ui.Go(res, "FreeCoinSlot", false);
		Ui.Btn(c.TypeOfResult[1].transform, "GetFreeCoin", c.onClick_FreeCoin);
		c.TypeOfResult[2] = Ui.Go(res, "VideoCoinSlot", false);
		Ui.Btn(c.TypeOfResult[2].transform, "WatchVideoCoin", c.onClick_WatchVideoCoin);
		c.TypeOfResult[3] = Ui.Go(res, "BalloonSlot", false);
		c._num_for_key = Ui.Label(c.TypeOfResult[3].transform, "BalloonHint");
		c.goRedBalloonIcon = Ui.Go(c.TypeOfResult[3].transform, "RedBalloon", false);
		c.goYellowBalloonIcon = Ui.Go(c.TypeOfResult[3].transform, "YellowBalloon", false);
		c.TypeOfResult[4] = Ui.Go(res, "ReviewSlot", false);

		c.goContinue = Ui.Go(t, "ContinuePopup", false);
		Transform cont = c.goContinue.transform;
		Ui.Label(cont, "ContinueQuestion", "Continue?");
		c.continue_CountdownText = Ui.Label(cont, "ContinueCount");
		c.continue_CountdownImage = Ui.Picture(cont, "ContinueRing");
		Ui.Btn(cont, "WatchAd", c.onClick_WatchVideoForContinue);
		Ui.Btn(cont, "NoThanks", c.onClick_SkipWatchVideoForContinue);
		SceneFile.Blanks(panel);
		return panel;
	}

	static GameObject SettingUI(Transform canvas)
	{
		GameObject panel = Ui.Go(canvas, "SettingUI", false);
		Comp_Setting s = panel.AddComponent<Comp_Setting>();
		s.goSetting = Ui.Go(panel.transform, "SettingMain");
		Transform main = s.goSetting.transform;
		Transform sound = Ui.Btn(main, "Sound", s.onClick_SoundToggle).transform;
		s.goSoundOn = Ui.Label(sound, "SoundOn", "Sound ON").gameObject;
		s.goSoundOff = Ui.Label(sound, "SoundOff", "Sound OFF").gameObject;
		s.goVibration = Ui.Go(main, "Vibration");
		s.goVibrationLevelMinus = Ui.Btn(s.goVibration.transform, "VibrationMinus", s.onClick_VibrationLevelMinus).gameObject;
		s.goVibrationLevelText = Ui.Label(s.goVibration.transform, "VibrationLevel");
		s.goVibrationLevelPlus = Ui.Btn(s.goVibration.transform, "VibrationPlus", s.onClick_VibrationLevelPlus).gameObject;
		Ui.Btn(main, "Credits", s.onClick_Credit);
		Ui.Btn(main, "Language", s.onClick_Localization);
		s.goGameCenterOn = Ui.Btn(main, "Leaderboards", s.onClick_GameCenter).gameObject;
		s.goGameCenterOff = Ui.Go(main, "LeaderboardsOffline", false);
		Ui.Btn(main, "Back", s.onClick_BackUI);

		s.goCredit = Ui.Go(panel.transform, "Credit", false);
		Ui.Label(s.goCredit.transform, "CreditText", "Jumping game: design, art, sound and code by its team.");
		Ui.Btn(s.goCredit.transform, "CreditBack", s.onClick_PrevSetting);

		s.goLocalization = Ui.Go(panel.transform, "Languages", false);
		foreach (string language in LeanLocalization.Languages)
		{
			// Each language button's lambda sets CurrentLanguage to its own language name.
			string chosen = language;
			Ui.Btn(s.goLocalization.transform, language, () => LeanLocalization.CurrentLanguage = chosen);
		}
		Ui.Btn(s.goLocalization.transform, "LanguageBack", s.onClick_PrevSetting);
		return panel;
	}

	static GameObject PauseUI(Transform canvas)
	{
		GameObject panel = Ui.Go(canvas, "Pause UI", false);
		Comp_Pause p = panel.AddComponent<Comp_Pause>();
		Ui.Label(panel.transform, "Paused", "PAUSED");
		p.resumeGo = Ui.Btn(panel.transform, "Resume", p.onClick_Resume).gameObject;
		p.resumeText = Ui.Label(panel.transform, "ResumeCount");
		p.resumeTextGo = p.resumeText.gameObject;
		return panel;
	}

	static GameObject CharacterUI(Transform canvas)
	{
		GameObject panel = Ui.Go(canvas, "CharacterUI", false);
		Transform t = panel.transform;
		UI_Character uc = panel.AddComponent<UI_Character>();
		uc.trParaent = Ui.Obj(t, "Showroom", Vector3.zero).transform;
		// The sky, forest and valley tabs pass indices 0, 1 and 2. Each tab's "on" image is a
		// child of its button.
		uc._go_theme_sky_active_img = Ui.Go(Ui.Btn(t, "SkyTab", () => uc.SetCurrentThemeTabByIndex(0)).transform, "SkyTabOn", false);
		uc._go_theme_forest_active_img = Ui.Go(Ui.Btn(t, "ForestTab", () => uc.SetCurrentThemeTabByIndex(1)).transform, "ForestTabOn", false);
		uc._go_theme_valley_active_img = Ui.Go(Ui.Btn(t, "ValleyTab", () => uc.SetCurrentThemeTabByIndex(2)).transform, "ValleyTabOn", false);
		Comp_CharInput input = panel.AddComponent<Comp_CharInput>();
		input.uiChar = uc;
		// The character input gets a value of 50.
		input.revokePosVal = 50f;
		Ui.Btn(t, "Prev", input.LeftIndex);
		Ui.Btn(t, "Next", input.RightIndex);
		Ui.Btn(t, "Random", uc.onClick_SelectRandomChar);

		GameObject info = Ui.Go(t, "CharacterInfo");
		Comp_Character cc = info.AddComponent<Comp_Character>();
		cc.uiChar = uc;
		cc.characterNameText = Ui.Label(info.transform, "CharName");
		cc.mapNameText = Ui.Label(info.transform, "MapName");
		cc.coinText = Ui.Label(info.transform, "CharCoins");
		cc.characterCntText = Ui.Label(info.transform, "CharCount");
		cc.descriptionText = Ui.Label(info.transform, "Description");
		// All purchase and select buttons are wired to the shared UI_Character, while
		// Comp_Character gets them grouped in one CharacterSelectType.
		cc.buttonType = new CharacterSelectType
		{
			goNoMoney = Ui.Btn(info.transform, "NoMoney", uc.onClick_Nomoney, false).gameObject,
			goBuy = Ui.Btn(info.transform, "Buy", uc.onClick_BuyChar, false).gameObject,
			goSelect = Ui.Btn(info.transform, "Select", () => uc.onClick_SelectChar(), false).gameObject,
			goBalloon_locked = Ui.Go(info.transform, "BalloonLocked", false),
			goBalloon_unlocked = Ui.Go(info.transform, "BalloonUnlocked", false),
			goPlayByAds = Ui.Btn(info.transform, "PlayByAds", uc.PlayByVideoAds, false).gameObject,
		};
		Ui.Btn(t, "CharBack", cc.onClick_PrevState);
		SceneFile.Blanks(panel);
		return panel;
	}

	static GameObject ItemUI(Transform canvas, GameObject camera)
	{
		GameObject panel = Ui.Go(canvas, "ItemUI", false);
		Comp_Item item = panel.AddComponent<Comp_Item>();
		item._got_item_name = Ui.Label(panel.transform, "ItemName");
		camera.AddComponent<Camera>();
		// The item panel receives the ItemCamera object after it gains a Camera. That object sits
		// at y 5000, away from the course.
		item._item_ui_cam = camera;
		return panel;
	}

	static GameObject StageResultUI(Transform canvas)
	{
		GameObject panel = Ui.Go(canvas, "StageResultUI", false);
		Comp_LevelResult lr = panel.AddComponent<Comp_LevelResult>();
		Transform t = panel.transform;
		lr.goBalloons = Ui.Go(t, "Balloons");
		for (int i = 1; i <= 4; i++)
		{
			// All four balloons start gray. Balloon4 alone gets false for the flag the first three
			// get true.
			Ui.Picture(lr.goBalloons.transform, "Balloon" + i, i < 4).color = Color.gray;
		}
		lr.goTitleText = Ui.Label(t, "StageTitle", "", false).gameObject;
		lr.goTimeOver = Ui.Label(t, "TimeOver", "TIME OVER", false).gameObject;
		lr.goTimer = Ui.Go(t, "TimerBadge", false);
		lr.goKeyIcon = Ui.Go(t, "KeyIcon", false);
		lr.goCoinBonus = Ui.Label(t, "BonusCoinLabel", "", false).gameObject;
		lr.goCoinBonusText = Ui.Label(lr.goCoinBonus.transform, "BonusCoinCount");
		// Retry and NextStage call Comp_LevelResult's Replay and PlayNextStage.
		lr.goReplyBtn = Ui.Btn(t, "Retry", lr.Replay).gameObject;
		lr.goNextBtn = Ui.Btn(t, "NextStage", lr.PlayNextStage).gameObject;
		lr.goWatchAds = Ui.Btn(t, "WatchAdForCoins", lr.ClickAdsCoin, false).gameObject;
		lr.goUFO = Ui.Go(t, "UFO", false);
		return panel;
	}
}
