using UnityEngine;

public class TransparentSpriteRenderer : MonoBehaviour {
	
	[ExecuteInEditMode]
	void Awake () {
		// Puts this renderer on the "foreground" sorting layer on wake.
		GetComponent<Renderer>().sortingLayerName = "foreground";
	}
}
