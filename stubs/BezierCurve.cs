// Stand-in for the BezierCurve component the scripts draw their pattern segments and the map's
// path from: cubic pieces through points, each with a handle the scene sets.
using System.Collections.Generic;
using UnityEngine;

public class BezierCurve : MonoBehaviour
{
    // Local to the curve's position; the piece from point i to i+1 leaves along handles[i] and
    // arrives against handles[i+1].
    public List<Vector3> points = new List<Vector3>();
    public List<Vector3> handles = new List<Vector3>();

    const int Samples = 64;

    Vector3 Piece(int i, float t)
    {
        Vector3 a = points[i], b = points[i] + handles[i], c = points[i + 1] - handles[i + 1], d = points[i + 1];
        float u = 1 - t;
        return u * u * u * a + 3 * u * u * t * b + 3 * u * t * t * c + t * t * t * d;
    }

    List<Vector3> Sampled()
    {
        var list = new List<Vector3>();
        for (int i = 0; i + 1 < points.Count; i++)
            for (int s = i == 0 ? 0 : 1; s <= Samples; s++) list.Add(Piece(i, s / (float)Samples));
        if (list.Count == 0 && points.Count > 0) list.Add(points[0]);
        return list;
    }

    public float length
    {
        get
        {
            var p = Sampled();
            float sum = 0;
            for (int i = 1; i < p.Count; i++) sum += Vector3.Distance(p[i - 1], p[i]);
            return sum;
        }
    }

    // t from 0 to 1 along the curve's length.
    public Vector3 GetPointAt(float t)
    {
        var p = Sampled();
        float target = Mathf.Clamp01(t) * length;
        for (int i = 1; i < p.Count; i++)
        {
            float d = Vector3.Distance(p[i - 1], p[i]);
            if (target <= d && d > 0) return transform.position + Vector3.Lerp(p[i - 1], p[i], target / d);
            target -= d;
        }
        return transform.position + p[p.Count - 1];
    }
}
