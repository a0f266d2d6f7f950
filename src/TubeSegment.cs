using UnityEngine;

/// <summary>
/// Holds the index, line offset and path for one tube piece.
/// </summary>
public class TubeSegment : MonoBehaviour {
    public int segmentIndex;
    public float lineOffset;
    public PathSegment path;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
