/*
 * Switches this object's renderer to an underwater material while it sits inside a rectangle
 * defined for the current scene. Otherwise it restores the material cached when a level loaded.
 * The underwater material is chosen by the stored character name.
 */
using UnityEngine;

public class WaterTest : MonoBehaviour {
	
	Material standardMat;
	public Material underwaterMat;
	public Material[] mats;
	public string[] scene;
	
	public Vector2[] pos1;
	public Vector2[] pos2;
	
	void OnLevelWasLoaded() 
	{
		// The material cached here is the one Update restores outside water. Character names other
		// than the two checked keep the underwater material assigned in the inspector.
		standardMat = this.gameObject.GetComponent <Renderer>().material;	
		string charName=PlayerPrefs.GetString("character");
		if(charName=="Kaiitu")
		{
			underwaterMat=mats[0];
		}
		if(charName=="Tohera")
		{
			underwaterMat=mats[1];
		}
	}
	
	void Update()
	{
		if (Application.loadedLevelName == scene[0])
		{
			// pos1 gives the top-left corner and pos2 the bottom-right, with strict bounds. Scenes
			// 0 to 2 pair with index 0 to 2 of both arrays.
			if (transform.position.y<pos1[0].y && transform.position.y>pos2[0].y && transform.position.x>pos1[0].x && transform.position.x<pos2[0].x)
			{
			this.gameObject.GetComponent <Renderer>().material = underwaterMat;
			this.gameObject.GetComponent <Renderer>().material.SetFloat("_DistortionPower", 1.2f);
			// Returning skips the reset to the standard material at the end of Update.
			return;
			}
		}
		if (Application.loadedLevelName == scene[1])
		{	
			if (transform.position.y<pos1[1].y && transform.position.y>pos2[1].y && transform.position.x>pos1[1].x && transform.position.x<pos2[1].x)
			{
			this.gameObject.GetComponent <Renderer>().material = underwaterMat;
			this.gameObject.GetComponent <Renderer>().material.SetFloat("_DistortionPower", .41f);
			return;
			}
		}
		if (Application.loadedLevelName == scene[2])
		{
			if (transform.position.y<pos1[2].y && transform.position.y>pos2[2].y && transform.position.x>pos1[2].x && transform.position.x<pos2[2].x)
			{
			this.gameObject.GetComponent <Renderer>().material = underwaterMat;
			this.gameObject.GetComponent <Renderer>().material.SetFloat("_DistortionPower", .41f);
			return;
			}
		}
		// Reached when the loaded scene matches none of the three entries or the object is outside
		// that scene's rectangle.
		this.gameObject.GetComponent<Renderer>().material = standardMat;
	}
}
