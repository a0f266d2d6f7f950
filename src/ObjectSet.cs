using System.Collections.Generic;

/// <summary>
/// One pattern of an area file: the objects it places and the rules for picking it.
/// </summary>
public class ObjectSet
{
	public string name;
	public int occurrence;
	public float padding;
	public float cooldown;
	public float segmentLimit;
	public float length;
	public List<int> forceCoolDowns = new List<int>();
	public List<string> subpattern = new List<string>();
	public List<ObjectSetItem> objects = new List<ObjectSetItem>();
}
