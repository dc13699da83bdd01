// The game's scene, built in C# where Unity would load it from the editor: every object, component and
// inspector value that the game's scripts read, with blank placeholder assets (named textures, clips with a
// name and a length, materials with _TintColor). Prefabs sit under an inactive holder, so they never run.
using UnityEngine;

/// <summary>
/// Each public field keeps a component that is built here, so the host and other code can reach the
/// game's main parts without searching the scene; the constructor wires them to one another in a
/// single pass.
/// </summary>
public class Scene {
	public readonly GameSequence Sequence;
	public readonly Score Score;
	public readonly Popper Popper;
	public readonly Tempo Tempo;
	public readonly PlayerAnim Player;
	public readonly OrbitMover Mover;
	public readonly MainMenu MainMenu;
	public readonly RoundResult RoundResult;
	public readonly AllResult AllResult;
	public readonly ScoreUI ScoreUI;
	public readonly SoundCrossFader CrossFader;
	public readonly Ground Ground;
	public readonly CrowdPopper CrowdPopper;

	/// <summary>
	/// Prefab() parents every template to this transform, so it has to be set before the first
	/// Prefab call in the constructor.
	/// </summary>
	readonly Transform mPrefabs;

	public Scene() {
		var holder = new GameObject("Prefabs");
		// The holder is deactivated before anything is parented under it.
		holder.SetActive(false);
		mPrefabs = holder.transform;

		// Cameras. The main camera comes first: billboards look it up when they wake.
		GameObject cam = Make("Main Camera", null, 500, 3, -6);
		// Camera.main scans the objects tagged MainCamera and returns the first enabled Camera, so
		// this tag and the Camera added next are both needed for it to return this camera.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		var focus = cam.AddComponent<FocusToPlayer>();
		var copyParam = cam.AddComponent<CameraCopyParam>();
		GameObject uiCam = Make("UI Camera", null);
		var viewport = uiCam.AddComponent<UIViewport>();
		viewport.sourceCamera = cam.GetComponent<Camera>();
		// The corners are children of the main camera at depth 5: x runs from -2 to 2 and y from 1
		// to -1, a 4-by-2 rectangle.
		viewport.topLeft = Make("ViewportTopLeft", cam.transform, -2, 1, 5).transform;
		viewport.bottomRight = Make("ViewportBottomRight", cam.transform, 2, -1, 5).transform;
		copyParam.TargetCamera = uiCam.GetComponent<Camera>();

		// The runner circles the world's centre. OrbitMover aims RotSpeed * deltaTime radians ahead
		// and steps BaseSpeed, so the orbit holds only where that arc outruns the step: radius 500.
		GameObject world = Make("World", null);
		GameObject runner = Make("Player", null, 500, 0, 0);
		runner.tag = "Player";
		// Animation.AddClip keeps the first clip it gets as the default, so a bare Play() on the
		// runner starts Wait.
		Clips(runner, WrapMode.Loop, 1, "Wait", "Walk", "RunOrg");
		Clips(runner, WrapMode.Once, 0.8f, "Damage");
		Clips(runner, WrapMode.Once, 0.3f, "AttackL", "AttackR");
		Mover = runner.AddComponent<OrbitMover>();
		Mover.Target = world.transform;
		Player = runner.AddComponent<PlayerAnim>();
		runner.AddComponent<LateUpdater>();
		Player.Mover = Mover;
		Player.DamageEffect = Prefab("DamageEffect");
		Player.DamegeHeight = 1;
		Player.DamegeRange = 0.2f;
		Player.LeafEffect = Make("LeafEffect", runner.transform).AddComponent<ParticleSystem>();
		Player.SlashSounds = Sounds(0.4f, "Slash1", "Slash2");
		Player.DamageSound = new AudioClip("Damaged", 0.6f);
		Player.UnShethe = Make("UnShethe", runner.transform);
		Player.ShetheSword = Make("ShetheSword", runner.transform);
		GameObject sword = Make("Sword", runner.transform, 0.5f, 1, 0.5f);
		// PosA and PosB sit under the sword, with PosB one unit along the sword's local z, so the
		// trail spans the blade while its own object stays at the root.
		Player.TrailRenderer = Trail(Make("SwordTrail", null));
		Player.TrailRenderer.PosA = Make("PosA", sword.transform).transform;
		Player.TrailRenderer.PosB = Make("PosB", sword.transform, 0, 0, 1).transform;

		// The scarf: a chain of rigidbodies pushed about by the wind.
		GameObject scarf = Make("Scarf", runner.transform, 0, 1.5f, -0.2f);
		scarf.AddComponent<ForceSender>();
		scarf.AddComponent<JointParamSetter>();
		Transform link = scarf.transform;
		// Each piece is a child of the one before it and sits 0.2 further back, so Scarf1, Scarf2
		// and Scarf3 lie 0.2, 0.4 and 0.6 behind the scarf along its local z.
		for (int i = 1; i <= 3; i++) {
			GameObject piece = Make("Scarf" + i, link, 0, 0, -0.2f);
			var body = piece.AddComponent<Rigidbody>();
			body.useGravity = false;
			// Rigidbody.Step scales velocity by max(0, 1 - drag * dt) each frame, so at 1/60 s a
			// drag of 10 keeps about 83% of the speed (1 - 10/60).
			body.drag = 10;
			piece.AddComponent<CharacterJoint>();
			link = piece.transform;
		}
		// The scarf object has no Rigidbody of its own, so the torque target comes from one of its
		// pieces, which must already exist.
		scarf.AddComponent<AddCounterTorque>().Target = scarf.GetComponentInChildren<Rigidbody>();

		// Enemies pop ahead of the runner, on the beat of side 0.
		GameObject popper = Make("Popper", runner.transform, 0, 0, 1);
		Tempo = popper.AddComponent<Tempo>();
		// Tempo and Popper share an object one unit ahead of the runner, so the popper moves with
		// him.
		Popper = popper.AddComponent<Popper>();
		// Enemies come in from the left, end beside the runner and face the point ahead of him.
		Popper.MoveTarget = Make("MoveTarget", runner.transform, -1, 0, 1.5f).transform;
		Popper.PopObject = EnemyPrefab();

		GameObject music = Make("Music", null);
		CrossFader = music.AddComponent<SoundCrossFader>();
		for (int i = 0; i < 2; i++) {
			var loop = Make("Side" + i, music.transform).AddComponent<LoopSound>();
			// Each side loops a 40-long clip with loop points 4 and 36; Side0 and Side1 are the
			// names that the Find on the next used line depends on.
			loop.LoopAudioClip = new AudioClip("Side" + i, 40);
			loop.LoopStartMSec = 4;
			loop.LoopEndMSec = 36;
		}
		// Tempo follows Side0 only, so a renamed child makes Find return null and the .gameObject
		// call throw.
		Tempo.TargetAudio = music.transform.Find("Side0").gameObject;
		CrossFader.ClearMESounrce = Prefab("ClearME");
		// The AudioSource goes onto the same prefab object that is already stored, so adding it
		// after the assignment still reaches CrossFader.
		CrossFader.ClearMESounrce.AddComponent<AudioSource>();
		CrossFader.ClearedME = new AudioClip("Cleared", 6);

		Make("PlaneTextures", null).AddComponent<PlaneTextures>();

		// Score starts before the menu, which reads the best score when it opens.
		GameObject game = Make("Game", null);
		Sequence = game.AddComponent<GameSequence>();
		Score = game.AddComponent<Score>();

		GameObject leaf = Prefab("Leaf");
		var petal = leaf.AddComponent<Leaf>();
		petal.GravityRange = new Vector2(0.02f, 0.05f);
		petal.VelBase = new Vector3(0.5f, 0, 0);
		petal.Vel = new Vector3(1, 0.5f, 0.5f);
		petal.Rot = new Vector3(0, 90, 180);
		Mesh(leaf, "Petal");
		// This single emitter, 8 up and 10 ahead of the camera, is also handed to AllResult and
		// GameSequence further down.
		GameObject sakuraParticle = Make("SakuraParticle", cam.transform, 0, 8, 10);
		sakuraParticle.AddComponent<LeafPopper>().Leaf = leaf;
		// The tree and the camera emitter pop the same leaf prefab.
		Make("SakuraTree", world.transform, 0, 0, 20).AddComponent<Instanciater>().PopObject = leaf;

		GameObject ui = Make("UI", null);
		var sound = Make("SoundManager", null).AddComponent<SoundManager>();
		GameObject slider = Make("VolumeSlider", ui.transform);
		sound.VolumeSlider = slider.AddComponent<UISlider>();
		// UISlider.sliderValue sends OnSliderChange to its own object, so the receiver has to sit
		// on that object. The value starts at 1 and is clamped to 0..1, and only a change is sent:
		// "slide VolumeSlider 0.5" sends 0.5, while 1 or 1.5 sends nothing.
		slider.AddComponent<VolumeSliderReciever>();

		GameObject menu = Make("MainMenu", ui.transform);
		// The close clip sits on the menu and the open clip on its MenuAnim child, so each has its
		// own Animation.
		Clips(menu, WrapMode.Once, 0.5f, "MainMenuClose");
		MainMenu = menu.AddComponent<MainMenu>();
		MainMenu.AnimTarget = Make("MenuAnim", menu.transform);
		Clips(MainMenu.AnimTarget, WrapMode.Once, 0.5f, "MainMenuOpen");
		MainMenu.BeginItem = MenuItem(menu, "BeginItem", "Begin");
		MainMenu.HowToItem = MenuItem(menu, "HowToItem", "How To Play");
		MainMenu.TweetItem = MenuItem(menu, "TweetItem", "Tweet");
		var begin = MainMenu.BeginItem.AddComponent<MainMenuBeginButton>();
		begin.DisableTarget = menu;
		begin.AnimTarget = menu;
		// This name must match the clip added to the menu; Animation.Play returns false for an
		// unknown name.
		begin.AnimName = "MainMenuClose";
		begin.Sequence = Sequence;
		MainMenu.TweetItem.AddComponent<TweetButton>();
		var rotate = MainMenu.BeginItem.AddComponent<SakuraRotate>();
		rotate.Target = Make("Sakura", MainMenu.BeginItem.transform);
		rotate.AnimName = "SakuraSpin";
		Clips(rotate.Target, WrapMode.Loop, 2, rotate.AnimName);

		GameObject howTo = Make("HowToPlayInfo", ui.transform);
		howTo.AddComponent<HowToPlay>();
		Clips(howTo, WrapMode.Once, 0.5f, "HowToPlayOpen");
		// The component is added in a disabled state.
		howTo.AddComponent<ActiveAnimation>().enabled = false;
		Label(howTo, "Text", "Slash on the beat: any key or click");
		var anyKey = Label(ui, "PressAnyKey", "Press any key").gameObject.AddComponent<AnyKeyToAnimation>();
		anyKey.Target = howTo;
		anyKey.AnimName = "HowToPlayOpen";
		// The label switches itself off and plays HowToPlayOpen, the clip added to howTo above.
		anyKey.DisableTarget = anyKey.gameObject;
		anyKey.Audio = new AudioClip("Open", 0.5f);

		GameObject result = Make("RoundResult", ui.transform);
		RoundResult = result.AddComponent<RoundResult>();
		RoundResult.EnterAnimName = "RoundResultEnter";
		RoundResult.ExitAnimName = "RoundResultExit";
		// Enter is added first, so it becomes the result's default clip.
		Clips(result, WrapMode.Once, 1, RoundResult.EnterAnimName);
		Clips(result, WrapMode.Once, 0.5f, RoundResult.ExitAnimName);
		RoundResult.GameSequence = Sequence;
		RoundResult.Audio = new AudioClip("ResultClose", 0.5f);
		RoundResult.SpriteRound = Sprite(result, "Round", "RoundEnd1");
		RoundResult.BackGroundSlash = Sprite(result, "Back", "Back").gameObject.AddComponent<UISlider>();
		RoundResult.PushAnyKey = Label(result, "PushAnyKey", "Push any key").gameObject;
		// i from 1 to 4 gives Line1 to Line4 with a blank title, and i = 5 gives LineSum titled
		// Total. Each line holds the same three labels, which start blank.
		for (int i = 1; i <= 5; i++) {
			GameObject line = Make(i < 5 ? "Line" + i : "LineSum", result.transform);
			Label(line, "Title", i < 5 ? "" : "Total");
			Label(line, "Money_Num", "");
			Label(line, "Money_Unit", "");
		}
		// While it is inactive, GameObject.Find cannot reach the result or its children, so the
		// host's press, hover and slide report "no active object" for them.
		result.SetActive(false);

		GameObject all = Make("AllResult", ui.transform);
		AllResult = all.AddComponent<AllResult>();
		// Clips returns the Animation, and its clip is the first one added, which here is
		// AllResultOpen.
		AllResult.OpenAnimation = Clips(all, WrapMode.Once, 2, "AllResultOpen").clip;
		AllResult.FadeOutAnimation = new AnimationClip("AllResultFadeOut", 1, WrapMode.Once);
		// The fade-out clip is built directly, so it is added by hand under its own name.
		all.animation.AddClip(AllResult.FadeOutAnimation, AllResult.FadeOutAnimation.name);
		AllResult.SakuraParticle = sakuraParticle;
		// Both fade planes sit one unit in front of the camera.
		AllResult.FadeOutWPlane = Mesh(Make("FadeOutWPlane", cam.transform, 0, 0, 1), "FadeWhite").gameObject;
		AllResult.FadeOutPlane = Mesh(Make("FadeOutPlane", cam.transform, 0, 0, 1), "Fade").gameObject;
		AllResult.Label = Label(all, "Total", "");
		AllResult.WaitKey = Label(all, "WaitKey", "Push any key").gameObject;
		AllResult.MainSeq = Sequence;
		AllResult.FocusCamera = focus;
		AllResult.Audio = new AudioClip("AllResultClose", 0.5f);
		all.SetActive(false);

		GameObject scoreUi = Make("ScoreUI", ui.transform);
		ScoreUI = scoreUi.AddComponent<ScoreUI>();
		ScoreUI.IconPrefab = Prefab("Icon");
		ScoreUI.IconPrefab.AddComponent<UISprite>();
		Clips(ScoreUI.IconPrefab, WrapMode.Once, 0.5f, "IconPop");
		ScoreUI.IconSpriteNames = new Texture[4];
		string[] icons = { "Miss", "D", "CB", "AS" };
		// The textures are kept for their names alone, indexed 0 to 3 as Miss, D, CB, AS. The last
		// three match the suffixes of the enemy's HitSounds.
		for (int i = 0; i < 4; i++) { ScoreUI.IconSpriteNames[i] = new Texture2D(1, 1) { name = icons[i] }; }
		ScoreUI.IconsParent = Make("Icons", scoreUi.transform);

		// Host.Show lists each enabled sprite's spriteName, so "show" reports the lantern's and
		// the drum's current frame names.
		var lantern = Sprite(ui, "Lantern", "Lantern0").gameObject.AddComponent<UISpriteChanger>();
		lantern.SpriteNames = new[] { "Lantern0", "Lantern1", "Lantern2" };
		lantern.Interval = 0.5f;
		Sprite(ui, "Drum", "Drum0").gameObject.AddComponent<TempoSpriteAnimator>().SpriteNames = new[] { "Drum0", "Drum1" };
		Make("Frame", ui.transform).AddComponent<UITiledSprite>().spriteName = "Frame";

		Ground = world.AddComponent<Ground>();
		Ground.PartObject = Mesh(Prefab("GroundPart"), "Ground").gameObject;
		Ground.Mountain = MountainPrefab("Mountain");
		Ground.MountainB = MountainPrefab("MountainB");
		Ground.Materials = new[] { new Material("Mountain0"), new Material("Mountain1"), new Material("Mountain2") };
		Ground.River_Ground_Materials = new[] { new Material("Ground0"), new Material("Ground1"), new Material("Ground2") };
		Ground.River = Prefab("River");
		// The water's scroller gets an offset of (0, 0.5).
		Mesh(Make("Water", Ground.River.transform), "Water").gameObject.AddComponent<EffectUVScroller>().Offset = new Vector2(0, 0.5f);
		Mesh(Make("Sluice", Ground.River.transform), "Sluice");
		Ground.MountainNum = 2;
		Ground.MountainScaleRange = new Vector2(0.01f, 0.03f);

		GameObject crowd = Prefab("Crowd");
		// The tag is set on the template, so every copy made from it carries it.
		crowd.tag = "Crowd";
		var people = crowd.AddComponent<Crowd>();
		people.SpeedRange = new Vector2(0.5f, 1.5f);
		people.LifeTime = 10;
		people.FadeInTime = 2;
		people.FadeOutTime = 8;
		GameObject board = Make("Billboard", crowd.transform);
		board.AddComponent<CameraBillboard>().Distance = 50;
		Mesh(board, "Crowd");
		CrowdPopper = Make("CrowdPopper", null).AddComponent<CrowdPopper>();
		CrowdPopper.CrowdObject = crowd;
		// Rect takes x, y, width, height, so crowds pop in x 0 to 30 and y 5 to 10.
		CrowdPopper.PopArea = new Rect(0, 5, 30, 5);

		GameObject model = Make("AnimTestModel", null, 0, 0, 30);
		// AttackL is added first, so it is this model's default clip.
		Clips(model, WrapMode.Once, 0.3f, "AttackL", "AttackR");
		Clips(model, WrapMode.Loop, 1, "RunOrg");
		var test = model.AddComponent<AnimTest>();
		test.TestAnimNameA = "AttackL";
		test.TestAnimNameB = "AttackR";

		// The camera and sequence links are set last, once every object they point to exists.
		focus.LookTarget = runner.transform;
		focus.EyeBase = runner.transform;
		focus.EyesOffsetRot = new Vector3(-6, 3, 0);
		focus.LookTargetOffset = 8;
		Sequence.SakuraParticle = sakuraParticle;
		Sequence.MainMenu = MainMenu;
		Sequence.HowToPlayInfo = howTo;
		Sequence.CrossFader = CrossFader;
		Sequence.RoundResult = RoundResult;
		Sequence.AllResult = AllResult;
		Sequence.mPlayer = Player;
	}

	/// <summary>
	/// The enemy template is tagged Enemy, and the four TypeModels are kept in this order, so index
	/// 3 is the kappa.
	/// </summary>
	GameObject EnemyPrefab() {
		GameObject prefab = Prefab("Enemy");
		prefab.tag = "Enemy";
		var enemy = prefab.AddComponent<Enemy>();
		enemy.TypeModels = new[] {
			Model("e1", "e1_anim_t2", "Cube_001"), Model("e2", "e2_anim", "Cube_001"),
			Model("e3", "e3_anim", "Cube_001"), Model("kappa", "kappa_anim", "rig/root/hand_ik_L"),
		};
		enemy.AudioBase = Prefab("EnemyAudio");
		// As with ClearME, the source is added to the prefab object that is already stored.
		enemy.AudioBase.AddComponent<AudioSource>();
		enemy.AudioClips = Sounds(0.5f, "Awake");
		// The eight action sounds come in pairs under four name groups.
		enemy.ActionSounds = Sounds(0.5f, "Nomin1", "Nomin2", "Samurai1", "Samurai2", "Ronin1", "Ronin2", "Kappa1", "Kappa2");
		enemy.SlashSounds = Sounds(0.4f, "EnemySlash1", "EnemySlash2");
		enemy.HitSounds = Sounds(0.5f, "HitD", "HitCB", "HitAS");
		// This goes under the prefab holder just as Prefab() does, but one unit up.
		enemy.AwakeingEffect = Make("AwakeEffect", mPrefabs, 0, 1, 0);
		enemy.BusteredEffect = Prefab("HitEffect");
		enemy.BladePrefab = Trail(Prefab("Blade")).gameObject;
		enemy.Suika = Mesh(Prefab("Suika"), "Suika").gameObject;
		enemy.Suika_Half = SuikaPrefab("Suika_Half");
		enemy.Suika_Fast = SuikaPrefab("Suika_Fast");
		enemy.Suika_Slow = SuikaPrefab("Suika_Slow");
		enemy.Suika_Crash = Prefab("Suika_Crash");
		var crash = enemy.Suika_Crash.AddComponent<SuikaCrash>();
		crash.AddForceYMin = 100;
		crash.AddForceYMax = 200;
		// The three pieces sit at x 0.1, 0.2 and 0.3, each with a Rigidbody that keeps its default
		// gravity.
		for (int i = 1; i <= 3; i++) { Mesh(Make("Piece" + i, enemy.Suika_Crash.transform, 0.1f * i, 0.1f, 0), "Suika").gameObject.AddComponent<Rigidbody>(); }
		enemy.SuikaCrashed = new AudioClip("SuikaCrashed", 1);
		// Both early in the Kappa's run to its peak (1.5 s), so its melon shows, flies, and lands only
		// after the slash window has closed.
		enemy.SuikaVisibleTime = 0.1f;
		enemy.SuikaReleaseTime = 0.2f;
		return prefab;
	}

	/// <summary>
	/// A model with its animation on its first child and the path below that which Enemy.Setup looks
	/// up; sword models hold the trail's two ends.
	/// </summary>
	GameObject Model(string name, string animName, string path) {
		GameObject model = Prefab(name);
		// The clips go on the first child, not on the model itself.
		Transform t = Make(animName, model.transform).transform;
		Clips(t.gameObject, WrapMode.Loop, 1, "Wait");
		Clips(t.gameObject, WrapMode.Once, 1, "Attack", "Damage");
		// The hand and the sword are held up, above the height where a melon counts as landed.
		foreach (string part in path.Split('/')) { t = Make(part, t, 0, 1, 0).transform; }
		if (name != "kappa") {
			Make("TrailA", t);
			// TrailB sits 2 up and 1 ahead of TrailA, on the last path part; the kappa gets
			// neither.
			Make("TrailB", t, 0, 2, 1);
		}
		return model;
	}

	GameObject SuikaPrefab(string name) {
		GameObject prefab = Prefab(name);
		var suika = prefab.AddComponent<Suika>();
		suika.ForceYMin = 100;
		suika.ForceYMax = 200;
		// The upper and lower x force ranges mirror each other, 100..200 and -200..-100.
		suika.ForceUpperMinX = 100;
		suika.ForceUpperMaxX = 200;
		suika.ForceLowerMinX = -200;
		suika.ForceLowerMaxX = -100;
		suika.TorqueLow = 1;
		suika.TorqueHigh = 5;
		suika.ForwardAngle = 30;
		// The two halves sit 0.2 to either side, each with a Rigidbody for the forces above.
		suika.RightObject = Mesh(Make("Right", prefab.transform, 0.2f, 0, 0), "Suika").gameObject.AddComponent<Rigidbody>();
		suika.LeftObject = Mesh(Make("Left", prefab.transform, -0.2f, 0, 0), "Suika").gameObject.AddComponent<Rigidbody>();
		return prefab;
	}

	GameObject MountainPrefab(string name) {
		GameObject prefab = Mesh(Prefab(name), name).gameObject;
		// The snow gets the mountain's name plus Snow, so Mountain gives MountainSnow.
		Mesh(Make("Snow", prefab.transform, 0, 1, 0), name + "Snow");
		return prefab;
	}

	GameObject Prefab(string name) { return Make(name, mPrefabs); }

	/// <summary>
	/// The position is set after parenting, so x, y and z are in the parent's space.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject MenuItem(GameObject menu, string name, string text) {
		GameObject item = Make(name, menu.transform);
		item.AddComponent<UIAnchor>();
		item.AddComponent<UIButtonSound>();
		Label(item, "Label", text);
		return item;
	}

	static UILabel Label(GameObject parent, string name, string text) {
		var label = Make(name, parent.transform).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UISprite Sprite(GameObject parent, string name, string spriteName) {
		var sprite = Make(name, parent.transform).AddComponent<UISprite>();
		sprite.spriteName = spriteName;
		return sprite;
	}

	/// <summary>
	/// Each call makes a new material, so no two renderers share one. _TintColor is set because
	/// Material.GetColor returns Color.clear for a colour that was never set.
	/// </summary>
	static MeshRenderer Mesh(GameObject go, string material) {
		var renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(material);
		renderer.sharedMaterial.SetColor("_TintColor", Color.white);
		return renderer;
	}

	static TimeTrailRanderer Trail(GameObject go) {
		var trail = go.AddComponent<TimeTrailRanderer>();
		trail.ColorFrom = Color.white;
		// The trail fades from white to fully transparent.
		trail.ColorTo = Color.clear;
		return trail;
	}

	static Animation Clips(GameObject go, WrapMode mode, float length, params string[] names) {
		// An existing Animation is reused, so repeated calls add states to one component; the
		// indexer returns the first state with a matching name.
		Animation anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
		foreach (string name in names) { anim.AddClip(new AnimationClip(name, length, mode), name); }
		return anim;
	}

	static AudioClip[] Sounds(float length, params string[] names) {
		var clips = new AudioClip[names.Length];
		for (int i = 0; i < names.Length; i++) { clips[i] = new AudioClip(names[i], length); }
		return clips;
	}
}
