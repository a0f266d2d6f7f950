// Stand-in for the INIParser script that DataDictionary reads its data with; it hands the parsing
// on to the NuGet package ini-parser-netstandard.
using IniParser.Model;
using IniParser.Parser;

public class INIParser
{
    IniData data;

    public void OpenFromString(string text) { data = new IniDataParser().Parse(text); }

    public bool IsSectionExists(string section) { return data != null && data.Sections.ContainsSection(section); }

    public bool IsKeyExists(string section, string key) { return IsSectionExists(section) && data[section].ContainsKey(key); }

    public string ReadValue(string section, string key, string defaultValue)
    {
        return IsKeyExists(section, key) ? data[section][key] : defaultValue;
    }

    public void Close() { data = null; }
}
