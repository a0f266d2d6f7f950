/*
 * Places an object on a tube path. Given a path segment, a position along the path and an angle,
 * it moves onto the tube surface and can orient itself to the path. Setting Path, PathPos or Angle
 * re-runs updateTransform. Setting PathPos also hands the object to the neighbouring segment when
 * it crosses a boundary.
 */
using UnityEngine;
using System.Collections.Generic;

public class TubeObject : MonoBehaviour
{
    private PathSegment _path;
    public float _pathPos = 0;
    private float _angle = 0;
    public float normalOffset=1;
    public Vector3 normal;
    public Vector3 forward;
    public bool setUp;
    public Color CollisionColor = Color.white;
    public List<GameObject> dependentObject = new List<GameObject>();
    public bool isLongCollider = false;

    public delegate void TubeObjectPlaced();
    public event TubeObjectPlaced OnTubeObjectPlaced;
	// Use this for initialization
	void Start () {
        normal = Vector3.up;
        forward = Vector3.forward;
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnDestroy()
    {
        // Destroying this object also destroys every listed dependent object.
        for (int i = 0; i < dependentObject.Count; i++)
            Destroy(dependentObject[i]);
    }

    /*
     * 
     * updates the position and angle in the tube
     * 
     */
    public void updateTransform()
    {
        Vector3 pos = _path.getWorldPositionForPathPos(_pathPos);
        forward = _path.getDirForAngle(_pathPos, _angle);
        normal = _path.getNormalForAngle(_pathPos, _angle);
        // normalOffset lifts the object off the path along the surface normal.
        transform.localPosition = pos+normal*normalOffset;
        if (setUp)
        {
            // Looking at position minus forward points the object's +Z against forward, with its
            // up along the normal.
            transform.LookAt(transform.position - forward, normal);
        }
    }

    public float Angle
    {
        get { return _angle; }
        set { _angle = value; if (_path != null) updateTransform(); }
    }

    public float PathPos
    {
        get
        {
            return _pathPos;
        }
        set
        {
            _pathPos = value;
            //use in the next pathsegment
            if (_path != null && _pathPos >= _path.startPathPos + _path.length)
            {
                _path = _path._nextSegment;
            }
            //go back to previous path
            if (_path != null && _pathPos < _path.startPathPos)
            {
                _path = _path._prevSegment;
            }
            if (_path != null)
                updateTransform();
        }
    }

    public PathSegment Path
    {
        get { return _path; }
        set
        {
            _path = value;
            if (OnTubeObjectPlaced != null)
                OnTubeObjectPlaced();
            updateTransform();
        }
    }
}
