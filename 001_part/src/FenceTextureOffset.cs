/*
 * Scrolls the renderer's main texture vertically every physics step by an offset that grows by
 * speed each time.
 */
using System;
using UnityEngine;

[Serializable]
public partial class FenceTextureOffset : MonoBehaviour
{
	public float offset;
	public float speed;
	public bool down;

	public FenceTextureOffset()
	{
		offset = 0.25f;
		speed = 0.001f;
		down = true;
	}

	public virtual void FixedUpdate()
	{
		offset += speed;

		// down chooses the scroll direction. With the defaults the offset is 0.25 and grows by
		// 0.001 per FixedUpdate.
		if (down)
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, offset);
		else
			GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, -offset);
	}
}
