/// <summary>
/// Checks the visual helpers one at a time: a fence's scrolling texture, a cutscene's sprite
/// frames, the sorting layer of transparent sprites, the 2D follow camera, the chase camera, the
/// underwater overlay and the per-scene underwater material. Each test builds its objects, steps
/// frames or game seconds through Engine, and then reads the renderer, material and transform state
/// that the scripts set.
/// </summary>
public class EffectTests : Setup
{
	[Fact]
	public void FenceTextureScrollsDownOrUpEachPhysicsStep()
	{
		FenceTextureOffset down = null, up = null;
		Engine.Build(() => {
			down = Add<FenceTextureOffset>(Obj("Fence"));
			Add<Renderer>(down.gameObject);
			up = Add<FenceTextureOffset>(Obj("Fence 2"));
			Add<Renderer>(up.gameObject);
			up.down = false;
		});
		Engine.Step(10);
		// Ten steps reach an offset of 0.26, which is 0.026 a step. The fence with down set false
		// moves by the same amount the other way.
		Assert.Equal(0.26f, down.GetComponent<Renderer>().material.mainTextureOffset.y, 4);
		Assert.Equal(-0.26f, up.GetComponent<Renderer>().material.mainTextureOffset.y, 4);
	}

	[Fact]
	public void ACutsceneShowsItsSpritesOneAFrameWhilePlayingAndHoldsTheLast()
	{
		Cutscene cutscene = null;
		Engine.Build(() => {
			cutscene = Add<Cutscene>(Obj("Cutscene"));
			Add<SpriteRenderer>(cutscene.gameObject);
			cutscene.frame = new[] { new Sprite(), new Sprite(), new Sprite() };
		});
		var shown = cutscene.GetComponent<SpriteRenderer>();
		Engine.Step();
		// Before play is set the sprite stays unset. Two playing steps show frame 1. Five more
		// steps hold the last frame, index 2, and do not wrap.
		Assert.Null(shown.sprite);
		cutscene.play = true;
		Engine.Step(2);
		Assert.Same(cutscene.frame[1], shown.sprite);
		Engine.Step(5);
		Assert.Same(cutscene.frame[2], shown.sprite);
	}

	[Fact]
	public void TransparentSpritesGoOnTheForegroundLayer()
	{
		Renderer shown = null;
		Engine.Build(() => {
			shown = Add<Renderer>(Obj("Glass"));
			Add<TransparentSpriteRenderer>(shown.gameObject);
		});
		// No frame is stepped here. Build runs Awake for new root objects but not Start, so the
		// layer must be set in Awake.
		Assert.Equal("foreground", shown.sortingLayerName);
	}

	[Fact]
	public void TheTwoDCameraTakesThePlayersHeightAtOnceAndEasesToItsX()
	{
		var player = Obj("Player", null, 4, 3);
		player.tag = "Player";
		var cam = Add<TwoDCamera>(Obj("Camera"));
		Engine.Step();
		// One step gives the camera the player's y of 3 at once, while its x is still 0. After
		// three seconds x has eased to between 2 and 4.
		Assert.Equal((0f, 3f), (cam.transform.position.x, cam.transform.position.y));
		Engine.Seconds(3);
		Assert.InRange(cam.transform.position.x, 2, 4);
		Assert.Null(cam.transform.parent);
	}

	[Fact]
	public void TheChaseCameraEasesBehindOrbitsAndSnapsInFrontOfAWall()
	{
		var target = Obj("Ball");
		Obj("Raycast Tester", target.transform);
		var cam = Add<CameraGood>(Obj("Camera"));
		cam.transform.position = new Vector3(0, 1, -20);
		cam.target = target.transform;
		Engine.Seconds(5);
		// From z -20 the camera eases to 8 units behind the target.
		Assert.Equal(-8, cam.transform.position.z, 1);
		Input.mouseX = 0.5f;
		Tap(KeyCode.Mouse1, 45);
		Engine.Seconds(5);
		var behind = cam.transform.position - new Vector3(0, 1, 0);
		// Holding Mouse1 with mouseX 0.5 for 45 frames orbits the camera. The offset keeps its
		// length of 8, and an x of -5.66, which is 8 × sin 45°, shows a 45° turn.
		Assert.Equal(-5.66f, behind.x, 1);
		Assert.Equal(8, behind.magnitude, 1);
		var wall = Add<Collider>(Obj("Wall"));
		// A wall at half the distance, 4 units out, makes the camera snap to between 3 and 4 units
		// from the target, in front of the wall.
		wall.transform.position = new Vector3(0, 1, 0) + behind / 2;
		Engine.Step();
		Assert.InRange((cam.transform.position - new Vector3(0, 1, 0)).magnitude, 3, 4);
	}

	[Fact]
	public void UnderWaterTheOverlayShowsFollowsAndTakesTheFramesCorner()
	{
		var player = Obj("Player");
		player.tag = "Player";
		GameObject water = null;
		UnderWaterEffect cam = null;
		Engine.Build(() => {
			cam = Add<UnderWaterEffect>(Obj("Camera", null, 0, -60));
			Add<Camera>(cam.gameObject);
			cam.water = water = Obj("Water");
			Add<Renderer>(water);
		});
		Engine.Step();
		// With the player at y 0 the overlay stays hidden. At y -70, below the camera at -60, it
		// shows.
		Assert.False(water.GetComponent<Renderer>().enabled);
		player.transform.position = new Vector3(4, -70);
		Engine.Step();
		Assert.True(water.GetComponent<Renderer>().enabled);
		Assert.Equal(4.0158f, cam.transform.position.x, 3);
		var corner = (Texture2D)water.GetComponent<Renderer>().material.values["_Background"];
		Assert.Equal((46f, 77f), (corner.readFrom.width, corner.readFrom.height));
	}

	[Fact]
	public void WithNoPlayerHoldingCStillTakesTheFramesCorner()
	{
		GameObject water = null;
		Engine.Build(() => {
			var cam = Add<UnderWaterEffect>(Obj("Camera"));
			Add<Camera>(cam.gameObject);
			cam.water = water = Obj("Water");
			Add<Renderer>(water);
		});
		Engine.Press(KeyCode.C);
		Engine.Step();
		Assert.True(water.GetComponent<Renderer>().material.values.ContainsKey("_Background"));
	}

	[Fact]
	public void InsideAScenesRegionTheCharacterWearsTheUnderwaterMaterial()
	{
		// The character pref is set before the scene loads, so WaterTest can read it while the
		// scene is built.
		PlayerPrefs.SetString("character", "Kaiitu");
		WaterTest diver = null;
		Engine.Scene(3, "Cave", () => {
			diver = Add<WaterTest>(Obj("Kaiitu", null, 5, -5));
			Add<Renderer>(diver.gameObject);
			diver.mats = new[] { new Material(), new Material() };
			diver.scene = new[] { "Lake", "Cave", "Sea" };
			// Index 1 matches the scene name "Cave", so its region runs from (0, 0) to (10, -10).
			// The diver at (5, -5) is inside it and wears mats[0] with a distortion power of 0.41.
			// At (20, -5) it is outside and wears another material.
			diver.pos1 = new[] { Vector2.zero, new Vector2(0, 0), Vector2.zero };
			diver.pos2 = new[] { Vector2.zero, new Vector2(10, -10), Vector2.zero };
		});
		Engine.Load(3);
		Assert.Same(diver.mats[0], diver.GetComponent<Renderer>().material);
		Assert.Equal(0.41f, diver.mats[0].values["_DistortionPower"]);
		diver.transform.position = new Vector3(20, -5);
		Engine.Step();
		Assert.NotSame(diver.mats[0], diver.GetComponent<Renderer>().material);
	}
}
