/*
 * Adds the depth flag to the attached camera's depth texture mode on enable, also in edit mode,
 * keeping any flags already set.
 */
using UnityEngine;

namespace StylizedWater
{
	[RequireComponent(typeof(Camera))]
	[ExecuteInEditMode]
	public class EnableDepthBuffer : MonoBehaviour
	{
		private Camera cam;
		
		private void OnEnable()
		{
			Set();
		}
		
		private void Set ()
		{
			if (!cam) cam = GetComponent<Camera>();
			cam.depthTextureMode |= DepthTextureMode.Depth;
		}
	}
}
