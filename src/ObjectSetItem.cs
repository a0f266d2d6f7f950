using System.Collections.Generic;

/// <summary>
/// One object of a pattern: its id, its offset along the path, its angle in turns and the
/// numbers that follow them.
/// </summary>
public class ObjectSetItem
{
	public string type;
	public float offset;
	public float angle;
	public List<float> parameter = new List<float>();
}
