/*
 * Follows the player once one with the Player tag exists. Height snaps to the target every frame.
 * The x position eases toward it through a coroutine that waits 0.2 s. When the sideways gap grows
 * beyond 5 units, the camera becomes a child of the target and stays one.
 */
using UnityEngine;
using System.Collections;

public class TwoDCamera : MonoBehaviour {

	public Transform target;	
	bool gotTarget;
	
	void Update () {
		if(!target && GameObject.FindWithTag("Player") != null){
			target = GameObject.FindWithTag("Player").transform;
			gotTarget = true;
		}
		if(gotTarget){
			transform.position = new Vector3(transform.position.x, target.position.y, transform.position.z);
			StartCoroutine("SmoothLerp", new Vector3(target.position.x, transform.position.y, transform.position.z));
			if(transform.position.x - target.position.x < -5 || transform.position.x - target.position.x > 5){
				transform.parent = target;
			}
		}
	}
	
	IEnumerator SmoothLerp (Vector3 newPos) {
		yield return new WaitForSeconds(0.2f);
		// The factor is Time.deltaTime * 3, so at 60 fps each run closes about 5% of the remaining
		// gap.
		transform.position = Vector3.Lerp(transform.position, new Vector3(newPos.x, transform.position.y, transform.position.z), Time.deltaTime * 3);	
	}
}
