// The player, the main camera and a level as a scene would hold them, for the tests of the player's jobs.
public abstract class PlayerSetup : Setup
{
	protected PlayerMovement player;
	protected CameraFollow follow;
	protected Rigidbody2D Body => player.GetComponent<Rigidbody2D>();

	// A level: a main camera, a floor, a respawn point, the player while there is none, and what extra builds.
	protected void Level(int index, string name = null, Action extra = null) => Engine.Scene(index, name ?? "Level " + index, () => {
		var cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Add<Camera>(cam);
		Add<AudioSource>(cam);
		Add<AudioSource>(cam);
		follow = Add<CameraFollow>(cam);
		var floor = Obj("Floor", null, 0, -1.5f);
		floor.layer = 12;
		Box(floor, false, 400, 1);
		Obj("Respawn Point", null, 5, 0);
		if(!player)
			player = MakePlayer();
		extra?.Invoke();
	});

	protected void Play(int index = 5, Action extra = null)
	{
		Level(index, null, extra);
		Engine.Load(index);
	}

	static PlayerMovement MakePlayer()
	{
		var go = Obj("Player");
		go.tag = "Player";
		go.layer = 9;
		go.transform.localScale = new Vector3(7, 7, 7);
		Add<Rigidbody2D>(go).mass = 10;
		go.GetComponent<Rigidbody2D>().drag = 1;
		Box(go, false, 0.15f, 0.3f);
		Add<Animation>(go);
		Add<AudioSource>(go);
		Add<SpriteRenderer>(Obj("Hand Forward", Obj("Arm Forward", go.transform).transform));
		Add<SpriteRenderer>(Obj("Head", go.transform));
		var p = Add<PlayerMovement>(go);
		p.healthBar = Obj("Health bar", go.transform);
		Add<SpriteRenderer>(p.healthBar);
		p.cameraFollow = Obj("Camera Follow", go.transform).transform;
		p.elementalPower = new[] { Projectile("Fire Sprite"), Projectile("Small Mudball"), Stones("Elemental Stones") };
		p.elementalShooterPower = new[] { Projectile("Fire Shooter Sprite"), Projectile("Mudball"), Stones("Stones") };
		p.earthVillagerTextures = new[] { new Sprite { name = "Hand Forward" }, new Sprite { name = "Head" } };
		p.loadingScreen = new Texture2D(1, 1);
		return p;
	}

	protected static GameObject Projectile(string name) => Engine.Prefab(() => {
		var go = Obj(name);
		Add<Rigidbody2D>(go).gravityScale = 0;
		Box(go, true, 0.2f, 0.2f);
		return go;
	});

	// Two stones turned 30 degrees either way.
	static GameObject Stones(string name) => Engine.Prefab(() => {
		var go = Obj(name);
		foreach(var angle in new[] { 30, -30 }){
			var stone = Obj("Stone", go.transform);
			stone.transform.Rotate(0, 0, angle);
			Add<Rigidbody2D>(stone).gravityScale = 0;
			Box(stone, true, 0.2f, 0.2f);
		}
		return go;
	});

	// An Item on the ground: a body, a trigger and its solid polygon.
	protected static GameObject Item(string name, float x = 0)
	{
		var go = Obj(name, null, x, 0);
		go.tag = "Item";
		Add<Rigidbody2D>(go).gravityScale = 0;
		Box(go, true);
		Add<PolygonCollider2D>(go).size = new Vector2(0.2f, 0.2f);
		return go;
	}

	protected static QuarryEnemy Enemy(float x)
	{
		var go = Obj("Dikapi", null, x, 0);
		go.tag = "Enemy";
		go.layer = 10;
		Add<Rigidbody2D>(go).mass = 1000;
		go.GetComponent<Rigidbody2D>().gravityScale = 0;
		go.GetComponent<Rigidbody2D>().drag = 5;
		Box(go, true, 1, 2);
		Add<Animation>(go);
		var enemy = Add<QuarryEnemy>(go);
		enemy.deadPrefab = Engine.Prefab(() => Obj("Dead Dikapi"));
		return enemy;
	}

	// A trigger at the player's place, and one frame for it to be touched.
	protected GameObject Touch(string name, string tag = "Untagged")
	{
		var go = Obj(name, null, player.transform.position.x, player.transform.position.y);
		go.tag = tag;
		Box(go, true);
		Engine.Step();
		return go;
	}
}
