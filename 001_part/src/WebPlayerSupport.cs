/*
 * Targets 60 frames per second in Awake, then in Start requests windowed 60 Hz at the display's
 * current resolution.
 */
using System;
using UnityEngine;

[Serializable]
public class WebPlayerSupport : MonoBehaviour
{
	public WebPlayerSupport() { }

	public virtual void Awake()
	{
		Application.targetFrameRate = 60;
	}

	public virtual void Start()
	{
		Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, false, 60);
	}
}
