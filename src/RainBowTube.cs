/*
 * Drives a pulse on a material through PulsPos. After a countdown it sweeps the pulse, waits and
 * repeats, until FadeOut eases it back to zero.
 */
using UnityEngine;

public class RainBowTube : MonoBehaviour {
    public Material mat;
    public float time=1;
    public float wait=5;
    private float value=0;
    private bool activated = false;
    private float countDown;
   private bool fadeOut;
	// Use this for initialization
	void Start () {
	}
	public void setCountDown(float ctime){
        countDown = Time.time + ctime;
    activated = false;
        mat.SetFloat("PulsPos", 0);
    value = 0;
        fadeOut = false;
	}
	public void FadeOut(){
        fadeOut = true;
        activated = false;
	}
	// Update is called once per frame
	void Update () {
        if (activated)
        {
            value += Time.deltaTime;
            if (value < time)
            {
                // Scales value to the range 0 to 10 over time seconds. With time 1 and wait 5, it
                // sweeps in one second, holds for five, then restarts.
                mat.SetFloat("PulsPos", value / time*10f);
            }
            else if (value > time + wait)
            {
                value = 0;
            }
        }else if(fadeOut && value>0)
        {
            value-=Time.deltaTime*2;
            if (value <= 0)
            {
                value = 0;
                fadeOut = false;
            }
            mat.SetFloat("PulsPos", value);
        }else if(countDown> 0 && Time.time >=countDown){
                countDown=0;
                activated=true;
            
        }
	}
}
