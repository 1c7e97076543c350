/*
 * Full-screen image effect that passes factor to the material's "_Factor" and blits the camera
 * image through it.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class WavingEffect : ImageEffectBase
	{
		public float factor;

		private void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
			material.SetFloat("_Factor", factor);
			Graphics.Blit(source, destination, material);
		}
	}
}
