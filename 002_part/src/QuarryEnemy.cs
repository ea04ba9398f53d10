/*
 * An enemy that drifts toward x = 0 from the side it spawns on. Start picks the direction once,
 * and FixedUpdate pushes with that force every physics step. OnTriggerEnter2D turns each named
 * object it touches into a damage amount. When HP runs out, DealDamage swaps the enemy for
 * deadPrefab and flings the pieces apart.
 */
using UnityEngine;

public class QuarryEnemy : MonoBehaviour {
	public float speed = 1050f;
	public float HP = 20;
	public GameObject deadPrefab;
	
	float pos;
	Vector2 left;
	Vector2 right;
	bool dealingDamage;
	
	void Start () {
		if(name.Contains("Dikapi")){
			GetComponent<Animation>().wrapMode = WrapMode.Loop;
		}
		// These forces come from the physics step's fixedDeltaTime and are added every FixedUpdate.
		// "right" pushes toward negative x.
		right = new Vector2 (-(speed * Time.fixedDeltaTime), 0f);
		left = new Vector2 (speed * Time.fixedDeltaTime, 0f);
		// At exactly x = 0 neither branch runs, so pos keeps its default 0 and the enemy pushes
		// toward positive x without being mirrored.
		if(transform.position.x < 0){pos = 0;
			transform.localScale = new Vector3 (-1, 1, 1);
		}
		if(transform.position.x > 0){pos = 1;}
	
	}
		
	void OnTriggerEnter2D (Collider2D other) {
		if(other.name == "EMP Crystal"){
			other.SendMessage("DealDamage");
			DealDamage (100f);
		}
		if(other.name == "Stone"){
			// A stone counts as a hit only when it moves faster than 0.5 units per second
			// sideways, so a resting or falling stone does no damage.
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
		
		if(other.name == "Fire Sprite(Clone)"){
			DealDamage (13f);
		}
		
		if(other.name == "Fire Shooter Sprite(Clone)"){
			DealDamage (20f);
		}
	}
	
	void FixedUpdate () {
		if(pos == 0f){GetComponent<Rigidbody2D>().AddForce(left);}
		if(pos == 1f){GetComponent<Rigidbody2D>().AddForce(right);}
	}
	
	void DealDamage (float damageDealt) {
		// This check stops a second death and a second deadPrefab when more hits land in the same
		// frame, before Destroy takes effect.
		if(HP <= 0){return;}
		HP = HP - damageDealt;
		if(HP <= 0){
			var dead = Instantiate(deadPrefab, transform.position, Quaternion.identity) as GameObject;
				dead.transform.localScale = transform.localScale;
			foreach (Rigidbody2D part in dead.GetComponentsInChildren<Rigidbody2D>()){
				// Integer Random.Range leaves out its upper bound, so each piece gets x from -500
				// to 499 and y from 100 to 499.
				part.AddForce(new Vector3(Random.Range(-500, 500), Random.Range(100, 500)));
			}
			Destroy (gameObject);
		}
	}
}
