/*
 * Keeps an object floating in front of the main camera. Every LateUpdate it moves Offset.z units
 * along the viewport ray at (Offset.x, Offset.y) and turns to face along the camera's forward.
 */
using UnityEngine;

public class MenuObject : MonoBehaviour {

    public Vector3 Offset;

    void Start() {
        _mainCamera = Camera.main;
    }

    void LateUpdate() {
        transform.position = getTargetPosition();
    }

    public Quaternion vectorRotationQ(Vector3 from, Vector3 target) {
        return Quaternion.Euler(Quaternion.LookRotation(target).eulerAngles - Quaternion.LookRotation(from).eulerAngles);
    }

    public Vector3 getTargetPosition() {
        // Viewport coordinates run from 0 to 1, so an Offset of (0.5, 0.5, 10) means the screen
        // centre, 10 units out.
        Ray ray = Camera.main.ViewportPointToRay(Offset);

        // Any call also rotates the object, including the calls MapController makes to get its
        // tween targets.
        transform.forward = Camera.main.transform.forward;
        return ray.origin + ray.direction * Offset.z;
    }

    private Camera _mainCamera;
}
