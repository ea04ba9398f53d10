/*
 * An enemy that idles until the player comes close, then chases and hurts the player. Update does
 * the work each frame: it fades the damage flash, picks up the tagged player as target, and steers
 * toward the target with walking and jumping forces. It also damages the target on contact. Facing
 * changes arrive late through the ChangeDirection coroutine. Hits from named projectiles, fire and
 * lava go through OnTriggerEnter2D and DealDamage. In the "Fire Village" scene, every death also
 * counts up spiderDeaths on that scene's House.
 */
using UnityEngine;
using System.Collections;

public class SkullSpider : MonoBehaviour {
	public string spiderType;
	public Transform target;
	public float directionDelay = 0.15f;
	public float speed;
	public float HP;
	public GameObject flame;
	public GameObject fallDetector;
	public GameObject body;
	public GameObject deadPrefab;
	
	bool dealingDamage;
	GameObject thisFlame;
	string direction = "right";
	bool onFire;
	bool hitFloor;
	
	SpriteRenderer spriteRenderer;
	Color normalColor;
	
	/// <summary>
	/// This starts at 2, so the first jump can push upward for about 40 frames instead of the usual
	/// 10.
	/// </summary>
	float jumpTimout = 2f;
	
	GameObject lookForPlayer;
	
	void Awake () {
		lookForPlayer = GameObject.FindWithTag("Player");
		spriteRenderer = body.GetComponent<SpriteRenderer>();
		normalColor = spriteRenderer.color;
		// Green spiders start weightless and turned 90 degrees. They stay that way until they lock
		// onto a target, which sets gravity back to 1.
		if(spiderType == "Green"){
		GetComponent<Rigidbody2D>().gravityScale = 0;
		transform.Rotate (0, 0, 90);
		}
	}
	
	void Update () {
		if(GameObject.FindWithTag("Player") != null){
			lookForPlayer = GameObject.FindWithTag("Player");
		}
		if(dealingDamage){
			// While the flag is set the colour is lerped toward red. Once it equals red the flag
			// clears, and the else branch fades it back to normalColor.
			spriteRenderer.color = Color.Lerp (spriteRenderer.color, Color.red, Time.deltaTime * 20f);
			if(spriteRenderer.color == Color.red){dealingDamage = false;}
		}
		else {spriteRenderer.color = Color.Lerp (spriteRenderer.color, normalColor, Time.deltaTime * 20f);}
		
		// A new coroutine starts on every frame the x positions differ, so each flip lands
		// directionDelay seconds late. When the x positions are equal, no coroutine starts.
		if(target != null){
			if(transform.position.x < target.position.x){
				StartCoroutine("ChangeDirection", "right");
			}
			if(transform.position.x > target.position.x){
				StartCoroutine("ChangeDirection", "left");
			}
		}
		
		if(spiderType == "Green"){
			if(!target){
				// This ray goes 10 units straight down and hits only physics layer 9 (mask 1 <<
				// 9). It picks a target only if the hit object is tagged Player.
				RaycastHit2D hit = Physics2D.Raycast (transform.position, -Vector2.up, 10, 1 << 9);
				if(hit.collider != null){
					if(hit.collider.gameObject.tag == "Player"){
						GetComponent<Rigidbody2D>().gravityScale = 1;
						target = hit.collider.transform;
					}
				}
				
				if(lookForPlayer != null){
					// Green spiders notice the player within 4 units; the other types use 11 units
					// below.
					if(Vector3.Distance(lookForPlayer.transform.position, transform.position) < 4){
						GetComponent<Rigidbody2D>().gravityScale = 1;
						target = lookForPlayer.transform;
					}
				}
			}
		}
		else {
			if(!target){
				if(lookForPlayer != null){
					if(Vector3.Distance(lookForPlayer.transform.position, transform.position) < 11){
						GetComponent<Rigidbody2D>().gravityScale = 1;
						target = lookForPlayer.transform;
					}
				}
			}
		}
			
				 
		if(target != null){
			if(!hitFloor ){
				// The first time layer 12 is within 2 units below, the rotation resets once, which
				// undoes the Green spider's 90-degree turn.
				RaycastHit2D hit = Physics2D.Raycast (transform.position, -Vector2.up, 2, 1 << 12);
				if(hit.collider != null){
					transform.rotation = Quaternion.identity;
					hitFloor = true;
				}
			}
			if(direction == "right"){					
				RaycastHit2D fallDetecter = Physics2D.Raycast (fallDetector.transform.position, Vector3.down, 20, 1 << 12);
				// When the detector finds layer-12 ground within 20 units and the target is no
				// more than 2 units above, the spider just walks and the jump budget resets to
				// 0.5. Otherwise it keeps walking and jumps.
				if(fallDetecter && target.position.y - 2f <= transform.position.y){
					jumpTimout = 0.5f;
					GetComponent<Rigidbody2D>().AddForce(new Vector2(speed * 5 * Time.deltaTime, 0));
					}
				else{
					// The budget drops by 0.05 each frame, so upward force is added for roughly
					// ten frames after a reset before the jump runs out.
					jumpTimout -= 0.05f;
					GetComponent<Rigidbody2D>().AddForce(new Vector2(speed * 5 * Time.deltaTime, 0));
					if(jumpTimout > 0){
						if(spiderType == "Green"){
						GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 6000 * Time.deltaTime));}
						else {
							GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 4000 * Time.deltaTime));
						}
					}
				}
			}
						
			else {
				RaycastHit2D fallDetecter = Physics2D.Raycast (fallDetector.transform.position, Vector3.down, 20, 1 << 12);
				if(fallDetecter && target.position.y - 2f <= transform.position.y){
					jumpTimout = 0.5f;
					GetComponent<Rigidbody2D>().AddForce(new Vector2(-speed * 5 * Time.deltaTime, 0));
					}
				else{
					jumpTimout -= 0.05f;
					GetComponent<Rigidbody2D>().AddForce(new Vector2(-speed * 5 * Time.deltaTime, 0));
					if(jumpTimout > 0){
						if(spiderType == "Green"){
							GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 6000 * Time.deltaTime));
						}
						else {
							GetComponent<Rigidbody2D>().AddForce(new Vector2(0, 4000 * Time.deltaTime));
						}
					}
				}
			}
				
		// Contact needs the target within 1.5 units and between 1 unit below and 1.5 units above
		// the spider. It then repeats every frame the target stays there. The target must handle
		// the messages sent to it.
		if(Vector2.Distance(target.position, transform.position) < 1.5)	{
			if(target.position.y < transform.position.y + 1.5f){
				if(target.position.y > transform.position.y - 1){
					if(spiderType == "Green"){
						target.gameObject.SendMessage("DealDamage", 1);
					}
					if(spiderType == "Stinger"){
						target.gameObject.SendMessage("Poison");
						target.gameObject.SendMessage("DealDamage", 0.5f);
					}
					// localScale.x is -1 when facing right, so the knockback pushes the target the
					// way the spider faces.
					target.GetComponent<Rigidbody2D>().AddForce(new Vector2(-(transform.localScale.x * 10000 * Time.deltaTime), 100));
				}
			}
		}
	}
}
	
	IEnumerator ChangeDirection (string newDirection) {
		yield return new WaitForSeconds(directionDelay);
		// A negative x scale mirrors the sprite to face right; 1 faces left.
		if(newDirection == "right") {transform.localScale = new Vector3(-1, 1, 1);direction = "right";}
		else {transform.localScale = new Vector3(1, 1, 1);direction = "left";}
	}
	
	void DealDamage (float damageDealt) {
		if(HP <= 0){return;}
		dealingDamage = true;
		HP = HP - damageDealt;
		if(HP <= 0){
			// Lava deaths in the same scene are counted too, so every death path adds to
			// spiderDeaths.
			if(Application.loadedLevelName == "Fire Village"){
				GameObject.Find("Tokera's hut").GetComponent<House>().spiderDeaths ++;
			}
			var dead = Instantiate(deadPrefab, transform.position, Quaternion.identity) as GameObject;
				dead.transform.localScale = transform.localScale;
			foreach (Rigidbody2D part in dead.GetComponentsInChildren<Rigidbody2D>()){
				part.AddForce(new Vector3(Random.Range(-500, 500), Random.Range(100, 500)));
			}
			Destroy (gameObject);
		}
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		
		if(other.name == "Stone"){
			if(other.GetComponent<Rigidbody2D>().velocity.x > 0.5f || other.GetComponent<Rigidbody2D>().velocity.x < -0.5f){
				DealDamage (1f);
			}
		}
		if(other.name == "Mudball(Clone)"){
			if(other.GetComponent<Rigidbody2D>().velocity.x > 0.5f || other.GetComponent<Rigidbody2D>().velocity.x < -0.5f){
				Destroy (other.gameObject);
				DealDamage (10f);
			}
		}
		
		
		if(other.name == "Small Mudball(Clone)"){
			if(other.GetComponent<Rigidbody2D>().velocity.x > 0.5f || other.GetComponent<Rigidbody2D>().velocity.x < -0.5f){
				Destroy (other.gameObject);
				DealDamage (8.5f);
			}
		}
		
		// Fire Sprites only set the spider burning, while Fire Shooter Sprites also deal 5 at
		// once. The onFire check keeps a second hit from adding another flame or damage chain.
		if(other.name == "Fire Sprite(Clone)"){
			if(!onFire){
				onFire = true;
				thisFlame = Instantiate(flame, transform.position, Quaternion.identity) as GameObject;
				thisFlame.transform.parent = transform;
				StartCoroutine("FireTimeout");
				StartCoroutine("FireDamage");
			}
		}
		if(other.name == "Fire Shooter Sprite(Clone)"){
			DealDamage (5f);
			if(!onFire){
				onFire = true;
				thisFlame = Instantiate(flame, transform.position, Quaternion.identity) as GameObject;
				thisFlame.transform.parent = transform;
				StartCoroutine("FireTimeout");
				StartCoroutine("FireDamage");
			}
		}
		// Lava destroys the spider directly, with no deadPrefab and no damage flash.
		if(other.tag == "Lava"){
			if(Application.loadedLevelName == "Fire Village"){
				GameObject.Find("Tokera's hut").GetComponent<House>().spiderDeaths ++;
			}
			Destroy (gameObject);
		}
	}
	
	IEnumerator FireTimeout () {
		// Integer Random.Range leaves out the upper bound, so a burn lasts 2 or 3 seconds.
		yield return new WaitForSeconds(Random.Range(2, 4));
		onFire = false;
		Destroy (thisFlame);
		StopCoroutine("FireDamage");
	}
	
	/// <summary>
	/// Each run deals 10, waits a second and starts itself again. The chain ends when onFire is
	/// false or when FireTimeout stops it by name.
	/// </summary>
	IEnumerator FireDamage () {
		if(onFire){
			DealDamage (10f);
			yield return new WaitForSeconds(1f);
			StartCoroutine("FireDamage");
		}
	}
}
