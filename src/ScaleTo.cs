/*
 * Scales the transform from its current local scale to a target over a given time, then calls an
 * optional callback and removes this component. It stays disabled until execute starts it.
 */
using UnityEngine;
public class ScaleTo : MonoBehaviour
{
    private float targetTime = 0.0f;
    private float pastTime = 0.0f;
    private Vector3 originalScale;
    private Vector3 targetScale;
    public delegate void OnFinishedEvent();
    private OnFinishedEvent CallBackFunction;

    void Awake()
    {
        enabled = false;
    }

    void Start()
    {
       
    }

    public void execute(Vector3 targetScale, float time)
    {
        // Passes a null callback, which Update skips.
        execute(targetScale, time, null);
    }

    public void execute(Vector3 targetScale, float time, OnFinishedEvent callBackFunction)
    {
        enabled = true;
        CallBackFunction = callBackFunction;
        originalScale = transform.localScale;
        this.targetScale = targetScale;
        targetTime = time;
        pastTime = 0.0f;
    }

    void Update()
    {
        pastTime += Time.deltaTime;
        float t = pastTime / targetTime;
        // Vector3.Lerp clamps t, so the final frame sets the exact target scale.
        transform.localScale = Vector3.Lerp(originalScale, targetScale, t);
        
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
