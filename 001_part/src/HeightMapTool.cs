/*
 * Stores height-map sampling and smoothing settings: per-axis slope sampling, contrast,
 * multi-sampling, and wrap flags for sampling and smoothing on each axis.
 */
using System;
using UnityEngine;

[Serializable]
public partial class HeightMapTool : MonoBehaviour
{
	public int SlopeSamplingX;
	public int SlopeSamplingY;
	public bool MultiSample;
	public int SampleContrast;
	public bool SampleWrapX;
	public bool SampleWrapY;
	public int XSmoothing;
	public int YSmoothing;
	public bool XSmoothingWrap;
	public bool YSmoothingWrap;

	/// <summary>
	/// Only sets defaults: sampling steps of 1, contrast 7, smoothing of 4 per axis, and every flag
	/// on.
	/// </summary>
	public HeightMapTool()
	{
		SlopeSamplingX = 1;
		SlopeSamplingY = 1;
		MultiSample = true;
		SampleContrast = 7;
		SampleWrapX = true;
		SampleWrapY = true;
		XSmoothing = 4;
		YSmoothing = 4;
		XSmoothingWrap = true;
		YSmoothingWrap = true;
	}
}
