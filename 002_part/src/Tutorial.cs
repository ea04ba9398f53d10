/*
 * Shows four tutorial images in turn. Update waits for the key that matches the current image:
 * Right or Up arrow released, or Space or W pressed. OnGUI then fades the image out, moves to the
 * next one and fades it back in. After the fourth image it saves TutorialDone and removes itself.
 * When that key already exists, Awake destroys it straight away.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {
	public Texture2D tutorial1;
	public Texture2D tutorial2;
	public Texture2D tutorial3;
	public Texture2D tutorial4;
	
	bool switching;
	Color c = Color.white;
	float tutNumber = 1;
	Texture2D currentTutorial;
	
	void Awake () {
		if(PlayerPrefs.HasKey("TutorialDone")){
			Destroy(this.gameObject);
		}
		currentTutorial = tutorial1;
		c.a = 1f;
	}
	
	void OnGUI () {
		if(switching){
			if(c.a > 0.05f){
				// OnGUI can run several times per frame, once for each GUI event, so the fade
				// speed depends on how many events arrive as well as on frame time.
				c.a = Mathf.Lerp(c.a, 0f, Time.deltaTime);
			}
			else {
				tutNumber += 1;
				if(tutNumber == 2){
					currentTutorial = tutorial2;
				}
				if(tutNumber == 3){
					currentTutorial = tutorial3;
				}
				if(tutNumber == 4){
					currentTutorial = tutorial4;
				}
				// Advancing past the fourth image records completion. Otherwise switching clears,
				// and the else branch fades the new image in.
				if(tutNumber == 5){
					
					PlayerPrefs.SetInt("TutorialDone", 1);
					Destroy(this.gameObject);
				}
				else {
					switching = false;
				}
			}
		}
		else {
			c.a = Mathf.Lerp(c.a, 1f, Time.deltaTime);
		}
		GUI.color = c;
		GUI.DrawTexture(new Rect(Screen.width / 2 - 200, 50, 400, 400), currentTutorial);
	}
	
	void Update () {
		if(!switching && currentTutorial == tutorial1 && Input.GetKeyUp(KeyCode.RightArrow)){
			switching = true;
		}
		if(!switching && currentTutorial == tutorial2 && Input.GetKeyUp(KeyCode.UpArrow)){
			switching = true;
		}
		if(!switching && currentTutorial == tutorial3 && Input.GetKeyDown(KeyCode.Space)){
			switching = true;
		}
		if(!switching && currentTutorial == tutorial4 && Input.GetKeyDown(KeyCode.W)){
			switching = true;
		}
	}
}
