/*
 * Loads car and area data from INI text assets under Resources into one shared instance and
 * answers lookups on it. loadData must run first and keeps a fixed order. It reads the areas and
 * lays them end to end as segment ranges, then attaches each area file's object patterns to the
 * area of the same index. Last it merges in subpatterns and computes pattern lengths. Segment
 * indices map to distance at 200 units per segment. CarDefine holds one car's tuning values; the
 * parsed values replace its field defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CarDefine
{
	public string nameID;
	public string name;
	public string effect_0;
	public string effect_1;
	public string unlock;
	public float startLife = 1;
	public float liferegeneration = 1;
	public float splitting = 0.5f;
	public float overallspeed = 1.2f;
	public float handling = 1;
	public float maneuverpoints = 1;
	public float fastdrivingspeed = 1;
	public float fastdrivingpoints = 1;
	public float splittingreduction = 1;
}

public class DataDictionary
{
	/// <summary>
	/// One parser instance is reopened for each file and closed at the end of each loader, so the
	/// loaders must run one at a time.
	/// </summary>
	INIParser ini = new INIParser();
	/// <summary>
	/// Created once with the type, and the private constructor leaves Shared as the only way to
	/// reach it.
	/// </summary>
	static DataDictionary _instance = new DataDictionary();
	public List<CarDefine> carDefines = new List<CarDefine>();
	List<TubeArea> Areas = new List<TubeArea>();

	private DataDictionary()
	{

	}
	public static DataDictionary Shared() 
	{
		return _instance;
	}

	public void loadData()
	{	
		loadCarDefines();
		loadAreaDefines("Data/areas");
		recalcAreaSegmentIndicies();
		// Needs Areas filled first, since each call writes into Areas[index], so at least eleven
		// areas must exist.
		loadAreaObject("Data/area_0", 0);
		loadAreaObject("Data/area_1", 1);
		loadAreaObject("Data/area_2", 2);
		loadAreaObject("Data/area_3", 3);
		loadAreaObject("Data/area_4", 4);
		loadAreaObject("Data/area_5", 5);
		loadAreaObject("Data/area_6", 6);
		loadAreaObject("Data/area_7", 7);
		loadAreaObject("Data/area_8", 8);
		loadAreaObject("Data/area_9", 9);
		loadAreaObject("Data/area_10", 10);
	
		// The merge runs before the length pass, so lengths include merged objects.
		resolveObjectSubpattern();
		recalcObjectPatternLength();
	}

	public int getSegmentIndexForArea(int areaIndex)
	{
		return Areas[areaIndex].segmentIndexStart;
	}

	public float getDistanceOfArea(int areaIndex)
	{
		// Each segment spans 200 distance units, so an area starting at segment 5 begins at 1000.
		return 200 * Areas[areaIndex].segmentIndexStart;
	}

	public float getAreaForDistance(float distance)
	{
		for(int i = 0; i < Areas.Count; i++)
		{
			float start = 200 * Areas[i].segmentIndexStart;
			float end = 200 * Areas[i].segmentIndexEnd;

			// Both bounds are exclusive, so a distance exactly on an area boundary, or outside
			// every area, falls through to 0. Example: area 1 spanning segments 5 to 13 covers
			// 1000 to 2600, and 1800 returns 1 + 800/1600 = 1.5.
			if(distance > start && distance < end)
			{

				float interp = (distance - start) / (end - start);
				return i + interp;
			}
		}
		
		return 0;
	}

	public CarDefine getCarDefine(string nameID)
	{
		for(int i = 0; i < carDefines.Count; i++)
		{
			if(carDefines[i].nameID == nameID)
			{
				return carDefines[i];
			}
		}
	
		// An unknown ID falls back to the first car, so at least one car section must have loaded.
		return carDefines[0];
	}

	public List<string> getAreaNames()
	{
		List<string> list = new List<string>();
		for(int i = 0; i < Areas.Count; i++)
		{
			list.Add(Areas[i].name);
		}

		return list;
	}

	public List<TubeArea> getAreas()
	{
		// Returns the live list, so a caller's changes affect the shared data.
		return Areas;
	}

	public List<ObjectSet> getObjectSetsForAreaIndex(int index) 
	{
		return Areas[index].objectSets;
	}

	void recalcObjectPatternLength()
	{
		for(int i = 0; i < Areas.Count; i++)
		{
			for(int j = 0; j < Areas[i].objectSets.Count; j++)
			{
				float tmpLength = 0.0f;
				for(int a = 0; a < Areas[i].objectSets[j].objects.Count; a++)
				{
					// A set's length is its largest object offset, not a sum, and a set with no
					// objects keeps length 0.
					tmpLength = Mathf.Max(tmpLength, Areas[i].objectSets[j].objects[a].offset);
				}
				Areas[i].objectSets[j].length = tmpLength;
			}
		}
	}

	ObjectSet getObjectSetWithName(string name)
	{
		for(int i = 0; i < Areas.Count; i++)
		{
			for(int j = 0; j < Areas[i].objectSets.Count; j++)
			{
				if(Areas[i].objectSets[j].name == name)
				{
					return Areas[i].objectSets[j];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Adds the objects of each named subpattern to the set that names it, at their own offsets.
	/// </summary>
	public void resolveObjectSubpattern()
	{
		for(int i = 0; i < Areas.Count; i++)
		{
			for(int j = 0; j < Areas[i].objectSets.Count; j++)
			{
				ObjectSet set = Areas[i].objectSets[j];
				for(int s = 0; s < set.subpattern.Count; s++)
				{
					// Spaces are stripped so this matches the names that loadAreaObject also
					// strips, and a set naming itself is skipped. Only the objects a subpattern
					// holds at this moment are added, so nested subpatterns carry through only if
					// that set was resolved earlier in the loop.
					ObjectSet sub = getObjectSetWithName(set.subpattern[s].Replace(" ", string.Empty));
					if(sub != null && sub != set)
					{
						set.objects.AddRange(sub.objects);
					}
				}
			}
		}
	}


	public float getDifficultyForSegmentIndex(int index)
	{
		int areaIndex = getAreaIndexForSegmentIndex(index);
		int segmentIndex = index - Areas[areaIndex].segmentIndexStart;

		// Runs from 0 at the area's first segment to just under 1 at its last. With a start of 10,
		// twenty segments and index 15, this gives 5/20 = 0.25 of the way from range x to range y.
		float interpol = (segmentIndex) / (float)Areas[areaIndex].segmentTypes.Count;

		return Mathf.Lerp(Areas[areaIndex].diffucultyRange.x, Areas[areaIndex].diffucultyRange.y, interpol);
	}

	public int getAreaIndexForSegmentIndex(int segmentIndex)
	{
		int maxIndex = Areas.Count - 1;
		for(int i = 0; i < Areas.Count; i++)
		{
			if(segmentIndex >= Areas[i].segmentIndexStart && segmentIndex < Areas[i].segmentIndexEnd)
			{
				return i;
			}
		}
		// Indices past the last area, or below zero, map to the last area.
		return maxIndex;
	}

	void loadAreaObject(string path, int index)
	{
		// Reads sections pattern_0, pattern_1 and so on, stopping at the first gap. The
		// object_pattern_N and object_N keys likewise stop at their first gap.
		TextAsset areasIni = (TextAsset) Resources.Load(path, typeof(TextAsset));
		ini.OpenFromString(areasIni.text);

		for(int line = 0; line < 100; line++) 
		{
			string setName = "pattern_" + line;
			if(ini.IsSectionExists(setName))
			{
				ObjectSet set = new ObjectSet();
				// occurrence, padding and cooldown must be present, because the "NULL" fallback
				// would make the parse throw.
				set.occurrence = int.Parse(ini.ReadValue(setName, "occurrence", "NULL"));
				set.padding = float.Parse(ini.ReadValue(setName, "padding", "NULL"));
				set.name = ini.ReadValue(setName, "name", "NULL");
				set.cooldown = float.Parse(ini.ReadValue(setName, "cooldown", "NULL"));


				if(ini.IsKeyExists(setName, "forceCoolDown"))
				{
					string[] coolDowns_as_text = ini.ReadValue(setName, "forceCoolDown", "NULL").Split(','); 
					set.forceCoolDowns = coolDowns_as_text.Select(int.Parse).ToList();
				}

				if(ini.IsKeyExists(setName, "segmentLimit"))
				{
					set.segmentLimit = float.Parse(ini.ReadValue(setName, "segmentLimit", "NULL"));
				}
				else
				{
					set.segmentLimit = 0;
				}

				set.name = set.name.Replace(" ", string.Empty);
				for(int sub = 0; sub < 100; sub++)
				{
					string subName = "object_pattern_" + sub;
					
					if(ini.IsKeyExists(setName, subName))
					{
						string value = ini.ReadValue(setName, subName, "NULL");
						set.subpattern.Add(value);
					}
					else
					{
						break;
					}
				}

				for(int j = 0; j < 100; j++) 
				{
					string name = "object_" + j;

					if(ini.IsKeyExists(setName, name))
					{
						string value = ini.ReadValue(setName, name, "NULL");
						
						List<string> lineElements = value.Split(',').ToList();

						ObjectSetItem item = new ObjectSetItem();
						item.type = lineElements[0];
						item.offset = float.Parse(lineElements[1]);
						// Stored as a fraction of a full turn, so 90 degrees becomes 0.25. Fields
						// after the third become numeric parameters.
						item.angle = float.Parse(lineElements[2]) / 360.0f;

						for(int k = 3; k < lineElements.Count; k ++)
						{
							item.parameter.Add(float.Parse(lineElements[k]));
						}
						set.objects.Add(item);
					}
					else
					{
						break;
					}
				}
				Areas[index].objectSets.Add(set);
			}
			else
			{
				break;
			}
		}
		
		ini.Close();
	}

	
	void loadCarDefines()
	{
		// Reads car_0 to car_19 and stops at the first missing section. nameID keeps the section
		// name for getCarDefine.
		TextAsset cars = (TextAsset) Resources.Load("Data/cars", typeof(TextAsset));
		ini.OpenFromString(cars.text);
		
		for(int line = 0; line < 20; line++) 
		{
			string car_name = "car_" + line;

			if(ini.IsSectionExists(car_name))
			{
			
				CarDefine car = new CarDefine();
				car.nameID = car_name;
				car.name = ini.ReadValue(car_name, "name", "NULL");
				car.effect_0 = ini.ReadValue(car_name, "effect_0", "NULL");
				car.effect_1 = ini.ReadValue(car_name, "effect_1", "NULL");

				car.startLife = float.Parse(ini.ReadValue(car_name, "startLife", "NULL"));
				car.liferegeneration = float.Parse(ini.ReadValue(car_name, "liferegeneration", "NULL"));
				car.splitting = float.Parse(ini.ReadValue(car_name, "splitting", "NULL"));
				car.overallspeed = float.Parse(ini.ReadValue(car_name, "overallspeed", "NULL"));
				car.handling = float.Parse(ini.ReadValue(car_name, "handling", "NULL"));
				car.maneuverpoints = float.Parse(ini.ReadValue(car_name, "maneuverpoints", "NULL"));
				car.fastdrivingspeed = float.Parse(ini.ReadValue(car_name, "fastdrivingspeed", "NULL"));
				car.fastdrivingpoints = float.Parse(ini.ReadValue(car_name, "fastdrivingpoints", "NULL"));
				car.splittingreduction = float.Parse(ini.ReadValue(car_name, "splittingreduction", "NULL"));

				car.unlock = ini.ReadValue(car_name, "unlock", "NULL");
				
				carDefines.Add(car);
			}
			else
			{
				break;
			}
		}
		
		ini.Close();
	}

	void loadAreaDefines(string path)
	{
		TextAsset areasIni = (TextAsset) Resources.Load(path, typeof(TextAsset));
		ini.OpenFromString(areasIni.text);
		
		for(int line = 0; line < 100; line++) 
		{
			string area = "area_" + line;
			
			if(ini.IsSectionExists(area))
			{
				TubeArea newArea = new TubeArea();


				newArea.name = ini.ReadValue(area, "name", "NULL");
				newArea.speed = float.Parse(ini.ReadValue(area, "speed", "NULL"));
				newArea.curvyness = float.Parse(ini.ReadValue(area, "curvyness", "NULL"));
				newArea.tubeReflection = float.Parse(ini.ReadValue(area, "tubeReflection", "NULL"));

				// Each entry holds a segment type in its integer part and a length digit in its
				// first decimal place.
				string[] segments_as_text = ini.ReadValue(area, "segments", "NULL").Split(','); 
				List<float> setSegments = segments_as_text.Select(float.Parse).ToList();

				List<int> segmentTypes = new List<int>();
				List<Vector2> segmentPart = new List<Vector2>();

				for(int i = 0; i < setSegments.Count; i++)
				{
					int segmentType = (int)Mathf.Floor(setSegments[i]);
					// The factor 10.1 rather than 10 keeps a decimal such as 0.2, stored slightly
					// below its value, from flooring to one less. So 3.2 gives type 3 and length
					// 2.
					int segmentLenght = (int)Mathf.Floor((setSegments[i] - segmentType) * 10.1f);

					segmentTypes.Add(segmentType);
					// x is the entry's own length, at least 1. y starts at 1 and may be set below.
					segmentPart.Add(new Vector2(Mathf.Max(segmentLenght, 1), 1));


					if(segmentLenght != 0)
					{
						// At the last entry of a run of one type, this walks back over up to nine
						// entries of that run and copies its length into their y. Example:
						// "2.3,2.3,2.3,1" gives y = 3 for the three type-2 entries and y = 1 for
						// the last entry.
						if( (i + 1 < setSegments.Count && (int)Mathf.Floor(setSegments[i+1]) != segmentType) || i + 1 == setSegments.Count)
						{
							for(int j = 1; j < 10; j++)
							{
								if(segmentPart.Count - j < 0 || segmentTypes[segmentPart.Count - j] != segmentType)
								{
									break;
								}

								segmentPart[segmentPart.Count - j] = new Vector2(segmentPart[segmentPart.Count - j].x, segmentLenght);
							}
						}
					}
				}

				newArea.segmentTypes = segmentTypes;
				newArea.segmentPart = segmentPart;

				string[] diff_as_text = ini.ReadValue(area, "difficultyRange", "NULL").Split(','); 
				List<int> difficulty = diff_as_text.Select(int.Parse).ToList();
				newArea.diffucultyRange = new Vector2(difficulty[0], difficulty[1]);

				string[] fogColor_as_text = ini.ReadValue(area, "outerFogColor", "NULL").Split(','); 
				List<int> fogColor = fogColor_as_text.Select(int.Parse).ToList();
				// Colors are four 0–255 integers in RGBA order, scaled to Unity's 0–1 range.
				newArea.outerFogColor = new Color(fogColor[0] / 255.0f,fogColor[1] / 255.0f,fogColor[2] / 255.0f,fogColor[3] / 255.0f);

				string[] innerColor_as_text = ini.ReadValue(area, "innerFogColor", "NULL").Split(','); 
				List<int> innerColor = innerColor_as_text.Select(int.Parse).ToList();
				newArea.innerFogColor = new Color(innerColor[0] / 255.0f,innerColor[1] / 255.0f,innerColor[2] / 255.0f,innerColor[3] / 255.0f);

				string[] cameraColor_as_text = ini.ReadValue(area, "cameraColor", "NULL").Split(','); 
				List<int> cameraColor = cameraColor_as_text.Select(int.Parse).ToList();
				newArea.cameraColor = new Color(cameraColor[0] / 255.0f,cameraColor[1] / 255.0f,cameraColor[2] / 255.0f,cameraColor[3] / 255.0f);
				
				for(int j = 0; j < 10; j++) 
				{
					string name = "visual_object_" + j;
					
					if(ini.IsKeyExists(area, name))
					{
						string value = ini.ReadValue(area, name, "NULL");
						
						List<string> lineElements = value.Split(',').ToList();
						
						ObjectSetItem item = new ObjectSetItem();
						item.type = lineElements[0];
						item.offset = float.Parse(lineElements[1]);
						
						
						newArea.visualObjects.Add(item);
					}
					else
					{
						break;
					}
				}

				Areas.Add(newArea);
			}
			else
			{
				break;
			}
		}
		
		ini.Close();
	}

	void recalcAreaSegmentIndicies()
	{
		int index = 0;
		for(int i = 0; i < Areas.Count; i++)
		{
			// Areas are laid end to end as half-open ranges, so segment counts 5 and 8 give [0,5)
			// and [5,13).
			Areas[i].segmentIndexStart = index;
			Areas[i].segmentIndexEnd = index + Areas[i].segmentTypes.Count;
			Areas[i].segmentLenght = Areas[i].segmentTypes.Count;
			index = Areas[i].segmentIndexEnd;
		}
	}
}
