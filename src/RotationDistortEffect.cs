/*
 * Full-screen distortion effect that passes noise texture, factor, center and strength values to
 * its material's shader each frame and renders the camera image through it.
 */
using UnityEngine;

public class RotationDistortEffect : PostEffectBase
{

	public Texture NoiseTexture;

	[Range(0.0f, 20.0f)]
	public float distortFactor = 1.0f;
	/// <summary>
	/// In normalized screen coordinates, where (0.5, 0.5) is the middle of the screen.
	/// </summary>
	public Vector2 distortCenter = new Vector2(0.5f, 0.5f);
	[Range(0.0f, 2.0f)]
	public float distortStrength = 1.0f;

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		if (_Material)
		{
			_Material.SetTexture ("_NoiseTex", NoiseTexture);
			_Material.SetFloat ("_DistortFactor", distortFactor);
			_Material.SetVector ("_DistortCenter", distortCenter);
			_Material.SetFloat ("_DistortStrength", distortStrength);
			Graphics.Blit (source, destination, _Material);
		}
		else
		{
			// Without a material the image is copied unchanged, so the camera output still reaches
			// the destination.
			Graphics.Blit (source, destination);
		}
	}
}
