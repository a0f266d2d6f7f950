/*
 * Keeps the camera behind and above the tracked TubeObject, shifted sideways by the player's
 * steering, and adds a decaying noise shake on top. It also runs a three-stage fade of the
 * area-name labels through the material's "_opacity" value. showStreetName sets the text and
 * restarts the fade, Update steps it, and hideStreetName cancels it. getCamPosition and
 * getEulerRotation repeat the LateUpdate placement without the shake, so callers can read the
 * resting pose.
 */
using UnityEngine;
using System.Linq;

public class CamFollow : MonoBehaviour
{
	[HideInInspector] public PlayerController player;
	[HideInInspector] public TubeObject TubeObject;

	public float distance = 1f;
	public float screenShake = 0;
	float screenShakeTime = 0f;
	float offset = 0f;

	public GameObject areaNameLabel;
	public GameObject speedNameLabel;
	float streeNameInterpol = 0;
	public Material streetNameMaterial;
	int streetNameState = -1; // 0 == fadein, 1 == display, 2 == fadeaway

	public void showStreetName(string name, float speed, Color color)
	{
		// Puts a space after every letter, so "ABC" becomes "A B C ".
		string result = name.Aggregate(string.Empty, (spaced, letter) => spaced + letter + ' ');
		areaNameLabel.GetComponent<TextMesh>().text = result;
		areaNameLabel.GetComponent<TextMesh>().color = color;
		speedNameLabel.GetComponent<TextMesh>().color = color;
		streetNameMaterial.SetFloat("_opacity", 0.0f);
		streetNameState = 0;
		streeNameInterpol = 0.0f;
		speedNameLabel.GetComponent<TextMesh>().text = "S P E E D  x" + speed;
	}

	public void hideStreetName()
	{
		streetNameMaterial.SetFloat("_opacity", 0.0f);
		streetNameState = -1;
	}

	void Update()
	{
		if(streetNameState == 0)
		{
			// At 0.3 per second the fade-in and the hold each last about 3.3 s, while the fade-out
			// at 0.8 takes about 1.25 s.
			streeNameInterpol += Time.deltaTime * 0.3f;
			streetNameMaterial.SetFloat("_opacity", streeNameInterpol);

			if(streeNameInterpol >= 1)
			{
				streetNameState = 1;
				streeNameInterpol = 0;
			}
		}
		else if(streetNameState == 1)
		{
			streeNameInterpol += Time.deltaTime * 0.3f;

			if(streeNameInterpol >= 1)
			{
				streetNameState = 2;
				streeNameInterpol = 0;
			}
		}
		else if(streetNameState == 2)
		{
			streeNameInterpol += Time.deltaTime * 0.8f;
			streetNameMaterial.SetFloat("_opacity", 1.0f - streeNameInterpol);

			if(streeNameInterpol >= 1)
			{
				streetNameState = -1;
				streeNameInterpol = 0;
			}
		}
	}

	void Start () 
	{
	
	}

	public Vector3 getCamPosition()
	{
		Vector3 offsetOrthogonal = Vector3.Cross(TubeObject.forward, TubeObject.normal);
		return TubeObject.transform.position + ((-TubeObject.forward*2.4f) + (TubeObject.normal*1.2f) - (offsetOrthogonal*0.1f*player.sterringWheel)) * distance;
	} 

	public Vector3 getEulerRotation() 
	{
		Vector3 offsetOrthogonal = Vector3.Cross(TubeObject.forward, TubeObject.normal);
		Vector3 tmpCamPos = getCamPosition();
		Vector3 tmpCamFocus = TubeObject.transform.position + (TubeObject.normal*0.8f*distance) - (offsetOrthogonal*0.1f*player.sterringWheel);
		Vector3 relativePos = (tmpCamFocus - tmpCamPos).normalized;
		Quaternion rot = Quaternion.LookRotation(relativePos, TubeObject.normal);
		return rot.eulerAngles;
	}

	/// <summary>
	/// LateUpdate runs after every Update call, so the pose follows where the TubeObject ended the
	/// frame.
	/// </summary>
	void LateUpdate () 
	{
		Vector3 offsetOrthogonal = Vector3.Cross(TubeObject.forward, TubeObject.normal);

		transform.position = TubeObject.transform.position + ((-TubeObject.forward*2.4f) + (TubeObject.normal*1.2f) - (offsetOrthogonal*0.1f*player.sterringWheel)) * distance;
		transform.LookAt(TubeObject.transform.position + (TubeObject.normal*0.8f*distance) - (offsetOrthogonal*0.1f*player.sterringWheel), TubeObject.normal);

		if(screenShake > 0)
		{
			screenShakeTime += Time.deltaTime*screenShake*10;
			// Each axis gets Perlin noise shifted to centre near zero, scaled by 0.3 times the
			// current shake strength.
			transform.position +=  new Vector3(Mathf.PerlinNoise(screenShakeTime, 0) - 0.5f,Mathf.PerlinNoise(screenShakeTime, 30) - 0.5f,Mathf.PerlinNoise(screenShakeTime, 60) - 0.5f) * screenShake * 0.3f;
			// Decay is deltaTime times (shake squared plus 1), so strong shakes die fast and weak
			// ones fade roughly linearly. Below 0.01 both values reset, so the next shake starts
			// on a fresh noise track.
			screenShake -= Time.deltaTime * Mathf.Pow(screenShake, 2) + Time.deltaTime;

			if(screenShake < 0.01)
			{
				screenShake = 0;
				screenShakeTime = 0;
			}
		}
	}
}
