/*
 * Draws the title menu until Play is clicked, then draws nothing more. A stored "LastScene" key
 * marks a returning player. For a returning player, Play loads that scene. On the first visit,
 * Play instead saves scene 1 and turns on the video texture and cutscene audio. Restart asks for
 * confirmation first.
 */
using UnityEngine;

public class StartScreen : MonoBehaviour {
	public Texture2D FSIcon;
	public Texture2D blackBackground;
	public Texture2D background;
	public GUISkin skin;
	public AudioSource cutsceneAudio;
	
	bool confirmRestart;
	bool clickedPlay;
	bool firstTime = true;
	
	void Awake () {
		// firstTime is decided only here, so saving the key on Play does not change which branch
		// runs this session.
		if(PlayerPrefs.HasKey("LastScene")){
			firstTime = false;
		}
	}
	
	void OnGUI () {
		if(!clickedPlay){
		GUI.skin = skin;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), blackBackground);
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background, ScaleMode.ScaleToFit);
		
		GUI.DrawTexture(new Rect(135, Screen.height - 60, 60, 60), FSIcon);
		
		if(!confirmRestart){
			if(GUI.Button(new Rect(135, Screen.height - 90, 200, 30), "Tell us what you think!")){
				Application.OpenURL("http://feedback.example/");
			}
			// Screen.height / 3 * 2 uses integer division, so a height of 700 puts the button at
			// 233 * 2 = 466.
			if(GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 3 * 2, 100, 50), "Play")){
				if(!clickedPlay){
					clickedPlay = true;
					
					if(firstTime){
						PlayerPrefs.SetInt("LastScene", 1);
						GetComponent<VideoTexture_Lite>().enabled = true;
						cutsceneAudio.enabled = true;
					}
					else {
						Application.LoadLevel(PlayerPrefs.GetInt("LastScene"));
					}
				}
			}
			// Restart is offered only when saved progress exists.
			if(PlayerPrefs.HasKey("LastScene") && GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 3 * 2 + 50, 100, 50), "Restart")){
				confirmRestart = true;
			}
		}
		
		if(confirmRestart){
			GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 150, 300, 300), "Are you sure you want to restart?\nAll your progress will be lost!");
			if(GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 2 + 20, 100, 50), "Restart")){
				// DeleteAll erases every saved key, including LastScene and the tutorial's
				// TutorialDone flag, before scene 0 reloads.
				PlayerPrefs.DeleteAll();
				Application.LoadLevel(0);
			}
			if(GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 2 + 70, 100, 50), "Cancel")){
				confirmRestart = false;
			}
		}
		}
	}
}
