/*
 * Drives the plugin through the stub game under xUnit, which builds a fresh instance per test and
 * calls Dispose afterwards to destroy the plugin. StartGame adds the plugin before the Game that
 * creates the local player and RPC router, then runs a zero-second frame. Die reaches the
 * protected OnDeath by reflection. The stub clock is static, so timing checks count from its
 * current value.
 */
using System;
using System.IO;
using DeathSoundMetalPipe;
using UnityEngine;
using Xunit;

public class DeathSoundPluginTests : IDisposable
{
    private DeathSoundPlugin plugin;
    private AudioSource source;

    private void StartGame()
    {
        plugin = new GameObject().AddComponent<DeathSoundPlugin>();
        new GameObject().AddComponent<Game>();
        Coroutine.RunFrame(0);
        source = plugin.gameObject.GetComponent<AudioSource>();
    }

    private static void Die() => Player.m_localPlayer.SendMessage("OnDeath");

    public void Dispose() => UnityEngine.Object.Destroy(plugin);

    [Fact]
    public void MissingSoundLogsAnErrorAndStaysSilent()
    {
        string sound = "death_metal_pipe.wav";
        StringWriter log = new();
        Console.SetOut(log);
        // The file is missing only while the plugin starts, so the logged error comes from loading
        // at startup.
        File.Move(sound, sound + ".away");
        StartGame();
        File.Move(sound + ".away", sound);
        Die();
        Assert.Contains("Sound file not found", log.ToString());
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void VolumeComesFromTheConfig()
    {
        string config = $"BepInEx/config/{DeathSoundPlugin.PluginGuid}.cfg";
        Directory.CreateDirectory("BepInEx/config");
        File.WriteAllText(config, "[General]\nVolume = 10\n");
        StartGame();
        // Deleted before Die, so the volume must have been read at startup.
        File.Delete(config);
        Die();
        Assert.Equal(0.5f, source.volume);
    }

    [Fact]
    public void OnlyTheLocalPlayersDeathIsBroadcast()
    {
        StartGame();
        new GameObject().AddComponent<Player>().SendMessage("OnDeath");
        Assert.False(source.isPlaying);
        Die();
        Assert.True(source.isPlaying);
        Assert.Equal(0.75f, source.volume);
    }

    [Fact]
    public void StopsFiveSecondsAfterTheLastDeath()
    {
        StartGame();
        Die();
        Coroutine.RunFrame(3);
        Die();
        // The clock is now 7.5 s after the first death and 4.5 s after the second, so the sound
        // still plays; 0.5 s more reaches the second death's 5 s mark.
        Coroutine.RunFrame(4.5f);
        Assert.True(source.isPlaying);
        Coroutine.RunFrame(0.5f);
        Assert.False(source.isPlaying);
    }

    [Fact]
    public void UnloadingRemovesThePatches()
    {
        StartGame();
        UnityEngine.Object.Destroy(plugin);
        Die();
        Assert.False(source.isPlaying);
    }
}
