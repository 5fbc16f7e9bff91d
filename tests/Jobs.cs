/*
 * Plays the game headlessly through a static Engine: each test resets it, loads a scene, then
 * feeds touches and steps frames at 60 a second, asserting on the objects, components and texts
 * that result. Helpers turn world points into touch pixels, draw platforms by dragging, drop
 * prefabs named in the spawner's lists and watch conditions frame by frame. Most game tests first
 * call Game, which turns spawning off so only dropped objects fall. Parallel runs are off because
 * every test shares the one static Engine and static state such as the collector score.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job of the game played through play's scenes, by touches and frames.
/// </summary>
public class Jobs
{
	/// <summary>
	/// Called first in every test, so each one starts from a freshly reset engine.
	/// </summary>
	static void Open(string scene)
	{
		Engine.Reset();
		Scenes.Register();
		Engine.Load(scene);
	}

	// The game scene with no spawning, so that only what a test drops falls.
	static spawner Game()
	{
		Open("game");
		// A disabled spawner can still be found, so Drop keeps reading its prefab lists.
		Engine.Frame();
		spawner s = Find<spawner>();
		s.enabled = false;
		return s;
	}

	// A touch at a world point, for one frame.
	static void Touch(TouchPhase phase, float x, float y)
	{
		// Maps world units to pixels at 40 per unit: world (0, 9) becomes (240, 460), and world
		// (-6, -2.5) is pixel (0, 0). Each call runs exactly one frame.
		Engine.Touch(phase, (x + 6) * 40, (y + 2.5f) * 40);
		Engine.Frame();
	}

	// Down at the first point, moves through the others, up at the last.
	static void Drag(params float[] xy)
	{
		// Expects an even count of at least two values; the last point gets both a Moved and the
		// Ended touch, so three points take four frames.
		Touch(TouchPhase.Began, xy[0], xy[1]);
		for (int i = 2; i < xy.Length; i += 2)
			Touch(TouchPhase.Moved, xy[i], xy[i + 1]);
		Touch(TouchPhase.Ended, xy[xy.Length - 2], xy[xy.Length - 1]);
	}

	static GameObject Drop(string name, float x, float y)
	{
		spawner s = Find<spawner>();
		// Searches fishes, then enemies, and throws if no prefab has the name.
		GameObject prefab = s.fishes.Concat(s.enemies).First(c => c.go.name == name).go;
		return (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);
	}

	/// <summary>
	/// A missing or destroyed component converts to false, so this gives the first live T in
	/// Engine.objects order, or null.
	/// </summary>
	static T Find<T>() where T : Component => Engine.objects.Select(g => g.GetComponent<T>()).FirstOrDefault(c => c);
	static GameObject[] Named(string name) => Engine.objects.Where(g => g.name == name).ToArray();
	/// <summary>
	/// Single throws unless exactly one object has the name.
	/// </summary>
	static string Text(string name) => Named(name).Single().GetComponent<TextMesh>().text;

	// Runs the frames and tells whether the condition held after any of them.
	static bool Seen(float seconds, Func<bool> condition)
	{
		bool seen = false;
		// Seconds times 60 is truncated: 4.8 seconds gives 288 frames, and under 1/60 second gives
		// none, returning false.
		for (int i = (int)(seconds * 60); i > 0; i--)
		{
			Engine.Frame();
			seen |= condition();
		}
		return seen;
	}

	/// <summary>
	/// For a rotation only about z, the quaternion holds sin(θ/2) and cos(θ/2), so this returns θ
	/// in radians.
	/// </summary>
	static float Angle(Transform t) => (float)(2 * Math.Atan2(t.rotation.z, t.rotation.w));

	// The left bucket slides in; a 3-point fish bounces off a platform rising to the right into it.
	static bouncer Catch()
	{
		Find<spawner>().collectorList[0].Activate();
		Engine.Run(1.2f);
		Drag(-1.5f, 7.5f, -0.5f, 8.5f, 0.5f, 9.5f);
		// The drop point x -0.5 lies within the platform's span from -1.5 to 0.5.
		Drop("big fish", -0.5f, 12);
		return Find<bouncer>();
	}

	[Fact]
	public void DragDrawsPlatformsThatAgeFlashAndBreak()
	{
		Game();
		// The first move, 0.5 units from the start, makes no platform yet.
		Touch(TouchPhase.Began, -2, 8);
		Touch(TouchPhase.Moved, -1.5f, 8);
		Assert.Empty(Named("platform"));
		Touch(TouchPhase.Moved, 0, 9);
		Touch(TouchPhase.Moved, 3, 11);
		Touch(TouchPhase.Ended, 3, 11);
		bouncer first = Find<bouncer>();
		// The drag from (-2, 8) to (3, 11) is sqrt(34) ≈ 5.83 long, but the platform is 4 long
		// from the start point along it: centre x is -2 + 2 * 5 / 5.83 ≈ -0.29, and length 4 gives
		// power 0.8.
		Assert.Equal(4, first.transform.localScale.x, 3);
		Assert.Equal(Math.Atan2(3, 5), Angle(first.transform), 3);
		Assert.Equal(-2 + 4 * 5 / Math.Sqrt(34) / 2, first.transform.position.x, 3);
		Assert.Equal(0.8f, first.power, 3);
		Assert.True(first.bounceEnabled);

		// From right to left the angle is still measured left to right; a shorter one bounces harder.
		Drag(3, 4, 1.5f, 4.5f, 0, 5);
		bouncer second = Named("platform").Last().GetComponent<bouncer>();
		Assert.Equal(Math.Atan2(-1, 3), Angle(second.transform), 3);
		// This drag is sqrt(10) ≈ 3.16 long; power rises linearly from 0.8 at length 4 to 1.2 at
		// length 1, so it comes to about 0.91.
		Assert.Equal(0.8f + 0.4f * (1 - (Math.Sqrt(10) - 1) / 3), second.power, 3);

		Drag(-4, 2, -2, 2, 0, 2);
		// A third drag while two platforms stand adds none.
		Assert.Equal(2, Named("platform").Length);

		Renderer sprite = first.GetComponentInChildren<Renderer>();
		// The first platform stays visible for 288 frames, blinks within the next 60, and is gone
		// 0.3 seconds later.
		Assert.False(Seen(4.8f, () => !sprite.enabled));
		Assert.True(Seen(1, () => !sprite.enabled));
		Engine.Run(0.3f);
		Assert.Empty(Named("platform"));
	}

	[Fact]
	public void BouncedFishInBucketScoresAndThrowsCoin()
	{
		Game();
		bouncer platform = Catch();
		Assert.True(Seen(2.5f, () => Named("coin").Length == 1));
		Assert.Equal(3, collector.score);
		Assert.Equal("3", Text("score"));
		Assert.Empty(Named("big fish"));
		Assert.Equal(2, platform.bounceLeft);
		// The coin lasts about a second and the catch costs no life.
		Engine.Run(1);
		Assert.Empty(Named("coin"));
		Assert.Equal("3", Text("lives"));
	}

	[Fact]
	public void MissedFishCostLivesAndTheLastShowsTheScore()
	{
		Game();
		Catch();
		// Lives start at 3, so three missed fish end the game.
		Engine.Run(2.5f);
		Drop("fish", -3, 12);
		Assert.True(Seen(3, () => Text("lives") == "2"));
		Drop("fish", -3, 12);
		Drop("fish", 3, 12);
		Engine.Run(3);
		Assert.Equal("result", Engine.scene);
		Engine.Frame();
		// One frame after the result scene loads it shows the final score.
		Assert.Equal("3", Find<GUIText>().text);
	}

	[Fact]
	public void OnlyBouncedFishScoreAndOnlyFishWithPointsCostLives()
	{
		Game();
		Find<spawner>().collectorList[0].Activate();
		Engine.Run(1.2f);
		Drop("fish", -4.5f, 12);
		Drop("boot", 2, 12);
		Drop("enemy", 4, 12);
		// Only the unbounced fish costs a life and nothing scores; the boot and the enemy cost
		// nothing.
		Engine.Run(4);
		Assert.DoesNotContain(Engine.objects, g => g.GetComponent<fall_obj>());
		Assert.Equal("0", Text("score"));
		Assert.Equal("2", Text("lives"));
	}

	[Fact]
	public void SpawnsByWeightWithinCapsAcrossTheWidth()
	{
		Open("game");
		// 100 lives keep the game running through all 50 seconds of spawning.
		Find<main_game>().startLives = 100;
		spawner s = Find<spawner>();
		object_chance[] fishes = s.fishes;
		// With the list reordered and gold fish weighted 0, gold fish must never appear whatever
		// its position.
		s.fishes = new[] { fishes[2], fishes[0], fishes[1], fishes[3] };
		foreach (object_chance c in s.fishes)
			c.chance = c.go.name == "gold fish" ? 0 : 1;
		s.minSpawnTime = 0.2f;
		s.maxSpawnTime = 0.4f;
		List<GameObject> spawned = new List<GameObject>();
		List<float> spawnX = new List<float>();
		void Spawn(float seconds)
		{
			for (int i = (int)(seconds * 60); i > 0; i--)
			{
				Engine.Frame();
				foreach (GameObject g in Engine.objects.Where(g => (g.GetComponent<fall_obj>() || g.GetComponent<log_obj>()) && !spawned.Contains(g)).ToList())
				{
					spawned.Add(g);
					spawnX.Add(g.transform.position.x);
					// Nothing removes a log, so it goes here to free its enemy slot.
					if (g.GetComponent<log_obj>())
						UnityEngine.Object.Destroy(g);
					fall_obj f = g.GetComponent<fall_obj>();
					if (f && f.collectable)
						Assert.Equal(g.transform.position, s.psList[f.points == 1 ? 0 : f.points == 3 ? 1 : 3].transform.position);
				}
				// Both caps must hold on every frame.
				Assert.InRange(Engine.objects.Count(g => g.GetComponent<fall_obj>() is fall_obj f && f.collectable), 0, s.maxFish);
				Assert.InRange(Engine.objects.Count(g => g.GetComponent<fall_obj>() is fall_obj f && f.enemy), 0, s.maxEnemy);
			}
		}
		Spawn(30);
		Assert.Equal(new[] { "big fish", "boot", "enemy", "fish", "log" }, spawned.Select(g => g.name).Distinct().OrderBy(n => n));
		Assert.Contains(spawnX, x => x < 0);
		Assert.All(spawnX, x => Assert.InRange(x, -5, 5));

		// Once a safety net is set, no enemy or log spawns in 20 seconds, yet more than five other
		// objects do.
		s.safetyNet = new GameObject("safety net");
		int Enemies() => spawned.Count(g => g.name == "enemy" || g.name == "log");
		int enemies = Enemies(), all = spawned.Count;
		Spawn(20);
		Assert.Equal(enemies, Enemies());
		Assert.True(spawned.Count > all + 5);
	}

	[Fact]
	public void SlidesInOneFreeBucketAtATime()
	{
		Open("game");
		Find<main_game>().startLives = 100;
		collector[] buckets = Find<spawner>().collectorList;
		int stays = 0;
		bool staying = false;
		for (int i = 30 * 60; i > 0; i--)
		{
			Engine.Frame();
			// At most one bucket may have time left on any frame; stays counts each change from
			// none to one, so at least two separate visits must happen in 30 seconds.
			int now = buckets.Count(b => b.lifetime > 0);
			Assert.InRange(now, 0, 1);
			stays += now == 1 && !staying ? 1 : 0;
			staying = now == 1;
		}
		Assert.True(stays >= 2);
	}

	[Fact]
	public void EnemiesAndLogsBreakPlatforms()
	{
		Game();
		// One platform spans x -3 to 1 at y 6 and carries the log, rider and fish; the other spans
		// x 2 to 5 at y 3 under the breaker.
		Drag(-3, 6, -1, 6, 1, 6);
		Drag(2, 3, 4, 3, 5, 3);
		GameObject log = Drop("log", -2, 7.5f);
		GameObject rider = Drop("enemy", -2, 9);
		GameObject breaker = Drop("enemy", 3.5f, 6);
		GameObject fish = Drop("fish", 0.5f, 8);
		Engine.Run(3);
		// With the lower platform broken, the remaining bouncer is the pinned one.
		bouncer pinned = Find<bouncer>();
		Assert.Single(Named("platform"));
		Assert.InRange(pinned.logged, 1, 3);
		Assert.Equal(log.transform, rider.transform.parent);
		Assert.Null(rider.GetComponent<fall_obj>());
		Assert.True(breaker.transform.position.y < 3);
		float logY = log.transform.position.y, riderY = rider.transform.position.y, fishY = fish.transform.position.y;
		// While the pinned platform flashes, the log and fish hold still; once it breaks both
		// drop, and the rider moves exactly as far as its parent log.
		Assert.True(Seen(1, () => !pinned.GetComponentInChildren<Renderer>().enabled));
		Assert.Equal(logY, log.transform.position.y, 3);
		Assert.Equal(fishY, fish.transform.position.y, 3);
		Engine.Run(1.5f);
		Assert.Empty(Named("platform"));
		Assert.True(log.transform.position.y < logY - 0.5f);
		Assert.Equal(log.transform.position.y - logY, rider.transform.position.y - riderY, 3);
		Assert.True(!fish || fish.transform.position.y < fishY - 0.5f);
	}

	[Fact]
	public void FocusLostPausesGameAndMusic()
	{
		Open("menu");
		Engine.Run(0.1f);
		// World (0, 9) on the menu starts the game.
		Touch(TouchPhase.Began, 0, 9);
		Engine.Frame();
		Find<spawner>().enabled = false;
		GameObject fish = Drop("fish", 0, 12);
		Engine.Run(0.5f);
		Engine.Focus(false);
		float y = fish.transform.position.y;
		Engine.Run(1);
		Assert.Equal(y, fish.transform.position.y);
		Assert.False(Find<AudioSource>().isPlaying);
		// A touch resumes play without drawing a platform, but the music stays off until focus
		// returns.
		Touch(TouchPhase.Began, 0, 3);
		Engine.Run(0.5f);
		Assert.True(fish.transform.position.y < y - 0.5f);
		Assert.Empty(Named("platform"));
		Assert.False(Find<AudioSource>().isPlaying);
		Engine.Focus(true);
		Assert.True(Find<AudioSource>().isPlaying);
	}

	[Fact]
	public void MenuAndResultButtonsLoadScenesWithOneMusicAndAdManager()
	{
		Open("menu");
		Engine.Run(0.1f);
		Assert.True(Find<AdvertisementManager>().adsShown);
		for (int round = 0; round < 2; round++)
		{
			// Round 0 presses (0, 9) on the menu, round 1 presses (0, 8) on the result scene;
			// either loads the game before any frame runs.
			Touch(TouchPhase.Began, 0, round == 0 ? 9 : 8);
			Assert.Equal("game", Engine.scene);
			Engine.Frame();
			Assert.False(Find<AdvertisementManager>().adsShown);
			main_game.Instance.startLives = 1;
			Drop("fish", 0, 12);
			Engine.Run(3.5f);
			Assert.Equal("result", Engine.scene);
			Engine.Frame();
			Assert.True(Find<AdvertisementManager>().adsShown);
		}
		Touch(TouchPhase.Began, 0, 5);
		Assert.Equal("menu", Engine.scene);
		Engine.Frame();
		// After repeated scene loads there is still one music object and one ad manager.
		Assert.Single(Named("music"));
		Assert.Single(Named("ad manager"));
		Assert.True(Find<AudioSource>().isPlaying);
		Assert.False(Engine.quit);
		Touch(TouchPhase.Began, 0, 6);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void WaterStepsThroughItsTiles()
	{
		Game();
		Material water = Named("water").Single().GetComponent<Renderer>().sharedMaterial;
		// A texture scale of 0.5 shows half the texture's width, and the offset steps in halves.
		Assert.Equal(0.5f, water.GetTextureScale("_MainTex").x);
		Vector2[] tiles = { new Vector2(0.5f, 0), new Vector2(0, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0, 0) };
		Engine.Run(0.1f);
		// From 0.1 seconds in, the offset changes every 0.25 seconds in this order, ending back at
		// (0, 0).
		foreach (Vector2 tile in tiles)
		{
			Assert.Equal(tile, water.GetTextureOffset("_MainTex"));
			Engine.Run(0.25f);
		}
	}
}
