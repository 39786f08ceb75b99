// Stand-in for BepInEx's configuration files.
using System.Globalization;

namespace BepInEx.Configuration;

public class ConfigFile(string path)
{
    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription description)
    {
        string current = null;
        foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : [])
        {
            string text = line.Trim();
            if (text.StartsWith('['))
                current = text.Trim('[', ']');
            else if (current == section && text.Split('=', 2) is [string name, string value] && name.Trim() == key)
                defaultValue = (T)Convert.ChangeType(value.Trim(), typeof(T), CultureInfo.InvariantCulture);
        }
        // Unlike BepInEx, nothing here writes the file or clamps to the acceptable range.
        return new ConfigEntry<T> { Value = defaultValue };
    }
}

public class ConfigEntry<T>
{
    public T Value;
}

public class ConfigDescription(string description, object acceptableValues);

public class AcceptableValueRange<T>(T minValue, T maxValue);
