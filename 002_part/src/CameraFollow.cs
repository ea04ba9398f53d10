using UnityEngine;

/// <summary>
/// Main camera follow: keeps its own z and follows the player point in x and y while it is set; a
/// null player (after death) leaves the camera where it is.
/// </summary>
public class CameraFollow : MonoBehaviour {
	public Transform player;
	
	void LateUpdate () {
		if(player != null){
			transform.position = new Vector3(player.position.x, player.position.y, transform.position.z);
		}
	}
}
