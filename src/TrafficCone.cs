using UnityEngine;

/// <summary>
/// Slides back and forth along the path over length units from where it was placed. timeOffset is
/// in half-periods of the sine, as in Adsign.
/// </summary>
public class TrafficCone : MonoBehaviour {

	public float length = 5f;

	public float timeOffset;

	private TubeObject tubeObject;

	private float basePathPos;

	private float time;

	private bool onPath;

	void OnEnable() {
		GetComponent<TubeObject>().OnTubeObjectPlaced += PlacedOnPath;
	}

	void OnDisable() {
		GetComponent<TubeObject>().OnTubeObjectPlaced -= PlacedOnPath;
	}

	private void PlacedOnPath() {
		tubeObject = GetComponent<TubeObject>();
		basePathPos = tubeObject.PathPos;
		onPath = true;
	}

	void Update() {
		if (onPath) {
			time += Time.deltaTime * 1.4f;
			tubeObject.PathPos = basePathPos + length * 0.5f * (1f + Mathf.Sin(time + timeOffset * Mathf.PI));
		}
	}
}
