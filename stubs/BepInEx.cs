// Stand-in for BepInEx, the mod loader that loads the plugin into the game.
using System.Reflection;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;

namespace BepInEx;

public class BepInPlugin(string GUID, string Name, string Version) : Attribute
{
    public string GUID = GUID;
}

public class BepInProcess(string ProcessName) : Attribute;

public class PluginInfo
{
    public string Location;
}

public class ManualLogSource
{
    public void LogInfo(object data) => Console.WriteLine("[Info] " + data);
    public void LogError(object data) => Console.WriteLine("[Error] " + data);
}

public class BaseUnityPlugin : MonoBehaviour
{
    public PluginInfo Info;
    protected ManualLogSource Logger;
    public ConfigFile Config;

    protected BaseUnityPlugin()
    {
        BepInPlugin plugin = GetType().GetCustomAttribute<BepInPlugin>();
        Info = new PluginInfo { Location = GetType().Assembly.Location };
        Logger = new ManualLogSource();
        // Here the path is relative to the working directory, not to BepInEx's own config folder.
        Config = new ConfigFile($"BepInEx/config/{plugin.GUID}.cfg");
    }
}

public static class HarmonyExtensions
{
    public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
}
