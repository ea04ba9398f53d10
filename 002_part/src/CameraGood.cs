/*
 * Third-person camera that follows a point one unit above the target. A helper "Lerp" object is
 * kept 8 units behind that point and orbited by mouse X while the right button is held. A ray from
 * the point toward the helper pulls the helper in when it hits anything other than the target. The
 * camera then eases toward the helper's position and rotation.
 */
using UnityEngine;

public class CameraGood : MonoBehaviour {
	public Transform target;
	Vector3 targetVec3;
	GameObject rayLook;
	GameObject lerper;
	
	void Update() {
		if(!target){
			return;}
		
		// Lazy setup on the first frame that has a target. It finds the "Raycast Tester" child by
		// the target's name and places the helper at the camera.
		if(!rayLook){
			rayLook = GameObject.Find(target.name + "/Raycast Tester");
			lerper = new GameObject("Lerp");
			lerper.transform.position = transform.position;
		}
		
		targetVec3 = new Vector3(target.position.x, target.position.y + 1, target.position.z);
		
			Thing();
		
		if(Input.GetMouseButton(1)){
			lerper.transform.RotateAround(targetVec3, Vector3.up, Input.GetAxis("Mouse X") * 2);
		}
	}
	
	void Thing(){
		lerper.transform.LookAt(targetVec3);
		lerper.transform.position = targetVec3;
		// After LookAt and moving onto the point, stepping back 8 units along the helper's own
		// forward keeps the orbit angle set by RotateAround.
		lerper.transform.Translate(-(Vector3.forward * 8));
		
		if(target != null){
			lerper.transform.position = lerper.transform.position;
		}
		else{
			lerper.transform.position = new Vector3(lerper.transform.position.x, targetVec3.y + 1, lerper.transform.position.z);
		}
		
		rayLook.transform.LookAt(lerper.transform.position);
		Ray ray = new Ray(targetVec3, rayLook.transform.forward);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, Vector3.Distance(rayLook.transform.position, lerper.transform.position))){
			if(hit.collider.gameObject != target.gameObject){
				lerper.transform.position = hit.point;
				transform.position = hit.point;
			}
		}
		
		
		// The factor is deltaTime × 2.5. At 60 fps that is about 0.042, so the camera covers about
		// 4% of the remaining gap each frame.
		transform.position = Vector3.Lerp(transform.position, lerper.transform.position, Time.deltaTime * 2.5f);
		transform.rotation = Quaternion.Lerp(transform.rotation, lerper.transform.rotation, Time.deltaTime * 2.5f);
	}
}
