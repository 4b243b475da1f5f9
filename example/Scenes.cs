// The two scenes as the engine would load them: every object with its inspector references, the
// prefabs the game instantiates, and the assets read from data/. Art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BoardObjects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// Scene builders run only when the engine loads the named scene, so data_folder must be set before
/// any load.
/// </summary>
static class Scenes
{
	/// <summary>
	/// Folder that Tutorial.tsv and AudioClips.tsv are read from when the Game scene is built.
	/// </summary>
	public static string data_folder;

	public static void Register()
	{
		// "Loading" holds only a GameLoader; "Game" is built by BuildGame.
		Engine.RegisterScene("Loading", () => Make<GameLoader>("Loader"));
		Engine.RegisterScene("Game", BuildGame);
	}

	// A new object holding T, under parent.
	public static T Make<T>(string name, Component parent = null) where T : Component
	{
		var go = new GameObject(name);
		// The RectTransform is added before parenting, so a canvas and every child of a UI object
		// are laid out as UI; a child of a plain Transform stays plain.
		if (typeof(T) == typeof(Canvas) || (parent != null && parent.transform is RectTransform))
			go.AddComponent<RectTransform>();
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		// GetComponent comes first, so for T = Transform the object's existing transform is
		// returned and Make<Transform> just makes an empty object.
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	static Button MakeButton(string name, Component parent, Action click)
	{
		var b = Make<Button>(name, parent);
		b.onClick.AddListener(() => click());
		return b;
	}

	// Fills every empty engine-typed inspector field (and those of the few art-only game types) with a
	// blank placeholder child named after the field, as the scene's art would.
	static readonly Type[] placeholder_types = { typeof(Bedazzle), typeof(ShineEffector), typeof(NodeSplines), typeof(BouncingCheckers), typeof(ScoreBar) };

	static bool IsArt(Type t)
	{
		// A type counts as art when its namespace starts with UnityEngine or is TMPro, or when it
		// is listed in placeholder_types.
		return (t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "TMPro")) || Array.IndexOf(placeholder_types, t) >= 0;
	}

	/// <summary>
	/// Walks the class chain from the component's own type up to, but not including, MonoBehaviour,
	/// so inherited inspector fields are filled too. Only public or [SerializeField] fields are
	/// touched, as the inspector would serialize them. Fields already holding an object are
	/// skipped, so Fill can run after hand wiring and only fills what is still empty; it returns
	/// its argument so calls chain.
	/// </summary>
	public static T Fill<T>(T c) where T : Component
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
					continue;
				// A null array becomes an empty one of its element type and gets nothing more,
				// since no branch below matches an array type.
				if (f.FieldType.IsArray && f.GetValue(c) == null)
					f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				if (f.GetValue(c) as UnityEngine.Object != null)
					continue;
				object value = null;
				// A GameObject field gets a new empty child named after the field; Material and
				// AudioClip fields get fresh assets, the clip named after the field.
				if (f.FieldType == typeof(GameObject))
					value = Make<Transform>(f.Name, c).gameObject;
				else if (f.FieldType == typeof(Material))
					value = new Material();
				else if (f.FieldType == typeof(AudioClip))
					value = new AudioClip(f.Name, 0.5f);
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract && IsArt(f.FieldType))
				{
					var go = new GameObject(f.Name);
					go.transform.SetParent(c.transform, false);
					Component made = f.FieldType == typeof(Transform) ? go.transform : go.AddComponent(f.FieldType);
					// Only game types in the global namespace, the listed art-only ones, are
					// filled recursively, so their own fields get blank children too.
					if (f.FieldType.Namespace == null)
						Fill(made);
					// A Bedazzle starts hidden; its Activate shows it and hides it again at the
					// end.
					if (made is Bedazzle)
						go.SetActive(false);
					value = made;
				}
				if (value != null)
					f.SetValue(c, value);
			}
		}
		return c;
	}

	static Vector3[] Points(int n)
	{
		return new Vector3[n];
	}

	static LevelPanelStar[] Stars(Component parent, AudioClips clips)
	{
		var stars = new LevelPanelStar[3];
		for (int i = 0; i < 3; i++)
		{
			stars[i] = Make<LevelPanelStar>("star" + (i + 1), parent);
			stars[i].clips = clips;
			Fill(stars[i]);
		}
		return stars;
	}

	// The parts every reveal panel has.
	static T Panel<T>(string name, Component canvas, AudioClips clips) where T : RevealBase
	{
		// The four point arrays hold three zeroed entries each, matching the three stars. Panel
		// does not call Fill, so callers that wire fields by hand before filling keep them, since
		// Fill skips set fields.
		var p = Make<T>(name, canvas);
		p.stars = Stars(p, clips);
		p.starting_positions = Points(3);
		p.destination_positions = Points(3);
		p.stars_alt_start = Points(3);
		p.stars_alt_end = Points(3);
		p.bg_starting_scale = new Vector3(0f, 0.1f, 1f);
		p.bg_vertical_target_scale = new Vector3(0.1f, 1f, 1f);
		p.target_color_modal = new Color(0, 0, 0, 0.5f);
		return p;
	}

	static void BuildGame()
	{
		// Clips are loaded first since the AudioManager and every panel's stars take them.
		AudioClips clips = LoadClips();

		// Game logic first: Globals.Start must set the unlocked level before the map reads it.
		Make<Globals>("Globals");
		Make<WDAchieve>("WDAchieve");
		Make<RatingManager>("RatingManager");
		Make<AdManager>("AdManager");
		Make<IAPManager>("IAPManager");
		var audio = Make<AudioManager>("AudioManager");
		audio.clips = clips;
		// One AudioSource child per audio channel, named after it, under the AudioManager; None
		// gets no source.
		foreach (eAudioTypes channel in Enum.GetValues(typeof(eAudioTypes)))
			if (channel != eAudioTypes.None)
				Make<AudioSource>(channel.ToString(), audio);
		audio.polyphonics_parent = Make<Transform>("Polyphonics");

		// Cameras: the board's (main) and the map's, far apart in the world.
		var board_camera = Make<Camera>("Main Camera");
		// Orthographic size is half the view height: the board camera sees 50 units, y -25 to 25,
		// and the map camera 800 units, y 600 to 1400, around the map at y 1000, so the two views
		// never overlap.
		board_camera.orthographicSize = 25f;
		board_camera.transform.position = new Vector3(0f, 0f, -10f);
		var map_camera = Make<Camera>("Map Camera");
		map_camera.orthographicSize = 400f;
		map_camera.transform.position = new Vector3(0f, 1000f, -10f);
		var event_system = Make<EventSystem>("EventSystem");
		var canvas = Make<Canvas>("Canvas");

		// The board.
		var board = Make<BoardManager>("BoardManager");
		board.canvas = canvas;
		board.event_system = event_system;
		board.max_touch_reach = 60f;
		board.statics_parent = Make<Transform>("Statics");
		board.draggable_parent = Make<Transform>("Draggables");
		board.background_image = Make<MeshRenderer>("Background");
		board.clue_text = Make<TextMeshProUGUI>("Clue", canvas);
		// Both tile prefabs are built once here and handed to the board.
		board.static_tile_prefab = StaticTilePrefab();
		board.draggable_tile_prefab = DraggableTilePrefab();
		var camera_movement = Make<CameraMovement>("BoardSlider");
		camera_movement.target_object = Make<Transform>("BoardSliderTarget");
		camera_movement.gameObject.AddComponent<BoxCollider>().size = new Vector3(30f, 40f, 1f);

		var scoring = Fill(Make<Scoring>("Scoring", canvas));
		scoring.score_text = Make<TextMeshProUGUI>("Score", scoring);
		board.scoring = scoring;
		var pool = Make<ScorePoolManager>("ScorePool");
		// The score pop-up's label is a TextMeshPro rather than a TextMeshProUGUI, so the pooled
		// pop-ups are world objects, not canvas UI.
		var popup = Engine.Prefab("ScorePopup").AddComponent<LetterScoring>();
		popup.label = Make<TextMeshPro>("label", popup);
		pool.score_prefab = popup;
		Make<HintSystem>("HintSystem");
		var bottom = Make<BottomSection>("BottomSection", canvas);
		bottom.panel = Make<Transform>("BottomPanel", bottom).gameObject;
		MakeButton("Hint", bottom.panel.transform, () => HintSystem.Instance.DoHint());
		var combo = Fill(Make<Combo>("Combo", canvas));
		// The banner starts hidden; Combo.ShowCombo shows it for show_duration, 1.5 s by default.
		combo.banner.SetActive(false);
		board.combo = combo;
		Fill(Make<ScreenBlur>("ScreenBlur", canvas));
		var finger = Fill(Make<TheFinger>("TheFinger"));
		var confetti = Fill(Engine.Prefab("Confetti").AddComponent<Confetti>());
		// The confetti image gets a 1600 by 800 sprite pivoted at its centre.
		confetti.img.sprite = Sprite.Create(new Texture2D(1600, 800), new Rect(0f, 0f, 1600f, 800f), new Vector2(0.5f, 0.5f));
		Fill(Make<WellDoneScreen>("WellDoneScreen", canvas)).confetti_prefab = confetti;

		// The map.
		var map_manager = Make<LevelSelectManager>("LevelSelectManager");
		var map = Make<Transform>("Map");
		map.position = new Vector3(0f, 1000f, 0f);
		var level_select = Make<LevelButtonSpawner>("LevelSelect", map);
		// One NodeSplines is shared by the button spawner and the drag region.
		var spline = Make<NodeSplines>("NodeSplines", map);
		level_select.spline = spline;
		level_select.level_select_button_prefab = LevelButtonPrefab();
		var drag = Make<LevelDragRegion>("LevelDragRegion", map);
		drag.level_select = level_select.transform;
		drag.terrain = map;
		drag.spline = spline;
		drag.cam = map_camera;
		map_manager.map = map.gameObject;
		map_manager.level_select_parent = level_select.transform;
		// The settings button opens the settings panel and hides itself; the panel's close button
		// brings it back.
		map_manager.settings_button = MakeButton("Settings", canvas, () =>
		{
			SettingsReveal.Instance.SpawnInstance();
			map_manager.ShowSettingsButton(false);
		}).gameObject;
		Fill(Make<CoinEventResponder>("Coins", canvas));

		// The panels.
		var start = Fill(Panel<StartReveal>("StartReveal", canvas, clips));
		// Play calls BoardManager.LoadTheLevel before returning the panel; Close only returns it.
		start.button0 = MakeButton("Play", start, () =>
		{
			start.PlayButtonPressedSound();
			BoardManager.Instance.LoadTheLevel();
			start.ReturnInstance();
		}).GetComponent<RectTransform>();
		start.button1 = MakeButton("Close", start, () =>
		{
			start.PlayButtonPressedSound();
			start.ReturnInstance();
		}).GetComponent<RectTransform>();
		Fill(start);

		var victory = Panel<VictoryReveal>("VictoryReveal", canvas, clips);
		// Two bonuses, one for each of the first two eBonusType values, each named after its type.
		victory.bonuses = new GameOverBonus[2];
		for (int i = 0; i < 2; i++)
		{
			victory.bonuses[i] = Fill(Make<GameOverBonus>(((eBonusType)i).ToString(), victory));
			victory.bonuses[i].bonus_type = (eBonusType)i;
		}
		victory.reward_video = Make<RewardVideoUI>("Reward", victory);
		victory.reward_video.double_it_button = Make<Button>("DoubleIt", victory.reward_video);
		victory.reward_video.coin_sprite_prefab = Engine.Prefab("Coin").AddComponent<Image>().transform;
		Fill(victory.reward_video);
		victory.continue_button = Make<Button>("Continue", victory);
		Fill(victory);

		var settings = Fill(Panel<SettingsReveal>("SettingsReveal", canvas, clips));
		// Each button sits in the part the panel shows and hides; buttons[1] holds cloud restore, buttons[2] cloud save.
		settings.buttons = new[] { settings.restore_parent.transform, Make<Transform>("CloudRestore", settings), Make<Transform>("CloudSave", settings) };
		// Each pair moves a control under its part, so switching a part off hides its control too;
		// the on and off faces of the music and of the sound button share one part.
		var parts = new (Component, GameObject)[] { (settings.music_button.transform, settings.music_parent), (settings.music_button_off.transform, settings.music_parent),
			(settings.sound_button.transform, settings.sound_parent), (settings.sound_button_off.transform, settings.sound_parent),
			(settings.facebook_login_button, settings.facebook_login_parent), (settings.facebook_logout_button, settings.facebook_logout_parent),
			(settings.gamecenter_login_button, settings.gamecenter_login_parent), (settings.googleplay_login_button, settings.googleplay_login_parent),
			(settings.achivements_button, settings.gamecenter_achievement_parent), (settings.restore_button, settings.restore_parent),
			(settings.cloud_restore, settings.buttons[1].gameObject), (settings.cloud_save, settings.buttons[2].gameObject) };
		foreach (var (button, part) in parts)
			button.transform.SetParent(part.transform, false);
		MakeButton("Video", settings, settings.WatchVideo);
		// The on and off faces call the same Toggle index, 0 for music and 1 for sound, so either
		// face switches the same setting.
		settings.music_button.AddComponent<Button>().onClick.AddListener(() => settings.Toggle(0));
		settings.sound_button.AddComponent<Button>().onClick.AddListener(() => settings.Toggle(1));
		settings.music_button_off.AddComponent<Button>().onClick.AddListener(() => settings.Toggle(0));
		settings.sound_button_off.AddComponent<Button>().onClick.AddListener(() => settings.Toggle(1));
		settings.close.AddComponent<Button>().onClick.AddListener(() =>
		{
			settings.ReturnInstance();
			LevelSelectManager.Instance.ShowSettingsButton(true);
		});

		// The coin packs, paired with the store's products in order (PopulateAndroidIAPValues); the buy button is on its background.
		// They are made before the shop, so that their Start (Hide) runs at load, before the shop's Start closes the panel.
		string[] packs = { "iap_pocketchange", "iap_booster", "iap_megavalue" };
		var rewards = new IAPRewardReveal[packs.Length];
		for (int i = 0; i < packs.Length; i++)
		{
			var pack = rewards[i] = Make<IAPRewardReveal>("Pack" + (i + 1), canvas);
			pack.id = packs[i];
			pack.button_bg = Make<Image>("Buy" + (i + 1), pack);
			pack.button = pack.button_bg.gameObject.AddComponent<Button>();
			// Fill runs first, so reward_text is the blank text it just made; the three packs show
			// 200, 500 and 1000 in order.
			Fill(pack).reward_text.text = new[] { "200", "500", "1000" }[i];
		}
		var shop = Panel<IAPReveal>("IAPReveal", canvas, clips);
		shop.coin_sprite_prefab = Engine.Prefab("ShopCoin").AddComponent<Image>().gameObject;
		shop.rewards = rewards;
		foreach (IAPRewardReveal pack in rewards)
			pack.transform.SetParent(shop.transform, false);
		Fill(shop);
		// close_button is a blank child made by Fill, so its Button can only be added afterwards.
		shop.close_button.gameObject.AddComponent<Button>().onClick.AddListener(() => shop.ReturnInstance());

		// The Facebook SDK's example pay screen: an IMGUI screen whose "Call Pay" button takes a tap.
		new GameObject("FacebookPay").AddComponent(typeof(Facebook.Unity.Example.MenuBase).Assembly.GetType("Facebook.Unity.Example.Pay"));

		// The pause menu: the main button and its four sub-buttons.
		var menu = Make<InGameMenuButton>("PauseMenu", bottom.panel.transform);
		menu.gameObject.AddComponent<Button>().onClick.AddListener(() => menu.MainMenuPressed());
		string[] names = { "Continue", "Reset", "Exit", "Skip" };
		Action[] actions = { menu.ContinueButtonPressed, menu.ResetButtonPressed, menu.ExitButtonPressed, menu.SkipLevelButtonPressed };
		// menu_buttons holds the main button at 0 and the four sub-buttons at 1 to 4.
		menu.menu_buttons = new RectTransform[5];
		menu.menu_buttons[0] = menu.GetComponent<RectTransform>() ?? menu.gameObject.AddComponent<RectTransform>();
		InGameMenuSubButton previous = null;
		for (int i = 0; i < 4; i++)
		{
			var sub = Make<InGameMenuSubButton>("Menu" + names[i], menu);
			// A for loop's variable is shared by all closures, so n keeps each button's own index;
			// without it every listener would read 4 and index past the end of actions.
			int n = i;
			sub.gameObject.AddComponent<Button>().onClick.AddListener(() => actions[n]());
			sub.menu_parent = menu;
			sub.gameObject.AddComponent<ShineEffector>();
			Fill(sub);
			// Only the last sub-button, Skip, keeps its cost label.
			if (i != 3)
				sub.cost_label = null;
			// Each sub-button links to the next through buddy_script: Continue to Reset to Exit to
			// Skip, and Skip links to none.
			if (previous != null)
				previous.buddy_script = sub;
			previous = sub;
			menu.menu_buttons[i + 1] = sub.gameObject.AddComponent<RectTransform>();
		}
		menu.main_menu_images = new[] { Make<Image>("MenuIcon", menu), Make<Image>("MenuIconOpen", menu) };
		Fill(menu);

		// The tutorial is built last; it takes the finger made above.
		Tutorial(canvas, finger);
	}

	// The bubbles come first, so that their Start hooks their events before the manager's Start
	// closes them.
	static void Tutorial(Component canvas, TheFinger finger)
	{
		// bubble_id is each bubble's index in this array, so reordering the array changes the ids.
		var bubbles = new TutorialBubbleBase[]
		{
			Make<TutorialBubble>("BubbleMain", canvas),
			Make<TutorialBubble3D>("Bubble3D", canvas),
			Make<TutorialBubbleNoArrow>("BubbleNoArrow", canvas),
			Make<TutorialBubble>("BubbleQuickFade", canvas),
			Make<TutorialBubbleFinger>("BubbleFinger", canvas),
		};
		var tutorial = Make<TutorialManager>("Tutorial", canvas);
		tutorial.version = eTutorialVersion.Fourth;
		// One data module per tutorial version; only the chosen version, Fourth, is read from
		// Tutorial.tsv, the others get empty lists.
		tutorial.data_modules = new TutorialData[(int)eTutorialVersion.Total];
		for (int i = 0; i < tutorial.data_modules.Length; i++)
			tutorial.data_modules[i] = i == (int)tutorial.version ? LoadTutorial() : new TutorialData { data = new BubbleData[0] };
		tutorial.bubbles = bubbles;
		((TutorialBubbleFinger)bubbles[4]).the_finger = finger;
		bubbles[1].is3DBubble = true;
		for (int i = 0; i < bubbles.Length; i++)
		{
			TutorialBubbleBase b = bubbles[i];
			b.bubble_id = i;
			// Only some bubble types have a "parent" field, so it is looked up by reflection and
			// set only when present.
			b.GetType().GetField("parent")?.SetValue(b, tutorial.transform);
			Fill(b);
			// The text and the check button sit on the bubble's image, so they hide when it closes.
			foreach (string part in new[] { "hint_text", "check_button" })
				(b.GetType().GetField(part)?.GetValue(b) as Component)?.transform.SetParent(((Component)b.GetType().GetField("bubble").GetValue(b)).transform, false);
			(b.GetType().GetField("check_button")?.GetValue(b) as Button)?.onClick.AddListener(() =>
			{
				b.OnCheckMarkClickedAudio();
				tutorial.OnPointerClicked();
			});
		}
		// A tap on the tutorial object itself calls the same OnPointerClicked as the check
		// buttons.
		tutorial.gameObject.AddComponent<Button>().onClick.AddListener(() => tutorial.OnPointerClicked());
		Fill(tutorial);
	}

	// The version's TutorialData asset: an entry a row of data/Tutorial.tsv, whose columns are named after BubbleData's
	// fields (a Rect's or a vector's numbers split by ",", a path's points by ";").
	static TutorialData LoadTutorial()
	{
		// Row 0 is the header, each column naming a public BubbleData field; each later row
		// becomes one entry, and empty cells keep the defaults of empty masks and path.
		string[] lines = File.ReadAllLines(Path.Combine(data_folder, "Tutorial.tsv"));
		string[] fields = lines[0].Split('\t');
		var entries = new List<BubbleData>();
		// Splits on "," and parses with the invariant culture: "1.5,2" gives 1.5 and 2.
		Func<string, float[]> numbers = s => Array.ConvertAll(s.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
		foreach (string line in lines[1..])
		{
			string[] cell = line.Split('\t');
			var d = new BubbleData { masks = new Rect[0], path = new Vector3[0] };
			for (int i = 0; i < cell.Length; i++)
			{
				FieldInfo f = typeof(BubbleData).GetField(fields[i]);
				Type t = f.FieldType;
				string v = cell[i];
				if (v == string.Empty)
					continue;
				// Strings are kept as is, a bool is true only for "1", enums parse by name, ints
				// with int.Parse, a Rect from x, y, width and height, a Vector2 from two numbers;
				// any other type is read as a path of points split by ";", so "0,1,2;3,4,5" gives
				// two points.
				float[] x = t == typeof(Rect) || t == typeof(Vector2) ? numbers(v) : null;
				f.SetValue(d, t == typeof(string) ? v : t == typeof(bool) ? v == "1" : t.IsEnum ? Enum.Parse(t, v) : t == typeof(int) ? int.Parse(v)
					: t == typeof(Rect) ? new Rect(x[0], x[1], x[2], x[3]) : t == typeof(Vector2) ? new Vector2(x[0], x[1])
					: Array.ConvertAll(v.Split(';'), p => new Vector3(numbers(p)[0], numbers(p)[1], numbers(p)[2])));
			}
			entries.Add(d);
		}
		return new TutorialData { data = entries.ToArray() };
	}

	static StaticTile StaticTilePrefab()
	{
		var tile = Engine.Prefab("StaticTile").AddComponent<StaticTile>();
		tile.gameObject.AddComponent<BoxCollider>().size = new Vector3(2.6f, 2.6f, 1f);
		// Four connectors, one per Orientation value 0 to 3, named after it and hidden at start.
		tile.connectors = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			tile.connectors[i] = Make<Transform>("connector" + (Orientation)i, tile).gameObject;
			tile.connectors[i].SetActive(false);
		}
		tile.reveal_animation = Make<Animator>("Reveal", tile);
		var contents = Make<RevealTileContents>("Contents", tile);
		tile.contents = contents;
		// Fill must come before the contents links, since contents.text takes the label Fill
		// makes.
		Fill(tile);
		contents.details = tile;
		contents.tile = tile;
		contents.anim = tile.reveal_animation;
		contents.text = tile.label.gameObject;
		// UpdateTileText fires 0.2 s into each of the three reveal clips, and BlackToWhite also
		// fires RevealContent at 0.3 s, after its text update.
		tile.reveal_animation.AddEvent("WhiteToBlack", 0.2f, "UpdateTileText");
		tile.reveal_animation.AddEvent("BlackTileFlip", 0.2f, "UpdateTileText");
		tile.reveal_animation.AddEvent("BlackToWhite", 0.2f, "UpdateTileText");
		tile.reveal_animation.AddEvent("BlackToWhite", 0.3f, "RevealContent");
		return tile;
	}

	static DraggableTile DraggableTilePrefab()
	{
		var tile = Engine.Prefab("DraggableTile").AddComponent<DraggableTile>();
		// The tile and its mover point at each other; both links are set by hand, since Fill
		// leaves game script fields empty.
		var move = tile.gameObject.AddComponent<DraggableTileMove>();
		tile.movement = move;
		move.m_tile = tile;
		move.tweenPathGuide = Make<Transform>("tweenPathGuide", tile).gameObject;
		tile.SpriteNormal = Make<SpriteRenderer>("SpriteNormal", tile).gameObject;
		tile.SpriteHead = Make<SpriteRenderer>("SpriteHead", tile).gameObject;
		Fill(tile);
		return tile;
	}

	static LevelSelectButton LevelButtonPrefab()
	{
		var button = Engine.Prefab("LevelButton").AddComponent<LevelSelectButton>();
		button.stars = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
			button.stars[i] = Make<SpriteRenderer>("star" + (i + 1), button);
		// Fill makes unlocked_parent, which the next lines extend; the stars array is already set,
		// so Fill keeps it.
		Fill(button);
		// Only the unlocked face takes touches, so a locked level does not open.
		button.unlocked_parent.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		// The load-level script sits on the same face as the collider and points back at its
		// button.
		button.unlocked_parent.AddComponent<LevelSelectLoadLevel>().button = button;
		return button;
	}

	// The AudioClips asset: silent clips named in data/AudioClips.tsv, per field, in order.
	static AudioClips LoadClips()
	{
		// Row 0 of AudioClips.tsv is a header and is skipped; each later row gives a field, a clip
		// name and a number, and rows with fewer than three cells are ignored. Rows for the same
		// field gather in file order.
		var clips = new AudioClips();
		var lists = new Dictionary<string, List<AudioClip>>();
		foreach (string line in File.ReadAllLines(Path.Combine(data_folder, "AudioClips.tsv"))[1..])
		{
			string[] cell = line.Split('\t');
			if (cell.Length < 3)
				continue;
			if (!lists.ContainsKey(cell[0]))
				lists[cell[0]] = new List<AudioClip>();
			lists[cell[0]].Add(new AudioClip(cell[1], float.Parse(cell[2], CultureInfo.InvariantCulture)));
		}
		foreach (var pair in lists)
		{
			FieldInfo f = typeof(AudioClips).GetField(pair.Key);
			// The first column must name a public AudioClips field; an array field gets all its
			// clips in order, a single field only the first.
			f.SetValue(clips, f.FieldType.IsArray ? pair.Value.ToArray() : pair.Value[0]);
		}
		return clips;
	}
}
