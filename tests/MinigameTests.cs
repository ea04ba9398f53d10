/// <summary>
/// Drives two minigame scenes through the Engine helpers and checks what their scripts do to
/// scenes, PlayerPrefs and objects. LavaRun builds the volcano-runner scene, clicks Play and keeps
/// the runner and lava in fields. Defence registers a crystal-defence scene under a given index and
/// loads it. Its builder runs again on every load of that index, so the crystal field always points
/// at the newest crystal. Enemies picks out spawned enemies. Each test calls one builder first,
/// because the fields stay null until then.
/// </summary>
public class MinigameTests : Setup
{
	VolcanoRun runner;
	GameObject lava;

	// The lava-run scene: the runner on the ground, the kept player, the background, the lava and a spawner at spawnY.
	void LavaRun(float spawnY)
	{
		Engine.Build(() => {
			Object.DontDestroyOnLoad(Obj("Player(Clone)"));
			Add<Renderer>(Obj("Background"));
			lava = Obj("Runny Lava");
			// The spawner is found by its "GameController" tag. Its height also sets the rocks'
			// gravity: below -50 they fall away with gravityScale 1, otherwise they float at that
			// height in the runner's path.
			Obj("Spawner", null, 0, spawnY).tag = "GameController";
			Box(Obj("Ground", null, 0, -2.14f));
			var go = Obj("Runner", null, 0, -1.5f);
			Add<Rigidbody2D>(go);
			Box(go, false, 0.09f, 0.28f);
			Add<Animation>(go);
			runner = Add<VolcanoRun>(go);
			// Only the first of the three obstacle prefabs is tagged "First", so the win test can
			// see that index 0 was spawned.
			runner.obstacle = new GameObject[3];
			for(int i = 0; i < 3; i++)
				runner.obstacle[i] = Engine.Prefab(() => {
					var rock = Obj("Rock");
					rock.tag = i == 0 ? "First" : "Untagged";
					Add<Rigidbody2D>(rock).mass = 1000;
					rock.GetComponent<Rigidbody2D>().gravityScale = spawnY < -50 ? 1 : 0;
					Box(rock, true, 0.5f, 0.5f);
					return rock;
				});
		});
		// One step starts the scene, then Play is clicked and a second step begins the run, so
		// test timings count from here.
		Engine.Step();
		Engine.Click("Play");
		Engine.Step();
	}

	[Fact]
	public void TheLavaRunReachedToItsEndLoadsSceneSeven()
	{
		// With spawnY at -100 the rocks spawn far below the runner and fall, so nothing stops it
		// and the run can reach its end.
		LavaRun(-100);
		// The kept player is not found during the run but is found again once scene 7 has loaded.
		Assert.False(GameObject.Find("Player(Clone)"));
		Tap(KeyCode.UpArrow);
		Assert.Equal("Jump", runner.GetComponent<Animation>().playing);
		// Holding Down for 30 frames shrinks the collider height from 0.28 to the pinned value and
		// plays Crouch. One frame after release the height is back to about 0.28.
		Engine.Press(KeyCode.DownArrow);
		Engine.Step(30);
		Assert.Equal(0.1306519f, runner.GetComponent<BoxCollider2D>().size.y, 5);
		Assert.Equal("Crouch", runner.GetComponent<Animation>().playing);
		Engine.Release(KeyCode.DownArrow);
		Engine.Step();
		Assert.Equal(0.2800694f, runner.GetComponent<BoxCollider2D>().size.y, 5);
		Assert.True(GameObject.Find("Background").GetComponent<Renderer>().material.mainTextureOffset.y < 0);
		Assert.True(lava.transform.position.x > 1);
		bool first = false;
		// The run lasts up to 140 seconds. A "First" rock only has to be seen once, and by the end
		// scene 7 is loaded with both the win and done keys saved.
		for(int s = 0; s < 140; s++){
			Engine.Seconds(1);
			first |= GameObject.FindWithTag("First");
		}
		Assert.True(first);
		Assert.Equal(7, Application.loadedLevel);
		Assert.True(PlayerPrefs.HasKey("WonLavaRun") && PlayerPrefs.HasKey("DoneLavaRun"));
		Assert.True(GameObject.Find("Player(Clone)"));
	}

	[Fact]
	public void ObstaclesFromFourSecondsOnLetTheLavaCatchUpAndLoadSceneEight()
	{
		// At spawnY -1.5, the runner's own height, with gravity off, the rocks sit in its way.
		LavaRun(-1.5f);
		// No rock exists at 3.9 s and one exists at 4.1 s, which pins the first obstacle to around
		// four seconds.
		Engine.Seconds(3.9f);
		Assert.Null(GameObject.Find("Rock(Clone)"));
		Engine.Seconds(0.2f);
		Assert.NotNull(GameObject.Find("Rock(Clone)"));
		// Sixty seconds later the lava has caught the runner: scene 8 is loaded, LostLavaRun is
		// saved and WonLavaRun is not.
		Engine.Seconds(60);
		Assert.Equal(8, Application.loadedLevel);
		Assert.True(GameObject.Find("Player(Clone)"));
		Assert.True(PlayerPrefs.HasKey("LostLavaRun"));
		Assert.False(PlayerPrefs.HasKey("WonLavaRun"));
	}

	EnergyCrystal crystal;

	/// <summary>
	/// Instances made from the enemy prefabs carry the "(Clone)" suffix, which leaves out the
	/// scene's own untagged objects such as the spawners.
	/// </summary>
	static IEnumerable<GameObject> Enemies() => GameObject.FindGameObjectsWithTag("Untagged").Where(g => g.name.EndsWith("(Clone)"));

	// The crystal-defence scene as scene index, with its spawners, bar, explosion, timer gradient and enemies.
	void Defence(int index)
	{
		Engine.Scene(index, "Crystal", () => {
			crystal = Add<EnergyCrystal>(Obj("EMP Crystal"));
			Add<SpriteRenderer>(crystal.gameObject);
			crystal.speed = 5;
			(crystal.healthBar, crystal.explosion, crystal.timerGradient) = (Obj("Health bar"), Obj("Explosion"), Obj("Timer Gradient"));
			Add<Renderer>(crystal.timerGradient);
			crystal.enemy = new[] { "Dikapi", "Spider", "Bat" }.Select(name => Engine.Prefab(() => Obj(name))).ToArray();
			// The spawners stand at x = -20 and 20, so an enemy's absolute x of 20 shows it came
			// from one of them.
			Obj("SpawnerL", null, -20, 0);
			Obj("SpawnerR", null, 20, 0);
		});
		Engine.Load(index);
	}

	[Fact]
	public void TheCrystalsHitsShortenItsBarAndItsExplosionReloadsTheScene()
	{
		Defence(22);
		Engine.Seconds(3.1f);
		// By 3.1 s exactly one enemy exists.
		var enemy = Enemies().Single();
		Assert.Equal(20, Math.Abs(enemy.transform.position.x));
		// Each DealDamage message leaves the bar's x scale one lower: 5 after the first hit, down
		// to 0 after the sixth.
		for(int hp = 5; hp >= 0; hp--){
			crystal.SendMessage("DealDamage");
			Assert.Equal(hp, crystal.healthBar.transform.localScale.x);
		}
		// A second after the sixth hit scene 22 reloads, the builder assigns a new crystal, and
		// the kept reference no longer matches it.
		var first = crystal;
		Engine.Seconds(1);
		Assert.Equal(22, Application.loadedLevel);
		Assert.NotSame(first, crystal);
	}

	[Fact]
	public void SurvivingSixtySecondsLoadsSceneTwentyThree()
	{
		Defence(22);
		var colour = crystal.GetComponent<SpriteRenderer>();
		Engine.Seconds(2);
		// At 2 s the crystal's sprite is mostly red; one second later it is mostly blue.
		Assert.True(colour.color.r > 0.9f && colour.color.b < 0.1f);
		Engine.Seconds(1);
		Assert.True(colour.color.b > 0.5f && colour.color.r < 0.5f);
		Engine.Seconds(27);
		// After 30 s the timer gradient's "_Cutoff" is 0.5, and at 60 s scene 23 loads.
		Assert.Equal(0.5f, (float)crystal.timerGradient.GetComponent<Renderer>().material.values["_Cutoff"], 2);
		Engine.Seconds(30);
		Assert.Equal(23, Application.loadedLevel);
	}

	[Fact]
	public void TheCrystalSendsEnemiesOnlyInSceneTwentyTwo()
	{
		// Scene 21 uses the same builder, yet no enemy appears in 5 s, while scene 22 has one by
		// 3.1 s.
		Defence(21);
		Engine.Seconds(5);
		Assert.Empty(Enemies());
	}
}
