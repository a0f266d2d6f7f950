/*
 * Fades a group of objects in or out over a set time by blending each object's scale and each
 * particle system's emission rate between zero and the values they had at Start. fadeIn or fadeOut
 * records the target, the duration and the start time. Update then advances the blend each frame
 * and deactivates the GameObject once a fade-out finishes. TubeArea is a plain record that
 * DataDictionary fills from the area files.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaObject : MonoBehaviour 
{
	int targetState = 0;
	float targetDuration = 0f;
	float timeStamp = 0f;
	bool targetReached = true;

	public List<GameObject> scaleObjects;
	public List<ParticleSystem> particleObjects;
	/// <summary>
	/// Entry i belongs to scaleObjects[i] (and originalRates to particleObjects), so the lists must
	/// keep their order and length after Start.
	/// </summary>
	List<Vector3> originalScales = new List<Vector3>();
	List<float> originalRates = new List<float>();

	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i < scaleObjects.Count; i++)
		{
			originalScales.Add(scaleObjects[i].transform.localScale);
		}

		for(int i = 0; i < particleObjects.Count; i++)
		{
			originalRates.Add(particleObjects[i].emission.rateOverTime.constant);
		}
	}

	public void fadeOut(float duration)
	{
		targetReached = false;
		targetState = 0;
		targetDuration = duration;
		timeStamp = Time.time;
	}

	public void fadeIn(float duration)
	{
		targetReached = false;
		targetState = 1;
		targetDuration = duration;
		timeStamp = Time.time;
		// Activating here lets Update run, since a finished fade-out leaves the object inactive.
		this.gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(!targetReached)
		{
			// Blends always start from the captured originals, not the current values, so
			// reversing mid-fade jumps. Example: with a duration of 2 and 0.5 s elapsed, progress
			// is 0.25 and a fade-out shows 75% scale.
			float progress = Mathf.Min((Time.time - timeStamp) / targetDuration, 1f);
			
			if(targetState == 0)
			{
				for(int i = 0; i < scaleObjects.Count; i++)
				{
					scaleObjects[i].transform.localScale = Vector3.Lerp(originalScales[i], new Vector3(0,0,0), progress);
				}
				for(int i = 0; i < particleObjects.Count; i++)
				{
					var emission = particleObjects[i].emission;
					var rate = emission.rateOverTime;
				    // rateOverTime is a struct copy, so the edited value only takes effect once
				    // the next line assigns it back.
				    rate.constant = Mathf.Lerp(originalRates[i], 0, progress);
					emission.rateOverTime = rate;
				}
			}
			else if(targetState == 1)
			{
				for(int i = 0; i < scaleObjects.Count; i++)
				{
					scaleObjects[i].transform.localScale = Vector3.Lerp(new Vector3(0,0,0), originalScales[i], progress);
				}
				for(int i = 0; i < particleObjects.Count; i++)
				{
					var emission = particleObjects[i].emission;
					var rate = emission.rateOverTime;
				    rate.constant = Mathf.Lerp(0, originalRates[i], progress);
					emission.rateOverTime = rate;
				}
			}

			if(progress >= 1)
			{

				if(targetState == 0)
				{			
					this.gameObject.SetActive(false);
				}

				targetReached = true;
			}
		}
	}
}

public class TubeArea
{
	public string name;
	public int index;
	public int segmentLenght;

	public Vector2 diffucultyRange;
	public int segmentIndexStart;	
	public int segmentIndexEnd;	

	public Color outerFogColor;
	public Color innerFogColor;
	public Color cameraColor;

	public float tubeReflection;
	public float speed;
	public float curvyness;

	public List<int> segmentTypes = new List<int>();
	/// <summary>
	/// x is a segment's own length digit (at least 1) and y the length digit of the last entry in
	/// its run of equal types.
	/// </summary>
	public List<Vector2> segmentPart = new List<Vector2>();
	public List<ObjectSet> objectSets = new List<ObjectSet>();
	public List<ObjectSetItem> visualObjects = new List<ObjectSetItem>();
}
