/*
 * Moves a Rigidbody ball with the arrow keys, cycles its material color, and spends an energy pool
 * on abilities and shots. Awake starts a coroutine that keeps refilling energy up to 10. Holding
 * the right mouse button uses the ability named by the last trigger tagged "Kanohi", and
 * MinusEnergy drains one point per second while it is held. Each left click costs one point.
 */
using UnityEngine;
using System.Collections;

public class BallMovement : MonoBehaviour {
	
	public Color[] playerColors;
	/// <summary>
	/// Index into playerColors. It wraps from 5 back to 0, so the array needs at least six entries.
	/// </summary>
	int currentColor;
	public float speed;
	public GameObject fire;
	public GameObject shield;
	bool isMinusing;
	
	/// <summary>
	/// Force applied by the arrow keys. It stays zero until Update first takes the no-ability
	/// branch, which copies speed in.
	/// </summary>
	float currentSpeed;
	Camera mainCamera;
	public float energy = 10;
	/// <summary>
	/// "Null" is the no-ability value that Update checks. It is replaced by the name of the trigger
	/// object.
	/// </summary>
	string currentKanohi = "Null";
	
	void Awake() {
		mainCamera = Camera.main;
		shield.SetActive(false);
		StartCoroutine("Recharge");
	}
	
	void OnTriggerEnter(Collider other){
		if(other.tag == "Kanohi"){
			currentKanohi = other.GetComponent<Collider>().gameObject.name;
		}
	}
	
	/// <summary>
	/// Adds a point if energy is below 10, waits 2 s, then starts a fresh copy of itself. This
	/// keeps recharge running for the object's whole lifetime.
	/// </summary>
	IEnumerator Recharge(){
		if(energy < 10){
			energy ++;
		}
		yield return new WaitForSeconds(2);
		StartCoroutine("Recharge");
	}
	
	void Update(){
		if(Input.GetKey("up")){
			GetComponent<Rigidbody>().AddForce(Vector3.up * currentSpeed);
		}
		
		if(Input.GetKey("down")){
			GetComponent<Rigidbody>().AddForce(Vector3.down * currentSpeed);
		}
		
		if(Input.GetKey("left")){
			GetComponent<Rigidbody>().AddForce(Vector3.left * currentSpeed);
		}
		
		if(Input.GetKey("right")){
			GetComponent<Rigidbody>().AddForce(Vector3.right * currentSpeed);
		}
		
		if(Input.GetKeyDown("right shift")){
			currentColor++;
			if(currentColor == 6){
				currentColor = 0;
			}
			GetComponent<Renderer>().material.color = playerColors[currentColor];
		}
		
		// If currentKanohi is still "Null", holding the button changes neither the shield nor the
		// speed.
		if(Input.GetMouseButton(1) && energy > 0){
			if(currentKanohi != "Null"){
				if(currentKanohi == "Hau"){
					shield.SetActive(true);
				}
				else{
					shield.SetActive(false);
				}
				
				if(currentKanohi == "Kakama"){
					// For example, a speed of 10 gives 50 force per frame.
					currentSpeed = speed * 5;
				}
				else{
					currentSpeed = speed;
				}
				
				// The isMinusing gate keeps only one drain running at a time. Holding the button
				// therefore costs one point per second, not one per frame.
				if(!isMinusing){
					StartCoroutine("MinusEnergy");
				}
			}
		}
		else{
			currentSpeed = speed;
			shield.SetActive(false);
		}
		
		if(Input.GetMouseButtonDown(0) && energy > 0){
			RaycastHit target;
			var ray = mainCamera.ScreenPointToRay(Input.mousePosition);
			if(Physics.Raycast(ray, out target) == true){
				if(currentColor == 0){
					GameObject projectile = Instantiate(fire, transform.position, Quaternion.identity) as GameObject;
					projectile.transform.LookAt(target.point);
					projectile.GetComponent<Rigidbody>().AddForce(projectile.transform.forward * 500);
				}
			}
			
			// This point is spent whether or not the ray hit anything or a projectile was fired.
			energy -= 1;
		}
	}
	
	IEnumerator MinusEnergy(){
		isMinusing = true;
		energy -= 1;
		yield return new WaitForSeconds(1);
		isMinusing = false;
	}
}
