/*
 * Camera component for the underwater effect. Awake sizes the water object to the view. While the
 * player is below y = -62, Update shows the water and moves the camera to the player's x.
 * OnPostRender copies a 46 by 77 pixel patch from the screen into the water material.
 */
using UnityEngine;

public class UnderWaterEffect : MonoBehaviour {
	GameObject player;
	Texture2D image;
	
	public GameObject water;
	
	void Awake () {
		image = new Texture2D(46, 77);
		image.filterMode = FilterMode.Point;
		player = GameObject.FindWithTag("Player");
		float orthoSize = GetComponent<Camera>().orthographicSize * 2;
		// An orthographic size of 5 gives height 10. At 16:9 the width is 10 * 1.78 / 1.5, about
		// 11.9.
		water.transform.localScale = new Vector3(orthoSize * ((float)Screen.width / (float)Screen.height) / 1.5f, orthoSize, 1);
	}
	
	void Update () {
		if(player != null && player.transform.position.y < -62){
			water.GetComponent<Renderer>().enabled = true;
			transform.position = new Vector3(player.transform.position.x + 0.01579067f, transform.position.y, transform.position.z);
		}
		else {
			water.GetComponent<Renderer>().enabled = false;
		}
	}
		
	void OnPostRender () {
		if((player != null && player.transform.position.y < -62) || Input.GetKey(KeyCode.C)){
			// ReadPixels copies from the render target that just finished drawing. The patch is
			// then passed as the material's "_Background" texture. Holding C triggers the copy
			// even above water.
			image.ReadPixels(new Rect(0, 0, 46, 77), 0, 0);
			image.Apply();
			water.GetComponent<Renderer>().material.SetTexture("_Background", image);
		}
	}
}
