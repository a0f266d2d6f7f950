/*
 * Animates two shader floats on a material. FadeIn and FadeOut set start and target values and
 * reset time, and Update lerps toward the targets until time reaches 1.
 */
using UnityEngine;

public class MilkyTube : MonoBehaviour {
    public Material MilkyTubeMaterial;
    private float value;
    private float targetValue;
    private float previousValue;
    private float time = 0;
    private float previousOpacity;
    private float targetOpacity;
    private float speed;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (time < 1.0f)
        {
            value = Mathf.Lerp(previousValue, targetValue, time);
            time += Time.deltaTime*speed;
            MilkyTubeMaterial.SetFloat("_Value", value);

            MilkyTubeMaterial.SetFloat("_Opacity", Mathf.Lerp(previousOpacity, targetOpacity, time));
        }
	}

    public void FadeIn(){
        value = 2.1f;
        previousValue = 2.1f;
        targetValue = 1.6f;
        time = 0;

        targetOpacity = 1;
        previousOpacity = 0;
        // Time grows by 0.1 per second, so the fade-in takes about ten seconds.
        speed = 0.1f;
	}

    public void FadeOut()
    {
        targetValue = 2.1f;
        previousValue = value;
        time = 0;

        targetOpacity = 0;
        previousOpacity = 1;
        // At 1.4 per second the fade-out takes about 0.7 seconds, and it starts from whatever
        // value is current.
        speed = 1.4f;
	}
}
