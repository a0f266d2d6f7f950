/*
 * Each time the camera renders, passes the source and destination textures with the angle, center
 * and radius fields to ImageEffects.RenderDistortion. ExecuteInEditMode makes it run in the editor
 * as well.
 */
using UnityEngine;
namespace UnityStandardAssets.ImageEffects
{
	[ExecuteInEditMode]
	//Vortex class implements the vortex image effect
	[AddComponentMenu ("Image Effects/Displacement/Vortex")]
	public class Vortex : ImageEffectBase
	{
		public Vector2 radius = new Vector2(0.4f, 0.4f);
		public float angle = 50;
		public Vector2 center = new Vector2(0.5f,0.5f);
		
		void OnRenderImage (RenderTexture source, RenderTexture destination)
		{
			//Apply shader paramters
			ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
		}
	}
}
