// The start: does the host's part for the title screen on the engine stand-in. It builds scene 0, clicks the
// buttons named on the command line in turn, and after each prints what the screen shows and the scene loaded.
using UnityEngine;

Engine.Reset(Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"));
Engine.Scene(0, "Title Screen", () => {
	var camera = new GameObject("Main Camera") { tag = "MainCamera" };
	camera.AddComponent<Camera>();
	camera.AddComponent<Renderer>();
	var audio = camera.AddComponent<AudioSource>();
	audio.enabled = false;
	var video = camera.AddComponent<VideoTexture_Lite>();
	video.enabled = false;
	video.frames = new[] { new Texture2D(640, 360), new Texture2D(640, 360), new Texture2D(640, 360) };
	video.attachedAudio.attachedAudioSource = audio;
	camera.AddComponent<StartScreen>().cutsceneAudio = audio;
	camera.AddComponent<WebPlayerSupport>();
});
Engine.Load(0);
Show("start");
foreach(var button in args){
	Engine.Click(button);
	Engine.Step(20);
	Show(button);
}

static void Show(string step)
{
	Console.WriteLine($"[{step}] scene {Application.loadedLevel} ({Application.loadedLevelName ?? "not registered"})");
	foreach(var text in Engine.Texts)
		Console.WriteLine("  " + text.Replace("\n", " "));
	var video = Camera.main ? Camera.main.GetComponent<VideoTexture_Lite>() : null;
	if(video && video.enabled)
		Console.WriteLine($"  intro video: frame {video.attachedAudio.frameIndex}, audio playing from {video.attachedAudio.attachedAudioSource.time:0.00} s");
	if(Application.openedURL != null)
		Console.WriteLine("  opened " + Application.openedURL);
}
