/*
 * Wraps an audio source: Play starts it only when it is idle, and Sync moves it to frameIndex /
 * fps seconds, so frame 60 at 30 fps is 2 s.
 */
using UnityEngine;

public class AttachedAudio {
	public AudioSource attachedAudioSource;
	public float frameIndex;
	public float fps;
	public bool togglePlay = true;
	
	public void Play () {
		if(attachedAudioSource){
			if(!attachedAudioSource.isPlaying){
				attachedAudioSource.Play();
			}
		}
	}
	
	public void Sync () {
		if(attachedAudioSource){
			attachedAudioSource.time = frameIndex / fps;
		}
	}
}
