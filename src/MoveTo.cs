using UnityEngine;
/// <summary>
/// Tweens position linearly to a target over a fixed time, then calls the callback and destroys
/// itself.
/// </summary>
public class MoveTo : MonoBehaviour
{
    private float targetTime = 0.0f;
    private float pastTime = 0.0f;
    private Vector3 originalPosition;
    private Vector3 targetPosition;
    public delegate void OnFinishedEvent();
    private OnFinishedEvent CallBackFunction;

    void Awake()
    {
        enabled = false;
    }

    public void execute(Vector3 targetPosition, float time)
    {
        execute(targetPosition, time, null);
    }

    public void execute(Vector3 targetPosition, float time, OnFinishedEvent callBackFunction)
    {
        enabled = true;
        CallBackFunction = callBackFunction;
        originalPosition = transform.position;
        this.targetPosition = targetPosition;
        targetTime = time;
        pastTime = 0.0f;
    }

    void Update()
    {
        pastTime += Time.deltaTime;
        float t = pastTime / targetTime;
        // Vector3.Lerp clamps t, so the final frame lands exactly on the target.
        transform.position = Vector3.Lerp(originalPosition, targetPosition, t);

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
