using UnityEngine;

/// <summary>
/// The car's tail: locked, it sits where the scene put it on the car; free, it trails behind and
/// catches up at followSpeed.
/// </summary>
public class Tail : MonoBehaviour {

	public float followSpeed = 10f;

	private bool locked = true;
	private Vector3 restPosition;
	private Vector3 worldPosition;

	void Start() {
		restPosition = transform.localPosition;
		worldPosition = transform.position;
	}

	public void setLockedTail(bool locked) {
		this.locked = locked;
	}

	void LateUpdate() {
		Vector3 anchor = transform.parent.TransformPoint(restPosition);
		worldPosition = locked ? anchor : Vector3.Lerp(worldPosition, anchor, Time.deltaTime * followSpeed);
		transform.position = worldPosition;
	}
}
