/*
 * Runs a dialogue with an NPC while the player is inside a 2D trigger. Entering turns on "Elder
 * Camera" and shows greeting, and OnGUI draws up to four reply buttons. Buttons 1–3 show the first
 * line of their answer array, and a "More>" button pages through the rest. Button 4 shows answer4
 * and, three seconds later, pushes the player away. Every line shown plays the NPC animation, and
 * TalkAnim returns it to idle. Some hut names also set PlayerPrefs keys or load scene 16.
 */
using UnityEngine;
using System.Collections;

public class Elder : MonoBehaviour {
	
	public bool inHouse;
	public GUISkin skin;
	public GameObject NPC;
	public string greeting;
	
	public string userSay1;
	public string userSay2;
	public string userSay3;
	public string userSay4;
	
	public string[] answer1;
	public string[] answer2;
	public string[] answer3;
	public string answer4;
	
	int currentCont;
	/// <summary>
	/// Selects which answer array "More&gt;" pages through. A value of 0, set by the farewell
	/// button, shows no "More&gt;" button.
	/// </summary>
	int lastClickedButton;
	string currentText;
	bool talkingAnimation;
	
	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag == "Player"){
			// While inHouse is set, touching the trigger again does not reset the conversation.
			if(!inHouse){
				currentText = greeting;
				currentCont = 1;
				GameObject.Find("Elder Camera").GetComponent<Camera>().enabled = true;
				inHouse = true;
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if(other.tag == "Player"){
			GameObject.Find("Elder Camera").GetComponent<Camera>().enabled = false;
			inHouse = false;
		}
	}
	
	void OnGUI() {
		GUI.skin = skin;
		if(inHouse){
			// An empty userSay hides its button. A shown reply button needs at least one entry in
			// its answer array.
			if(userSay1 != string.Empty && GUI.Button(new Rect(0, Screen.height - 60, 250, 30), userSay1)){
				if(name == "Earth Elder's Hut"){
					PlayerPrefs.SetInt("tell Tohera", 1);
				}
				
				currentText = answer1[0];
				NPC.GetComponent<Animation>().Play();
				StartCoroutine("TalkAnim");
				lastClickedButton = 1;
				currentCont = 1;
			}
			
			if(userSay2 != string.Empty && GUI.Button(new Rect(250, Screen.height - 60, 250, 30), userSay2)){
				currentText = answer2[0];
				NPC.GetComponent<Animation>().Play();
				StartCoroutine("TalkAnim");
				lastClickedButton = 2;
				currentCont = 1;
			}
			
			if(userSay3 != string.Empty && GUI.Button(new Rect(0, Screen.height - 30, 250, 30), userSay3)){
				if(name == "Fire Elder's Hut"){
					PlayerPrefs.SetInt("VolcanoAssignment", 1);
				}
				
				currentText = answer3[0];
				NPC.GetComponent<Animation>().Play();
				StartCoroutine("TalkAnim");
				lastClickedButton = 3;
				currentCont = 1;
			}
			
			if(userSay4 != string.Empty && GUI.Button(new Rect(250, Screen.height - 30, 250, 30), userSay4)){
				currentText = answer4;
				NPC.GetComponent<Animation>().Play();
				StartCoroutine("TalkAnim");
				StartCoroutine("Goodbye");
				lastClickedButton = 0;
				PlayerPrefs.DeleteKey("just watched LotMM");
			}
			
			
			GUI.Label(new Rect(Screen.width / 2 - 350, Screen.height / 2 - 100, 350, 100), currentText);
			
			// For example, with three non-empty answer1 lines, the reply shows [0], then "More>"
			// shows [1] and [2]. At that point currentCont is 3 and the button disappears. An
			// empty entry ends paging early.
			if(lastClickedButton == 1 && answer1.Length > 0 && currentCont < answer1.Length && answer1[currentCont] != string.Empty && GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 30, 80, 30), "More>")){
					currentText = answer1[currentCont];
					currentCont ++;
					NPC.GetComponent<Animation>().Play();
					StartCoroutine("TalkAnim");
			}
			
			if(lastClickedButton == 2 && answer2.Length > 0 && currentCont < answer2.Length && answer2[currentCont] != string.Empty && GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 30, 80, 30), "More>")){
				currentText = answer2[currentCont];
				currentCont ++;
				NPC.GetComponent<Animation>().Play();
				StartCoroutine("TalkAnim");
				
				if(name == "Earth Elder's Hut"){
					// At this hut, each "More>" click starts its own 3 s timer before scene 16
					// loads.
					StartCoroutine("WatchLotMM");
				}
			}
			
			if(lastClickedButton == 3 && answer3.Length > 0 && currentCont < answer3.Length && answer3[currentCont] != string.Empty && GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 30, 80, 30), "More>")){
				currentText = answer3[currentCont];
				currentCont ++;
				NPC.GetComponent<Animation>().Play();
				StartCoroutine("TalkAnim");
			}
		}
	}
	
	IEnumerator TalkAnim(){
		// One second for every 20 characters: 45 characters wait 2.25 s.
		yield return new WaitForSeconds(currentText.Length / 20f);
		NPC.GetComponent<Animation>().CrossFade("IdleNPC");
	}
	
	IEnumerator Goodbye(){
		yield return new WaitForSeconds(3);
		// The sign of this object's x scale sets the push direction. For example, a scale of 1
		// pushes -50 along x.
		GameObject.FindWithTag("Player").GetComponent<Rigidbody2D>().AddForce(new Vector3(-(transform.localScale.x * 50), 0));
	}
	
	IEnumerator WatchLotMM(){
		yield return new WaitForSeconds(3f);
		Application.LoadLevel(16);
	}
}
