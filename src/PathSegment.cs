using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One generated piece of the track. Points are local to position; path positions are absolute
/// along the whole track. An angle is in turns, and the normal at an angle points from the centre
/// line out to the tube wall, square to the path. The frame carries on from the previous segment's
/// endUp.
/// </summary>
public class PathSegment
{
	public List<Vector3> points = new List<Vector3>();
	public Vector3 position;
	public float startPathPos;
	public float endPathPos;
	public float length;
	public int segmentIndex;
	public int areaIndex;
	public int segmentType;
	public PathSegment _prevSegment;
	public PathSegment _nextSegment;
	public Vector3 lastPoint;
	public Vector3 startUp = Vector3.up;
	public Vector3 endUp = Vector3.up;
	public Vector3 startMomentum = new Vector3(0, 0, 1);
	public List<ObjectSetItem> objects = new List<ObjectSetItem>();

	private List<float> _distances = new List<float>();
	private List<Vector3> _dirs = new List<Vector3>();
	private List<Vector3> _ups = new List<Vector3>();

	/// <summary>
	/// Measures the points and carries the up vector along them from startUp.
	/// </summary>
	public void UpdateAttributes()
	{
		_distances.Clear();
		_dirs.Clear();
		_ups.Clear();

		length = 0;
		for (int i = 0; i < points.Count; i++)
		{
			if (i > 0) length += Vector3.Distance(points[i], points[i - 1]);
			_distances.Add(length);

			Vector3 dir = points[Mathf.Min(i + 1, points.Count - 1)] - points[Mathf.Max(i - 1, 0)];
			_dirs.Add(dir.normalized);

			Vector3 up = i == 0 ? startUp : _ups[i - 1];
			_ups.Add(perpendicular(up, _dirs[i]));
		}
		lastPoint = points[points.Count - 1];
		endUp = _ups[_ups.Count - 1];
	}

	/// <summary>
	/// Once the next segment exists, the last point's direction bisects the joint, as the tube
	/// mesh's last ring does.
	/// </summary>
	public void StitchSeam()
	{
		if (_nextSegment == null || _nextSegment.points.Count < 2) return;
		int last = points.Count - 1;
		Vector3 nextDir = (_nextSegment.position + _nextSegment.points[1]) - (position + points[last]);
		_dirs[last] = ((points[last] - points[last - 1]).normalized + nextDir.normalized).normalized;
		_ups[last] = perpendicular(_ups[last], _dirs[last]);
	}

	// A restart clears the points of segments whose objects live until the end of the frame.
	public Vector3 getWorldPositionForPathPos(float pathPos)
	{
		if (points.Count == 0) return position;
		PathSegment segment = segmentFor(pathPos);
		if (segment != this) return segment.getWorldPositionForPathPos(pathPos);

		float local = pathPos - startPathPos;
		int i = indexFor(local);
		if (local <= 0) return position + points[0] + _dirs[0] * local;
		if (i >= points.Count - 1) return position + lastPoint + _dirs[points.Count - 1] * (local - length);

		float t = (local - _distances[i]) / Mathf.Max(_distances[i + 1] - _distances[i], 0.0001f);
		return position + Vector3.Lerp(points[i], points[i + 1], t);
	}

	/// <summary>
	/// The direction along the path; it is the same at every angle round the tube.
	/// </summary>
	public Vector3 getDirForAngle(float pathPos, float angle)
	{
		if (points.Count == 0) return startMomentum;
		PathSegment segment = segmentFor(pathPos);
		if (segment != this) return segment.getDirForAngle(pathPos, angle);

		int i = indexFor(pathPos - startPathPos);
		return Vector3.Lerp(_dirs[i], _dirs[Mathf.Min(i + 1, points.Count - 1)], fraction(pathPos - startPathPos, i)).normalized;
	}

	public Vector3 getNormalForAngle(float pathPos, float angle)
	{
		if (points.Count == 0) return startUp;
		PathSegment segment = segmentFor(pathPos);
		if (segment != this) return segment.getNormalForAngle(pathPos, angle);

		int i = indexFor(pathPos - startPathPos);
		int next = Mathf.Min(i + 1, points.Count - 1);
		Vector3 dir = getDirForAngle(pathPos, angle);
		Vector3 up = perpendicular(Vector3.Lerp(_ups[i], _ups[next], fraction(pathPos - startPathPos, i)), dir);
		return (Quaternion.AngleAxis(angle * 360f, dir) * up).normalized;
	}

	// Positions past either end belong to the neighbouring segment where there is one.
	private PathSegment segmentFor(float pathPos)
	{
		if (pathPos > startPathPos + length && _nextSegment != null) return _nextSegment;
		if (pathPos < startPathPos && _prevSegment != null) return _prevSegment;
		return this;
	}

	private int indexFor(float local)
	{
		int low = 0, high = _distances.Count - 1;
		while (low < high)
		{
			int mid = (low + high + 1) / 2;
			if (_distances[mid] <= local) low = mid; else high = mid - 1;
		}
		return low;
	}

	private float fraction(float local, int i)
	{
		if (i + 1 >= _distances.Count) return 0;
		return Mathf.Clamp01((local - _distances[i]) / Mathf.Max(_distances[i + 1] - _distances[i], 0.0001f));
	}

	private static Vector3 perpendicular(Vector3 up, Vector3 dir)
	{
		Vector3 result = up - dir * Vector3.Dot(up, dir);
		if (result.magnitude < 0.0001f) result = Vector3.Cross(dir, Vector3.right);
		return result.normalized;
	}
}
