using System;
using UnityEngine;

[Serializable]
public partial class HeightMapTool : MonoBehaviour
{
	/// <summary>
	/// Field defaults are set here so new components start with single-step slope sampling,
	/// multi-sampling, and wrapped smoothing of four on both axes.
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
