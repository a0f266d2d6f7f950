/*
 * Spins an object around the tube and moves it along the path at constant rates. With playerLock
 * set, it only moves along the path while within 40 path units of the player's TubeObject, which
 * the placement event supplies.
 */
using UnityEngine;

public class Mover : MonoBehaviour {

	private TubeObject tubeObject;

	private bool initialized = false;
	private bool alreadyPlaced;
    private bool playerLock;

    private TubeObject playerObject;

	public float velocity = 0.4f;

	public float rotationVelocity = 0.3f;

	public float direction = 1;

	void Start() {
		initialized = true;
		tubeObject = GetComponent<TubeObject>();
	}

	void PlacedOnPath() {
        playerObject = GameObject.Find("Player").GetComponent<TubeObject>();
    }

    void OnEnable() {
        GetComponent<TubeObject>().OnTubeObjectPlaced += PlacedOnPath;
    }

    void OnDisable() {
        GetComponent<TubeObject>().OnTubeObjectPlaced -= PlacedOnPath;
    }

	void Update () {
		// direction flips the spin. ObjectPlacer sets it from the first parameter of "m" objects,
		// for example −1.
		tubeObject.Angle += rotationVelocity * Time.deltaTime * direction;

		if (playerLock) {
			// The spin keeps going while locked; only movement along the path stops.
			if (playerObject != null && Mathf.Abs(playerObject.PathPos - tubeObject.PathPos) < 40) {
				tubeObject.PathPos += velocity * Time.deltaTime;
			}
		} else {
			tubeObject.PathPos += velocity * Time.deltaTime;
		}
	}
}
