/*
 * Links a segment index to its tube segment, object container and path segment.
 */
using UnityEngine;
public class Chunk : MonoBehaviour {
	public int SegmentIndex;
	public TubeSegment tubeSegment;
	public GameObject objectContainer;

	public PathSegment pathSegment;
}
