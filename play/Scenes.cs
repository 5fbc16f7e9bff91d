/*
 * Each builder runs inside Engine's level load, after the old scene's objects are gone, and sets
 * up its objects by hand. Add creates a live object at z 0 with one component. Prefab pulls a
 * template out of the live list, so it is only ever copied. The fields set here are the values the
 * scripts start with.
 */
using UnityEngine;

/// <summary>
/// Builds the scenes menu, game and result from the game's scripts, as Unity's scene files would,
/// with the values that the inspector holds. The camera shows x -6..6 and y -2.5..17.5.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Must run before Engine.Load, which looks the builders up by name; registering a name twice
	/// keeps the later builder.
	/// </summary>
	public static void Register()
	{
		Engine.Scene("menu", Menu);
		Engine.Scene("game", Game);
		Engine.Scene("result", Result);
	}

	static void Menu()
	{
		Camera();
		// Buttons are hit by Engine's click test on their 4 x 1.5 box: Play spans x -2..2 and y
		// 8.25..9.75. Its centre (0, 9) is screen pixel (240, 460), since 7.5 + (460 * 2 / 800 -
		// 1) * 10 = 9.
		Button("play button", "Play", 9).AddComponent<load_scene>().sceneName = "game";
		Button("exit button", "Exit", 6).AddComponent<Exit>();
		// This object is kept out of the live list, so Print shows no music until a script copies
		// this prefab.
		GameObject music = Prefab("music");
		music.AddComponent<AudioSource>();
		music.AddComponent<pause_music>();
		Add<game_init>("menu", 0, 0).bgm_prefab = music;
		Ads(false);
	}

	static void Result()
	{
		Camera();
		GUIText text = Add<GUIText>("final score", 0, 12);
		text.gameObject.AddComponent<score_set>().scoreText = text;
		Button("retry button", "Retry", 8).AddComponent<load_scene>().sceneName = "game";
		Button("menu button", "Menu", 5).AddComponent<load_scene>().sceneName = "menu";
		Ads(false);
	}

	static void Game()
	{
		GameObject cam = Camera();
		main_game game = cam.AddComponent<main_game>();
		game.startLives = 3;
		game.rightBoundery = 6;
		game.maxPlanes = 2;
		game.minPlaneSize = 1;
		game.maxPlaneSize = 4;
		game.minPlaneForceMult = 1.2f;
		game.maxPlaneForceMult = 0.8f;
		game.superMult = 1.5f;
		game.livesText = Add<TextMesh>("lives", -5, 17);
		game.scoreText = Add<TextMesh>("score", 5, 17);

		bouncer platform = Prefab("platform").AddComponent<bouncer>();
		platform.gameObject.layer = 9;
		platform.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 0.2f, 1);
		platform.lifetime = 6;
		platform.bounceLeft = 3;
		platform.power = 1;
		platform.upForce = 3;
		platform.logged = -1;
		new GameObject("platform sprite").AddComponent<Renderer>().transform.parent = platform.transform;
		// The sprite was made after the first Prefab call and joined the live list. The platform
		// is therefore taken out again, with its child, before it becomes the template.
		cam.AddComponent<line_control>().bounceObject = Engine.Prefab(platform.gameObject);

		coin coin = Prefab("coin").AddComponent<coin>();
		coin.minLifetime = 0.5f;
		coin.maxLifetime = 1;

		spawner s = Add<spawner>("spawner", 0, 17);
		s.fishes = new[] { Chance(Fish("fish", 1, false), 3), Chance(Fish("big fish", 3, false), 2), Chance(Fish("gold fish", 10, false), 1), Chance(Fish("boot", 0, false), 1) };
		log_obj log = Prefab("log").AddComponent<log_obj>();
		log.gameObject.layer = 10;
		// No BoxCollider or Rigidbody is added to the log, and none to the buckets. They have to
		// come from RequireComponent on log_obj and collector, which AddComponent fills in;
		// otherwise these lookups are null and throw.
		log.GetComponent<BoxCollider>().size = new Vector3(2, 0.4f, 1);
		log.rigidbody.useGravity = false;
		log.acceleration = -4;
		log.maxFallSpeed = 4;
		log.logSeconds = 4;
		s.enemies = new[] { Chance(Fish("enemy", 0, true), 1), Chance(log.gameObject, 1) };
		s.maxFish = 3;
		s.maxEnemy = 1;
		s.minSpawnTime = 1;
		s.maxSpawnTime = 2;
		s.spawnEdgeOffset = 1;
		s.maxBucket = 1;
		s.bucketSpawnRate = 4;
		s.collectorList = new[] { Bucket("left bucket", true, coin.gameObject), Bucket("right bucket", false, coin.gameObject) };
		s.psList = new[] { Add<ParticleSystem>("splash 1", 0, 0), Add<ParticleSystem>("splash 3", 0, 0), Add<ParticleSystem>("splash 10", 0, 0), Add<ParticleSystem>("splash", 0, 0) };

		BoxCollider bottom = Add<BoxCollider>("bottom", 0, -2);
		// At 14 wide and y -2, the floor spans x -7..7 and y -2.25..-1.75, a unit past each side
		// of the 12-wide view.
		bottom.size = new Vector3(14, 0.5f, 1);
		bottom.gameObject.AddComponent<bottom_end>();
		Renderer water = Add<Renderer>("water", 0, -2.2f);
		water.sharedMaterial = new Material();
		AnimateTiledTexture tiles = water.gameObject.AddComponent<AnimateTiledTexture>();
		tiles.framesPerSecond = 4;
		Ads(true);
	}

	static GameObject Camera()
	{
		Camera cam = Add<Camera>("camera", 0, 7.5f);
		// Add put the camera at z 0; it moves to z -10, which ScreenToWorldPoint passes on to
		// touch points and Holds ignores.
		cam.transform.position = new Vector3(0, 7.5f, -10);
		// A half height of 10 around y 7.5 gives the view's y range. The half width is 10 * 480 /
		// 800 = 6.
		cam.orthographicSize = 10;
		return cam.gameObject;
	}

	static GameObject Button(string name, string label, float y)
	{
		BoxCollider button = Add<BoxCollider>(name, 0, y);
		button.size = new Vector3(4, 1.5f, 1);
		button.gameObject.AddComponent<TextMesh>().text = label;
		return button.gameObject;
	}

	static void Ads(bool hide)
	{
		ad_control ads = Add<ad_control>("ads", 0, 0);
		ads.ad_prefab = Prefab("ad manager");
		((GameObject)ads.ad_prefab).AddComponent<AdvertisementManager>();
		ads.hide_ad = hide;
	}

	static GameObject Fish(string name, int points, bool enemy)
	{
		fall_obj fish = Prefab(name).AddComponent<fall_obj>();
		fish.collectable = !enemy;
		fish.enemy = enemy;
		fish.points = points;
		fish.acceleration = enemy ? -4 : -6;
		fish.maxSpeed = enemy ? 8 : 12;
		return fish.gameObject;
	}

	static collector Bucket(string name, bool left, GameObject coin)
	{
		// Hidden beyond the edge until it slides in by exitDistance.
		collector bucket = Add<collector>(name, left ? -7.5f : 7.5f, 9);
		bucket.GetComponent<BoxCollider>().size = new Vector3(2, 1.5f, 1);
		bucket.leftSide = left;
		bucket.moveSpeed = 3;
		bucket.exitDistance = 3;
		bucket.activeTimeMin = 4;
		bucket.activeTimeMax = 6;
		bucket.coinObj = coin;
		bucket.minCoinForce = 150;
		bucket.maxCoinForce = 300;
		return bucket;
	}

	static object_chance Chance(GameObject go, int chance) => new object_chance { go = go, chance = chance };

	static GameObject Prefab(string name) => Engine.Prefab(new GameObject(name));

	/// <summary>
	/// The component's object joins the scene at (x, y, 0); a RequireComponent on T adds its
	/// companions first.
	/// </summary>
	static T Add<T>(string name, float x, float y) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		return go.AddComponent<T>();
	}
}
