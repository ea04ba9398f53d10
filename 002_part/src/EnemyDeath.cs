/*
 * After Awake, destroys each object with a Rigidbody2D found in its children, waiting a random
 * 0.1–3 s between each one, then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class EnemyDeath : MonoBehaviour {
	
	void Awake() {
		StartCoroutine("DeathCountdown");
	}
	
	IEnumerator DeathCountdown(){
		var rigids = GetComponentsInChildren<Rigidbody2D>();
		var count = 0;
		foreach(var rigid in rigids){
			yield return new WaitForSeconds(Random.Range(0.1f, 3f));
			Destroy(rigids[count].gameObject);
			count ++;
		}
		
		Destroy(gameObject);
	}
}
