/*
 * Spawns path objects from prefabs looked up by short ID. init must run first to fill the lookup
 * from the inspector list. place then creates every object a PathSegment lists, puts it on the
 * segment through its TubeObject, and passes type-specific parameters to the matching component,
 * while placeObject spawns a single object without parameters. Unknown IDs are logged and skipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPlacer : MonoBehaviour {

	[System.Serializable]
	public struct ObjectMapEntry {
		public string nameID;
		public string shortID;
		public GameObject gameObject;
	}

	public List<ObjectPlacer.ObjectMapEntry> ObjectList = new List<ObjectMapEntry>();

	private Dictionary<string, GameObject> gameObjectDict = new Dictionary<string, GameObject>();

	public void init() {
		for (int i = 0; i < ObjectList.Count; i++) {
			// Dictionary.Add throws on a duplicate shortID, and it also throws if init runs a
			// second time.
			gameObjectDict.Add(ObjectList[i].shortID, ObjectList[i].gameObject);
		}
	}

	void Start () {
		
	}
	
	void Update () {
		
	}

	public void placeObject(PathSegment segment, string objectID, float angle, float localPathPos, Transform parent) {
		if (gameObjectDict.ContainsKey(objectID)) {
			GameObject go = gameObjectDict[objectID];

			GameObject spawnedGo = Instantiate(go);
			spawnedGo.transform.parent = parent;
			spawnedGo.GetComponent<TubeObject>().Path = segment;
			spawnedGo.GetComponent<TubeObject>().Angle = angle;
			// localPathPos is measured from the segment start, so a startPathPos of 300 plus 12
			// gives 312.
			spawnedGo.GetComponent<TubeObject>().PathPos = segment.startPathPos + localPathPos;
		} else {
			Debug.Log("Item Nicht Gefunden " + objectID);
		}
	}

	public void place(PathSegment segment, Transform parent) {
		for (int i = 0; i < segment.objects.Count; i++) {
			ObjectSetItem obj = segment.objects[i];

			if (gameObjectDict.ContainsKey(obj.type)) {
				GameObject go = gameObjectDict[obj.type];

				GameObject spawnedGo = Instantiate(go);
				spawnedGo.transform.parent = parent;
				spawnedGo.GetComponent<TubeObject>().Angle = obj.angle;
				spawnedGo.GetComponent<TubeObject>().PathPos = segment.startPathPos + obj.offset;
				spawnedGo.GetComponent<TubeObject>().Path = segment;

				// Parameters arrive as floats, and the barrier pattern type is truncated to an
				// int. Path, PathPos and Angle are already set above, which generate needs to
				// build the mesh. With too few parameters, the prefab's defaults stay.
				if (obj.type == "b" && obj.parameter.Count >= 2) {
					spawnedGo.GetComponent<Barrier>().setPattern((int)obj.parameter[0], obj.parameter[1]);
					spawnedGo.GetComponent<Barrier>().generate();
				}

				if (obj.type == "s" && obj.parameter.Count >= 1) {
					// Shifts the phase of the sign's bob.
					spawnedGo.GetComponent<Adsign>().timeOffset = obj.parameter[0];
				}

				if (obj.type == "m" && obj.parameter.Count >= 1) {
					spawnedGo.GetComponent<Mover>().direction = obj.parameter[0];
				}

				if(obj.type == "tc" && obj.parameter.Count >= 2) {
					// Traffic cones take two parameters in order: length, then timeOffset.
					spawnedGo.GetComponent<TrafficCone>().length = obj.parameter[0];
					spawnedGo.GetComponent<TrafficCone>().timeOffset = obj.parameter[1];
				}

				if(obj.type == "c" && obj.parameter.Count >= 1) {
					spawnedGo.GetComponent<AICar>().angleOffset = obj.parameter[0];
				}
			} else {
				Debug.Log("Item Nicht Gefunden " + obj.type);
			}
		}
	}
}
