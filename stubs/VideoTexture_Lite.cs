// A stand-in for VideoTexture_Lite of the video-texture plug-in, which can't be had here: while enabled it
// shows its frames in turn at fps on its object's renderer, holds the last, and keeps its AttachedAudio in step.
using UnityEngine;

public class VideoTexture_Lite : MonoBehaviour {
	public Texture2D[] frames;
	public float fps = 30;
	public AttachedAudio attachedAudio = new AttachedAudio();
	
	float playTime;
	
	void Start () {
		attachedAudio.fps = fps;
		attachedAudio.Play();
	}
	
	void Update () {
		int frameIndex = System.Math.Min((int)(playTime * fps), frames.Length - 1);
		GetComponent<Renderer>().material.mainTexture = frames[frameIndex];
		attachedAudio.frameIndex = frameIndex;
		attachedAudio.Sync();
		playTime += Time.deltaTime;
	}
}
