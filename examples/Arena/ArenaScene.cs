using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that the engine's editor holds: the arena scene and the resources that the
/// scripts load, built in code on the engine stand-in. Art and sounds are blank named placeholders.
/// </summary>
public static class Arena
{
	public static GameObject Hero => GameObject.FindGameObjectWithTag("Player");
	public static Transform Characters => GameObject.FindGameObjectWithTag("SortingChildren").transform;
	public static GameObject Boss => Characters.Find("Boss").gameObject;
	public static GameManager Manager => GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();

	/// <summary>A new game: the arena as scene 0, loaded; with oldControls the hero is steered by movement.cs.</summary>
	public static void Start(bool oldControls)
	{
		Host.Reset();
		Host.AddScene(() => Build(oldControls));
		Host.Load(0);
	}

	static void Build(bool oldControls)
	{
		int enemy = LayerMask.NameToLayer("Enemy");
		int wall = LayerMask.NameToLayer("BackgroundCollider");

		Host.AddResource("Sounds/SwordSound", Clip("SwordSound"));
		GameObject arrow = Make("arrow", null, 0, 0);
		Box(arrow, 0.4f, 0.2f, true);
		arrow.AddComponent<ProjectileShot>();
		Host.AddResource("arrow", arrow);
		Host.AddResource("Spear", Make("Spear", null, 0, 0).AddComponent<ProjectileShot>().gameObject);
		Host.AddResource("Prefabs/Archer", Archer(null, 0, 0, false).gameObject);

		// The gate, the trigger points and the checkpoint just past the gate.
		GameObject controller = Make("GameController", null, 0, 0);
		controller.tag = "GameController";
		GameManager manager = controller.AddComponent<GameManager>();
		controller.AddComponent<CameraShake>();
		GameObject gate = Make("CloseGate", controller.transform, 10, 0);
		gate.layer = wall;
		Box(gate, 0.5f, 14, false);
		gate.SetActive(false);
		Make("ArenaCenter", controller.transform, 22, 0);
		Make("StartBoss", controller.transform, 14, 0);
		Make("ArcherSummon", controller.transform, 22, 4);
		Make("CheckPoint", null, 11, 0).AddComponent<CheckPoint>().gameObject.tag = "CheckPoint";

		// Walls round the arena, a fire pit before the gate, and the pointer that movement.cs turns.
		Wall("WallTop", 22.5f, 7, 27, 1, wall);
		Wall("WallBottom", 22.5f, -7, 27, 1, wall);
		Wall("WallRight", 36, 0, 1, 15, wall);
		GameObject fire = Make("FirePit", null, 4, -3);
		Box(fire, 2, 1.2f, true);
		fire.AddComponent<FireDamage>();
		Make("Base", fire.transform, 0, -0.5f);

		// The interface: four hearts, the boss bar, the end and win backgrounds, the restart panel.
		GameObject canvas = Make("Canvas", null, 0, 0);
		GameObject life = Make("Life", canvas.transform, 0, 0);
		life.tag = "Life";
		for (int i = 0; i < 4; i++)
			Make("Heart", life.transform, i, 0).AddComponent<Image>();
		Image bossBar = Make("BossBar", canvas.transform, 0, 0).AddComponent<Image>();
		manager.endGameBackground = Hidden("EndBackground", canvas).AddComponent<Image>();
		manager.winGameBackground = Hidden("WinBackground", canvas).AddComponent<Image>();
		manager._restartPanel = Hidden("RestartPanel", canvas);

		GameObject sorting = Make("SortingChildren", null, 0, 0);
		sorting.tag = "SortingChildren";

		// The hero, left of the gate, with the sword's arc, the camera and a shadow.
		GameObject hero = Character("Hero", sorting.transform, 0, 0, -0.5f);
		hero.tag = "Player";
		Box(Make("Hitbox", hero.transform, 0, 0), 0.6f, 0.8f, false).offset = new Vector2(0, -0.2f);
		Transform graphics = hero.transform.Find("Graphics");
		Make("DustTrail", graphics, 0, -0.5f).AddComponent<ParticleSystem>();
		GameObject shadow = Make("Shadow", graphics, 0, -0.5f);
		shadow.AddComponent<SpriteRenderer>();
		shadow.AddComponent<SetLayerToParent>();
		GameObject arc = Make("MeleeArc", hero.transform, 0, 0);
		arc.tag = "MeleeArc";
		Box(arc, 1.2f, 1.2f, true).offset = new Vector2(0, 1.2f);
		Make("Trail", arc.transform, 0, 1.2f).AddComponent<TrailRenderer>().enabled = false;
		GameObject camera = Make("Main Camera", hero.transform, 0, 0);
		camera.tag = "MainCamera";
		camera.transform.localPosition = new Vector3(0, 0, -10);
		camera.AddComponent<Camera>().orthographicSize = 5;
		camera.AddComponent<zooming>();
		Make("Pointer", hero.transform, 0, 0);
		Host.BindState(graphics.GetComponent<Animator>(), "Hero_attack", "attack");
		PlayerController player = hero.AddComponent<PlayerController>();
		player.hurt1 = Clip("HeroHurtSmall");
		player.hurt2 = Clip("HeroHurtBig");
		player.sword = Clip("HeroSword");
		player.deadSound = Clip("HeroDead");
		player.rollSound = Clip("HeroRoll");
		CharacterStats heroStats = Stats(hero, 8);
		heroStats.isHero = true;
		heroStats.fullHeart = new Sprite { name = "Full" };
		heroStats.halfHeart = new Sprite { name = "Half" };
		heroStats.emptyHeart = new Sprite { name = "Empty" };
		if (oldControls)
		{
			player.enabled = false;
			hero.AddComponent<CameraShake>();
			hero.AddComponent<movement>();
		}

		// The boss in the arena, with its swing and charge colliders.
		GameObject boss = Character("Boss", sorting.transform, 24, 0, -0.8f);
		Box(Make("Hitbox", boss.transform, 0, 0), 1, 1.6f, false).gameObject.layer = enemy;
		Transform bossGraphics = boss.transform.Find("Graphics");
		Box(Make("Attack", bossGraphics, -1.3f, 0), 1.4f, 1.4f, true).gameObject.AddComponent<DamagePlayer>();
		Box(Make("Charge", bossGraphics, 0, 0), 1.6f, 1.8f, true).gameObject.AddComponent<DamagePlayer>();
		Stats(boss, 8).bossHealth = bossBar;
		EnemyAI ai = boss.AddComponent<EnemyAI>();
		ai.lifeSummon = new float[] { 0.75f, 0.5f, 0.25f, 0f };
		ai.summonCount = new float[] { 1, 2, 2 };
		ai._bgCollider = 1 << wall;
		ai.hornsound = Clip("BossHorn");
		ai.hurtsound = Clip("BossHurt");
		ai.diesound = Clip("BossDie");
		ai.swordsound = Clip("BossSword");

		// Two archers that wait for the gate.
		manager.charactersToUnpause = new archerMove[] { Archer(sorting.transform, 28, 4, true), Archer(sorting.transform, 28, -4, true) };
	}

	/// <summary>An archer as the prefab holds it: an Enemy-layer hitbox, and the arrow's spawn clear of its colliders.</summary>
	static archerMove Archer(Transform parent, float x, float y, bool paused)
	{
		GameObject archer = Character("Archer", parent, x, y, -0.5f);
		Box(archer, 0.6f, 1, false);
		Box(Make("Hitbox", archer.transform, 0, 0), 0.8f, 1.2f, false).gameObject.layer = LayerMask.NameToLayer("Enemy");
		Make("ArrowSpawn", archer.transform.Find("Graphics"), -1, 0.2f);
		Stats(archer, 2).isMinion = true;
		archerMove move = archer.AddComponent<archerMove>();
		move.shootSound = Clip("ArcherShoot");
		move.archerDead = Clip("ArcherDead");
		move.bossFightPaused = paused;
		return move;
	}

	/// <summary>A character: body, sound, and the children Graphics and Base (its feet) that the scripts look up.</summary>
	static GameObject Character(string name, Transform parent, float x, float y, float feet)
	{
		GameObject character = Make(name, parent, x, y);
		character.AddComponent<Rigidbody2D>();
		character.AddComponent<AudioSource>();
		GameObject graphics = Make("Graphics", character.transform, 0, 0);
		graphics.AddComponent<SpriteRenderer>();
		graphics.AddComponent<Animator>();
		Make("Base", character.transform, 0, feet);
		return character;
	}

	static CharacterStats Stats(GameObject character, float life)
	{
		CharacterStats stats = character.AddComponent<CharacterStats>();
		stats.life = stats.maxLife = life;
		return stats;
	}

	public static GameObject Make(string name, Transform parent, float x, float y)
	{
		GameObject made = new GameObject(name);
		made.transform.parent = parent;
		made.transform.localPosition = new Vector3(x, y, 0);
		return made;
	}

	static GameObject Hidden(string name, GameObject parent)
	{
		GameObject hidden = Make(name, parent.transform, 0, 0);
		hidden.SetActive(false);
		return hidden;
	}

	static void Wall(string name, float x, float y, float width, float height, int layer)
	{
		GameObject wall = Make(name, null, x, y);
		wall.layer = layer;
		Box(wall, width, height, false);
	}

	static BoxCollider2D Box(GameObject owner, float width, float height, bool trigger)
	{
		BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
		return box;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };
}
