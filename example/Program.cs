/*
 * Runs the plugin through ten stepped seconds of the stub clock, with the local player dying at 0
 * and 3 s, and prints each second whether the sound plays.
 */
#:project ../src/DeathSoundPlugin.csproj
#:property PublishAot=false
using DeathSoundMetalPipe;
using UnityEngine;

DeathSoundPlugin plugin = new GameObject().AddComponent<DeathSoundPlugin>();
new GameObject().AddComponent<Game>();
Coroutine.RunFrame(0);
AudioSource source = plugin.gameObject.GetComponent<AudioSource>();
for (int second = 0; second < 10; second++)
{
    if (second == 0 || second == 3) Player.m_localPlayer.SendMessage("OnDeath");
    Console.WriteLine($"{second} s: " + (source.isPlaying ? $"playing at volume {source.volume}" : "silent"));
    Coroutine.RunFrame(1);
}
