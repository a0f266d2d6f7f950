/*
 * Builds a tube mesh around a path segment by placing a unit ring of vertices at each point and
 * stitching consecutive rings with triangles. Each ring is turned to face the bisector of the
 * incoming and outgoing directions. At the segment ends it uses the neighbouring segment's points
 * so that adjacent tubes meet at matching angles.
 */
using UnityEngine;
using System.Collections.Generic;

public class TubeMeshGenerator
{
    private List<Vector3> circlePoints = new List<Vector3>();
    /// <summary>
    /// The ring has 25 vertices, and every ring and triangle count below scales with this value.
    /// </summary>
    private int circleResolution = 25;

    public TubeMeshGenerator()
    {
        //build circle points
        for (int i = 0; i < circleResolution; i++)
        {
            float t = (float) i / circleResolution * Mathf.PI * 2;
            // A unit circle in the XY plane, starting at (0,1,0) for i = 0, so the cross section
            // faces +Z before rotation.
            circlePoints.Add(new Vector3(Mathf.Sin(t), Mathf.Cos(t), 0).normalized);
        }
    }

    /// <summary>
    /// Needs at least two points, since the first point reads points[1]. Points are used as-is for
    /// vertex positions; segment positions are added only when comparing with a neighbour's points.
    /// </summary>
    public Mesh generateMeshFromPathSegment(PathSegment path)
    {
        List<Vector3> points = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<Vector2> uv = new List<Vector2>();
        List<int> triangles = new List<int>();

        bool isFirst = true;
        float distance = 0;
        for (int i = 0; i < path.points.Count; i++)
        {
            
            //transformation matrix for the area
            Matrix4x4 transformationMatrix = Matrix4x4.identity;
            if (!isFirst && i != path.points.Count - 1)
            {
                Vector3 previousDir = (path.points[i] - path.points[i - 1]).normalized;
                Vector3 nextDir = (path.points[i + 1] - path.points[i]).normalized;
                // The bisector of the two directions, so the ring sits halfway between the
                // incoming and outgoing legs like a mitre joint.
                Vector3 mid = (previousDir + nextDir).normalized;
                // The running length feeds the V texture coordinate; the first point does not add
                // to it.
                distance += Vector3.Distance(path.points[i], path.points[i - 1]);

                Quaternion rotation = vectorRotationQ(new Vector3(0, 0, 1), mid);
                transformationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1, 1, 1));
            }
                //first value
            else if (isFirst)
            {
                if (path._prevSegment != null)
                {
                    // Compares with the previous segment's second-to-last point, with both points
                    // shifted by their segment positions into a common frame.
                    Vector3 previousDir = ((path.points[i] + path.position) - (path._prevSegment.position + path._prevSegment.points[path._prevSegment.points.Count-2])).normalized;
                    Vector3 nextDir = (path.points[i + 1] - path.points[i]).normalized;
                    Vector3 mid = (previousDir + nextDir).normalized;
                    Quaternion rotation = vectorRotationQ(new Vector3(0, 0, 1), mid);
                    transformationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1, 1, 1));
                }
                else
                {
                    Vector3 nextDir = (path.points[i + 1] - path.points[i]).normalized;
                    Quaternion rotation = vectorRotationQ(new Vector3(0,0,1), nextDir);
                    transformationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1, 1, 1));
                }
            }
                //last value
            else if (i == path.points.Count - 1)
            {
                distance += Vector3.Distance(path.points[i], path.points[i - 1]);
                if (path._nextSegment != null)
                {
                    Vector3 previousDir = ((path.points[i]) - (path.points[i - 1])).normalized;
                    // Uses the next segment's second point (index 1), shifted the same way.
                    Vector3 nextDir = ((path._nextSegment.position + path._nextSegment.points[1]) - (path.position + path.points[i])).normalized;

                    Vector3 mid = (previousDir + nextDir).normalized;
                    Quaternion rotation = vectorRotationQ(new Vector3(0, 0, 1), mid);
                    transformationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1, 1, 1));
                }
                else
                {
                    Vector3 previousDir = ((path.points[i]) - (path.points[i - 1])).normalized;
                    Quaternion rotation = vectorRotationQ(new Vector3(0, 0, 1), previousDir);
                    transformationMatrix = Matrix4x4.TRS(Vector3.zero, rotation, new Vector3(1, 1, 1));
                }
            }

            //apply the transformation
            for (int j = 0; j < circlePoints.Count; j++)
            {
                // The rotation keeps length, so p is a unit outward vector used both as the offset
                // from the path point and as the normal.
                Vector3 p = transformationMatrix.MultiplyPoint(circlePoints[j]).normalized;
                points.Add((p) + path.points[i]);
                normals.Add(p.normalized);
                // U runs from 0 to 24/25 with no duplicated seam vertex. V is a tenth of the
                // length so far, so points 2 units apart give V = 0, 0.2, 0.4.
                uv.Add(new Vector2((float)j / circlePoints.Count, distance*0.1f));
            }
            if (isFirst)
            {
                isFirst = false;
                continue;
            }
            //generate triangles
            int startIndexCurrent = points.Count-(circlePoints.Count*2);
            int startIndexPrevious = points.Count-circlePoints.Count;
 
            // Two triangles per quad between neighbouring columns j and j+1, giving 24 quads for
            // 25 vertices.
            for (int j = 0; j < circlePoints.Count - 1; j++)
            {
                triangles.Add(startIndexCurrent + j);
                triangles.Add(startIndexPrevious +j);
                triangles.Add(startIndexPrevious + j + 1);

                triangles.Add(startIndexCurrent + j);
                triangles.Add(startIndexPrevious + j + 1);
                triangles.Add(startIndexCurrent + j + 1);
            }
                // The closing quad joins the last column back to column 0, giving 50 triangles
                // (150 indices) per pair of rings.
                triangles.Add(startIndexCurrent + circlePoints.Count - 1);
                triangles.Add(startIndexPrevious);
                triangles.Add(startIndexCurrent );

                triangles.Add(startIndexCurrent + circlePoints.Count - 1);
                triangles.Add(startIndexPrevious + circlePoints.Count - 1);
                triangles.Add(startIndexPrevious);
        }

        //generate mesh
        Mesh tubeMesh = new Mesh();
        tubeMesh.vertices = points.ToArray();
        tubeMesh.triangles = triangles.ToArray();
        tubeMesh.normals = normals.ToArray();
        tubeMesh.uv = uv.ToArray();
        return tubeMesh;
    }

    public Quaternion vectorRotationQ(Vector3 from, Vector3 target)
    {
        // Subtracts Euler angles. With from = +Z, LookRotation(from) is the identity, so the
        // result is the rotation that turns +Z toward target, as LookRotation does.
        return Quaternion.Euler(Quaternion.LookRotation(target).eulerAngles - Quaternion.LookRotation(from).eulerAngles);
    }
}
