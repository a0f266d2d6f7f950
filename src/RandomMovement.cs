/*
 * Wobbles an object around its starting local position using three Perlin noise tracks, one per
 * axis. Each track is sampled at its own offset so the axes move independently.
 */
using UnityEngine;

public class RandomMovement : MonoBehaviour {

	public Vector3 scales = new Vector3(1, 1, 1);

	public float frequency = 0.2f;

	private Vector3 basePosition;

	void Start() {
		basePosition = transform.localPosition;
	}

	void Update() {
		float accTime = Time.time * frequency;

		// Noise minus 0.5 is roughly ±0.5, so after the ×0.2 each axis strays about ±0.1 times its
		// scale.
		transform.localPosition = basePosition + new Vector3(	scales.x * (Mathf.PerlinNoise(accTime, 0) - 0.5f),
																scales.y * (Mathf.PerlinNoise(accTime + 43, 546) - 0.5f),
																scales.z * (Mathf.PerlinNoise(accTime - 356, -4554) - 0.5f)) * 0.2f;
	}
}
