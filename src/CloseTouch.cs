/*
 * Forwards trigger enter and exit events to PlayerController, tagged with BrushID, and counts how
 * many long-collider TubeObjects are currently inside the trigger.
 */
using UnityEngine;

public class CloseTouch : MonoBehaviour 
{
	public PlayerController PlayerController;
	public int BrushID;

	int longColliderTriggered = 0;
	static float MutipleBonusPointTick = 0.4f;
	float mbpTime = 0.0f;
	float mpPos = 0.0f;

	void OnTriggerEnter(Collider collider)
	{
		PlayerController.BrushObject(BrushID, collider);

		TubeObject tubeObject = collider.GetComponent<TubeObject>();
		if(tubeObject != null && tubeObject.isLongCollider)
		{
			// Enter and exit pair up, so the count returns to zero once every long collider has
			// left.
			longColliderTriggered++;
		}
	}

	void OnTriggerExit(Collider collider)
	{
		PlayerController.BrushObjectExit(BrushID, collider);
		
		TubeObject tubeObject = collider.GetComponent<TubeObject>();
		if(tubeObject != null && tubeObject.isLongCollider)
		{
			longColliderTriggered--;
		}
	}

	// Use this for initialization
	void Start () {

	}
	

	void Update () 
	{
	}
}
