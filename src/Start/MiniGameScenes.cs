/*
 * Builds the object trees for the crane game and the pinata scenes, each under a root from
 * Ui.SceneRoot that Scenes.Build moves into the loaded scene and then activates. Crain hangs a
 * CrainGame on the crane and fills its fields with the board, the UFO beam, the spawner, every
 * panel, label, button and sound it drives. It then gives a ThemeSelectManager the game, the start
 * button, the figure list and one CrainTheme per theme. FreeCoin does the same for a
 * FreeCoinManager, handing each of its fields over by name through SceneFile.Set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Part of the game's start (scene files are not shipped): the crane game's scene "crain" and the
/// pinata's scene "freecoin". Each brings its own camera, since the jump scene's is switched off.
/// </summary>
public static partial class Scenes
{
	// ---------------------------------------------------------------- crain

	static GameObject Crain()
	{
		GameObject root = Ui.SceneRoot("crain");
		Transform r = root.transform;
		Ui.Obj(r, "CraneCamera", new Vector3(0f, 8f, -8f)).AddComponent<Camera>();
		Ui.Obj(r, "EventSystem", Vector3.zero).AddComponent<EventSystem>();
		BoxCollider floor = Ui.Obj(r, "Board", new Vector3(0f, -0.5f, 0f)).AddComponent<BoxCollider>();
		// The board is 1 unit thick and centred at y = -0.5, so its top face lies at y = 0 across
		// a 30 by 30 area.
		floor.size = new Vector3(30f, 1f, 30f);

		// The crane moves itself by the joystick; its UFO's beam is a trigger reaching down to the
		// figures, not to the board.
		GameObject crane = Ui.Obj(r, "Crane", new Vector3(0f, 3f, 0f));
		CrainGame game = crane.AddComponent<CrainGame>();
		game.speed = 4f;
		game.UFOObj = Ui.Obj(crane.transform, "UFO", Vector3.zero);
		SphereCollider beam = game.UFOObj.AddComponent<SphereCollider>();
		beam.isTrigger = true;
		// The crane sits at y = 3, so the beam sphere's centre is at world y = 0.8. With a radius
		// of 0.7 it spans y 0.1 to 1.5, which stays just above the board's top at 0.
		beam.center = new Vector3(0f, -2.2f, 0f);
		beam.radius = 0.7f;
		// Unity sends trigger messages only when one of the two colliders has a Rigidbody. Being
		// kinematic, this one follows the crane's movement without physics pushing it.
		game.UFOObj.AddComponent<Rigidbody>().isKinematic = true;
		SceneFile.Set(game.UFOObj.AddComponent<UFO>(), "_beamObj", Ui.Obj(game.UFOObj.transform, "Beam", Vector3.zero, false));

		CharacterSpawner spawner = Ui.Obj(r, "CharacterSpawner", Vector3.zero).AddComponent<CharacterSpawner>();
		spawner.CharacterSpwanPosObj = Ui.Obj(r, "SpawnArea", new Vector3(0f, 0.5f, 0f));
		spawner.CoinObj = Prefabs.CraneCoin;
		// The game and the spawner get the same SpawnArea object, so both read one spawn position.
		game.CharacterSpwanPosObj = spawner.CharacterSpwanPosObj;

		GameObject canvas = Ui.Go(r, "Canvas");
		canvas.AddComponent<Canvas>();
		Transform c = canvas.transform;
		game.StartUI = Ui.Go(c, "CraneStartUI");
		game.coin_for_game_start = Ui.Label(game.StartUI.transform, "CranePrice");
		game.coin_amount_start = Ui.Label(game.StartUI.transform, "CraneCoins");
		// The start button is kept in a local because the theme manager receives it further down.
		GameObject start = Ui.Btn(game.StartUI.transform, "CraneStart", game.StartGame).gameObject;
		Ui.Btn(game.StartUI.transform, "CraneBack", game.BackToMainPage);

		game.ResultUI = Ui.Go(c, "CraneResultUI", false);
		Transform res = game.ResultUI.transform;
		game.coin_for_game_result = Ui.Label(res, "CraneResultPrice");
		game.coin_amount_result = Ui.Label(res, "CraneResultCoins");
		game.MapTitle = Ui.Label(res, "CraneMap");
		game.CharacterName = Ui.Label(res, "CraneCaught");
		game.ResultPickedEffect = Ui.Go(res, "CranePickedEffect", false);
		game.Character_pos = Ui.Obj(res, "CranePrize", Vector3.zero);
		game.ResultUIType1 = Ui.Go(res, "CraneAgain", false);
		// Replay calls the same StartGame handler as the start button.
		Ui.Btn(game.ResultUIType1.transform, "CraneReplay", game.StartGame);
		game.ResultUIType2 = Ui.Go(res, "CraneNoCoins", false);
		Ui.Label(game.ResultUIType2.transform, "CraneNoCoinsText", "Not enough coins");
		game.ResultUIType_Continue = Ui.Go(res, "CraneContinue", false);
		game.ContinueCount = Ui.Label(game.ResultUIType_Continue.transform, "CraneContinueCount");
		Ui.Btn(game.ResultUIType_Continue.transform, "CraneWatchAd", game.StartAdsForContinueCrainGame);
		Ui.Btn(game.ResultUIType_Continue.transform, "CraneSkipAd", game.onClick_SkipWatchVideoForContinue);
		Ui.Btn(res, "CranePlayCaught", game.StartJumpGameWithPickedCharacter);
		Ui.Btn(res, "CraneResultBack", game.BackToMainPage);

		game.CrainGameControlObj = Ui.Go(c, "CraneControls", false);
		game.timer_for_game = Ui.Label(Ui.Go(c, "CraneTimerBox").transform, "CraneTimer");
		game.countDownGo = Ui.Go(c, "CraneCountDown", false);
		game.resumeText = Ui.Label(game.countDownGo.transform, "CraneCountText");
		game.resumeGo = Ui.Go(game.countDownGo.transform, "CraneResume", false);
		// Setting the pivot to zero makes the joystick's position refer to its bottom-left corner.
		// Its size is 300 by 300.
		RectTransform stick = (RectTransform)Ui.Picture(c, "Joystick", false).transform;
		stick.pivot = Vector2.zero;
		stick.sizeDelta = new Vector2(300f, 300f);
		Ui.Picture(stick, "JoystickKnob");
		game.virtual_joystic = stick.gameObject.AddComponent<VirtualJoystick>();
		game.CrainGameReadyBGM = Ui.Sound("CraneReady");
		game.CrainGameBGM = Ui.Sound("Crane");
		game.GetCharacterSound = Ui.Sound("CraneCaught");
		game.FailedGetCharacterSound = Ui.Sound("CraneFailed");

		// The theme tabs: a tab selects an unlocked theme; its lock holds the puzzle of key pieces
		// and, once they are all in, the button that unlocks the theme with coins.
		game.ThemeSelectUI = Ui.Go(c, "CraneThemes");
		ThemeSelectManager themes = game.ThemeSelectUI.AddComponent<ThemeSelectManager>();
		themes._obj_craingame = game;
		SceneFile.Set(themes, "_go_start_button", start);
		game.CharacterLiet = Ui.Go(c, "CraneFigures");
		// Ten figure slots, named Figure0 to Figure9, go under CharacterLiet, which the theme
		// manager also receives.
		for (int i = 0; i < 10; i++)
		{
			Ui.Picture(game.CharacterLiet.transform, "Figure" + i, false);
		}
		SceneFile.Set(themes, "_go_chacter_list", game.CharacterLiet);
		// The array is sized by Theme_Max and indexed by each theme's enum value, so slot order
		// follows the enum.
		CrainTheme[] list = new CrainTheme[(int)eCrainTheme.Theme_Max];
		for (eCrainTheme type = eCrainTheme.Theme_Sky; type < eCrainTheme.Theme_Max; type++)
		{
			// The value is copied into a variable declared inside the body because the loop
			// variable `type` is shared across iterations. Lambdas that captured it would all see
			// Theme_Max once the loop ends.
			int index = (int)type;
			// The "Theme_" prefix is stripped for object names. For example, Theme_Sky gives
			// "Sky", then "SkyBoard", "CraneSky", "SkyLock" and so on.
			string name = type.ToString().Substring("Theme_".Length);
			CrainTheme theme = new CrainTheme { _type = type, _fog = true };
			theme._Prefab = Ui.Obj(r, name + "Board", Vector3.zero, false);
			theme._sky_box = new Material(Shader.Find("Skybox/Procedural")) { name = name + "Sky" };
			Button tab = Ui.Btn(game.ThemeSelectUI.transform, "Crane" + name, () => themes.SelectTheme(index), false);
			theme._go_puzzle_compleated = tab.gameObject;
			theme._go_selected = Ui.Go(tab.transform, name + "Selected", false);
			theme._go_lock = Ui.Picture(game.ThemeSelectUI.transform, name + "Lock").gameObject;
			Transform lockT = theme._go_lock.transform;
			theme._go_puzzle = Ui.Go(lockT, name + "Puzzle");
			// The number of pieces comes from LevelManager.Instance, which must exist before this
			// scene is built. The count is read again on each pass of the loop.
			for (int p = 0; p < LevelManager.Instance.GetKeyPieceByTheme(type); p++)
			{
				Ui.Picture(theme._go_puzzle.transform, name + "Piece" + p);
			}
			theme._t_requirement = Ui.Label(lockT, name + "Requirement");
			theme._t_requirement_amount_of_key = Ui.Label(lockT, name + "KeysNeeded");
			theme._t_coin_amount_for_unlock_disabled = Ui.Label(lockT, name + "UnlockPrice");
			// Unlock buttons use the same captured index as the tabs, so each one unlocks its own
			// theme.
			theme._go_coin_for_unlock = Ui.Btn(lockT, "Unlock" + name, () => themes.UnlockTheme(index), false).gameObject;
			theme._t_coin_amount_for_unlock = Ui.Label(theme._go_coin_for_unlock.transform, name + "UnlockCoins");
			theme._go_help = Ui.Label(game.ThemeSelectUI.transform, name + "Help", "Collect the key pieces to open this map.").gameObject;
			list[index] = theme;
		}
		SceneFile.Set(themes, "_themes", list);
		SceneFile.Blanks(root);
		return root;
	}

	// ---------------------------------------------------------------- freecoin

	static GameObject FreeCoin()
	{
		GameObject root = Ui.SceneRoot("freecoin");
		Transform r = root.transform;
		Ui.Obj(r, "PinataCamera", new Vector3(0f, 1f, -6f)).AddComponent<Camera>();
		Ui.Obj(r, "EventSystem", Vector3.zero).AddComponent<EventSystem>();

		GameObject pinata = Ui.Obj(r, "Pinata", new Vector3(0f, 2f, 0f));
		pinata.AddComponent<MeshRenderer>();
		// With gravity off, the pinata's Rigidbody leaves it at its starting height of 2.
		pinata.AddComponent<Rigidbody>().useGravity = false;

		GameObject manager = Ui.Obj(r, "FreeCoinManager", Vector3.zero);
		FreeCoinManager m = manager.AddComponent<FreeCoinManager>();
		SceneFile.Set(m, "_object_to_open", pinata);
		SceneFile.Set(m, "_open_effect", Prefabs.Explosion);
		SceneFile.Set(m, "_pinata_hit_sound", Ui.Sound("PinataHit"));
		SceneFile.Set(m, "_result_ui_sound", Ui.Sound("PinataPrize"));

		GameObject canvas = Ui.Go(r, "Canvas");
		canvas.AddComponent<Canvas>();
		Transform c = canvas.transform;
		SceneFile.Set(m, "_current_coin_text", Ui.Label(c, "PinataCoins"));
		// The open button is wired to the manager's own handler and is also handed to the manager
		// so that it can hide or show the button.
		SceneFile.Set(m, "_ui_button_get_coin", Ui.Btn(c, "OpenPinata", m.StartOpenSequenceByUIButton).gameObject);
		GameObject result = Ui.Go(c, "CoinPrize", false);
		SceneFile.Set(m, "result_ui", result);
		SceneFile.Set(m, "_current_coin_text_result", Ui.Label(result.transform, "PrizeCoins"));
		// PrizeStand is placed under the scene root rather than the canvas, as a world object for
		// the prize.
		SceneFile.Set(m, "result_ui_character", Ui.Obj(r, "PrizeStand", new Vector3(0f, 0f, 0f)));
		SceneFile.Set(m, "_character_name", Ui.Label(c, "PrizeName"));
		SceneFile.Set(m, "start_game_btn", Ui.Btn(c, "PlayWithNew", m.StartWithAcquiredCharacter, false).gameObject);
		SceneFile.Set(m, "back_to_game_btn", Ui.Btn(c, "PinataBack", m.GoBackToMainScene, false).gameObject);
		return root;
	}
}
