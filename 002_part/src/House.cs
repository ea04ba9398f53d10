using UnityEngine;

/// <summary>
/// Villager dialogue: the Player entering is greeted; choices 1-3 show their answer, "More&gt;"
/// pages through say1Cont or say3Cont, and choice 4 ends the talk.
/// </summary>
public class House : MonoBehaviour {
	
	public GUISkin skin;
	public string greeting;
	
	public string userSay1;
	public string userSay2;
	public string userSay3;
	public string userSay4;
	
	public string answer1;
	public string answer2;
	public string answer3;
	
	public string[] say1Cont;
	public string[] say3Cont;
	
	// Spiders killed in Fire Village, counted by SkullSpider.
	public int spiderDeaths;
	
	public bool inHouse;
	int currentCont;
	int lastClickedButton;
	string currentText;
	
	void OnTriggerEnter2D(Collider2D other) {
		if(other.tag == "Player"){
			if(!inHouse){
				currentText = greeting;
				lastClickedButton = 0;
				inHouse = true;
			}
		}
	}
	
	void OnTriggerExit2D(Collider2D other) {
		if(other.tag == "Player"){
			inHouse = false;
		}
	}
	
	void OnGUI() {
		GUI.skin = skin;
		if(inHouse){
			// An empty userSay hides its button.
			if(userSay1 != string.Empty && GUI.Button(new Rect(0, Screen.height - 60, 250, 30), userSay1)){
				currentText = answer1;
				lastClickedButton = 1;
				currentCont = 0;
			}
			
			if(userSay2 != string.Empty && GUI.Button(new Rect(250, Screen.height - 60, 250, 30), userSay2)){
				currentText = answer2;
				lastClickedButton = 2;
			}
			
			if(userSay3 != string.Empty && GUI.Button(new Rect(0, Screen.height - 30, 250, 30), userSay3)){
				currentText = answer3;
				lastClickedButton = 3;
				currentCont = 0;
			}
			
			if(userSay4 != string.Empty && GUI.Button(new Rect(250, Screen.height - 30, 250, 30), userSay4)){
				inHouse = false;
			}
			
			GUI.Label(new Rect(Screen.width / 2 - 350, Screen.height / 2 - 100, 350, 100), currentText);
			
			// "More>" shows the next line after answer1 or answer3 until the lines run out or one is
			// empty.
			if(lastClickedButton == 1 && currentCont < say1Cont.Length && say1Cont[currentCont] != string.Empty && GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 30, 80, 30), "More>")){
				currentText = say1Cont[currentCont];
				currentCont ++;
			}
			
			if(lastClickedButton == 3 && currentCont < say3Cont.Length && say3Cont[currentCont] != string.Empty && GUI.Button(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 30, 80, 30), "More>")){
				currentText = say3Cont[currentCont];
				currentCont ++;
			}
		}
	}
}
