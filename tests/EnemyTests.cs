/// <summary>
/// Plays spiders and quarry enemies against the player that PlayerSetup provides. The tests check
/// how enemies find a target, turn, hop, drop, sting, take damage from shots, burn and die, and how
/// a spawner and a corpse behave. SpiderPrefab builds a prefab through Engine.Prefab, and Spider
/// instantiates it at a point. Shot puts a moving, gravity-free trigger named like a projectile at
/// a point and steps once, so the trigger meets whatever stands there.
/// </summary>
public class EnemyTests : PlayerSetup
{
	// A spider prefab as a scene would hold it: body, fall detector one unit ahead, flame and dead prefab.
	static GameObject SpiderPrefab(string type, float hp = 100) => Engine.Prefab(() => {
		var go = Obj("Skull Spider");
		go.tag = "Enemy";
		go.layer = 10;
		Add<Rigidbody2D>(go);
		Box(go);
		var spider = Add<SkullSpider>(go);
		(spider.spiderType, spider.speed, spider.HP) = (type, 100, hp);
		spider.body = Obj("Body", go.transform);
		Add<SpriteRenderer>(spider.body);
		spider.fallDetector = Obj("Fall Detector", go.transform, 1, 0);
		spider.flame = Engine.Prefab(() => Obj("Flame"));
		spider.deadPrefab = Engine.Prefab(() => Obj("Dead Spider"));
		return go;
	});

	static SkullSpider Spider(string type, float x, float y = 0) =>
		((GameObject)Object.Instantiate(SpiderPrefab(type), new Vector3(x, y), Quaternion.identity)).GetComponent<SkullSpider>();

	// A moving projectile touching whatever stands at x, y.
	static GameObject Shot(string name, float x, float y = -0.5f, float speed = 5)
	{
		var go = Obj(name, null, x, y);
		Add<Rigidbody2D>(go).gravityScale = 0;
		go.GetComponent<Rigidbody2D>().velocity = new Vector2(speed, 0);
		Box(go, true, 0.2f, 0.2f);
		Engine.Step();
		return go;
	}

	[Fact]
	public void ASpiderFindsTurnsWalksAndStingsThePlayer()
	{
		Play();
		var spider = Spider("Stinger", -5);
		Engine.Step(5);
		Assert.Same(player.transform, spider.target);
		// In the first five frames the spider faces +x. Five frames later its x scale has flipped
		// to -1.
		Assert.Equal(1, spider.transform.localScale.x);
		Engine.Step(5);
		Assert.Equal(-1, spider.transform.localScale.x);
		Engine.Seconds(1.5f);
		// The sting lowers the player's HP below 20 and leaves the health bar green. It also
		// pushes the player's body toward +x.
		Assert.True(player.HP < 20);
		Assert.Equal(Color.green, player.healthBar.GetComponent<SpriteRenderer>().color);
		Assert.True(Body.velocity.x > 0);
	}

	[Fact]
	public void ASpiderHopsWhenItsTargetIsHigher()
	{
		Play();
		var spider = Spider("Stinger", -12);
		// A target at (-10, 5), above the spider at y 0, makes the spider hop with a positive y
		// velocity.
		spider.target = Obj("Perch", null, -10, 5).transform;
		Engine.Step(5);
		Assert.True(spider.GetComponent<Rigidbody2D>().velocity.y > 0);
	}

	[Fact]
	public void StonesMudballsAndFireHurtASpiderThatFlashesAndDies()
	{
		Play();
		var spider = Spider("Stinger", 30);
		Engine.Step(30);
		Shot("Stone", 30);
		// A stone takes 1 HP (100 to 99). A mudball takes 10 (99 to 89), and the mudball is
		// destroyed when it hits, so it compares false.
		Assert.Equal(99, spider.HP);
		Assert.True(spider.body.GetComponent<SpriteRenderer>().color.g < 0.9f);
		Assert.False(Shot("Mudball(Clone)", 30));
		Assert.Equal(89, spider.HP);
		Shot("Fire Sprite(Clone)", 30);
		// Fire makes a Flame. Over four seconds the burn takes another 20 to 30 HP, and then the
		// Flame is gone.
		Assert.NotNull(GameObject.Find("Flame(Clone)"));
		Engine.Seconds(4);
		Assert.InRange(spider.HP, 59, 69);
		Assert.Null(GameObject.Find("Flame(Clone)"));
		spider.HP = 5;
		Shot("Small Mudball(Clone)", 30);
		// At 5 HP a small mudball kills the spider. Its destroyed object compares equal to null,
		// and a Dead Spider copy appears in its place.
		Assert.True(spider == null);
		Assert.NotNull(GameObject.Find("Dead Spider(Clone)"));
		var other = Spider("Stinger", 40);
		Touch("Lava", "Lava").transform.position = new Vector3(40, -0.5f);
		Engine.Step(2);
		// Lava placed at the second spider kills it within two frames.
		Assert.True(other == null);
	}

	[Fact]
	public void AGreenSpiderDropsOnlyForAPlayerBelowOrClose()
	{
		Play();
		var green = Spider("Green", 6, 5);
		Engine.Seconds(1);
		Assert.Null(green.target);
		// At (6, 5) the green spider has no target after a second and keeps gravity 0. Moved to
		// (0, 5), it takes the player as its target and gets gravity 1, so it drops.
		Assert.Equal(0, green.GetComponent<Rigidbody2D>().gravityScale);
		green.transform.position = new Vector3(0, 5);
		Engine.Step();
		Assert.Same(player.transform, green.target);
		Assert.Equal(1, green.GetComponent<Rigidbody2D>().gravityScale);
	}

	[Fact]
	public void AStoneTooSlowDoesNotHurt()
	{
		Play();
		var spider = Spider("Stinger", 30);
		Engine.Step(30);
		// The same stone moving at 0.4 instead of 5 deals no damage.
		Shot("Stone", 30, -0.5f, 0.4f);
		Assert.Equal(100, spider.HP);
	}

	[Fact]
	public void ASecondFireDoesNotMakeTheBurnLonger()
	{
		Play();
		var spider = Spider("Stinger", 30);
		Engine.Step(30);
		// The first fire is destroyed right after it hits, and a second fire hits 1.5 s later. At
		// 3.1 s the flame is already gone and HP lies between 70 and 80, so the second hit did not
		// restart the burn.
		Object.Destroy(Shot("Fire Sprite(Clone)", 30));
		Engine.Seconds(1.5f);
		Shot("Fire Sprite(Clone)", 30);
		Engine.Seconds(1.6f);
		Assert.Null(GameObject.Find("Flame(Clone)"));
		Assert.InRange(spider.HP, 70, 80);
	}

	[Fact]
	public void ASpiderKilledInFireVillageIsCountedOnTokerasHut()
	{
		House tokera = null;
		// Scene 2 is named Fire Village and holds a House on Tokera's hut. Killing a spider there
		// adds one to its spiderDeaths.
		Level(2, "Fire Village", () => tokera = Add<House>(Obj("Tokera's hut")));
		Engine.Load(2);
		Spider("Green", 30, 10).HP = 5;
		Shot("Fire Shooter Sprite(Clone)", 30, 10);
		Assert.Equal(1, tokera.spiderDeaths);
	}

	[Fact]
	public void TheSpawnerSendsARandomEnemyAtThePlayerEverySpawnTime()
	{
		Play();
		Engine.Build(() => {
			var spawner = Add<Spawner>(Obj("Spawner", null, 30, 0));
			(spawner.startSpawnDelay, spawner.spawnTime, spawner.enemies) = (1, 2, new[] { SpiderPrefab("Green"), SpiderPrefab("Stinger") });
		});
		// With startSpawnDelay 1 and spawnTime 2, nothing exists at 0.9 s and one spider exists at
		// 1.1 s. The spider already targets the player and has gravity 1. At 3.1 s a second enemy
		// has spawned.
		Engine.Seconds(0.9f);
		Assert.Null(GameObject.Find("Skull Spider(Clone)"));
		Engine.Seconds(0.2f);
		var spider = GameObject.Find("Skull Spider(Clone)").GetComponent<SkullSpider>();
		Assert.Same(player.transform, spider.target);
		Assert.Equal(1, spider.GetComponent<Rigidbody2D>().gravityScale);
		Engine.Seconds(2);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Enemy").Length);
	}

	[Fact]
	public void AQuarryEnemyWalksFromItsSideAndIsHurtByTheCrystalAndFire()
	{
		EnergyCrystal crystal = null;
		var left = Enemy(-3);
		var right = Enemy(3);
		Engine.Build(() => {
			crystal = Add<EnergyCrystal>(Obj("EMP Crystal", null, -3, 0));
			Add<SpriteRenderer>(crystal.gameObject);
			Box(crystal.gameObject, true, 0.5f, 0.5f);
			crystal.healthBar = Obj("Health bar");
			crystal.enabled = false;
		});
		Engine.Step(3);
		// The left enemy faces -1 and the right one faces 1 while it walks toward -x. By the
		// fourth frame the left one has met the disabled crystal at x -3 and died, leaving a Dead
		// Dikapi. The crystal's health bar is scaled to 5 in x, and fire leaves the right enemy at
		// 7 HP.
		Assert.Equal(-1, left.transform.localScale.x);
		Assert.Equal(1, right.transform.localScale.x);
		Assert.True(right.GetComponent<Rigidbody2D>().velocity.x < 0);
		Engine.Step();
		Assert.True(left == null);
		Assert.NotNull(GameObject.Find("Dead Dikapi(Clone)"));
		Assert.Equal(5, crystal.healthBar.transform.localScale.x);
		Shot("Fire Sprite(Clone)", 3, 0);
		Assert.Equal(7, right.HP);
	}

	[Fact]
	public void ACorpsesPartsVanishAtRandomGapsThenTheCorpse()
	{
		var corpse = Engine.Prefab(() => {
			var go = Obj("Dead Spider");
			Add<EnemyDeath>(go);
			for(int i = 0; i < 2; i++)
				Add<Rigidbody2D>(Obj("Leg", go.transform));
			return go;
		});
		var dead = (GameObject)Object.Instantiate(corpse, Vector3.zero, Quaternion.identity);
		// Both legs remain after four frames. Within three seconds at least one has vanished, and
		// three seconds later the whole corpse has been destroyed.
		Engine.Step(4);
		Assert.Equal(2, dead.GetComponentsInChildren<Rigidbody2D>().Length);
		Engine.Seconds(3);
		Assert.True(dead.GetComponentsInChildren<Rigidbody2D>().Length < 2);
		Engine.Seconds(3);
		Assert.True(dead == null);
	}
}
