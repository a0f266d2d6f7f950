/*
 * Builds a barrier strip along the tube. setPattern fills a list of angles with one entry per path
 * unit, and generate turns that list into a mesh that starts at the object's PathPos and serves
 * for both rendering and collision. setPattern must run before generate, and the TubeObject's
 * Path, PathPos and Angle must already be set when generate runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Barrier : MonoBehaviour {
	public List<float> angles;

	public GameObject quad;

	public float angleOffset;

	private TubeObject tubeObject;

	private bool initialized = false;
	private bool alreadyPlaced;

	void Start() {
		initialized = true;
	}

	/// <summary>
	/// Type 0 twists the strip by value on each step into a spiral, type 1 keeps it straight, and
	/// type 2 sways it by 0.1·sin(i·value). Any other type leaves the list empty, while genMesh
	/// reads angles[0].
	/// </summary>
	public void setPattern(int type, float value) {
		tubeObject = GetComponent<TubeObject>();

		angles = new List<float>();

		if (type == 0) {
			for (int i = 0; i < 40; i++) {
				angles.Add((value)* i);
			}
		} else if (type == 1) {
			for (int i = 0; i < 40; i++) {
				angles.Add(0);
			}
		} else if(type == 2) {
			for (int i = 0; i < 60; i++) {
				angles.Add(Mathf.Sin(i*value) * 0.1f);
			}
		}
	}

	public void generate() {
		tubeObject = GetComponent<TubeObject>();

		genMesh();
	}

	void PlacedOnPath() {
		
	}

	void OnEnable() {
		GetComponent<TubeObject>().OnTubeObjectPlaced += PlacedOnPath;
	}

	void OnDisable() {
		GetComponent<TubeObject>().OnTubeObjectPlaced -= PlacedOnPath;
	}

	void OnDestroy() {
		// Frees the mesh built at runtime, which is not released together with the GameObject.
		Destroy(GetComponent<MeshFilter>().mesh);
	}

	private void genMesh() {
		Vector3 mainPos = tubeObject.Path.getWorldPositionForPathPos(tubeObject.PathPos);

		List<Vector3> vertexList = new List<Vector3>();
		List<Vector2> uvList = new List<Vector2>();
		List<int> triangleList = new List<int>();

		Vector3 normal = tubeObject.Path.getNormalForAngle(tubeObject.PathPos, angles[0] + tubeObject.Angle);
		Vector3 forward = tubeObject.forward;

		// Puts the quad on the first step's normal and turns it to face along the tube, with that
		// normal as up.
		quad.transform.localPosition = normal;
		quad.transform.LookAt(quad.transform.position + forward, normal);

		for (int i = 0; i < angles.Count; i++) {
			//left
			Vector3 pos = tubeObject.Path.getWorldPositionForPathPos(tubeObject.PathPos + i);
			Vector3 normall = tubeObject.Path.getNormalForAngle(tubeObject.PathPos + i, angles[i] + tubeObject.Angle);

			// Vertices are offsets from the path point at PathPos. The inner edge sits one normal
			// out and the outer edge 1.5 normals out, which makes a wall half a normal high.
			vertexList.Add(pos + normall - mainPos);
			uvList.Add(new Vector2(-(i) * 0.5f, 0));

			//right
			uvList.Add(new Vector2(-(i) * 0.5f, 1));

			// The last six steps taper: the outer edge scale is 1 + 0.5·(Count − i)/6. With 40
			// steps, i = 34 gives 1.5 and i = 39 gives about 1.08.
			if (i >= angles.Count - 6) {
				vertexList.Add(pos + normall + normall * 0.5f * ((angles.Count - i) / 6f) - mainPos);
			} else {
				vertexList.Add(pos + normall * 1.5f - mainPos);
			}
		}

		// At step i, vertex 2i is the inner edge and 2i+1 the outer edge. Each pair of
		// neighbouring steps forms one quad made of two triangles.
		for (int i = 0; i < angles.Count - 1; i++) {
			int baseI = i * 2;
			triangleList.Add(baseI + 0);
			triangleList.Add(baseI + 1);
			triangleList.Add(baseI + 2);

			triangleList.Add(baseI + 2);
			triangleList.Add(baseI + 1);
			triangleList.Add(baseI + 3);
		}

		Mesh mesh = new Mesh();
		mesh.vertices = vertexList.ToArray();
		mesh.uv = uvList.ToArray();
		mesh.triangles = triangleList.ToArray();

		GetComponent<MeshFilter>().mesh = mesh;
		GetComponent<MeshCollider>().sharedMesh = mesh;
	}

	private void Update() {
		
	}
}
