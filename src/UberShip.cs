using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one car model active at a time out of the cars list.
/// </summary>
public class UberShip : MonoBehaviour {
    [System.Serializable]
    public struct CarInfo
    {
        public GameObject carObject;
        public string nameID;
    }

    //contains the GameObject and the name id
    public List<CarInfo> cars = new List<CarInfo>();

    //sets the car that has the selected id
    public void setCar(string carID)
    {
        // Every car whose id does not match is turned off, so an unknown id leaves no car shown.
        for (int i = 0; i < cars.Count; i++)
        {
            if (cars[i].nameID == carID)
                cars[i].carObject.SetActive(true);
            else
                cars[i].carObject.SetActive(false);
        }
    }

	// Use this for initialization
	void Start () {
        // Starts with the car_0 entry shown.
        setCar("car_0");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
