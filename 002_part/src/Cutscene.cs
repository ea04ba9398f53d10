/*
 * Once play is true, shows one sprite from frame per rendered frame and stops on the last one.
 */
using UnityEngine;

public class Cutscene : MonoBehaviour {
	
	public Sprite[] frame;
	public bool play = false;
	
	int currentFrame;
	SpriteRenderer SRenderer;
	
	void Awake() {
		SRenderer = gameObject.GetComponent<SpriteRenderer>();
	}
	
	void Update() {
		if(play && currentFrame < frame.Length){
			SRenderer.sprite = frame[currentFrame];
			currentFrame ++;
		}
	}
}
