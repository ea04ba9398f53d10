/*
 * The component drives a 2D player that stays alive across scene loads. LateUpdate turns arrow
 * keys into walking and jumping forces and picks animations, and Update fires an elemental power
 * or uses the held item when space is pressed. Scene changes are requested by setting levelToLoad
 * and loading; OnGUI then grows a loading texture and calls Application.LoadLevel, and
 * OnLevelWasLoaded clears loading and uses previousLevel to place the player and rewrite dialogue.
 * Damage, death and respawn go through DealDamage and Respawn, with Poison and StormDamage dealing
 * damage in timed steps. Character, held item and story progress are kept in PlayerPrefs keys that
 * every scene reads.
 */
using UnityEngine;
using System.Collections;

// The main script for player movement.
// Each player's reference to elemental and item functions,
// including movement and timing, are defined here.
public class PlayerMovement : MonoBehaviour {
	
	/// <summary>
	/// Stays true until the end of the first OnLevelWasLoaded, so the saved held item is recreated
	/// only once per session.
	/// </summary>
	bool justSpawned = true;
	/// <summary>
	/// Cleared when a jump force is applied and set again only in LateUpdate, when the falling
	/// state ends.
	/// </summary>
	bool allowJump = true;
	
	/// <summary>
	/// Scene index saved at the end of OnLevelWasLoaded. It starts at the int default of 0, so the
	/// spawn checks that accept previousLevel 0 also cover the first scene loaded.
	/// </summary>
	int previousLevel;
	
	/// <summary>
	/// Edge length in pixels of the square loading texture. OnLevelWasLoaded resets it to 0 and
	/// OnGUI grows it.
	/// </summary>
	float loadingScreenSize;

	/// <summary>
	/// Scene name handed to Application.LoadLevel once the loading texture has finished growing.
	/// </summary>
	public string levelToLoad;
	/// <summary>
	/// True only while the player is inside the "Lava Surfing Sign" trigger; OnGUI reads it to show
	/// the notice.
	/// </summary>
	bool lavasurfingMenu;
	/// <summary>
	/// While true, walking, jumping, attacks and damage are ignored and both music tracks fade
	/// toward silence.
	/// </summary>
	public bool loading;
	public Texture2D loadingScreen;
	
	/// <summary>
	/// Set by AudioTester when any object tagged Enemy is closer than 10 units; Update uses it to
	/// crossfade the two music sources.
	/// </summary>
	bool dangerAudio;
	public AudioClip stormWind;
	
	/// <summary>
	/// Capped at 20 by AddHP. Update draws the health bar with an x scale of HP/4, so full health
	/// gives 5.
	/// </summary>
	public float HP = 20;
	bool falling;
	/// <summary>
	/// Attack cooldown. Update lowers it by 0.1 per frame rather than per second, so a value of 5
	/// blocks attacks for 50 frames.
	/// </summary>
	float weaponTimeOut;
	
	/// <summary>
	/// ChangeCharacter matches each sprite's name against a child object path and assigns it there.
	/// </summary>
	public Sprite[] fireVillagerTextures;
	public Sprite[] earthVillagerTextures;
	public Sprite[] stoneVillagerTextures;
	
	/// <summary>
	/// Item parented to the hand. Its name, with or without "(Clone)", picks which attack Update
	/// performs.
	/// </summary>
	public GameObject heldItem;
	
	Transform hand;
	
	/// <summary>
	/// Moved every Update to the player position plus a WASD offset, and given to
	/// CameraFollow.player as the camera target.
	/// </summary>
	public Transform cameraFollow;
	
	public GUISkin skin;
	public GUISkin secondarySkin;
	
	public GameObject element;
	/// <summary>
	/// Most recently spawned projectile. LateUpdate keeps pushing it, and some attack branches
	/// destroy it before spawning a new one.
	/// </summary>
	GameObject elementInUse;
	public GameObject healthBar;
	
	bool dead;

	/// <summary>
	/// AudioSources on the main camera, refreshed on every scene load. Index 0 fades in when no
	/// enemy is near and index 1 when one is, so at least two sources are needed.
	/// </summary>
	AudioSource[] music;
	
	/// <summary>
	/// Indexed by character in Update: 0 for "Kaiitu", 1 for "Tohera", 2 for "Toku". The shooter
	/// array uses 0 for the fire, 1 for the earth and 2 for the stone shooter.
	/// </summary>
	public GameObject[] elementalPower;
	public GameObject[] elementalShooterPower;
	
	/// <summary>
	/// Stops a second Poison run from stacking on a running one. It is cleared on each scene load.
	/// </summary>
	bool poisoned;

	/// <summary>
	/// Awake finds the hand by a path under this object's own name, so the hierarchy must contain
	/// "Arm Forward/Hand Forward". DontDestroyOnLoad keeps this same player through every scene,
	/// which is why spawning is handled in OnLevelWasLoaded.
	/// </summary>
	void Awake () {
		hand = GameObject.Find (name + "/Arm Forward/Hand Forward").transform;
		
		DontDestroyOnLoad(gameObject);
		
		// If the player's save does not contain a character key (ie this is a new game),
		// create it and set it's value to kaiitu
		// If it does exist, spawn the player character with the saved information
		if(PlayerPrefs.HasKey("character") && PlayerPrefs.GetString("character") != "Kaiitu"){
			ChangeCharacter(PlayerPrefs.GetString("character"));
		} else {
			// A saved "Kaiitu" also comes here, and the same value is simply written again without
			// swapping any sprites.
			PlayerPrefs.SetString("character", "Kaiitu");
		}
	}
	
	/// <summary>
	/// Runs every 2 seconds. After each scan it starts itself again by name, so it keeps looping,
	/// and OnLevelWasLoaded starts it on every load.
	/// </summary>
	IEnumerator AudioTester(){
		// Test if there is an enemy in the level, and whether the player's
		// aggro management music should be enabled
		yield return new WaitForSeconds(2);
		// With no tagged enemies the array is empty, isClose stays false and dangerAudio is
		// cleared.
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
		bool isClose = false;
		for(int i=0;i<enemies.Length;i++){
			if(Vector3.Distance(transform.position, enemies[i].transform.position) < 10 ){
				dangerAudio = true;
				isClose = true;
			}
		}
		
		if(isClose == false)
			dangerAudio = false;
		
		StartCoroutine("AudioTester");
	}
	
	void LateUpdate () {
		// Cheat - for testing
		if(Input.GetKeyDown(KeyCode.N)){
			// Only queues the load. OnGUI performs it once the loading texture reaches full size.
			levelToLoad = "Earth Village";
			loading = true;
		}
		
		if(dead == false){
			if (Input.GetKey(KeyCode.LeftArrow) && loading == false) {
				// Force is added every frame the key is held. The x scale of ±7 sets facing, and
				// other code checks for exactly 7 or -7.
				GetComponent<Rigidbody2D>().AddForce(new Vector2(-65,0));
				transform.localScale = new Vector3(-7, transform.localScale.y, transform.localScale.z);
			}
			if(Input.GetKey(KeyCode.RightArrow) && loading == false) {
				GetComponent<Rigidbody2D>().AddForce(new Vector2(65,0));
				transform.localScale = new Vector3(7, transform.localScale.y, transform.localScale.z);
			}
			// Update has already set the bar's x scale to a positive HP/4, and this negates it
			// when facing right. When facing left, the parent's -7 flips it instead, so the bar is
			// drawn the same way round in both directions.
			if(transform.localScale.x > 0){
				healthBar.transform.localScale = new Vector3(-healthBar.transform.localScale.x, 2, 1);
				healthBar.transform.localPosition = new Vector3(-0.11f, 0.148f, -0.005f);
			}else{
				healthBar.transform.localPosition = new Vector3(0.135f, 0.148f, -0.005f);
			}
			
			
			// A single 2000-unit force per key press. allowJump blocks another until the fall that
			// follows has ended.
			if(Input.GetKeyDown(KeyCode.UpArrow) && allowJump == true && loading == false) {
				GetComponent<Rigidbody2D>().AddForce(new Vector2(0,2000));
				allowJump = false;
			}
		}
		
		// An x velocity beyond ±0.1 counts as walking. While falling, the Fall animation is left
		// playing.
		if(GetComponent<Rigidbody2D>().velocity.x > 0.1 || GetComponent<Rigidbody2D>().velocity.x < -0.1) {
			if (falling == false)
				GetComponent<Animation>().CrossFade("Walk");
		}else{
		if (falling == false)
			GetComponent<Animation>().CrossFade("Idle");
		}
		
		if(GetComponent<Rigidbody2D>().velocity.y > 2 && falling == false) {
			GetComponent<Animation>().Play("Jump");
		}
		
		// Falling starts when vertical velocity drops below -2. It ends on the first frame the
		// velocity is back at -2 or above, and that frame also re-enables jumping.
		if(GetComponent<Rigidbody2D>().velocity.y < -2) {
			if (falling == false){
				falling = true;
				GetComponent<Animation>().CrossFade("Fall");
			}
		}else if(falling == true){
			falling = false;
			allowJump = true;
		}
		
		// Projectiles other than mudballs are pushed every frame in the direction of their x
		// scale. For a bare-handed "Kaiitu" the scale is ±10, so with fixedDeltaTime at 0.02 the
		// force is 10×30×0.02 = ±6 per frame.
		if(elementInUse != null && elementInUse.name != "Mudball(Clone)" && elementInUse.name != "Small Mudball(Clone)") {
			
			if(heldItem == null){
				if(PlayerPrefs.GetString("character") == "Kaiitu"){
					elementInUse.GetComponent<Rigidbody2D>().AddForce(new Vector2(elementInUse.transform.localScale.x * 30 * Time.fixedDeltaTime,0));
				}
			}else{
				if(heldItem.name == "Fire Elemental Shooter(Clone)"){
					elementInUse.GetComponent<Rigidbody2D>().AddForce(new Vector2(elementInUse.transform.localScale.x * 100 * Time.fixedDeltaTime,0));
				}
			}
		}
	}
	
	void Update () {
		
		//--Start Camera Shift
		float horizontalCameraShift;
		// A is checked after D, so holding both gives -4. S likewise overrides W.
		if (Input.GetKey(KeyCode.D)){
			horizontalCameraShift = 4;
		}else{
			horizontalCameraShift = 0;
		}
		
		if (Input.GetKey(KeyCode.A)){
			horizontalCameraShift = -4;
		}
		
		float vertCameraShift;
		if (Input.GetKey(KeyCode.W)){
			vertCameraShift = 6;
		}else{
			vertCameraShift = 0;
		}
		
		if (Input.GetKey(KeyCode.S)){
			vertCameraShift = -6;
		}
		
		cameraFollow.position = new Vector3(transform.position.x + horizontalCameraShift, transform.position.y + vertCameraShift, transform.position.z);
		//--End Camera Shift
		
		if((GetComponent<Rigidbody2D>().velocity.x > 0.1 || GetComponent<Rigidbody2D>().velocity.x < -0.1) && falling == false){
			// Footstep audio is audible only while walking on the ground.
			GetComponent<AudioSource>().volume = 0.22f;
		}else{
			GetComponent<AudioSource>().volume = 0;
		}
		
		// Lerp with Time.deltaTime closes a fraction of the remaining gap each frame, about 1/60
		// of it at 60 fps, so volumes ease toward their targets instead of switching.
		if(dangerAudio == true){
			if(loading == false){
				music[0].volume = Mathf.Lerp(music[0].volume, 0, Time.deltaTime);
				music[1].volume = Mathf.Lerp(music[1].volume, 1, Time.deltaTime);
			}
		}else{
			if(loading == false){
				music[0].volume = Mathf.Lerp(music[0].volume, 1, Time.deltaTime);
				music[1].volume = Mathf.Lerp(music[1].volume, 0, Time.deltaTime);
			}else{
				music[0].volume = Mathf.Lerp(music[0].volume, 0, Time.deltaTime);
				music[1].volume = Mathf.Lerp(music[1].volume, 0, Time.deltaTime);
			}
		}
		
		// With HP at 10 the scale is 2.5. At 0 or below the bar keeps its last scale.
		if(HP > 0)
			healthBar.transform.localScale = new Vector3(HP/4, 2, 1);
		
		if(weaponTimeOut > 0)
			weaponTimeOut -= 0.1f;
		
		// Attacks need the cooldown at or below 0, a living player and no load in progress. Which
		// branch runs depends on the held item's name.
		if(Input.GetKeyDown("space") && weaponTimeOut <= 0 && dead == false && loading == false) {
			if(heldItem == null){
				// A character name other than these three leaves element as it was before.
				switch(PlayerPrefs.GetString("character")){
					case "Kaiitu":
						element = elementalPower[0];
						break;
					case "Tohera":
						element = elementalPower[1];
						break;
					case "Toku":
						element = elementalPower[2];
						break;
				}

				// Only one bare-handed power exists at a time; the previous one is removed before
				// a new one is spawned.
				if(elementInUse != null){
					Destroy(elementInUse);
				}

				// Spawns ahead of the hand by localScale.x/8, which is ±0.875 for a scale of ±7.
				elementInUse = Instantiate(element, new Vector3(hand.transform.position.x + (transform.localScale.x / 8), hand.transform.position.y, hand.transform.position.z), Quaternion.identity) as GameObject;
				// The instance is passed so ElementDestroyTimer can choose its lifetime from the
				// instance's name.
				StartCoroutine("ElementDestroyTimer", elementInUse);
				
				// The power's scale of ±10 follows the player's facing, and LateUpdate's push
				// takes its direction from this sign.
				if(transform.localScale.x == 7 && PlayerPrefs.GetString("character") == "Kaiitu") {
					elementInUse.transform.localScale = new Vector3(10, 10, 10);
				}else if(PlayerPrefs.GetString("character") == "Kaiitu") {
					elementInUse.transform.localScale = new Vector3(-10, 10, 10);
				}


				// A single force of 7×100 = 700 in the facing direction. LateUpdate skips
				// mudballs, so they get no further push.
				if(elementInUse.name == "Small Mudball(Clone)") {
					elementInUse.GetComponent<Rigidbody2D>().AddForce(new Vector2(transform.localScale.x * 100, 0));
				}
					
				// When facing left, the stone group's x scale is negated. Each child stone is then
				// pushed along its own up axis, scaled by that x, so with an x scale of 1 and
				// fixedDeltaTime at 0.02 each stone gets 600, and a negated scale reverses the
				// push.
				if(elementInUse.name == "Elemental Stones(Clone)") {
					if(transform.localScale.x == -7) {
						elementInUse.transform.localScale = new Vector3(-elementInUse.transform.localScale.x, elementInUse.transform.localScale.y, 1);
					}
						
					Rigidbody2D[] stones = elementInUse.GetComponentsInChildren<Rigidbody2D>();
						foreach(Rigidbody2D stone in stones) {
						stone.AddForce(stone.transform.up * elementInUse.transform.localScale.x * 30000 * Time.fixedDeltaTime);
					}
				}
					
				// 5 means 50 frames, because the cooldown falls by 0.1 per Update.
				weaponTimeOut = 5;
			}else if(heldItem.name.Replace("(Clone)", string.Empty) == "Fire Sword" || heldItem.name.Replace("(Clone)", string.Empty) == "Drill") {
				GetComponent<Animation>().Stop();
				GetComponent<Animation>().Play("Attack");
				// The ray starts 0.8 below the player's center and runs along transform.right.
				// Facing right, its length is 7×0.7 = 4.9.
				RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - 0.8f), transform.right, transform.localScale.x * 0.7f, 1024);
				if(hit.collider != null && hit.collider.gameObject.tag == "Enemy") {
					if(heldItem.name.Replace("(Clone)", string.Empty) == "Fire Sword") {
						// Damage reaches the enemy through SendMessage. The cooldown is set only
						// on a hit, so a miss can be tried again on the next press.
						hit.collider.gameObject.SendMessage("DealDamage", 10);
						hit.collider.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(transform.localScale.x * 100, 200));
						weaponTimeOut = 1.5f;
					} else if(heldItem.name.Replace("(Clone)", string.Empty) == "Drill") {
						// The integer Random.Range excludes its maximum, so damage is 25 to 49.
						// The hit enemy's velocity is also set to zero, and the cooldown of 10
						// lasts 100 frames.
						hit.collider.gameObject.SendMessage("DealDamage", Random.Range(25,50));
						hit.collider.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
						weaponTimeOut = 10;
					}
				}
			} else if(heldItem.name == "Fire Elemental Shooter(Clone)") {
				if(elementInUse != null){
					Destroy(elementInUse);
				}
				
				GetComponent<Animation>().Stop();
				GetComponent<Animation>().Play("Attack");
				element = elementalShooterPower[0];
				// Spawned at the item's own position, not offset ahead of the hand.
				elementInUse = Instantiate(element, heldItem.transform.position, Quaternion.identity) as GameObject;
				StartCoroutine("ElementDestroyTimer", elementInUse);
					
				if(transform.localScale.x == -7) {
					elementInUse.transform.localScale = new Vector3(-elementInUse.transform.localScale.x, elementInUse.transform.localScale.y, 1);
				}
				weaponTimeOut = 6;
			} else if(heldItem.name == "Earth Elemental Shooter(Clone)") {
				GetComponent<Animation>().Stop();
				GetComponent<Animation>().Play("Attack");
				element = elementalShooterPower[1];
				elementInUse = Instantiate(element, new Vector3(heldItem.transform.position.x + (transform.localScale.x / 4), heldItem.transform.position.y, heldItem.transform.position.z), Quaternion.identity) as GameObject;
				StartCoroutine("ElementDestroyTimer", elementInUse);
					
				if(transform.localScale.x == -7) {
					elementInUse.transform.localScale = new Vector3(-elementInUse.transform.localScale.x, elementInUse.transform.localScale.y, 1);
				}
				weaponTimeOut = 0.5f;
				// A force of ±5000×fixedDeltaTime, which is 100 at 0.02, plus spin, in the
				// direction of the flipped x scale.
				elementInUse.GetComponent<Rigidbody2D>().AddForce(new Vector2(elementInUse.transform.localScale.x * 5000 * Time.fixedDeltaTime,0));
				elementInUse.GetComponent<Rigidbody2D>().AddTorque(50);
			}  else if(heldItem.name == "Stone Elemental Shooter(Clone)" || heldItem.name == "Stone Elemental Shooter") {
				GetComponent<Animation>().Stop();
				GetComponent<Animation>().Play("Attack");
				element = elementalShooterPower[2];
				elementInUse = Instantiate(element, new Vector3(heldItem.transform.position.x + (transform.localScale.x / 4), heldItem.transform.position.y, heldItem.transform.position.z), Quaternion.identity) as GameObject;
				StartCoroutine("ElementDestroyTimer", elementInUse);
				// If player turned left		
				if(transform.localScale.x == -7) {
					elementInUse.transform.localScale = new Vector3(-elementInUse.transform.localScale.x, elementInUse.transform.localScale.y, 1);
				}
				weaponTimeOut = 0.8f;
				Rigidbody2D[] stones = elementInUse.GetComponentsInChildren<Rigidbody2D>();
					foreach(Rigidbody2D stone in stones) {
					stone.AddForce(stone.transform.up * elementInUse.transform.localScale.x * 55000 * Time.fixedDeltaTime);
				}
			}  else if(heldItem.name == "Spear" || heldItem.name == "Spear(Clone)") {
				GetComponent<Animation>().Stop();
				GetComponent<Animation>().Play("Attack");
				// The spear reaches 7×0.9 = 6.3 when facing right and deals 8 damage on a hit.
				RaycastHit2D hit = Physics2D.Raycast(new Vector2(transform.position.x, transform.position.y - 0.8f), transform.right, transform.localScale.x * 0.9f, 1024);
				if(hit.collider != null && hit.collider.gameObject.tag == "Enemy") {
					hit.collider.gameObject.SendMessage("DealDamage", 8);
					hit.collider.gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector3(transform.localScale.x * 100, 200));
					weaponTimeOut = 1.5f;
				}
			}
		}
	}
	
	/// <summary>
	/// The lifetime is chosen by name: mudballs 3 s, fire sprites 1 s, "Stones(Clone)" 2 s,
	/// "Elemental Stones(Clone)" 1 s. Any other name reaches Destroy without waiting, during the
	/// StartCoroutine call itself. The null checks after each wait cover an object that was
	/// destroyed in the meantime.
	/// </summary>
	IEnumerator ElementDestroyTimer(GameObject EIU) {
		if(EIU != null){
			if(EIU != null) {
				if(EIU.name == "Mudball(Clone)" || EIU.name == "Small Mudball(Clone)") {
					yield return new WaitForSeconds(3);
				}
			}
				
			if(EIU != null && EIU.name == "Fire Sprite(Clone)") {
				yield return new WaitForSeconds(1);
			}
				
			if(EIU != null && EIU.name == "Fire Shooter Sprite(Clone)") {
				yield return new WaitForSeconds(1);
			}
				
			if(EIU != null && EIU.name == "Stones(Clone)") {
				yield return new WaitForSeconds(2);
			}
			if(EIU != null && EIU.name == "Elemental Stones(Clone)") {
				yield return new WaitForSeconds(1);
			}
				Destroy(EIU);
		}
	}
	
	/// <summary>
	/// Called each physics step while overlapping. A ladder adds a lift of 50. In scene 22 the "EMP
	/// Crystal" throws the player up and costs 1 HP every step.
	/// </summary>
	void OnTriggerStay2D(Collider2D other) {
		if(other.name == "Ladder") {
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 50));
		}
		
		if(other.name == "EMP Crystal" && Application.loadedLevel == 22) {
			GetComponent<Rigidbody2D>().AddForce(Vector3.up * 400);
			DealDamage(1);
		}
	}
	
	/// <summary>
	/// Leaving the light restores the dark tint of 0.14 that the dark scenes use.
	/// </summary>
	void OnTriggerExit2D(Collider2D other){
		if(other.name == "Lava Surfing Sign") {
			lavasurfingMenu = false;
		}
		
		if(other.name == "Ray of Light") {
			ChangeLightLevel(0.14f);
		}
	}
	
	void OnTriggerEnter2D (Collider2D other){
		if(other.name == "Ray of Light") {
			ChangeLightLevel(1);
		}
		
		if(other.name == "Lava Surfing Sign")
			lavasurfingMenu = true;
		
		// Portal triggers are named "To the <scene>", and the prefix is stripped to get the scene
		// name, so "To the Earth Village" loads "Earth Village". Poison and storm damage are
		// stopped and the bar's red color is restored before the load.
		if(other.name.Contains("To the")){
			StopCoroutine("Poison");
			healthBar.GetComponent<SpriteRenderer>().color = Color.red;
			StopCoroutine("StormDamage");
			levelToLoad = other.name.Replace("To the ", string.Empty);
			GetComponent<AudioSource>().Stop();
			loading = true;
		}
		
		// Outside scene 22, touching the crystal loads the minigame instead of damaging the
		// player.
		if(other.name == "EMP Crystal" && Application.loadedLevel != 22) {
			levelToLoad = "Quarry Minigame";
			GetComponent<AudioSource>().Stop();
			loading = true;
		}
		
		// Damage equal to the current HP takes it to 0 and triggers death.
		if(other.tag == "Lava") {
			DealDamage(HP);
		}
		
		// The pickup is destroyed and heals 5, capped at 20 by AddHP.
		if(other.gameObject.name == "Rekku") {
			Destroy(other.gameObject);
			AddHP(5);
		}
		
		if(other.name == "Glowweed") {
			Destroy(other.gameObject);
			AddHP(5);
		}
		
		// Any item held before is dropped first. The Rigidbody2D is removed so the item moves with
		// the hand, and its colliders are disabled. The item must have a PolygonCollider2D in its
		// children. The name is saved without "(Clone)" so that OnLevelWasLoaded can reload it
		// from "Items/".
		if(other.tag == "Item") {
			if (heldItem != null){
				DropItem ();
			}
			
			if(other.GetComponent<Rigidbody2D>() != null){
				Destroy(other.GetComponent<Rigidbody2D>());
			}
			
			other.GetComponentInChildren<PolygonCollider2D>().enabled = false;
			
			heldItem = other.gameObject;
			other.gameObject.GetComponent<Collider2D>().enabled = false;
			other.transform.parent = hand;
			other.transform.localPosition = Vector3.zero;
			other.transform.rotation = hand.rotation;
			
			heldItem.transform.localScale = new Vector3(0.1652702f, 0.1652702f, 0.1652702f);
			
			PlayerPrefs.SetString("HeldItem", other.name.Replace("(Clone)", string.Empty));
		}
	}
	
	
	/// <summary>
	/// The collider disabled at pickup stays off until this turns it back on.
	/// </summary>
	IEnumerator ColliderEnable(GameObject oldItem){
		//Waits for 3 seconds to accomodate for the dropped item
		//catapulting away from the player when dropped
		yield return new WaitForSeconds(3);
		
		//Turns the collider back on for the old item that was dropped
		oldItem.GetComponent<Collider2D>().enabled = true;
	}
	
	/// <summary>
	/// OnGUI can run several times per frame, and each call advances the loading Lerp.
	/// </summary>
	void OnGUI(){
		GUI.skin = skin;
		//Creates a button for dropping items if the player is
		//holding an item
		if(heldItem != null && GUI.Button(new Rect (Screen.width - 150, Screen.height - 50,150,50), "Drop Item")){
			DropItem ();
		}
		
		if(lavasurfingMenu) {
			GUI.skin = secondarySkin;
			GUI.Label(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 200, 300, 200), string.Empty);
			// When not holding the "Lavaboard(Clone)", a notice is shown, and its OK button pushes
			// the player back to the left with a force of 1000.
			if(!heldItem || heldItem.name != "Lavaboard(Clone)") {
				GUI.Label (new Rect(Screen.width / 2 - 150, Screen.height / 2 - 180, 300, 100), "You need a lavaboard to\ngo lava surfing");
				if(GUI.Button(new Rect (Screen.width / 2 - 20, Screen.height / 2 + 10, 40, 40), "OK" )) {
					GetComponent<Rigidbody2D>().AddForce(new Vector2(-1000, 0));
				}
			}
		}
		
		// The texture is centered and its size eases toward Screen.width + 300. With a width of
		// 1000 the target is 1300, and the scene loads once the rounded size reaches exactly 1300,
		// meaning within 0.5 of the target.
		if(loading) {
			GUI.DrawTexture(new Rect(Screen.width / 2 - loadingScreenSize / 2, Screen.height / 2 - loadingScreenSize / 2, loadingScreenSize, loadingScreenSize), loadingScreen);
			loadingScreenSize = Mathf.Lerp(loadingScreenSize, Screen.width + 300, Time.deltaTime);
			if(Mathf.Round(loadingScreenSize) == Screen.width + 300) {
				Application.LoadLevel(levelToLoad);
			}
		}
	}
	
	/// <summary>
	/// Requires heldItem to be non-null. The saved item is deleted, and the item is unparented at
	/// the player's position with scale 1. A new Rigidbody2D lets it fall, and its main Collider2D
	/// comes back after 3 seconds through ColliderEnable.
	/// </summary>
	void DropItem(){
		PlayerPrefs.DeleteKey("HeldItem");
		heldItem.transform.parent = null;
		heldItem.transform.position = transform.position;
		heldItem.transform.localScale = new Vector3(1, 1, 1);
		
		heldItem.GetComponentInChildren<PolygonCollider2D>().enabled = true;
		
		//Turns the collider for the held item off temporarily
		//to to accomodate for an item dropped within a collider
		//preventing the item from flying far away and returning.
		heldItem.AddComponent<Rigidbody2D>();
		StartCoroutine("ColliderEnable", heldItem);
		
		heldItem = null;
	}
	
	/// <summary>
	/// Runs after every scene load on this persistent player. It resets loading, reconnects music
	/// and the camera, and saves "LastScene" except for the minigame. It then places the player
	/// from the pair (loadedLevel, previousLevel). A pair with no match keeps the position carried
	/// over from the last scene.
	/// </summary>
	void OnLevelWasLoaded () {
		poisoned = false;
		
		//Get audio sources for the background music
		music = Camera.main.GetComponents<AudioSource>();
		Camera.main.GetComponent<CameraFollow>().player = cameraFollow;
		
		StartCoroutine("AudioTester");
		
		if(Application.loadedLevelName != "Quarry Minigame") {
			PlayerPrefs.SetInt("LastScene", Application.loadedLevel);
		}
		
		//Changing the scene means that the level does not need to load
		loadingScreenSize = 0;
		loading = false;
		
		//---------Start Spawn Handling------------
		
		if(Application.loadedLevel == 2) {
			if(previousLevel == 9) {
				transform.position = new Vector3(2.251192f, -84.68453f, -0.1843106f);
			}
			
			if(previousLevel == 1 || previousLevel == 0) {
				transform.position = new Vector3(-95.13f, -91.5f, -0.1843106f);	
			}
			
			if(previousLevel == 3) {
			transform.position = new Vector3(95.83f , -91.5f, -0.1843106f);
			}
			
			//If the player has just completed the lava run challenge
			//they are transported to the village
			if(PlayerPrefs.HasKey("DoneLavaRun")) {
				PlayerPrefs.DeleteKey("DoneLavaRun");
				transform.position = new Vector3(84.84901f, -90.23975f, -0.1843106f);	
			}
			
			if(PlayerPrefs.HasKey("WonLavaRun")) {
				GameObject.Find("Blocking Boulder").transform.Translate(Vector3.down * 30);
				
				if(PlayerPrefs.GetString("character") == "Kaiitu") {
					GameObject.Find("Ehku").transform.position = new Vector3(72.22466f, -90.148f, -0.1843106f);
					Elder elder = GameObject.Find("Fire Elder's Hut").GetComponent<Elder>();
					elder.greeting = "Welcome back, Kaiitu.";
					elder.userSay3 = "The guard is safe";
					elder.answer3[0] = "Good work, my friend. You are\nas noble as your reputation,\nand as resourceful.";
					elder.answer3[1] = string.Empty;
				}
			}
			
			if(PlayerPrefs.HasKey("LostLavaRun")) {
				GameObject.Find("Blocking Boulder").transform.Translate(Vector3.down * 30);
				if(PlayerPrefs.GetString("character") == "Kaiitu") {
					House ehku = GameObject.Find("Ehku").GetComponent<House>();
					ehku.transform.position = new Vector3(72.22466f, -90.14907f, -0.1843106f);
					ehku.userSay3 = "What of Tahu?";
					ehku.answer3 = "Tahu has left to seek a\npowerful mask, the golden\nmask of fire.";
					ehku.say3Cont[0] = "There are golden masks for\nall the six elements, one for each toa.";
					ehku.say3Cont[1] = "Legend has it that these masks\nare the key to defeating\nthe Skull Spiders.";
					Elder elder = GameObject.Find("Fire Elder's Hut").GetComponent<Elder>();
					elder.greeting = "Welcome Back, Kaiitu. Is there\nanything I can do for you?";
					elder.userSay3 = "The guard is safe";
					
					elder.answer3[0] = "Thank Ekimu! When one of our\nscouts saw the eruption, we feared\nthe worst.";
					
					elder.answer3[1] = "And Tahu came to your rescue,\nhmm? His lavaboarding skills are rival\neven to those of Werah's!";
					
					elder.answer3[2] = "And now he has departed to seek\nthe great masks of power from The\nLegend? A wise choice...";
					
					elder.answer3[3] = "I would retell The Prophecy to you,\nKaiitu, if I thought I could do justice\nto it. As it is, I am not..>";
					
					elder.answer3[4] = "the greatest storyteller on Okoto. If you\nseek out the Protector of Earth, he would\nbe more than happy to tell it to you.";
				}
			}
				
			// For "Tohera", the elder's greeting and the hut greetings change, and two elder
			// prompts are blanked.
			if(PlayerPrefs.GetString("character") == "Tohera") {
				Elder elder = GameObject.Find("Fire Elder's Hut").GetComponent<Elder>();
				elder.greeting = "\nWelcome to our village, Tohera.";
				elder.userSay1 = string.Empty;
				elder.userSay3 = string.Empty;
				
				GameObject.Find("Pahi's hut").GetComponent<House>().greeting = "Sir! Yessir!";

				GameObject.Find("Tokera's hut").GetComponent<House>().greeting = "Greetings soldier! Looking for\nsome new weapons, I presume?\nYou've come to the right place!";
				}
			}

		if(Application.loadedLevel == 1) {
			if(previousLevel == 2) {
				transform.position = new Vector3(27.81f, 5.42f, -0.1843106f);
			}
			
			if(previousLevel == 0) {
				transform.position = new Vector3(-29.92204f, -7.80074f, -0.1843106f);
			}
		}
		
		if(Application.loadedLevel == 3) {
			if(previousLevel == 2 || previousLevel == 0) {
				transform.position = new Vector3(-11, -15.27732f, -0.1843106f);
			}
			if(previousLevel == 4) {
				transform.position = new Vector3(22.33f, -6.32f, -0.1843106f);
			}
			
			//If the player has completed the lava run challenge
			//block off the path to Tapahi
			if(PlayerPrefs.HasKey("WonLavaRun") || PlayerPrefs.HasKey("LostLavaRun")) {
				 GameObject.Find("Runny Lava").transform.position = new Vector3(25.46654f, -11.37612f, 0);
				GameObject.Find("To Tapahi Guard Outpost").SetActive(false);
			}
		}
		
		// Scene 4 always uses one spawn point. "VolcanoAssignment" swaps in the eruption dialogue
		// and blanks the other prompts.
		if(Application.loadedLevel == 4) {
			transform.position = new Vector3(-22.62558f, -5.143824f, -0.1843106f);
			
			if(PlayerPrefs.HasKey("VolcanoAssignment")) {
				House ehku = GameObject.Find("Ehku").GetComponent<House>();
				ehku.userSay1 = "Tapahi is going to blow!";
				ehku.answer1 = "Oh no! I expected something like\nthis would happen! There's been\na lot of earthquakes recently!";
				ehku.say1Cont[0] = "We had better get\nout of here, quickly!";
				ehku.userSay2 = string.Empty;
				ehku.userSay3 = string.Empty;
				ehku.userSay4 = string.Empty;
			}
		}
		
		// Scenes 9 to 13 form one else-if chain that darkens the player to 0.14. Any other scene
		// falls to the final else, which restores full brightness.
		if(Application.loadedLevel == 9) {
			if(previousLevel == 10 || previousLevel == 0) {
				transform.position = new Vector3(20.03f, 2.05f, -0.1843106f);
			}
			if(previousLevel == 2) {
				transform.position = new Vector3(-8.18f, 1.43f, -0.1843106f);
			}
			
			//Darkens level
			ChangeLightLevel(0.14f);
		}
		
		else if(Application.loadedLevel == 10) {
			if(previousLevel == 9 || previousLevel == 0) {
				transform.position = new Vector3(-15.25f, -2.22f, -0.1843106f);
			}
			if(previousLevel == 11) {
				transform.position = new Vector3(16.27f, -4.25f, -0.1843106f);
			}
			//Darkens level
			ChangeLightLevel(0.14f);
		}
		
		else if(Application.loadedLevel == 11) {
			
			//Darkens level
			ChangeLightLevel(0.14f);
			
			if(previousLevel == 10 || previousLevel == 0) {
				transform.position = new Vector3(8.23f, -11.16f, -0.1843106f);
			}
			
			if(previousLevel == 12) {
				transform.position = new Vector3(39.74918f, -9.670715f, -0.1843106f);
			}
			
			if(previousLevel == 13) {
				transform.position = new Vector3(3.5f, -60.9691f, -0.1843106f);
			}
			
			//Sets the captain's dialogue depending on the player's occupation
			if(PlayerPrefs.GetString("character") == "Tohera") {
				GameObject.Find("Kiri").GetComponent<House>().greeting = "Hello there, captain. Come\nto check up on the mining progress?";
			} else if(PlayerPrefs.GetString("character") != "Kaiitu") {
				GameObject.Find("Kiri").GetComponent<House>().greeting = "Hmm. A foriegner. Better\nwatch it, these mines are quite\nlethal to the unprepared.";
			}	
		}
		
		else if (Application.loadedLevel == 12) {
			
			Elder elder = GameObject.Find("Earth Elder's Hut").GetComponent<Elder>();
			
			// This check runs before the switch below sets the key, so on the visit where the
			// switch happens the NPC is moved to y -100 instead of being disabled.
			if(PlayerPrefs.HasKey("told Tohera about spiders")) {
				GameObject.Find("Tohera").SetActive(false);
			}

			// One-shot switch: the request key is deleted after ChangeCharacter swaps the sprites,
			// and "character" is saved again.
			if(PlayerPrefs.HasKey("change to Tohera")) {
				transform.position = new Vector3(14.1f, -34.006f, -0.1843106f);
				ChangeCharacter("Tohera");
				
				PlayerPrefs.SetString("character", "Tohera");
				PlayerPrefs.SetInt("told Tohera about spiders", 1);
				PlayerPrefs.DeleteKey("change to Tohera");
				GameObject.Find("Tohera").transform.position = new Vector3(0,-100, 0);
			}
			
			// Switching to "Toku" also opens the stone gateway, so the "Warning barrier" is
			// removed further down during this same load.
			if(PlayerPrefs.HasKey("change to Toku")) {
				transform.position = new Vector3(-2.52f, -33.81f, -0.1843106f);
				ChangeCharacter("Toku");
				
				PlayerPrefs.SetString("character", "Toku");
				PlayerPrefs.DeleteKey("change to Toku");
				PlayerPrefs.SetInt("stone gateway open", 1);
			}
			
			//Darkens level
			ChangeLightLevel(0.14f);
			
			if(previousLevel == 0 || previousLevel == 11 || previousLevel == 17) {
				transform.position = new Vector3(-22.49f, 13.26f, -0.1843106f);
			}
			else if(previousLevel == 14) {
				transform.position = new Vector3(19.61f, -33.54f, -0.1843106f);
			}
			
			if(PlayerPrefs.GetString("character") == "Tohera") {
				GameObject.Find("Paruha's Hut").GetComponent<House>().greeting = "Tohera, my old friend!\nHow goes it with the guarding\nand whatnot?";
				GameObject.Find("Paruha's Hut").GetComponent<House>().answer2 = "Hah hah, very funny. You always\ndid have a wry sense of humor.\nAh well, I'll play along.";	
				elder.greeting = "Responsibility often falls on\nthose who's stature would suggest\notherwise. Welcome.";
				elder.userSay1 = "Where is the nest?";
				elder.answer1[0] = "Deep below the mine, to the\nsouth of the village, is a flooded\ncave. A tunnel from there..>";
				elder.answer1[1] = "leads directly to the nest. Be\ncareful tohera, and hold them at bay\nwhile I procure reinforcements.";
				elder.answer1[2] = string.Empty;
			
				if(PlayerPrefs.HasKey("Destroyed Spider Nest")) {
					elder.greeting = "My congratulations, Tohera.\nI am glad you are back in control.";
					elder.userSay1 = "I feel different";
					elder.answer1[0] = "Change is inevitable, for all\nthings; villagers, masks, islands. Your\nencounter will leave it's mark on you.";
					elder.answer1[1] = "Yet fear not, for I believe\nthere is much in store for\nyou, Tohera.";
					elder.answer1[2] = string.Empty;
				
					if(!PlayerPrefs.HasKey("stone gateway open")) {
						GameObject.Find("Toku").transform.position = new Vector3(-3.53f, -33.84f, 0);
					}
				}
			}
			
			// A greeting set here replaces any greeting chosen above, because it is assigned
			// later.
			if(PlayerPrefs.HasKey("just watched LotMM")) {
				elder.greeting = "And so it was, as it is.\nNow, as the toa have arrived, a new\nchapter in our legend unfolds.";
			}
			
			if(PlayerPrefs.GetString("character") == "Toku") {
				elder.userSay1 = string.Empty;
			}
			
			if(PlayerPrefs.HasKey("stone gateway open")) {
				Destroy(GameObject.Find("Warning barrier"));
			}
		}
		
		else if (Application.loadedLevel == 13) {
			//Darkens level
			ChangeLightLevel(0.14f);
			transform.position = new Vector3(15.0f, 0.0f, -0.1843106f);
		}
		
		else {
			//Returns level brightness to normal from when it was changed
			ChangeLightLevel(1);
		}
		
		// Scenes 14 and 18 stop any storm left running. Scene 15 stops it or starts it again at
		// random.
		if (Application.loadedLevel == 14) {
			StopCoroutine("StormDamage");
			if(previousLevel == 12 || previousLevel == 0) {
				transform.position = new Vector3(-7.57f, 0.95f, -0.1843106f);
			} 
			else if(previousLevel == 15) {
				transform.position = new Vector3(16.08f, 1.65f, -0.1843106f);
			}
		}
		
		if (Application.loadedLevel == 15) {
			if(previousLevel == 14 || previousLevel == 0) {
				transform.position = new Vector3(-46.88f, -12.21f, -0.1843106f);
			}
			if(previousLevel == 18) {
				transform.position = new Vector3(44.59f, -12.82f, -0.1843106f);
			}
			
			// Random.Range(1,5) returns 1 to 4, so the storm is skipped 3 times in 4. On a 1, wind
			// audio plays, the background is tinted and flipped, and StormDamage starts.
			if(Random.Range(1,5) > 1) {
				StopCoroutine("StormDamage");
				GameObject.Find("Sandstorm").SetActive(false);
				GameObject.Find("Camera Sandstorm").SetActive(false);
				GameObject.Find("Camera Sandstorm 2").SetActive(false);
			} else {
				Camera.main.GetComponent<AudioSource>().clip = stormWind;
				Camera.main.GetComponent<AudioSource>().Play();
				GameObject.Find("Beach Background").GetComponent<SpriteRenderer>().color = new Color(1, 1, 113 / 255f);
				GameObject bg = GameObject.Find("Beach Background");
				bg.transform.localScale = new Vector3(bg.transform.localScale.x, -bg.transform.localScale.y, 1);
				StartCoroutine("StormDamage");
			}
		}
		
		if (Application.loadedLevel == 18) {
			StopCoroutine("StormDamage");
			if(previousLevel == 15 || previousLevel == 0) {
				transform.position = new Vector3(-28.36f, -7.34f, -0.1843106f);
			} 
			if(previousLevel == 19 || previousLevel == 20) {
				transform.position = new Vector3(22.15f, -7.15f, -0.1843106f);
				// Arriving from 19 or 20 places the player at the right edge, facing left.
				transform.localScale = new Vector3(-7f, 7f, 7f);
			}
		}
		
		if (Application.loadedLevel == 19) {
			transform.position = new Vector3(-11.31f, 10.42f, -0.1843106f);
		}
		
		if(Application.loadedLevel == 20) {
			if(previousLevel == 18 || previousLevel == 0) {
				transform.position = new Vector3(-29.62f, -12.74f, -0.1843106f);
			}
			if(previousLevel == 21) {
				transform.position = new Vector3(26.72f, -13.56f, -0.1843106f);
			}
			
			// Returning from 22 or 23 saves "Protected Crystal", which later hides the crystal in
			// scene 21, and sets the stone elder's follow-up dialogue.
			if(previousLevel == 23 || previousLevel == 22) {
				PlayerPrefs.SetInt("Protected Crystal", 1);
				transform.position = new Vector3(23.31353f, 2.349491f, -0.1843106f);
				Elder elder = GameObject.Find("Stone Elder's hut").GetComponent<Elder>();
				elder.greeting = "Ah, you are waking up.\nI congratulate you, Toku. You\nhave performed admirably.";
				elder.userSay1 = "What happened?";
				elder.answer1[0] = "Makuta's all-seeing eye\nmust have seen the crystal uncovered.";
				elder.answer1[1] = "It is an artifact of great power,\nso he sent his minions to retrive it.";
				elder.answer1[2] = "Fortunately, you managed to\nstop them before they could do so.";
				elder.userSay2 = "The crystal?";
				elder.answer2[0] = "It is from an ancient time,\nlong before Ekimu himself.";
				elder.answer2[1] = "When in contact with a living being,\nit discharges a pulse of energy that\nrenders anyone nearby unconscious.";
				elder.answer2[2] = "To understand it properly, I\nhave called on the ice villagers to\nstudy it at their laboratory.";
				elder.userSay3 = "Dikapi?";
				elder.answer3[0] = "It appears that the Skull\nSpiders can control Okoto's wildlife,\nas well as villagers and toa.";
				elder.answer3[1] = "This is troubling. I shall alert\nthe water villagers. They have\na certain way with beasts.";
				elder.answer3[2] = string.Empty;
			}
		}
		
		if(Application.loadedLevel == 21) {
			transform.position = new Vector3(-14.68f, 2.64f, -0.1843106f);
			if(PlayerPrefs.HasKey("Protected Crystal")) {
				GameObject.Find("EMP Crystal").SetActive(false);
			}
		}
		
		// Entering scene 22 always restores full health. Respawn reloads this scene after a death,
		// so this also heals the player.
		if(Application.loadedLevel == 22) {
			HP = 20;
			transform.position = new Vector3(0, -7, -0.1843106f);
		}
		
		//Re-initializes background music to get rid of NullReferenceException
		music = Camera.main.GetComponents<AudioSource>();

		// Only the first load recreates the saved item from "Items/<name>" at the player's
		// position. Later loads rely on the held item surviving as a child of this persistent
		// object.
		if(justSpawned){
			if(PlayerPrefs.HasKey("HeldItem")){
				Instantiate(Resources.Load("Items/" + PlayerPrefs.GetString ("HeldItem")), transform.position, Quaternion.identity);
			}
			
			justSpawned = false;
		}

		// Must stay last, because every spawn check above compares against the scene that was just
		// left.
		previousLevel = Application.loadedLevel;

		//---------End Spawn Handling------------
	}
	
	/// <summary>
	/// Healing stops at 20, so 18 + 5 becomes 20.
	/// </summary>
	void AddHP(float hpToAdd) {
		HP += hpToAdd;
		if(HP > 20)
			HP = 20;
	}
	
	/// <summary>
	/// Child sprites are tinted grey at the given level, with 1 for normal and 0.14 for dark. The
	/// health bar parts and sprites whose parent is tagged Item keep their colors.
	/// </summary>
	void ChangeLightLevel(float level) {
		foreach(SpriteRenderer child in GetComponentsInChildren<SpriteRenderer>()) {
			if(child.name != "Health bar" && child.name != "Health bar overlay" && child.transform.parent.tag != "Item") {
				child.color = new Color (level, level, level);
			}
		}
	}
	
	/// <summary>
	/// Damage is ignored while loading. HP can go below 0, but the death steps run only once,
	/// guarded by dead. They disable the colliders, stop movement, detach the camera and start
	/// Respawn. Held items are kept in scenes 13 and 22 and dropped everywhere else.
	/// </summary>
	void DealDamage(float damageDealt) {
		if (loading == false){
			HP -= damageDealt;
			if(HP <= 0 && dead == false) {
				dead = true;
				Collider2D[] characterColliders = GetComponents<Collider2D>();
				foreach(Collider2D c in characterColliders)
					c.enabled = false;
					
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				GetComponent<Rigidbody2D>().AddForce(new Vector3(0, 100 * Time.fixedDeltaTime));
				Camera.main.GetComponent<CameraFollow>().player = null;
				StartCoroutine("Respawn");
				if(heldItem != null && Application.loadedLevel != 13 && Application.loadedLevel != 22)
					DropItem();
			}
		}
	}
	
	/// <summary>
	/// Waits 3 seconds. In scene 22 the scene is reloaded; anywhere else the player moves to the
	/// object named "Respawn Point". Both branches re-enable the colliders, restore 20 HP and
	/// reattach the camera.
	/// </summary>
	IEnumerator Respawn() {
		if(Application.loadedLevel != 22) {
			yield return new WaitForSeconds(3);
			transform.position = GameObject.Find("Respawn Point").transform.position;
			dead = false;
			Collider2D[] characterColliders = GetComponents<Collider2D>();
			foreach(Collider2D c in characterColliders)
				c.enabled = true;
			
			HP = 20;
			Camera.main.GetComponent<CameraFollow>().player = cameraFollow;
		} else {
			yield return new WaitForSeconds(3);
			Application.LoadLevel(Application.loadedLevel);
			dead = false;
			Collider2D[] characterColliders = GetComponents<Collider2D>();
			foreach(Collider2D c in characterColliders)
				c.enabled = true;
			
			HP = 20;
			Camera.main.GetComponent<CameraFollow>().player = cameraFollow;
		}
	}
	
	/// <summary>
	/// Deals 1 damage every 0.5 s for five ticks, 5 HP over 2.5 s, with the bar green meanwhile. A
	/// call made while already poisoned or loading does nothing.
	/// </summary>
	IEnumerator Poison() {
		if(!poisoned && !loading) {
			healthBar.GetComponent<SpriteRenderer>().color = Color.green;
			poisoned = true;
			yield return new WaitForSeconds(0.5f);
			DealDamage(1);
			yield return new WaitForSeconds(0.5f);
			DealDamage(1);
			yield return new WaitForSeconds(0.5f);
			DealDamage(1);
			yield return new WaitForSeconds(0.5f);
			DealDamage(1);
			yield return new WaitForSeconds(0.5f);
			DealDamage(1);
			healthBar.GetComponent<SpriteRenderer>().color = Color.red;
			poisoned = false;
		}
	}
	
	/// <summary>
	/// 1 damage per second. The coroutine restarts itself by name, so it runs until
	/// StopCoroutine("StormDamage") breaks the chain.
	/// </summary>
	IEnumerator StormDamage () {
		yield return new WaitForSeconds(1);
		DealDamage (1);
		StartCoroutine("StormDamage");
	}
	
	/// <summary>
	/// Sprites are placed by name: hands go under the matching arm, shoes under the matching leg,
	/// and any other name under a direct child of that name. The chosen name is then saved as
	/// "character".
	/// </summary>
	void ChangeCharacter(string newChar){
		Sprite[] characterTextures = new Sprite[9];
		
		if(newChar == "Kaitu") {
			characterTextures = fireVillagerTextures;
		}
		
		if(newChar == "Tohera") {
			characterTextures = earthVillagerTextures;
		}
		
		if(newChar == "Toku") {
			characterTextures = stoneVillagerTextures;
		}
		
		foreach(Sprite character in characterTextures){
			if(character.name == "Hand Forward") {
				GameObject.Find(name + "/Arm Forward/" + character.name).GetComponent<SpriteRenderer>().sprite = character;
			}else if (character.name == "Hand Back") {
				GameObject.Find(name + "/Arm Back/" + character.name).GetComponent<SpriteRenderer>().sprite = character;
			}else if(character.name == "Shoe Forward") {
				GameObject.Find(name + "/Leg Forward/" + character.name).GetComponent<SpriteRenderer>().sprite = character;
			}else if (character.name == "Shoe Back") {
				GameObject.Find(name + "/Leg Back/" + character.name).GetComponent<SpriteRenderer>().sprite = character;
			}else{
				GameObject.Find(name + "/" + character.name).GetComponent<SpriteRenderer>().sprite = character;
			}
		}
		
		PlayerPrefs.SetString("character", newChar);
		print(PlayerPrefs.GetString("character"));
	}
}
