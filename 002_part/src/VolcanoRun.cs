/*
 * Runs an endless-runner minigame: a help screen waits for Play, then obstacles are launched at
 * the player while two counters race down, and the first counter to pass the other decides which
 * level loads. Update moves both counters every frame and scrolls the background. OnGUI draws a
 * distance meter from the same fields. Obstacle spawning is a self-restarting coroutine chain.
 * Touching any object whose name contains "Clone" drops the speed back to zero.
 */
using UnityEngine;
using System.Collections;

public class VolcanoRun : MonoBehaviour
{
	public GUISkin skin;
	public GUIStyle helpLabel;
	public GUIStyle distanceMeter;
	public GUIStyle playerIcon;
	public GUIStyle lavaIcon;
	bool jumpAllowed=true;
	bool lost;
	bool loadedLevel;
	bool playedCrouchAnim;
	bool crouching;
	BoxCollider2D boxCol;
	Renderer background;
	public GameObject[] obstacle;
	float speed=0;
	float backgroundOffset;
	GameObject[] spawner;
	/// <summary>
	/// The run is a race between these two values: the lava wins once lavaDistance drops below
	/// distanceLeft, so the starting gap is 6.
	/// </summary>
	float distanceLeft=34;
	float lavaDistance=40;
	bool clickedPlay;
	GameObject runnyLava;
	GameObject player;
	
	void Awake()
	{
		// The player object is found by its clone name and hidden here. Update shows it again just
		// before loading a result level.
		player=GameObject.Find("Player(Clone)");
		player.SetActive(false);
		boxCol=gameObject.GetComponent<BoxCollider2D>();
		background=GameObject.Find("Background").GetComponent<Renderer>();
		runnyLava=GameObject.Find("Runny Lava");
		spawner=GameObject.FindGameObjectsWithTag("GameController");
	}
	
	void OnGUI ()
	{
		if(!clickedPlay)
		{
			GUI.Label(new Rect(0,0,Screen.width,Screen.height),string.Empty,helpLabel);
			GUI.skin=skin;		
			if(GUI.Button(new Rect(Screen.width /2-50, Screen.height/2+100, 100, 50), "Play"))
			{
				clickedPlay=true;
				
				StartCoroutine("StartUp");
			}				
		}
		else
		{
			GUI.Label(new Rect(Screen.width/2-50,0,200,20),string.Empty,distanceMeter);
			// The icon's x offset is 5 pixels per unit of distanceLeft. It starts 170 pixels right
			// of the meter's left edge and slides toward it as distance is covered.
			GUI.Label(new Rect(Screen.width/2-50+(5*distanceLeft),0,30,30),string.Empty,playerIcon);
			GUI.Label(new Rect(Screen.width/2+150,0,-(40-lavaDistance)*5,30),string.Empty,lavaIcon);
		}
	}
	
	
	IEnumerator StartUp ()
	{
		yield return new WaitForSeconds(4);
		StartCoroutine("SpawnObstacle");
	}
	
	IEnumerator SpawnObstacle ()
	{
		// The integer Random.Range excludes its upper bound, so only obstacle[0] to obstacle[2]
		// are picked. Launch force is speed times 100000, which is 500 at top speed.
		GameObject thisObstacle=Instantiate(obstacle[Random.Range(0,3)],spawner[Random.Range(0,spawner.Length)].transform.position,Quaternion.identity) as GameObject;
		thisObstacle.transform.Rotate(new Vector3(0,0,205));
		if(thisObstacle.transform.position.x<0)
		{
			thisObstacle.GetComponent<Rigidbody2D>().AddForce(-(thisObstacle.transform.right*speed*100000));
		}
		else
		{
			thisObstacle.GetComponent<Rigidbody2D>().AddForce(thisObstacle.transform.right*speed*100000);
		}
		// The next call starts before this obstacle is destroyed, so spawns keep chaining every
		// 1.5 to 4 seconds while each obstacle lives 3 seconds longer.
		yield return new WaitForSeconds(Random.Range(1.5f,4));
		StartCoroutine("SpawnObstacle");
		yield return new WaitForSeconds(3);
		Destroy(thisObstacle);
	}
	
	void LateUpdate ()
	{
		if(Input.GetKeyDown(KeyCode.UpArrow) && jumpAllowed)
		{
			jumpAllowed=false;
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0,2500));
			GetComponent<Animation>().Play("Jump");
		}
	}
	
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			crouching=true;
			boxCol.size=new Vector2(0.08992021f,0.1306519f);
			boxCol.offset=new Vector2(0.01104701f,-0.118131f);
		}
		if(Input.GetKeyUp(KeyCode.DownArrow))
		{
			crouching=false;
			playedCrouchAnim=false;
			boxCol.size=new Vector2(0.08992021f,0.2800694f);
			boxCol.offset=new Vector2(0.011047f,-0.04342188f);
		}
		
		if(crouching && !playedCrouchAnim)
		{
			GetComponent<Animation>().Play("Crouch");
			playedCrouchAnim=true;
		}
		
		// Falling below this height counts as landing. It re-arms the single jump allowed by
		// LateUpdate.
		if(transform.position.y<-1.253)
		{
			if(!jumpAllowed)
			{
				jumpAllowed=true;
			}
			if(!crouching)
			{
				GetComponent<Animation>().Play("Walk");
			}
		}

		// The speed ramp runs every frame, even before Play is clicked. It reaches about 0.005
		// after roughly 167 frames.
		if(speed<0.005)
		{
			speed+=0.00003f;
		}

		backgroundOffset+=speed;
		if(clickedPlay)
		{
			distanceLeft-=speed;
			lavaDistance-=0.00566f;	
		}
		
		// At top speed the gap shrinks by 0.00066 per frame. Covering 34 units takes 6800 frames
		// and closes only about 4.5 of the 6-unit gap. Each obstacle hit resets speed and lets the
		// lava gain.
		if(lavaDistance<distanceLeft && !lost && !loadedLevel)
		{
			lost=true;
			PlayerPrefs.SetInt("LostLavaRun",1);
			PlayerPrefs.SetInt("DoneLavaRun",1);
			player.SetActive(true);
			Application.LoadLevel(8);
		}
		
		if(!loadedLevel && distanceLeft<0 && !lost)
		{
			PlayerPrefs.SetInt("DoneLavaRun",1);
			PlayerPrefs.SetInt("WonLavaRun",1);
			loadedLevel=true;
			player.SetActive(true);
			Application.LoadLevel(7);
		}
		
		background.material.mainTextureOffset=new Vector2(0,-backgroundOffset);
		
		// The target x is 5 plus four times the gap, so 29 at the start and 5 when the lava
		// catches up.
		runnyLava.transform.position=Vector3.Lerp(runnyLava.transform.position,new Vector3(5+(lavaDistance-distanceLeft)*4,3,0),Time.deltaTime);
	}

	void OnTriggerEnter2D (Collider2D other)
	{
		if(other.name.Contains("Clone"))
		{
			speed=0;
		}
	}
}
