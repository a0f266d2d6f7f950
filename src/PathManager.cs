/*
 * Builds a tube track one segment at a time. Each segment picks its area from segment index ranges
 * and takes its local points, starting at zero, from a straight line, Perlin noise or a scaled
 * slice of a Bezier curve. It then drops nearly collinear points, links to the previous segment
 * and is filled with decorative items and cooldown-limited object sets. endMomentum carries the
 * travel direction from one generated segment into the next. Reset must run first or pointCount
 * stays zero, and setAreas must run before any generation so the cooldown lists line up with the
 * areas.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathManager {
    /// <summary>
    /// Used as the x offset into Perlin noise; Reset draws it from -1000 to 999, since the integer
    /// Random.Range excludes the maximum.
    /// </summary>
    public int seed;
    private float spiralOffset = 0f;
    private int pointCount;
    private float pointLenght;
    public float gridLength = 2; //2m large units
    private int vertexPerGridUnit = 2;
    private int gridUnitsPerSegment = 100; //one piece of track is 200m, 100 grid units
    /// <summary>
    /// Direction at the end of the most recently generated segment; the next segment eases away
    /// from it.
    /// </summary>
    private Vector3 endMomentum;

    private List<TubeArea> Areas = new List<TubeArea>();
    /// <summary>
    /// ObjectSetsCoolDown[a][i] is the path position before which object set i of area a cannot be
    /// chosen again.
    /// </summary>
    private List<List<float>> ObjectSetsCoolDown = new List<List<float>>();
    private float curvyness = 0.01f;
    public List<BezierCurve> curves = new List<BezierCurve>();

    /// <summary>
    /// Keeps a reference to the given list and rebuilds one zeroed cooldown list per area, sized to
    /// that area's object sets.
    /// </summary>
    public void setAreas(List<TubeArea> areas) {
        ObjectSetsCoolDown.Clear();
        Areas = areas;

        for (int a = 0; a < areas.Count; a++) {
            List<float> cd = new List<float>();
            for (int i = 0; i < Areas[a].objectSets.Count; i++) {
                cd.Add(0f);
            }
            ObjectSetsCoolDown.Add(cd);
        }
    }

    /// <summary>
    /// Returns the first area whose half-open range [segmentIndexStart, segmentIndexEnd) holds the
    /// index, else the last area, or -1 when there are no areas.
    /// </summary>
    private int getAreaIndexForSegmentIndex(int segmentIndex) {
        int last = Areas.Count - 1;
        for (int a = 0; a < Areas.Count; a++) {
            if (segmentIndex >= Areas[a].segmentIndexStart && segmentIndex < Areas[a].segmentIndexEnd) {
                return a;
            }
        }
        return last;
    }

    /* PATH GENERATION -------------------------------------------------------------------- */
    public void Reset() {
        seed = Random.Range(-1000, 1000);
        endMomentum = new Vector3(0, 0, 1);
        // With the defaults, points are 2/2 = 1 m apart and 2*100 = 200 points make one segment of
        // about 200 m.
        pointLenght = gridLength / vertexPerGridUnit;
        pointCount = vertexPerGridUnit * gridUnitsPerSegment;
    }
    public void ResetCoolDowns() {
        for (int a = 0; a < ObjectSetsCoolDown.Count; a++) {
            List<float> cd = ObjectSetsCoolDown[a];
            for (int i = 0; i < cd.Count; i++) {
                cd[i] = 0f;
            }
        }
    }
    /// <summary>
    /// Weighted draw: a set qualifies if length plus padding is strictly below maxLenght, its
    /// cooldown has passed and areaProgression has reached its segmentLimit. It is added occurrence
    /// times, so occurrence 3 is three times as likely as 1, and 0 excludes it.
    /// </summary>
    public ObjectSet getObjectForDifficulty(int areaIndex, float maxLenght, float pathPos, float areaProgression) {
        List<int> candidates = new List<int>();
        for (int i = 0; i < Areas[areaIndex].objectSets.Count; i++) {
            if (Areas[areaIndex].objectSets[i].length + Areas[areaIndex].objectSets[i].padding < maxLenght &&
            pathPos >= ObjectSetsCoolDown[areaIndex][i] &&
            areaProgression >= Areas[areaIndex].objectSets[i].segmentLimit) {
                int limiter = Areas[areaIndex].objectSets[i].occurrence;
                for (int a = 0; a < limiter; a++) {
                    candidates.Add(i);
                }
            }
        }

        if (candidates.Count > 0) {
            int index = candidates[Random.Range(0, candidates.Count)];
            ObjectSet set = Areas[areaIndex].objectSets[index];
            // The chosen set and every index in its forceCoolDowns are blocked until pathPos plus
            // the chosen set's own cooldown.
            ObjectSetsCoolDown[areaIndex][index] = pathPos + Areas[areaIndex].objectSets[index].cooldown;

            for (int a = 0; a < Areas[areaIndex].objectSets[index].forceCoolDowns.Count; a++) {
                ObjectSetsCoolDown[areaIndex][Areas[areaIndex].objectSets[index].forceCoolDowns[a]] = pathPos + Areas[areaIndex].objectSets[index].cooldown;
            }

            return set;
        }

        return null;
    }

    public void placeObjects(PathSegment segment) {
        //simple Geometry
        for (int a = 0; a < Areas[segment.areaIndex].visualObjects.Count; a++) {
            var vissetitem = Areas[segment.areaIndex].visualObjects[a];
            // Here offset is a count of items spread evenly over the segment: a length of 200 with
            // offset 4 gives space 50, so items sit near 0, 50, 100 and 150, each jittered by up
            // to ±25.
            float space = segment.length / vissetitem.offset;
            for (int b = 0; b < vissetitem.offset; b++) {
                ObjectSetItem item = new ObjectSetItem();
                item.type = vissetitem.type;
                item.angle = Random.Range(0f, 1f);
                item.offset = space * b + ((Random.Range(-space, space)) / 2f);
                segment.objects.Add(item);
            }
        }

        float fulfilled = 0;
        // At most 50 placement attempts, ending early once less than 3 m of the segment is left.
        for (int a = 0; a < 50; a++) {
            float remaining = segment.length - fulfilled;

            if (remaining < 3)
                break;

            // Fraction through the area in whole segments plus this segment's share: segment 2 of
            // a 4-segment area, half filled, gives 2/4 + 0.5*0.25 = 0.625.
            float progression = ((float)(segment.segmentIndex - Areas[segment.areaIndex].segmentIndexStart) / Areas[segment.areaIndex].segmentLenght) + ((fulfilled / segment.length) * (1f / Areas[segment.areaIndex].segmentLenght));
            ObjectSet newObj = getObjectForDifficulty(segment.areaIndex, remaining, segment.startPathPos + fulfilled, progression);

            if (newObj != null) {
                // One random rotation is shared by all items of a set, so they keep their layout
                // relative to each other.
                float fixedAngle = Random.Range(0f, 1f);
                for (int i = 0; i < newObj.objects.Count; i++) {
                    ObjectSetItem item = new ObjectSetItem();
                    item.type = newObj.objects[i].type;
                    item.angle = (newObj.objects[i].angle + fixedAngle);
                    item.offset = newObj.objects[i].offset + fulfilled;
                    item.parameter = newObj.objects[i].parameter;

                    segment.objects.Add(item);
                }

                fulfilled += newObj.length + newObj.padding;
            } else {
                // When nothing fits, step forward by 1/50 of the segment so that later positions
                // may clear cooldowns or progression limits.
                fulfilled += segment.length / 50f;
            }
        }
    }

    public PathSegment generatePathSegment(PathSegment previousPathSegment, int segmentIndex) {
        PathSegment newSegment = new PathSegment();
        newSegment.segmentIndex = segmentIndex;
        newSegment.areaIndex = getAreaIndexForSegmentIndex(segmentIndex);

        int areaSegmentIndex = segmentIndex - Areas[newSegment.areaIndex].segmentIndexStart;
        newSegment.segmentType = Areas[newSegment.areaIndex].segmentTypes[areaSegmentIndex];

        if (previousPathSegment != null) {

            newSegment.startPathPos = previousPathSegment.endPathPos;
            newSegment._prevSegment = previousPathSegment;
            previousPathSegment._nextSegment = newSegment;

            // Points are local to the segment, so its world start is the previous start plus the
            // previous segment's last point.
            newSegment.position = previousPathSegment.position + previousPathSegment.lastPoint;
            newSegment.startUp = previousPathSegment.endUp;
            newSegment.startPathPos = previousPathSegment.endPathPos;
        } else {
            newSegment.position = Vector3.zero;
            newSegment.startMomentum = new Vector3(0, 0, 1);
            // Without a predecessor, the path position assumes 200 m per earlier segment.
            newSegment.startPathPos = 200f * segmentIndex;
        }

        float interpolateValue = 0.4f;

        // Types -2 and -3 are straight, -1 is noise, and any other value picks a curve index
        // clamped to the available curves; type -2 also gets no objects.
        if (newSegment.segmentType == -2 || newSegment.segmentType == -3) {
            generateStraigthLine(newSegment, endMomentum, interpolateValue);
        } else if (newSegment.segmentType == -1) {
            generatePerlin(newSegment, 1f, interpolateValue);
        } else {
            Vector2 part = Areas[newSegment.areaIndex].segmentPart[areaSegmentIndex];
            generatePattern(newSegment, Mathf.Clamp(newSegment.segmentType, 0, curves.Count - 1), part);
        }

        // Removes point i+1 when the step i→i+1 nearly matches the directions i+2→i+3 and i+5→i+7.
        // i-- re-tests the same i against its new neighbours, and stopping 8 short of Count keeps
        // i+7 in range.
        for (int i = 0; i < newSegment.points.Count - 8; i++) {
            Vector3 one = newSegment.points[i + 1] - newSegment.points[i];
            Vector3 two = newSegment.points[i + 3] - newSegment.points[i + 2];
            Vector3 three = newSegment.points[i + 7] - newSegment.points[i + 5];

            if (Vector3.Dot(one.normalized, two.normalized) > 0.9999f && Vector3.Dot(one.normalized, three.normalized) > 0.999f) {
                newSegment.points.RemoveAt(i + 1);
                i--;
            }
        }

        newSegment.UpdateAttributes();
        newSegment.endPathPos = newSegment.startPathPos + newSegment.length;

        if (previousPathSegment != null) {
            // The previous segment's seam is stitched only once the new segment is linked and its
            // points are final.
            previousPathSegment.StitchSeam();
        }

        if (newSegment.segmentType != -2) {
            placeObjects(newSegment);
        }

        return newSegment;
    }

    /// <summary>
    /// Subtracts the two Euler angle triples; with from = +Z, whose look rotation has zero angles,
    /// the result is just LookRotation(target), as used by generatePattern.
    /// </summary>
    public Quaternion vectorRotationQ(Vector3 from, Vector3 target) {
        //LookRotation doesn't seem to find 90° rotations... it's a workaround lmfao
        return Quaternion.Euler(Quaternion.LookRotation(target).eulerAngles - Quaternion.LookRotation(from).eulerAngles);
    }

    private void generateStraigthLine(PathSegment segment, Vector3 dir, float interpolateValue) {
        Vector3 momentum = endMomentum;
        Vector3 point = Vector3.zero;
        for (int i = 0; i < pointCount; i++) {
            segment.points.Add(point);
            // Cubic ease over the first 40% of points: (i/80)^3 with 200 points, reaching 1 at i =
            // 80.
            float lerpValue = Mathf.Pow(Mathf.Min(i / (interpolateValue * pointCount), 1), 3);
            // Called with dir equal to endMomentum, so momentum stays parallel to it and the line
            // keeps the previous direction.
            momentum = momentum + dir * 0.05f;
            momentum.Normalize();
            point += Vector3.Lerp(endMomentum, momentum, lerpValue).normalized * pointLenght;
        }
        endMomentum = momentum;
    }

    private void generatePattern(PathSegment segment, int patternID, Vector2 part) {
        var rot = vectorRotationQ(new Vector3(0, 0, 1), endMomentum);
        Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rot, new Vector3(1, 1, 1));
        // Each part covers 1/part.y of the curve and is scaled to span 200 units; part (2,4) has
        // offset 0.25 and width 0.25.
        float scaleFactor = 200f / (curves[patternID].length / part.y);

        float offset = 1f / part.y * (part.x - 1);
        float partWidth = 1f / part.y;

        Vector3 fixStart = -curves[patternID].GetPointAt(offset); //make the subcurve start at point (0,0,0)

        for (int i = 0; i < pointCount; i++) {
            float lerp = offset + (((float)i / pointCount) * partWidth);
            Vector3 atPoint = curves[patternID].GetPointAt(lerp) + fixStart;
            Vector3 correctedPoint = matrix.MultiplyPoint(atPoint) * scaleFactor;
            segment.points.Add(correctedPoint);
        }

        // Only a whole curve or its last part updates endMomentum; a middle part keeps the old
        // direction, so the next part gets the same rotation and continues the curve.
        if (!(part.y > 1f && part.x != part.y)) {
            endMomentum = (segment.points[pointCount - 1] - segment.points[pointCount - 2]).normalized;
        }
    }

    private void generatePerlin(PathSegment segment, float size, float interpolateValue) {
        Vector3 point = Vector3.zero;
        Vector3 momentum = endMomentum;

        TubeArea area = Areas[segment.areaIndex];

        for (int i = 0; i < pointCount; i++) {
            segment.points.Add(point);
            // The noise input advances with path position, scaled by both the global and the area
            // curvyness.
            float heightFactor = ((segment.startPathPos + (i * .5f)) * curvyness) * area.curvyness;
            // The x and y noise components are centred by subtracting .5, while z subtracts only
            // .2, which biases the path forward.
            momentum = new Vector3((Mathf.PerlinNoise(seed + heightFactor, 100) - .5f), (Mathf.PerlinNoise((seed + heightFactor), 200) - .5f), (Mathf.PerlinNoise((seed + heightFactor), -300) - .2f));
            momentum.Normalize();

            float lerpValue = Mathf.Pow(Mathf.Min(i / (interpolateValue * pointCount), 1), 3);

            point += Vector3.Lerp(endMomentum, momentum, lerpValue).normalized * pointLenght;
        }
        endMomentum = momentum;
    }
}
