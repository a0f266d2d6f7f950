/*
 * Eases this object's tube angle toward the player's middle tube angle every frame. This starts
 * once the placement event has supplied the player reference.
 */
using UnityEngine;

public class AngleCloner : MonoBehaviour {

	public float AdjustmentSpeed = 3;

	private TubeObject playerObject;
	private TubeObject ownObject;

	void Start () {
		ownObject = GetComponent<TubeObject>();
	}

	private void PlacedOnPath() {
		playerObject = GameObject.Find("Player").GetComponent<PlayerController>().MiddleTubeObject;
	}

	void OnEnable() {
		GetComponent<TubeObject>().OnTubeObjectPlaced += PlacedOnPath;
	}

	void OnDisable() {
		GetComponent<TubeObject>().OnTubeObjectPlaced -= PlacedOnPath;
	}

	void Update () {
		if (playerObject != null) {
			// Angles are fractions of a turn and are scaled to degrees so LerpAngle takes the
			// short way across the wrap. Going from 0.95 toward 0.05, the angle passes through 1.0
			// instead of sweeping back down.
			ownObject.Angle = Mathf.LerpAngle(ownObject.Angle * 360f, playerObject.Angle * 360f, Time.deltaTime * AdjustmentSpeed) / 360f;
		}
	}
}
