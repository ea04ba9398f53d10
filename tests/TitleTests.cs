/// <summary>
/// Builds the title scene: a camera carrying an intro video component with three frames, its audio
/// source and the StartScreen. The tests check the menu buttons, the saved LastScene, the intro's
/// frame and audio timing, the tutorial hints and the web player settings. Title keeps the video
/// and audio in fields, and because the builder runs on each load of scene 0, a restart replaces
/// them. Click presses a button and then steps enough frames for its result to show.
/// </summary>
public class TitleTests : Setup
{
	VideoTexture_Lite video;
	AudioSource audio;

	// The title screen as the example builds it.
	void Title()
	{
		Engine.Scene(0, "Title", () => {
			var cam = Obj("Main Camera");
			cam.tag = "MainCamera";
			Add<Camera>(cam);
			Add<Renderer>(cam);
			audio = Add<AudioSource>(cam);
			// The audio and the video stay disabled until Play starts the intro.
			audio.enabled = false;
			video = Add<VideoTexture_Lite>(cam);
			video.enabled = false;
			// At 10 fps each of the three frames lasts 0.1 s.
			video.fps = 10;
			video.frames = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
			video.attachedAudio.attachedAudioSource = audio;
			Add<StartScreen>(cam).cutsceneAudio = audio;
		});
		Engine.Load(0);
	}

	void Click(string button, int frames = 1)
	{
		Engine.Click(button);
		Engine.Step(frames);
	}

	[Fact]
	public void TheFirstPlayStoresSceneOneAndStartsTheIntro()
	{
		Title();
		// With no save, Play stores LastScene 1, enables the video and plays its audio while
		// staying in scene 0.
		Click("Tell us what you think!");
		Assert.Equal("http://feedback.example/", Application.openedURL);
		Click("Play", 2);
		Assert.Equal(1, PlayerPrefs.GetInt("LastScene"));
		Assert.True(video.enabled);
		Assert.True(audio.isPlaying);
		Assert.Equal(0, Application.loadedLevel);
	}

	[Fact]
	public void WithASavePlayLoadsTheSavedScene()
	{
		// With LastScene 4 saved, Play loads scene 4.
		PlayerPrefs.SetInt("LastScene", 4);
		Title();
		Click("Play", 2);
		Assert.Equal(4, Application.loadedLevel);
	}

	[Fact]
	public void RestartAsksFirstAndCancelKeepsTheSave()
	{
		PlayerPrefs.SetInt("LastScene", 4);
		Title();
		// Restart first asks, and Cancel returns to the menu with the save kept. Confirming
		// deletes LastScene and reloads scene 0, so the builder makes a new video.
		Click("Restart");
		Click("Cancel", 2);
		Assert.True(PlayerPrefs.HasKey("LastScene"));
		Assert.Contains("Play", Engine.Texts);
		Click("Restart", 2);
		Assert.Contains("Are you sure you want to restart?\nAll your progress will be lost!", Engine.Texts);
		var before = video;
		Click("Restart", 3);
		Assert.False(PlayerPrefs.HasKey("LastScene"));
		Assert.Equal(0, Application.loadedLevel);
		Assert.NotSame(before, video);
	}

	[Fact]
	public void TheIntroShowsItsFramesInTurnAndKeepsItsAudioInStep()
	{
		Title();
		Click("Play", 2);
		var screen = video.GetComponent<Renderer>().material;
		Assert.Same(video.frames[0], screen.mainTexture);
		// Frame 1 shows after 7 steps with the audio at 0.1 s, and frame 2 after 30 more with the
		// audio at 0.2 s: the audio time follows frame index divided by fps.
		Engine.Step(7);
		Assert.Same(video.frames[1], screen.mainTexture);
		Assert.Equal(0.1f, audio.time, 3);
		Engine.Step(30);
		Assert.Same(video.frames[2], screen.mainTexture);
		Assert.Equal(0.2f, audio.time, 3);
	}

	[Fact]
	public void TheTutorialAdvancesOnItsOwnKeysAndIsSavedWhenDone()
	{
		var hints = new[] { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		Tutorial tutorial = null;
		Action build = () => Engine.Build(() => {
			tutorial = Add<Tutorial>(Obj("Tutorial"));
			(tutorial.tutorial1, tutorial.tutorial2, tutorial.tutorial3, tutorial.tutorial4) = (hints[0], hints[1], hints[2], hints[3]);
		});
		build();
		// Up shows the first hint. Right, Up and Space each move on to the next, and W after the
		// fourth hint saves TutorialDone and destroys the tutorial. A rebuilt tutorial then draws
		// nothing.
		Tap(KeyCode.UpArrow);
		Engine.Seconds(4);
		Assert.Same(hints[0], Engine.Drawn.Single().texture);
		var keys = new[] { KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.Space, KeyCode.W };
		for(int i = 0; i < 3; i++){
			Tap(keys[i]);
			Engine.Seconds(4);
			Assert.Same(hints[i + 1], Engine.Drawn.Single().texture);
		}
		Tap(KeyCode.W);
		Engine.Seconds(4);
		Assert.True(PlayerPrefs.HasKey("TutorialDone"));
		Assert.True(tutorial == null);
		build();
		Engine.Step();
		Assert.Empty(Engine.Drawn);
	}

	[Fact]
	public void WebPlayerSupportAsksForSixtyFramesAndTheDesktopResolutionWindowed()
	{
		// On its first step, WebPlayerSupport sets a target frame rate of 60 and a windowed
		// 1920x1080 mode at 60 Hz.
		Engine.Build(() => Add<WebPlayerSupport>(Obj("Web Player Support")));
		Engine.Step();
		Assert.Equal(60, Application.targetFrameRate);
		Assert.False(Screen.fullScreen);
		Assert.Equal((1920, 1080, 60), (Screen.requested.width, Screen.requested.height, Screen.requested.refreshRate));
	}
}
