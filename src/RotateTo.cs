/*
 * Runs a one-shot rotation over a set time, either by turning the forward direction in world space
 * or by lerping local Euler angles. The component stays disabled until execute or executeLocal
 * records the start, target and duration. Update then advances the rotation each frame, calls the
 * callback once and destroys this component.
 */
using UnityEngine;

public class RotateTo : MonoBehaviour
{
    private float targetTime = 0.0f;
    private float pastTime = 0.0f;
    private Vector3 originalRotation;
    private Vector3 targetRotation;
    private Vector3 up;
    public delegate void OnFinishedEvent();
    private OnFinishedEvent CallBackFunction;
    private bool local;

    /// <summary>
    /// The component waits, disabled, until execute is called.
    /// </summary>
    void Awake()
    {
        enabled = false;
    }

    void Start()
    {

    }

    public void execute(Vector3 targetRot, float time, OnFinishedEvent callBackFunction)
    {
        enabled = true;
        up = transform.up;
        CallBackFunction = callBackFunction;
        // World mode stores a direction, not angles, and keeps the up vector captured above for
        // LookAt.
        originalRotation = transform.forward;
        targetRotation = targetRot;
        targetTime = time;
        pastTime = 0.0f;
        local = false;
    }

    public void executeLocal(Vector3 targetRot, float time, OnFinishedEvent callBackFunction)
    {
        enabled = true;
        CallBackFunction = callBackFunction;
        originalRotation = transform.localEulerAngles;
        targetRotation = targetRot;
        targetTime = time;
        pastTime = 0.0f;
        local = true;
    }

    void Update()
    {
        pastTime += Time.deltaTime;
        float t = pastTime / targetTime;
        if (local){

                // LerpAngle takes the short way round on each axis, so 350 to 10 passes through 0.
                transform.localEulerAngles = new Vector3(Mathf.LerpAngle(originalRotation.x, targetRotation.x, t),
                                                                                        Mathf.LerpAngle(originalRotation.y, targetRotation.y, t), Mathf.LerpAngle(originalRotation.z, targetRotation.z, t));
        }else{
                Vector3 dir = Vector3.Slerp(originalRotation, targetRotation, t).normalized;
		        transform.LookAt(transform.position + dir, up);
        }
        
        // The lerp calls clamp t, so a last frame that overshoots to t = 1.2 still lands exactly
        // on the target.
        if (t >= 1.0f)
        {
            if (CallBackFunction != null)
            {
                CallBackFunction();
            }
            Destroy(this);
        }
    }
}
