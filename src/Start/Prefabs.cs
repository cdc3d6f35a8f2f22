/*
 * Prefabs.Build makes every shared prefab once and keeps each in a static field or dictionary,
 * which the scene builders then read. The calls inside it run in a required order. Explosion and
 * Coin are made before the stone sets and the balloon that reference them. TutorialStones is made
 * before BuildWorlds, whose worlds receive it. The world builders share one array of stone sets,
 * so all three worlds reference the same set objects. Stone and item settings are passed by field
 * name through SceneFile.Set, mostly through the Data helper.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Part of the game's start (prefab files are not shipped): the prefabs the scenes and managers use,
/// made once at boot as assets, with the scripts, colliders, layers, tags and child names the code
/// looks for. Art is blank.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Items go on layer 8 and stepping stones on layer 31. Both constants are applied to the
	/// prefabs below.
	/// </summary>
	public const int LAYER_ITEM = 8;
	public const int LAYER_STONE = 31;

	public static Dictionary<eCharacterID, GameObject> Characters;
	public static Dictionary<eCommonEffect, ParticleSystem> Effects;
	public static GameObject Coin, Combo, Key, CharacterItem_i, CharacterItem_ii, CharacterItem_iii;
	public static GameObject Balloon, Eagle, CompetitorMarker, Marker, MarkerCurve, MarkerLanding;
	public static GameObject TutorialStones, Explosion, BgHill, BgCloud, CraneCoin;
	public static SteppingStoneManager WorldSky, WorldForest, WorldValley;
	public static StageLevel[] Stages;

	public static void Build()
	{
		Characters = new Dictionary<eCharacterID, GameObject>();
		// The loop covers every enum value from Char_Chicken to Char_Box inclusive, and each gets
		// its own prefab under its enum name.
		for (eCharacterID id = eCharacterID.Char_Chicken; id <= eCharacterID.Char_Box; id++)
		{
			Characters[id] = CharacterPrefab(id);
		}

		Effects = new Dictionary<eCommonEffect, ParticleSystem>();
		for (eCommonEffect e = eCommonEffect.CE_Coin_Collection; e <= eCommonEffect.CE_Level_Completed; e++)
		{
			// Each effect prefab is named "FX_" plus its enum name, for example
			// FX_CE_Coin_Collection.
			ParticleSystem ps = SceneFile.Prefab("FX_" + e, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			ps.duration = 0.5f;
			// Only the centre-hit and charging-jump effects get a RippleEffect.
			if (e == eCommonEffect.CE_Center_Hit || e == eCommonEffect.CE_Charging_Jump)
			{
				ps.gameObject.AddComponent<RippleEffect>();
			}
			Effects[e] = ps;
		}

		Explosion = SceneFile.Prefab("FX_Explosion", typeof(ParticleSystem), typeof(AutoDestroy));
		// The explosion's AutoDestroy is given a one-second life, set by field name.
		SceneFile.Set(Explosion.GetComponent<AutoDestroy>(), "_life_time_in_second", 1f);

		Coin = ItemPrefab<Item_Coin>("Coin", 0.4f);
		Ui.Obj(Coin.transform, "Trail", Vector3.zero).AddComponent<TrailRenderer>();
		Combo = ItemPrefab<Item_Combo>("ComboBalloon", 0.45f);
		Item_Combo combo = Combo.GetComponent<Item_Combo>();
		// One child is made per combo step. Slot i holds "Combo" + (i + 1), so the slots run from
		// Combo1 to ComboN, where N is DataManager.MAX_COMBO_SCORE.
		combo.ComboPrefabs = new GameObject[DataManager.MAX_COMBO_SCORE];
		for (int i = 0; i < combo.ComboPrefabs.Length; i++)
		{
			combo.ComboPrefabs[i] = Ui.Obj(Combo.transform, "Combo" + (i + 1), Vector3.zero, false);
		}
		Key = ItemPrefab<Item_Key>("KeyPiece", 0.45f);
		// The three character items are fixed to Pig, Sheep and Shark, one per Item_Character
		// subtype.
		CharacterItem_i = CharacterItem<Item_Character_i>(eCharacterID.Char_Pig);
		CharacterItem_ii = CharacterItem<Item_Character_ii>(eCharacterID.Char_Sheep);
		CharacterItem_iii = CharacterItem<Item_Character_iii>(eCharacterID.Char_Shark);

		Balloon = BalloonPrefab();
		Eagle = EaglePrefab();

		CompetitorMarker = SceneFile.Prefab("CompetitorMarker");
		GameObject marker = Ui.Obj(CompetitorMarker.transform, "Marker", Vector3.zero);
		CompetitorMarker competitor = marker.AddComponent<CompetitorMarker>();
		SceneFile.Set(competitor, "_rank", Ui.Obj(marker.transform, "Rank", Vector3.up).AddComponent<TextMesh>());
		SceneFile.Set(competitor, "_user_name", Ui.Obj(marker.transform, "Name", Vector3.up * 2f).AddComponent<TextMesh>());

		Marker = SceneFile.Prefab("BlankMarker", typeof(MeshRenderer), typeof(BlankMarker));
		MarkerCurve = SceneFile.Prefab("CurveMarker", typeof(MeshRenderer));
		MarkerLanding = SceneFile.Prefab("LandingMarker", typeof(MeshRenderer));
		BgHill = SceneFile.Prefab("BG_Hill", typeof(MeshRenderer));
		BgCloud = SceneFile.Prefab("BG_Cloud", typeof(MeshRenderer));
		// The crane's coin figure stands at the spawner's coin height; its body is on the board.
		CraneCoin = SceneFile.Prefab("CraneCoin", typeof(MeshRenderer), typeof(BoxCollider));
		CraneCoin.GetComponent<BoxCollider>().center = new Vector3(0f, 2.35f, 0f);
		CraneCoin.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);

		TutorialStones = TutorialStonesPrefab();
		BuildWorlds();
		BuildStages();
		BuildResources();
	}

	// ---------------------------------------------------------------- characters

	static GameObject CharacterPrefab(eCharacterID id)
	{
		// Every character is tagged "Player". Its CharacterController capsule is centred half a
		// unit up with a height of 1, so it spans the root's y 0 to 1 with a radius of 0.3.
		GameObject root = SceneFile.Prefab(id.ToString(), typeof(CharacterController), typeof(CharacterSound));
		root.tag = "Player";
		CharacterController cc = root.GetComponent<CharacterController>();
		cc.center = new Vector3(0f, 0.5f, 0f);
		cc.radius = 0.3f;
		cc.height = 1f;
		CharacterSound sound = root.GetComponent<CharacterSound>();
		// Each clip is named by the id followed by the field name, for example
		// "Char_Chicken_clip_jump", and is assigned to the field of that name.
		foreach (string clip in new[] { "_clip_jump", "_clip_charging", "_clip_landing", "_clip_death", "_clip_landing_perfect" })
		{
			SceneFile.Set(sound, clip, Ui.Sound(id + clip));
		}
		// The animated mesh lives on a child named "set", next to a trail half a unit up.
		GameObject set = Ui.Obj(root.transform, "set", Vector3.zero);
		set.AddComponent<Animator>();
		set.AddComponent<SkinnedMeshRenderer>();
		Ui.Obj(root.transform, "Trail", new Vector3(0f, 0.5f, 0f)).AddComponent<TrailRenderer>();
		return root;
	}

	/// <summary>
	/// A character figure on a stone: the pooled root holds the figure, whose object is named "set"
	/// because it becomes the player's mesh when touched.
	/// </summary>
	static GameObject CharacterItem<T>(eCharacterID id) where T : Item_Character
	{
		GameObject root = SceneFile.Prefab("CharacterItem_" + id);
		GameObject set = Ui.Obj(root.transform, "set", Vector3.zero);
		set.layer = LAYER_ITEM;
		SphereCollider col = set.AddComponent<SphereCollider>();
		col.isTrigger = true;
		col.radius = 0.45f;
		set.AddComponent<Animator>();
		set.AddComponent<SkinnedMeshRenderer>();
		// The figure's trigger and its Item_Character component sit on "set", not on the root. The
		// character id is set by field name.
		SceneFile.Set(set.AddComponent<T>(), "_char_ID", id);
		return root;
	}

	// ---------------------------------------------------------------- items

	static GameObject ItemPrefab<T>(string name, float radius) where T : Item
	{
		GameObject go = SceneFile.Prefab(name);
		go.layer = LAYER_ITEM;
		SphereCollider col = go.AddComponent<SphereCollider>();
		col.isTrigger = true;
		col.radius = radius;
		go.AddComponent<MeshRenderer>();
		go.AddComponent<T>();
		return go;
	}

	/// <summary>
	/// Takes alternating field names and values, for example ("_life_time", 1.5f), and sets each
	/// pair on `data`. It returns the same object so callers can cast it. An odd count leaves the
	/// last name without a value, and fields[i + 1] then throws IndexOutOfRangeException.
	/// </summary>
	static object Data(object data, params object[] fields)
	{
		for (int i = 0; i < fields.Length; i += 2)
		{
			SceneFile.Set(data, (string)fields[i], fields[i + 1]);
		}
		return data;
	}

	static GameObject BalloonPrefab()
	{
		GameObject go = ItemPrefab<Item_Balloon>("RandomBalloon", 0.6f);
		go.AddComponent<BalloonTouch>();
		go.AddComponent<BalloonMovement>();
		Ui.Obj(go.transform, "Mesh", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
		BalloonLook look = go.AddComponent<BalloonLook>();
		// Four colours, white, yellow, cyan and red, are passed to the balloon's look.
		SceneFile.Set(look, "_colors", new[] { Color.white, Color.yellow, Color.cyan, Color.red });
		SceneFile.Blanks(go);
		BalloonText text = go.AddComponent<BalloonText>();
		SceneFile.Set(text, "_go_count_text", Ui.Obj(go.transform, "CountText", Vector3.up).AddComponent<TextMesh>());
		SceneFile.Set(text, "_go_touch_me_text", Ui.Obj(go.transform, "HitMeText", Vector3.up * 1.5f).AddComponent<TextMesh>());

		Item_Balloon balloon = go.GetComponent<Item_Balloon>();
		// Both arrays are sized by RIT_MAX and indexed by the item type's value. Every type gets a
		// move entry and a model entry, and every model uses Coin as its item prefab.
		BalloonMoveAttributes[] moves = new BalloonMoveAttributes[(int)eRandomItemType.RIT_MAX];
		RandomItemModel[] models = new RandomItemModel[(int)eRandomItemType.RIT_MAX];
		for (eRandomItemType t = eRandomItemType.RIT_Coin; t < eRandomItemType.RIT_MAX; t++)
		{
			moves[(int)t] = (BalloonMoveAttributes)Data(new BalloonMoveAttributes(), "_type", t);
			models[(int)t] = (RandomItemModel)Data(new RandomItemModel(), "_type", t,
				"_models", Ui.Obj(go.transform, "Model_" + t, Vector3.zero, false), "_item_prefab", Coin);
		}
		List<RandomItemModelsForCharacter> characters = new List<RandomItemModelsForCharacter>();
		// Only characters with IsBalloonOnly get a balloon model entry, so the array's length
		// follows the character table.
		foreach (Character ch in GameData.CharacterTable())
		{
			if (ch.IsBalloonOnly)
			{
				characters.Add((RandomItemModelsForCharacter)Data(new RandomItemModelsForCharacter(), "_ID", ch.ID,
					"_mesh_prefab", Ui.Obj(go.transform, "Model_" + ch.ID, Vector3.zero, false)));
			}
		}
		// The key array is fixed at 3 and indexed by the eTheme values Sky to Valley.
		RandomItemModelsForKey[] keys = new RandomItemModelsForKey[3];
		for (eTheme t = eTheme.Theme_Sky; t <= eTheme.Theme_Valley; t++)
		{
			keys[(int)t] = (RandomItemModelsForKey)Data(new RandomItemModelsForKey(), "_ID", t,
				"_mesh_prefab", Ui.Obj(go.transform, "Key_" + t, Vector3.zero, false));
		}
		Data(balloon, "_balloon_move_attributes", moves, "_item_models_in_balloon", models,
			"_item_models_for_character", characters.ToArray(), "_item_models_for_key", keys);
		return go;
	}

	static GameObject EaglePrefab()
	{
		GameObject go = SceneFile.Prefab("Eagle");
		SphereCollider col = go.AddComponent<SphereCollider>();
		col.isTrigger = true;
		col.radius = 0.6f;
		Rigidbody rb = go.AddComponent<Rigidbody>();
		// A kinematic Rigidbody without gravity lets the eagle's trigger report contacts while its
		// movement comes only from its scripts.
		rb.isKinematic = true;
		rb.useGravity = false;
		GameObject body = Ui.Obj(go.transform, "Body", Vector3.zero);
		body.AddComponent<Animator>();
		body.AddComponent<SkinnedMeshRenderer>();
		Ui.Obj(body.transform, "Point_saddle", new Vector3(0f, 0.5f, 0f));

		Summonee_Flying eagle = go.AddComponent<Summonee_Flying>();
		// One material per eagle level, named Eagle_Level1 up to Eagle_LevelN, where N is
		// GameManager.MAX_EAGLE_LEVEL.
		Material[] materials = new Material[GameManager.MAX_EAGLE_LEVEL];
		for (int i = 0; i < materials.Length; i++)
		{
			materials[i] = new Material(Shader.Find("Standard"));
			materials[i].name = "Eagle_Level" + (i + 1);
		}
		SceneFile.Set(eagle, "_materials", materials);

		AnimationEventHandler_Eagle trails = body.AddComponent<AnimationEventHandler_Eagle>();
		SceneFile.Set(trails, "_trail_Left", Ui.Obj(body.transform, "TrailLeft", Vector3.left).AddComponent<TrailRenderer>());
		SceneFile.Set(trails, "_trail_Right", Ui.Obj(body.transform, "TrailRight", Vector3.right).AddComponent<TrailRenderer>());

		// The array holds one light per theme from Theme_Sky to Theme_Normal inclusive, and each
		// is named from the theme whose value is its index.
		GameObject[] lights = new GameObject[eTheme.Theme_Normal - eTheme.Theme_Sky + 1];
		for (int i = 0; i < lights.Length; i++)
		{
			lights[i] = Ui.Obj(go.transform, "Light_" + (eTheme)i, Vector3.up);
		}
		SceneFile.Set(go.AddComponent<SummoneeLight>(), "_lights", lights);
		return go;
	}

	// ---------------------------------------------------------------- stones

	/// <summary>
	/// A set of stones laid along z; its tag is its length in units.
	/// </summary>
	static GameObject StoneSet(string name, params float[] zs)
	{
		GameObject set = SceneFile.Prefab(name);
		// Every set gets the tag "16", whatever stones it holds. All sets here end at z 13 to 15.
		set.tag = "16";
		for (int i = 0; i < zs.Length; i++)
		{
			Stone(set, zs[i]);
		}
		return set;
	}

	/// <summary>
	/// Names each stone "Stone_" plus its z, which StoneAt depends on. The box is half a unit tall
	/// and centred a quarter below the origin, so its top face is at the stone's own height.
	/// </summary>
	static SteppingStone Stone(GameObject set, float z)
	{
		GameObject go = Ui.Obj(set.transform, "Stone_" + z, new Vector3(0f, 0f, z));
		go.layer = LAYER_STONE;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, -0.25f, 0f);
		box.size = new Vector3(1f, 0.5f, 1f);
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<SteppingStone>();
	}

	static SteppingStone StoneAt(GameObject set, float z)
	{
		// Looks the stone up by the same name format Stone uses, so 3f finds "Stone_3". A z that
		// was never laid makes Find return null, and GetComponent then throws.
		return set.transform.Find("Stone_" + z).GetComponent<SteppingStone>();
	}

	/// <summary>
	/// Filled by BuildWorlds and read by World by index: 0 start, 1 A, 2 B, 3 moving, 4 rotating, 5
	/// falling, 6 boom, 7 linked, 8 items.
	/// </summary>
	static GameObject[] Sets;

	static void BuildWorlds()
	{
		GameObject start = StoneSet("Set_Start", 0, 1, 2, 3, 6, 8, 11, 13);
		GameObject a = StoneSet("Set_A", 0, 2, 5, 7, 10, 12, 15);
		GameObject b = StoneSet("Set_B", 0, 3, 4, 7, 9, 12, 14);
		GameObject moving = StoneSet("Set_Moving", 0, 3, 6, 9, 12, 15);
		// The stones at z 3 and 9 slide one unit along x, over 2 and 3 seconds.
		Data(StoneAt(moving, 3), "_move_range", new Vector3(1f, 0f, 0f), "_move_duration", 2f);
		Data(StoneAt(moving, 9), "_move_range", new Vector3(1f, 0f, 0f), "_move_duration", 3f);
		GameObject rotating = StoneSet("Set_Rotating", 0, 2, 4, 7, 10, 13);
		Data(StoneAt(rotating, 4), "_rotation_range", 90f);
		Data(StoneAt(rotating, 10), "_rotation_range", 90f);
		GameObject falling = StoneSet("Set_Falling", 0, 2, 5, 7, 10, 13);
		// Both falling stones last 1.5 seconds, but only the one at z 2 gets the red warning
		// colour.
		Data(StoneAt(falling, 2), "_destroy_type", eStoneDestroyType.SDT_Falling, "_life_time", 1.5f, "_warning_color", Color.red);
		Data(StoneAt(falling, 7), "_destroy_type", eStoneDestroyType.SDT_Falling, "_life_time", 1.5f);
		GameObject boom = StoneSet("Set_Boom", 0, 3, 6, 9, 12, 14);
		// These stones take the Explosion prefab, which is why Build makes it before BuildWorlds.
		Data(StoneAt(boom, 3), "_effect_destroy", Explosion, "_life_time", 2f, "_push_player_force", 300f);
		Data(StoneAt(boom, 9), "_effect_destroy", Explosion, "_life_time", 2f, "_push_player_force", 300f);
		GameObject linked = StoneSet("Set_Linked", 0, 2, 3, 6, 9, 10, 13);
		// Stones 2 and 3, then 9 and 10, are marked connectable in adjacent pairs, each lasting
		// 2.5 seconds.
		foreach (float z in new[] { 2f, 3f, 9f, 10f })
		{
			Data(StoneAt(linked, z), "_is_connectable", true, "_life_time", 2.5f);
		}
		GameObject items = StoneSet("Set_Items", 0, 2, 5, 8, 11, 14);
		Data(StoneAt(items, 5), "_item_to_spawn_collectable", new[] { eCollectableItemType.key });
		Data(StoneAt(items, 8), "_item_to_spawn_collectable", new[] { eCollectableItemType.character_i });
		Data(StoneAt(items, 11), "_item_to_spawn_collectable", new[] { eCollectableItemType.character_ii });
		Data(StoneAt(items, 14), "_item_to_spawn_collectable", new[] { eCollectableItemType.character_iii });
		Sets = new[] { start, a, b, moving, rotating, falling, boom, linked, items };

		// All three worlds are built from the same Sets array, so they hold identical groups.
		WorldSky = World("World_Sky");
		WorldForest = World("World_Forest");
		WorldValley = World("World_Valley");
	}

	/// <summary>
	/// A world: its SteppingStoneManager with three pools of groups, easiest first. The plain easy groups
	/// begin with the start set; stone sets with a rarity mix the hazards in.
	/// </summary>
	static SteppingStoneManager World(string name)
	{
		GameObject go = SceneFile.Prefab(name);
		// The first two groups pass false for IsRandom and the later ones pass true. Every easy
		// group starts from set 0 or A, never a hazard set.
		GroupPool easy = Pool(go, "Easy", Group(go, "Basic", false, Sets[0], Sets[1], Sets[2]),
			Group(go, "Items", false, Sets[0], Sets[8], Sets[1]),
			RarityGroup(go, "Calm", RARITY.Common, Sets[1], RARITY.Common, Sets[2], RARITY.Uncommon, Sets[8]));
		GroupPool medium = Pool(go, "Medium", Group(go, "Mixed", true, Sets[1], Sets[3], Sets[2], Sets[4]),
			RarityGroup(go, "Rare", RARITY.Common, Sets[1], RARITY.Common, Sets[7], RARITY.Uncommon, Sets[3], RARITY.Rare, Sets[8]));
		GroupPool hard = Pool(go, "Hard", Group(go, "Hazards", true, Sets[5], Sets[6], Sets[4], Sets[7]),
			RarityGroup(go, "Epic", RARITY.Common, Sets[3], RARITY.Uncommon, Sets[5], RARITY.Rare, Sets[6], RARITY.Epic, Sets[8]));
		SteppingStoneManager ssm = go.AddComponent<SteppingStoneManager>();
		// Pools are ordered easy, medium, hard, each holding a fixed group and a rarity group.
		ssm._group_pools = new[] { easy, medium, hard };
		SceneFile.Set(ssm, "_tutorial_stone", TutorialStones);
		return ssm;
	}

	static GroupPool Pool(GameObject world, string name, params Group[] groups)
	{
		GroupPool pool = Ui.Obj(world.transform, name, Vector3.zero).AddComponent<GroupPool>();
		pool.Groups = groups;
		return pool;
	}

	static Group Group(GameObject world, string name, bool random, params GameObject[] sets)
	{
		Group group = Ui.Obj(world.transform, name, Vector3.zero).AddComponent<Group>();
		group.Sets = sets;
		group.IsRandom = random;
		return group;
	}

	static Group RarityGroup(GameObject world, string name, params object[] rarity_and_set)
	{
		Group group = Ui.Obj(world.transform, name, Vector3.zero).AddComponent<Group>();
		// Arguments come in rarity and set pairs, so Calm's six arguments make three StoneSets.
		// Integer division drops a trailing unpaired argument, and a pair in the wrong order
		// throws InvalidCastException.
		group.StoneSets = new StoneSet[rarity_and_set.Length / 2];
		for (int i = 0; i < group.StoneSets.Length; i++)
		{
			group.StoneSets[i] = new StoneSet { Rarity = (RARITY)rarity_and_set[i * 2], stone = (GameObject)rarity_and_set[i * 2 + 1] };
		}
		return group;
	}

	/// <summary>
	/// The tutorial's stones, which stay: the start stone, then stones 1 to 6 units ahead, shown one at a time.
	/// </summary>
	static GameObject TutorialStonesPrefab()
	{
		GameObject set = SceneFile.Prefab("TutorialStones");
		// A life time of 1000 seconds keeps the tutorial stones for the whole tutorial.
		Data(Stone(set, 0), "_life_time", 1000f);
		GameObject[] stones = new GameObject[6];
		for (int i = 0; i < stones.Length; i++)
		{
			// Stones 1 to 6 are laid at z 1 through 6 and switched off. The tutorial receives them
			// in that order to show one at a time.
			SteppingStone stone = Stone(set, i + 1);
			Data(stone, "_life_time", 1000f);
			stones[i] = stone.gameObject;
			stones[i].SetActive(false);
		}
		// The dummy coins sit one unit up, four units ahead.
		GameObject coins = Ui.Obj(set.transform, "DummyCoins", new Vector3(0f, 1f, 4f), false);
		SteppingStoneTutorial tutorial = set.AddComponent<SteppingStoneTutorial>();
		SceneFile.Set(tutorial, "_stepping_stones", stones);
		SceneFile.Set(tutorial, "_dummy_coins", coins);
		return set;
	}

	// ---------------------------------------------------------------- stages

	static void BuildStages()
	{
		GameObject one = StoneSet("Stage_1", 0, 1, 2, 3, 5, 7, 9, 12, 15);
		GameObject two = StoneSet("Stage_2", 0, 1, 3, 5, 8, 10, 13, 15);
		GameObject balloons = StoneSet("Stage_Balloon", 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15);
		// A balloon stage runs two sets: the balloon the fifth combo releases drifts ahead and takes
		// four hits, which one set is too short for.
		Stages = new[]
		{
			Stage(StageType.ST_NORMAL, 0f, one),
			Stage(StageType.ST_NORMAL, 0f, two),
			Stage(StageType.ST_TIMER, 20f, one),
			Stage(StageType.ST_BALLOON_CHAR, 0f, balloons, balloons),
			Stage(StageType.ST_NORMAL, 0f, two, one),
			Stage(StageType.ST_BALLOON_KEY, 0f, balloons, balloons),
			Stage(StageType.ST_TIMER, 25f, one, two),
			Stage(StageType.ST_NORMAL, 0f, two, two),
		};
	}

	static StageLevel Stage(StageType type, float time, params GameObject[] sets)
	{
		// A stage keeps its type, its time limit and its sets in order. Only the timer stages pass
		// a nonzero time, 20 or 25.
		return new StageLevel { stage_type = type, stage_time = time, Level = sets };
	}

	// ---------------------------------------------------------------- Resources

	static void BuildResources()
	{
		GameObject item = SceneFile.Prefab("StageItem", typeof(RectTransform));
		item.AddComponent<Image>();
		item.AddComponent<Button>();
		Ui.Label(item.transform, "Number");
		// Each of these parts gets a picture whose Image component is disabled.
		foreach (string part in new[] { "character", "check", "key", "timer_image", "Image", "locked_image" })
		{
			Ui.Picture(item.transform, part).enabled = false;
		}
		// Three combo children are named balloon_combo1 to balloon_combo3.
		for (int i = 1; i <= 3; i++)
		{
			Ui.Go(item.transform, "balloon_combo" + i, false);
		}
		SceneFile.Blanks(item);
		// The prefab is registered under the resource path "Prefabs/StageItem", where code that
		// loads by path finds it.
		SceneFile.AddResource("Prefabs/StageItem", item);

		GameObject floating = SceneFile.Prefab("FloatingTextParent", typeof(RectTransform));
		Text text = Ui.AnimatedLabel(floating.transform, "Text");
		// FloatingText plays the Animation that sits on its "Text" label.
		floating.AddComponent<FloatingText>()._anim = text.GetComponent<Animation>();
		SceneFile.Blanks(floating);
		SceneFile.AddResource("Prefabs/FloatingTextParent", floating);
	}
}
