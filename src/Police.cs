/*
 * Runs a police car that waits hidden and appears once the player is 10 path units ahead of it. It
 * then chases: it catches up, rides alongside at a fixed angle offset, pulls ahead and drifts
 * across the player's line. Hitting a barrier destroys it with particles and sound. Update needs
 * the placement event to fill the tube objects before it acts.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class Police : MonoBehaviour {
	private TubeObject tubeObject;
    private TubeObject playerObject;

    public GameObject Container;

    public GameObject crashPartSystem;

    private bool activated;
    private bool onPath;

    private float targetAngle;

	// Use this for initialization
	void Start () {
	    // The body, audio and collider stay off until activation, so the car can't be seen, heard
	    // or hit while it waits.
	    activated= false;
        Container.SetActive(false);
        GetComponent<AudioSource>().enabled = false;
        GetComponent<BoxCollider>().enabled = false;
	}

	void OnEnable() {
        GetComponent<TubeObject>().OnTubeObjectPlaced += PlacedOnPath;
    }

    void OnDisable() {
        GetComponent<TubeObject>().OnTubeObjectPlaced -= PlacedOnPath;
    }

    private void PlacedOnPath() {
        playerObject = GameObject.Find("Player").GetComponent<PlayerController>().MiddleTubeObject;
        tubeObject = GetComponent<TubeObject>();
        onPath = true;
    }

   void OnTriggerEnter(Collider collider) {
        Debug.Log("Police Hit");

        Barrier barrier = collider.GetComponent<Barrier>();
        if(barrier != null) {
            GameObject spawn = Instantiate(crashPartSystem);
            spawn.transform.position = transform.position;
            Destroy(spawn, spawn.GetComponent<ParticleSystem>().main.duration);

            // The sound plays from a separate object so it keeps going after the car is destroyed.
            // It is audible only within 20 units, against 60 for AICar.
            GameObject go = new GameObject();
            go.transform.position = transform.position;
            AudioSource source = go.AddComponent<AudioSource>();
            AudioClip cl = FindObjectOfType<SoundController>().SE_SelfDestruct;
            source.PlayOneShot(cl);
            source.spatialBlend = 1.0f;
            source.maxDistance = 20;

            Destroy(go, cl.length + 0.2f);
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update () {
        if (onPath) {
		    // Example: with the police at 90 and the player at 101, the gap is 11 > 10, so it
		    // activates. The police does not move on the frame it activates.
		    if (activated == false && playerObject.PathPos - tubeObject.PathPos > 10) {
					activated = true;

					Container.SetActive(true);
					GetComponent<AudioSource>().enabled = true;
					GetComponent<BoxCollider>().enabled = true;

                // Integer Random.Range excludes its maximum and returns 0 or 1, so either side at
                // ±0.2 turn is equally likely.
                if(Random.Range(0, 2) > 0) {
                    targetAngle = 0.2f;
                }else {
                    targetAngle = -0.2f;
                }
            }
		    else {
                if(activated == true) {
						// Speed bands relative to the player's base speed: behind the player +5.5,
						// 0–4 units ahead +1.5, 4–20 units ahead +3.5, beyond 20 units ahead
						// +20.5. With a base speed of 10, a police car 2 units behind moves at
						// 15.5 per second.
						if(tubeObject.PathPos < playerObject.PathPos) {
							tubeObject.PathPos += (GameObject.Find("Player").GetComponent<PlayerController>().getBaseSpeed() + 5.5f) * Time.deltaTime;
						} else if(tubeObject.PathPos < playerObject.PathPos + 4) {
							tubeObject.PathPos += (GameObject.Find("Player").GetComponent<PlayerController>().getBaseSpeed() + 1.5f) * Time.deltaTime;
						}else if(tubeObject.PathPos < playerObject.PathPos + 20) {
							tubeObject.PathPos += (GameObject.Find("Player").GetComponent<PlayerController>().getBaseSpeed() + 3.5f) * Time.deltaTime;
						} else {
							tubeObject.PathPos += (GameObject.Find("Player").GetComponent<PlayerController>().getBaseSpeed() + 20.5f) * Time.deltaTime;
						}

						// Below 4 units ahead, including when behind, the angle snaps to the
						// player's angle plus targetAngle. Further ahead it eases at rate 0.8
						// toward the other side at 1.4× the offset, so a targetAngle of 0.2 moves
						// from +0.2 turn toward −0.28 turn.
						if (tubeObject.PathPos < playerObject.PathPos + 4) {
							tubeObject.Angle = playerObject.Angle + targetAngle;
						} else {
							tubeObject.Angle = Mathf.LerpAngle(tubeObject.Angle * 360f, (playerObject.Angle - targetAngle * 1.4f) * 360f, Time.deltaTime * 0.8f) / 360f;
						}
				}
            }
        }
    }
}
