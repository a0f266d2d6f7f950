using UnityEngine;

public class Car : MonoBehaviour {
	public PlayerController PlayerController;

	/// <summary>
	/// Passes every trigger entry to the player controller, with this car as the sender.
	/// </summary>
	void OnTriggerEnter(Collider collider)
	{
		PlayerController.HitObject(this, collider);
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
