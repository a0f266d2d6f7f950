/*
 * Runs a roadside car on the tube. Once placed on a path, it keeps its path position and copies
 * the player's angle plus angleOffset. When the player comes within 20 path units it starts
 * driving, it honks once when overtaken, and it blows up on hitting a barrier. Update does nothing
 * until the TubeObject placement event has filled the cached tube objects.
 */
using UnityEngine;

public class AICar : MonoBehaviour {

	private TubeObject tubeObject;
	private TubeObject playerObject;

	private bool activated = false;
    private bool onPath;

    private float targetAngle;

	public float angleOffset;

	public GameObject crashPartSystem;

	/// <summary>
	/// Set the first time the player's path position passes the car's, so the horn sounds only
	/// once.
	/// </summary>
	private bool horned;

	void Start() {
        activated = false;
		horned = false;
	}

	void OnEnable() {
        GetComponent<TubeObject>().OnTubeObjectPlaced += PlacedOnPath;
    }

    void OnDisable() {
        GetComponent<TubeObject>().OnTubeObjectPlaced -= PlacedOnPath;
    }

	void OnTriggerEnter(Collider collider) {

		Barrier barrier = collider.GetComponent<Barrier>();

		if(barrier != null) {
			GameObject spawn = Instantiate(crashPartSystem);
            spawn.transform.position = transform.position;
            Destroy(spawn, spawn.GetComponent<ParticleSystem>().main.duration);

            // The sound plays from a separate object because the car is destroyed just below,
            // which would cut off an AudioSource attached to it. The helper object removes itself
            // 0.2 s after the clip ends.
            GameObject go = new GameObject("SelfDestruct");
            go.transform.position = transform.position;
            AudioSource source = go.AddComponent<AudioSource>();
            AudioClip cl = FindObjectOfType<SoundController>().SE_SelfDestruct;
            source.PlayOneShot(cl);
            source.spatialBlend = 1.0f;
            source.maxDistance = 60;

            Destroy(go, cl.length + 0.2f);
            Destroy(gameObject);
		}
	}
	
	private void PlacedOnPath() {
        playerObject = GameObject.Find("Player").GetComponent<PlayerController>().MiddleTubeObject;
        tubeObject = GetComponent<TubeObject>();
        onPath = true;	
	}

    private void Update() {
        if (onPath) {
            // Example: with the car at 100 and the player at 81, 81 − 100 = −19 > −20, so the car
            // activates. With the player at 79 the gap is −21, and the car keeps tracking the
            // player's angle instead.
            if (activated == false && playerObject.PathPos - tubeObject.PathPos > -20) {
                activated = true;
                targetAngle = Random.Range(0, 0.7f) - 0.35f;
            } else {
                if(activated == true) {
					if(!horned && playerObject.PathPos > tubeObject.PathPos) {
						horned = true;
						FindObjectOfType<SoundController>().PlaySound(FindObjectOfType<SoundController>().SE_CarHorn, 1, Random.Range(0.7f, 1.3f));
					}
					// Drives at 0.8× the player's slow speed. The angle is no longer updated, so
					// the car keeps the lane it had when it activated.
					tubeObject.PathPos += GameObject.Find("Player").GetComponent<PlayerController>().getSlowSpeed() * 0.8f * Time.deltaTime;
				}
				else {
					tubeObject.Angle = GameObject.Find("Player").GetComponent<PlayerController>().MiddleTubeObject.Angle + angleOffset;
				}
            }
        }
    }
}
