/*
 * Fades a TextMesh's alpha from 1 to 0 over a given time, then calls an optional callback and
 * destroys this component. execute enables the component, and the TextMesh is fetched in Start.
 */
using UnityEngine;
public class SpriteFadeOut : MonoBehaviour
{
    private float targetTime = 0.0f;
    private float pastTime = 0.0f;
    private float originalOpacity;
    private float targetOpacity;
    private TextMesh textMesh;
    public delegate void OnFinishedEvent();
    private OnFinishedEvent CallBackFunction;

    void Awake()
    {
        enabled = false;
    }

    void Start()
    {
        textMesh = GetComponent<TextMesh>();
    }

    public void execute(float time, OnFinishedEvent callBackFunction)
    {
        enabled = true;
        CallBackFunction = callBackFunction;
        targetTime = time;
        pastTime = 0.0f;
    }


    void Update()
    {
        pastTime += Time.deltaTime;
        float t = pastTime / targetTime;
        // Alpha always starts at 1 whatever the current color is, and Mathf.Lerp clamps t so it
        // ends at exactly 0.
        textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, Mathf.Lerp(1,0,t));
        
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
