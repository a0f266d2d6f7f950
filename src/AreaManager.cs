using UnityEngine;
using System.Collections.Generic;

public class AreaManager : MonoBehaviour {

	public List<GameObject> areaObjects;
	private int currentArea;

    public MilkyTube MilkyTubeController;
    public RainBowTube RainBowTube;

	// Use this for initialization
	void Start () {
		currentArea = -1;
	}

	/// <summary>
	/// Passing -1 only fades out the current area. An index equal to the current area does nothing,
	/// and area 6 and area 9 have extra tube effects that fade out when they are left, also for -1.
	/// </summary>
	public void setActiveArea(int area) {
		if(area == -1) {
			if(currentArea != -1) {
				areaObjects[currentArea].GetComponent<AreaObject>().fadeOut(5.0f);

				if (currentArea == 6) {
					MilkyTubeController.FadeOut();
				}

				if (currentArea == 9) {
					RainBowTube.FadeOut();
				}
			}
		} else if(area != currentArea) {

            if(area == 6) {
                MilkyTubeController.FadeIn();
            }

            // The new area fades in over 10 seconds while the old one fades out over 4, so the two
            // overlap.
            areaObjects[area].GetComponent<AreaObject>().fadeIn(10.0f);

            if (currentArea != -1) {
                areaObjects[currentArea].GetComponent<AreaObject>().fadeOut(4.0f);

                if (currentArea == 6) {
                    MilkyTubeController.FadeOut();
                }

                if (currentArea == 9) {
                    RainBowTube.FadeOut();
                }
            }
		} 
		// Stored even for -1, so a later call fades the next area in without fading anything out.
		currentArea = area;
	}
}
