/*
 * Keeps the game's persistent settings, car unlocks and a top-ten score table in one serializable
 * struct, reached through a lazily created shared instance. Getters read the in-memory copy, and
 * most setters write the whole struct to a binary file under Unity's persistent data path straight
 * away. LoadDataFromDisk should run before anything is read, or the constructor defaults stay in
 * force. On load, a custom binder restricts which types the formatter may bind.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveDataManager
{
    /// <summary>
    /// One score-table entry; Name and Area are stored alongside Score, but only Score decides
    /// ordering.
    /// </summary>
    [System.Serializable]
    public struct ScoreNamePair
    {
        public int Distance;
        public int Score;
        public int Area;
        public string Name;
    }

    [System.Serializable]
    struct SaveData
    {
        public bool firstStart;
        public List<ScoreNamePair> ScoreList; // Scores outta ten
        public int TopArea;
        public string SelectedCarNameID;
        public bool FullScreen;
        public int ResolutionLevel;
        public int GraphicLevel;
        public bool TutorialShowed;
        public bool Muted;
        public Dictionary<string, bool> CarUnlocks; //Yes True, No False. (See what I did there?)
    };
    /// <summary>
    /// Being a struct, a successful load replaces every field at once with the file's contents.
    /// </summary>
    SaveData SaveDataObject;

    /*
     * Only lets the save file's own types be read back
     */
    sealed class SaveDataBinder : SerializationBinder
    {
        /// <summary>
        /// Returning null lets BinaryFormatter resolve the type itself, so this method only vetoes
        /// names and never substitutes a type.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            string assembly = new AssemblyName(assemblyName).Name;
            bool allowed;
            if (assembly == "mscorlib")
            {
                // Covers the generic List and Dictionary used in SaveData plus the primitive field
                // types it holds.
                allowed = typeName.StartsWith("System.Collections.Generic.", System.StringComparison.Ordinal)
                    || typeName == "System.String"
                    || typeName == "System.Boolean"
                    || typeName == "System.Int32";
            }
            else
            {
                // Nested types serialize as "SaveDataManager+SaveData", so the prefix check admits
                // SaveData and ScoreNamePair from this assembly.
                allowed = assembly == typeof(SaveDataManager).Assembly.GetName().Name
                    && typeName.StartsWith("SaveDataManager", System.StringComparison.Ordinal);
            }
            if (!allowed)
                throw new SerializationException("Unexpected type in save data: " + typeName);
            return null;
        }
    }

    /// <summary>
    /// Combined with Application.persistentDataPath for load, save and delete, so a change takes
    /// effect on the next such call.
    /// </summary>
    public string SaveFileName = "SaveData.sd";

    private static SaveDataManager _instance = null;

    /// <summary>
    /// Defaults used until a file is loaded: area 1, car_0 selected and unlocked, windowed, lowest
    /// resolution and graphic levels, sound on.
    /// </summary>
    private SaveDataManager()
    {
        SaveDataObject = new SaveData();
        SaveDataObject.ScoreList = new List<ScoreNamePair>();
        SaveDataObject.CarUnlocks = new Dictionary<string, bool>();
        SaveDataObject.TopArea = 1;
        SaveDataObject.SelectedCarNameID = "car_0";
        SaveDataObject.FullScreen = false;
        SaveDataObject.ResolutionLevel = 0;
        SaveDataObject.GraphicLevel = 0;
        SaveDataObject.CarUnlocks.Add("car_0", true);
        SaveDataObject.Muted = false;
    }

    public static SaveDataManager GetInstance()
    {
        if (_instance == null)
            _instance = new SaveDataManager();

        return _instance;
    }

    /*
	 * Is muted?
	 */
    public bool isMuted()
    {
        return SaveDataObject.Muted;
    }

    /*
	 * Set mute status
     * true = muted
	 */

    public void setMuted(bool muted)
    {
        SaveDataObject.Muted = muted;
        SaveDataToDisk();
    }

    /// <summary>
    /// Writes car_0 through car_7 in memory only; they reach the file at the next call that saves.
    /// </summary>
    public void UnlockAllCars()
    {
        SaveDataObject.CarUnlocks["car_0"] = true;
        SaveDataObject.CarUnlocks["car_1"] = true;
        SaveDataObject.CarUnlocks["car_2"] = true;
        SaveDataObject.CarUnlocks["car_3"] = true;
        SaveDataObject.CarUnlocks["car_4"] = true;
        SaveDataObject.CarUnlocks["car_5"] = true;
        SaveDataObject.CarUnlocks["car_6"] = true;
        SaveDataObject.CarUnlocks["car_7"] = true;
    }

    /*
	 * Unlock another car
	 */

    public void UnlockCar(string nameId)
    {
        SaveDataObject.CarUnlocks[nameId] = true;
        SaveDataToDisk();
    }

    /*
	 * Has the player see the tutorial
	 */

    public bool TutorialShowed()
    {
        return SaveDataObject.TutorialShowed;
    }

    /*
	 * Set the players tutorial status
	 */

    public void setTutorialShowed(bool showed)
    {
        SaveDataObject.TutorialShowed = showed;
        SaveDataToDisk();
    }

    /*
     * Is this car unlocked
     */

    public bool IsCarUnlocked(string nameId)
    {
        if (SaveDataObject.CarUnlocks.ContainsKey(nameId))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /*
	 * Set the spawn ID
	 */

    public void SetSelectedCar(string nameID)
    {
        SaveDataObject.SelectedCarNameID = nameID;
        SaveDataToDisk();
    }

    public string GetSelectedCar()
    {
        return SaveDataObject.SelectedCarNameID;
    }

    /*
	 * Get the highest score players
	 */

    public List<ScoreNamePair> GetTopScores(int maxAmount)
    {
        List<ScoreNamePair> returnList = new List<ScoreNamePair>();
        // Copies at most maxAmount entries, e.g. maxAmount 5 with 3 stored scores yields 3.
        for (int i = 0; i < maxAmount && i < SaveDataObject.ScoreList.Count; i++)
        {
            returnList.Add(SaveDataObject.ScoreList[i]);
        }
        // An empty table or maxAmount of 0 still returns one zeroed entry, whose Name is null, so
        // callers always get at least one element.
        if (returnList.Count == 0)
        {
            ScoreNamePair emptyScore = new ScoreNamePair();
            emptyScore.Score = 0;
            emptyScore.Distance = 0;
            returnList.Add(emptyScore);
        }
        return returnList;
    }

    /*
	 * Get the highest the player has reached
	 */

    public int GetTopArea()
    {
        return SaveDataObject.TopArea;
    }

    /*
	 * Set the highest
	 */

    public void setTopArea(int topArea)
    {
        SaveDataObject.TopArea = topArea;
        SaveDataToDisk();
    }

    public float GetTopDistance()
    {
        if (SaveDataObject.ScoreList.Count == 0)
            return 0.0f;
        // Index 0 is the highest-scoring entry after sorting, so this returns that entry's
        // distance.
        return SaveDataObject.ScoreList[0].Distance;
    }


    /*
	 * Insert new score
	 */

    public void InsertScore(int score, int distance, string name, int area)
    {

        // Below ten entries every score is accepted, then the list is re-sorted descending.
        if (SaveDataObject.ScoreList.Count < 10)
        {
            ScoreNamePair tempScore = new ScoreNamePair();
            tempScore.Score = score;
            tempScore.Distance = distance;
            tempScore.Name = name;
            tempScore.Area = area;
            SaveDataObject.ScoreList.Add(tempScore);
            SortScores();
            SaveDataToDisk();
        }
        else
        {
            bool dirty = false;
            // Relies on the list already being sorted descending, as the other branch leaves it.
            // Example with scores 900, 800, 700 … 0: inserting 750 stops at index 2 (700), and the
            // list briefly holds 11 entries.
            for (int i = 0; i < SaveDataObject.ScoreList.Count; i++)
            {
                if (SaveDataObject.ScoreList[i].Score < score)
                {
                    ScoreNamePair tempScore = new ScoreNamePair();
                    tempScore.Score = score;
                    tempScore.Distance = distance;
                    tempScore.Name = name;
                    tempScore.Area = area;
                    SaveDataObject.ScoreList.Insert(i, tempScore);
                    // Trims back to ten by dropping the lowest, which is the 0 in the example; a
                    // score that beats none leaves the table untouched.
                    SaveDataObject.ScoreList.RemoveAt(SaveDataObject.ScoreList.Count - 1);
                    dirty = true;
                    break;
                }
            }
            // Saves only when the table actually changed.
            if (dirty)
            {
                SaveDataToDisk();
            }

        }
    }


    /*
	 * Sort in highest to lowest
	 */

    public void SortScores()
    {
        // Comparing y to x gives descending order.
        SaveDataObject.ScoreList.Sort((x, y) => y.Score.CompareTo(x.Score));
    }

    /*
      * Save the object to disk
      */

    public void SaveDataToDisk()
    {
        UnityEngine.Debug.Log("Save scores");

        // Serialize SaveData to the save file
        BinaryFormatter formatter = new BinaryFormatter();
        // File.Create truncates any existing file, so each save rewrites the whole struct.
        FileStream saveFile = File.Create(Application.persistentDataPath + "/" + SaveFileName);
        formatter.Serialize(saveFile, SaveDataObject);
        saveFile.Close();
    }

    public void DeleteDataFromDisk()
    {
        if (File.Exists(Application.persistentDataPath + "/" + SaveFileName))
        {
            Debug.Log("Data deleted");
            File.Delete(Application.persistentDataPath + "/" + SaveFileName);
        }

    }

    public void LoadDataFromDisk()
    {
        if (File.Exists(Application.persistentDataPath + "/" + SaveFileName))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Binder = new SaveDataBinder();
            using FileStream saveFile = File.Open(Application.persistentDataPath + "/" + SaveFileName, FileMode.Open);
            // Throws if the file is corrupt or names a type the binder rejects.
            SaveDataObject = (SaveData)formatter.Deserialize(saveFile);
            saveFile.Close();

        }
        else
        {
            Debug.Log("Data saved first time");
            // With no file present, the constructor defaults are written so that the next load
            // finds a file.
            SaveDataObject.firstStart = false;

            SaveDataToDisk();
        }
    }
}
