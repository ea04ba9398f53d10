/// <summary>
/// Exercises PlayerMovement and CameraFollow inside the level that PlayerSetup builds. The tests
/// cover walking and jumping, the camera's follow point, the music, health, death and respawn,
/// projectiles, held items, level loading and per-scene effects. Each test starts from Play, which
/// registers and loads a level, then drives input with Tap, Press and Step. It reads the results
/// from the player, its components, PlayerPrefs and what Engine drew. Level makes a player only
/// while the field is empty, so further Level and Engine.Load calls keep the same player, and
/// several tests rely on that to check state carried from scene to scene.
/// </summary>
public class PlayerTests : PlayerSetup
{
	Animation Anim => player.GetComponent<Animation>();

	[Fact]
	public void ArrowsWalkAndFaceAndUpJumpsOnceUntilTheFallEnds()
	{
		Play();
		Engine.Step(5);
		Assert.Equal("Idle", Anim.playing);
		// The footstep AudioSource is at volume 0 while idle and at 0.22 while walking.
		Assert.Equal(0, player.GetComponent<AudioSource>().volume);
		Tap(KeyCode.LeftArrow, 5);
		// Facing left flips the x scale from 7 to -7, and facing right flips it back.
		Assert.Equal(-7, player.transform.localScale.x);
		Assert.True(Body.velocity.x < 0);
		Assert.Equal("Walk", Anim.playing);
		Assert.Equal(0.22f, player.GetComponent<AudioSource>().volume);
		Tap(KeyCode.RightArrow, 20);
		Assert.Equal(7, player.transform.localScale.x);
		Tap(KeyCode.UpArrow, 2);
		Assert.Equal("Jump", Anim.playing);
		float rising = Body.velocity.y;
		// A second Up press in the air adds no lift, so vertical speed is lower than just after
		// the first jump.
		Tap(KeyCode.UpArrow);
		Assert.True(Body.velocity.y < rising);
		Engine.Step(30);
		Assert.Equal("Fall", Anim.playing);
		// While falling after Right is released, some rightward speed remains despite the drag of
		// 1.
		Assert.True(Body.velocity.x > 0.1f);
		Assert.Equal(0, player.GetComponent<AudioSource>().volume);
		Engine.Seconds(1);
		// Once the player has landed, Up jumps again, with vertical speed above 2.
		Tap(KeyCode.UpArrow, 2);
		Assert.True(Body.velocity.y > 2);
		Engine.Seconds(3);
		Assert.Equal("Idle", Anim.playing);
		Assert.Equal(0, player.GetComponent<AudioSource>().volume);
	}

	[Fact]
	public void WasdShiftTheFollowPointAndTheCameraFollowsItUntilDeath()
	{
		Play();
		// Scene 6 is registered so the "To the Earth Village" trigger can load it. The 9 seconds
		// cover the loading screen.
		Level(6, "Earth Village");
		Touch("To the Earth Village");
		Engine.Seconds(9);
		Engine.Press(KeyCode.A);
		Engine.Press(KeyCode.W);
		Engine.Step(2);
		var at = player.transform.position;
		// Holding A and W puts the follow point 4 left of and 6 above the player. The camera
		// tracks that point in x and y and keeps z at -10.
		Assert.Equal(at.x - 4, player.cameraFollow.position.x, 3);
		Assert.Equal(at.y + 6, player.cameraFollow.position.y, 3);
		Assert.Equal(at.x - 4, follow.transform.position.x, 3);
		Assert.Equal(-10, follow.transform.position.z);
		// After the killing hit the camera's target is cleared and the camera stays at the last
		// follow height.
		player.SendMessage("DealDamage", 30);
		Engine.Step(20);
		Assert.Null(follow.player);
		Assert.Equal(at.y + 6, follow.transform.position.y, 1);
	}

	[Fact]
	public void MusicTurnsToDangerNearAnEnemyAndFadesWhileLoading()
	{
		GameObject spider = null;
		// The camera's first AudioSource carries the normal music and its second the danger music.
		// An Enemy-tagged object 6 units away swaps which one is loud.
		Play(5, () => { spider = Obj("Spider", null, 6, 0); spider.tag = "Enemy"; });
		var music = Camera.main.GetComponents<AudioSource>();
		Engine.Seconds(4);
		Assert.True(music[0].volume < 0.2f && music[1].volume > 0.8f);
		Object.Destroy(spider);
		Engine.Seconds(4);
		Assert.True(music[0].volume > 0.8f && music[1].volume < 0.2f);
		// Touching a level trigger fades both tracks down.
		Touch("To the Quarry");
		Engine.Seconds(2);
		Assert.True(music[0].volume < 0.6f && music[1].volume < 0.1f);
	}

	[Fact]
	public void TheBarShowsHpAndRekkuHealsPoisonHurtsAndLavaKills()
	{
		Play();
		// A hit of 12 takes HP from 20 to 8, leaving the bar's x scale at a magnitude of 2.
		player.SendMessage("DealDamage", 12);
		Engine.Step();
		Assert.Equal(2, Math.Abs(player.healthBar.transform.localScale.x), 3);
		// Touch returns Rekku, which is gone after one frame, and the player's HP rises from 8 to
		// 13.
		Assert.False(Touch("Rekku"));
		Assert.Equal(13, player.HP);
		var bar = player.healthBar.GetComponent<SpriteRenderer>();
		// Poison turns the bar green. Over 2.6 s HP drops from 13 to 8, and then the bar is red
		// again.
		player.SendMessage("Poison");
		Assert.Equal(Color.green, bar.color);
		Engine.Seconds(2.6f);
		Assert.Equal(8, player.HP);
		Assert.Equal(Color.red, bar.color);
		// An object tagged "Lava" brings HP to 0 or below.
		Touch("Lava", "Lava");
		Assert.True(player.HP <= 0);
	}

	[Fact]
	public void DeathDropsTheItemClearsTheCameraAndRespawnsAfterThreeSeconds()
	{
		Play();
		var sword = Item("Fire Sword");
		Engine.Step();
		// Dying disables every player collider, drops the held sword with no parent and clears the
		// camera's target. After 3 s the player is back at the respawn point x = 5 with 20 HP, and
		// the camera follows again.
		player.SendMessage("DealDamage", 25);
		Engine.Step();
		Assert.All(player.GetComponents<Collider2D>(), c => Assert.False(c.enabled));
		Assert.Null(player.heldItem);
		Assert.Null(sword.transform.parent);
		Assert.Null(follow.player);
		Engine.Seconds(3);
		Assert.Equal(5, player.transform.position.x, 3);
		Assert.Equal(20, player.HP);
		Assert.Equal(player.cameraFollow, follow.player);
		Assert.True(player.GetComponent<Collider2D>().enabled);
	}

	[Fact]
	public void DeathHappensOnceHoweverFarHpFalls()
	{
		Play();
		player.SendMessage("DealDamage", 25);
		Engine.Seconds(1);
		// This hit lands while the player is dead. It neither starts a second death nor delays the
		// respawn, which happens 3 s after the first death with 20 HP; a later hit then lowers HP
		// normally to 15.
		player.SendMessage("DealDamage", 5);
		Engine.Seconds(2.1f);
		Assert.Equal(20, player.HP);
		player.SendMessage("DealDamage", 5);
		Engine.Seconds(1.5f);
		Assert.Equal(15, player.HP);
	}

	[Fact]
	public void DamageIsIgnoredWhileLoading()
	{
		Play();
		Touch("To the Quarry");
		// After a level trigger is touched, the loading state ignores damage.
		player.SendMessage("DealDamage", 5);
		Assert.Equal(20, player.HP);
	}

	[Fact]
	public void HealingStopsAtTwenty()
	{
		Play();
		player.SendMessage("DealDamage", 2);
		// Glowweed heals after a hit of 2 but stops at 20.
		Touch("Glowweed");
		Assert.Equal(20, player.HP);
	}

	[Fact]
	public void SpaceFiresTheCharactersElement()
	{
		Play();
		// With no character saved the player fires a Fire Sprite, element index 0. It faces left
		// with an x scale of -10, moves left and is gone within 1 s.
		Tap(KeyCode.LeftArrow);
		Tap(KeyCode.Space);
		var fire = GameObject.Find("Fire Sprite(Clone)");
		Assert.Equal(-10, fire.transform.localScale.x);
		Engine.Step(10);
		Assert.True(fire.GetComponent<Rigidbody2D>().velocity.x < -1);
		Engine.Seconds(1);
		Assert.True(fire == null);
		// "Toku" selects index 2, the Elemental Stones, whose two children fly apart in opposite x
		// directions.
		PlayerPrefs.SetString("character", "Toku");
		Tap(KeyCode.Space);
		var stones = GameObject.Find("Elemental Stones(Clone)").GetComponentsInChildren<Rigidbody2D>();
		Assert.True(stones[0].velocity.x * stones[1].velocity.x < 0);
		Engine.Seconds(1);
		Assert.Null(GameObject.Find("Elemental Stones(Clone)"));
	}

	[Fact]
	public void OneElementProjectileAtATime()
	{
		// "Tohera" selects index 1, the Small Mudball. It keeps its speed over 60 frames, and the
		// next shot destroys it before making a new one.
		PlayerPrefs.SetString("character", "Tohera");
		Play();
		Tap(KeyCode.Space);
		var first = GameObject.Find("Small Mudball(Clone)");
		var pushed = first.GetComponent<Rigidbody2D>().velocity.x;
		Engine.Step(60);
		Assert.Equal(pushed, first.GetComponent<Rigidbody2D>().velocity.x);
		Tap(KeyCode.Space);
		Assert.True(first == null);
		Assert.NotNull(GameObject.Find("Small Mudball(Clone)"));
	}

	[Fact]
	public void TheCooldownHoldsTheNextShot()
	{
		Play();
		Tap(KeyCode.Space);
		var first = GameObject.Find("Fire Sprite(Clone)");
		// Twenty frames after a shot, Space makes no new projectile, so the same Fire Sprite is
		// still the only one.
		Engine.Step(20);
		Tap(KeyCode.Space);
		Assert.Same(first, GameObject.Find("Fire Sprite(Clone)"));
	}

	[Fact]
	public void WalkingIntoAnItemPutsItInTheHand()
	{
		Play();
		// Walking into the sword 2 units right parents it to "Hand Forward", removes its
		// Rigidbody2D, disables its polygon and saves its name in "HeldItem". Drop Item clears
		// both the hand and the key.
		var sword = Item("Fire Sword", 2);
		Engine.Press(KeyCode.RightArrow);
		Engine.Seconds(1);
		Assert.Same(sword, player.heldItem);
		Assert.Equal("Hand Forward", sword.transform.parent.name);
		Assert.Null(sword.GetComponent<Rigidbody2D>());
		Assert.False(sword.GetComponent<PolygonCollider2D>().enabled);
		Assert.Equal("Fire Sword", PlayerPrefs.GetString("HeldItem"));
		Engine.Click("Drop Item");
		Engine.Step();
		Assert.Null(player.heldItem);
		Assert.False(PlayerPrefs.HasKey("HeldItem"));
	}

	[Fact]
	public void TheSavedItemIsMadeAgainOnlyOnTheFirstLoad()
	{
		// The saved "Spear" is rebuilt from Items/Spear on the first load. Loading scene 6
		// afterwards makes no second copy, so exactly one "Item" object remains.
		PlayerPrefs.SetString("HeldItem", "Spear");
		Engine.Resource("Items/Spear", Engine.Prefab(() => Item("Spear")));
		Play();
		Assert.Equal("Spear(Clone)", player.heldItem.name);
		Level(6);
		Engine.Load(6);
		Assert.Single(GameObject.FindGameObjectsWithTag("Item"));
	}

	[Fact]
	public void TheFireSwordStrikesEitherWayWithinReach()
	{
		QuarryEnemy near = null, far = null;
		// The enemy at -7 is out of the sword's reach and keeps 20 HP. One at -3 loses 10 of its
		// 20 when the player strikes facing left.
		Play(5, () => far = Enemy(-7));
		Item("Fire Sword");
		Tap(KeyCode.LeftArrow);
		Tap(KeyCode.Space);
		Assert.Equal(20, far.HP);
		near = Enemy(-3);
		Engine.Step();
		Tap(KeyCode.Space);
		Assert.Equal(10, near.HP);
		Assert.Equal(20, far.HP);
	}

	[Fact]
	public void ShootersFireTheirPower()
	{
		Play();
		// The shooter item is placed on the player so the next step picks it up. The Earth shooter
		// then fires a Mudball to the right.
		Object.Instantiate(Engine.Prefab(() => Item("Earth Elemental Shooter")), player.transform.position, Quaternion.identity);
		Engine.Step();
		Tap(KeyCode.Space);
		Assert.True(GameObject.Find("Mudball(Clone)").GetComponent<Rigidbody2D>().velocity.x > 0);
	}

	[Fact]
	public void ATriggerToALevelGrowsTheLoadingScreenThenLoadsIt()
	{
		Play();
		Level(6, "Earth Village");
		Level(22, "Quarry Minigame");
		var steps = player.GetComponent<AudioSource>();
		// Touching a level trigger stops the footsteps and draws the loading screen, which widens
		// frame by frame. The new scene loads within 9 s and LastScene becomes 6.
		Assert.True(steps.isPlaying && Camera.main.GetComponent<AudioSource>().isPlaying);
		Touch("To the Earth Village");
		Assert.False(steps.isPlaying);
		float size = Engine.Drawn.Single(d => d.texture == player.loadingScreen).rect.width;
		Engine.Step(10);
		Assert.True(Engine.Drawn.Single(d => d.texture == player.loadingScreen).rect.width > size);
		Engine.Seconds(9);
		Assert.Equal("Earth Village", Application.loadedLevelName);
		Assert.Equal(6, PlayerPrefs.GetInt("LastScene"));
		// The "EMP Crystal" trigger loads the Quarry Minigame but leaves LastScene at 6.
		Touch("EMP Crystal");
		Engine.Seconds(9);
		Assert.Equal("Quarry Minigame", Application.loadedLevelName);
		Assert.Equal(6, PlayerPrefs.GetInt("LastScene"));
	}

	[Fact]
	public void ArrivingPlacesThePlayerAndAppliesTheScenesFlags()
	{
		// With VolcanoAssignment set, scene 4 places the player at the pinned x and gives Ehku the
		// eruption line and an empty second line.
		PlayerPrefs.SetInt("VolcanoAssignment", 1);
		House ehku = null;
		Play(4, () => { ehku = Add<House>(Obj("Ehku")); ehku.say1Cont = new string[1]; });
		Assert.Equal(-22.62558f, player.transform.position.x, 3);
		Assert.Equal("Tapahi is going to blow!", ehku.userSay1);
		Assert.Equal(string.Empty, ehku.userSay2);
		Level(22);
		// Loading scene 22 restores the damaged player to 20 HP.
		player.SendMessage("DealDamage", 5);
		Engine.Load(22);
		Assert.Equal(20, player.HP);
	}

	[Fact]
	public void ASavedCharacterIsPutOnAtStart()
	{
		// "Tohera" swaps the hand and head sprites for the two earthVillagerTextures.
		PlayerPrefs.SetString("character", "Tohera");
		Play();
		Assert.Same(player.earthVillagerTextures[0], GameObject.Find("Player/Arm Forward/Hand Forward").GetComponent<SpriteRenderer>().sprite);
		Assert.Same(player.earthVillagerTextures[1], GameObject.Find("Player/Head").GetComponent<SpriteRenderer>().sprite);
	}

	[Fact]
	public void LadderLiftsRayOfLightLightsAndTheLavaSurfingSignOpensItsMenu()
	{
		Play();
		// A mass of 1 lets the ladder's lift show as upward speed within 10 frames.
		Body.mass = 1;
		var ladder = Touch("Ladder");
		Engine.Step(10);
		Assert.True(Body.velocity.y > 0);
		Object.Destroy(ladder);
		var head = GameObject.Find("Player/Head").GetComponent<SpriteRenderer>();
		// The head is dark grey while the ray of light is far away and white when it is at the
		// player.
		var ray = Touch("Ray of Light");
		ray.transform.position = new Vector3(100, 0);
		Engine.Step();
		Assert.Equal(new Color(0.14f, 0.14f, 0.14f), head.color);
		ray.transform.position = player.transform.position;
		Engine.Step();
		Assert.Equal(Color.white, head.color);
		// The sign shows the lavaboard text. OK pushes the player left faster than 10, and moving
		// the sign away hides the menu.
		var sign = Touch("Lava Surfing Sign");
		Engine.Step();
		Assert.Contains("You need a lavaboard to\ngo lava surfing", Engine.Texts);
		Engine.Click("OK");
		Engine.Step();
		Assert.True(Body.velocity.x < -10);
		sign.transform.position = new Vector3(100, 0);
		Engine.Step(2);
		Assert.DoesNotContain("OK", Engine.Texts);
	}

	[Fact]
	public void TheStormDealsOneHpASecond()
	{
		Level(15, "Beach", () => {
			foreach(var name in new[] { "Sandstorm", "Camera Sandstorm", "Camera Sandstorm 2" })
				Obj(name);
			Add<SpriteRenderer>(Obj("Beach Background"));
		});
		// Scene 15 is loaded up to 60 times until a load keeps the Sandstorm object, and only then
		// are the tint and damage checked.
		for(int i = 0; i < 60 && GameObject.Find("Sandstorm") == null; i++)
			Engine.Load(15);
		Assert.Equal(new Color(1, 1, 113 / 255f), GameObject.Find("Beach Background").GetComponent<SpriteRenderer>().color);
		// The storm costs 1 HP a second, so 3 s take 20 HP to 17.
		Engine.Seconds(3);
		Assert.Equal(17, player.HP);
	}
}
