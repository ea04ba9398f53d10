/// <summary>
/// Drives a BallMovement, which has a rigidbody, a renderer, a shield child and a fire prefab,
/// through frames and key presses, and checks its motion, colour cycling, shield, shots and the
/// energy each action costs. xUnit runs the constructor before each test. The constructor builds
/// the scene and steps one frame, so Start has already run when a test begins. Kanohi puts a tagged
/// trigger mask at the ball for one frame and then destroys it. The expected energy falls 9, 8, 7,
/// 6 as the test uses a mask or fires.
/// </summary>
public class BallTests : Setup
{
	BallMovement ball;
	Rigidbody Body => ball.GetComponent<Rigidbody>();

	// The ball at the origin, a main camera 10 behind it, a wall 5 ahead for the clicks.
	public BallTests()
	{
		var cam = Add<Camera>(Obj("Main Camera"));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Add<Collider>(Obj("Wall")).size = new Vector3(100, 100, 1);
		GameObject.Find("Wall").transform.position = new Vector3(0, 0, 5);
		Engine.Build(() => {
			ball = Add<BallMovement>(Obj("Ball"));
			Add<Rigidbody>(ball.gameObject);
			Add<Collider>(ball.gameObject);
			Add<Renderer>(ball.gameObject);
			(ball.speed, ball.shield) = (10, Obj("Shield", ball.transform));
			ball.playerColors = new[] { Color.red, Color.blue, Color.green, Color.white, Color.yellow, Color.cyan };
			ball.fire = Engine.Prefab(() => { var f = Obj("Fire"); Add<Rigidbody>(f); return f; });
		});
		Input.mousePosition = new Vector3(740, 360);
		Engine.Step();
	}

	void Kanohi(string name)
	{
		var mask = Add<Collider>(Obj(name));
		(mask.isTrigger, mask.tag) = (true, "Kanohi");
		Engine.Step();
		Object.Destroy(mask.gameObject);
	}

	[Fact]
	public void TheBallMovesChangesColourWearsItsMaskAndFires()
	{
		Kanohi("Kakama");
		Engine.Press(KeyCode.Mouse1);
		Engine.Step();
		Tap(KeyCode.UpArrow);
		Assert.Equal(1, Body.velocity.y, 3);
		Assert.Equal(9, ball.energy);
		Kanohi("Hau");
		Engine.Step(50);
		// Holding Mouse1 for 50 frames is one second of game time at the stub's fixed 0.02 s a
		// frame. With Hau worn, that shows the shield and costs one energy.
		Assert.True(ball.shield.activeSelf);
		Assert.Equal(8, ball.energy);
		Engine.Release(KeyCode.Mouse1);
		Engine.Step();
		Assert.False(ball.shield.activeSelf);
		Tap(KeyCode.Mouse0);
		var fire = GameObject.Find("Fire(Clone)").GetComponent<Rigidbody>();
		Assert.True(fire.velocity.x > 0 && fire.velocity.z > 0);
		Assert.Equal(7, ball.energy);
		Tap(KeyCode.RightShift);
		Assert.Equal(Color.blue, ball.GetComponent<Renderer>().material.color);
		Object.Destroy(fire.gameObject);
		Tap(KeyCode.Mouse0);
		Assert.Null(GameObject.Find("Fire(Clone)"));
		Assert.Equal(6, ball.energy);
	}

	[Fact]
	public void NoShotOrMaskWithoutEnergyAndTheRechargeStopsAtTen()
	{
		ball.energy = 0;
		Kanohi("Hau");
		Engine.Press(KeyCode.Mouse1);
		Tap(KeyCode.Mouse0);
		Assert.False(ball.shield.activeSelf);
		Assert.Null(GameObject.Find("Fire(Clone)"));
		Assert.Equal(0, ball.energy);
		Engine.Release(KeyCode.Mouse1);
		// Thirty seconds with nothing spent takes the energy from 0 to exactly 10, so the recharge
		// must stop at ten and not overshoot.
		Engine.Seconds(30);
		Assert.Equal(10, ball.energy);
	}

	[Fact]
	public void TheColoursWrapAfterTheSixth()
	{
		for(int i = 0; i < 6; i++)
			Tap(KeyCode.RightShift);
		// Six RightShift taps go through all six playerColors. The colour then wraps back to index
		// 0, which is red.
		Assert.Equal(Color.red, ball.GetComponent<Renderer>().material.color);
	}
}
