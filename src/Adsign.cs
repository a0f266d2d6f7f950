/*
 * Bobs the quad up and down. Its local height eases between 1.3 and 4 along sin⁴ of a clock
 * running at 1.4× real time, and timeOffset shifts the phase by timeOffset·π.
 */
using UnityEngine;

public class Adsign : MonoBehaviour {

	public float timeOffset;

	public GameObject quad;

	private Vector3 baseScale;

	private float time;

	private float scale = 1;

	private float targetScale = 4;

	private float oldScale = 1.3f;

	void Start () {
		baseScale = transform.localScale;
	}
	
	void Update () {
		time += Time.deltaTime * 1.4f;
		quad.transform.localPosition = new Vector3(quad.transform.localPosition.x, scale, quad.transform.localPosition.z);

		// sin⁴ repeats every π, so one bob takes about π/1.4 ≈ 2.2 s, and a timeOffset of 0.5 puts
		// two signs half a cycle apart.
		scale = Mathf.Lerp(oldScale, targetScale, Mathf.Pow(Mathf.Sin(time + timeOffset * Mathf.PI), 4));
	}
}
