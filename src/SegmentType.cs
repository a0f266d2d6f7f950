/// <summary>
/// Kinds of path segment shape, with values zero to four.
/// </summary>
enum SegmentType
{
    StraightLine = 0,
    PerlinLow = 1,
    SpiralShort = 2,
    SpiralLong = 3,
    PerlinHard = 4,
}
