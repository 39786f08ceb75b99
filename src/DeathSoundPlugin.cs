/*
 * Plays a bundled WAV clip as a non-positional sound when the local player dies, and sends a
 * routed RPC on each death. Awake binds the volume setting, adds an AudioSource, starts loading
 * the clip from the plugin's folder and applies the Harmony patches. One patch registers the RPC
 * handler after the game starts; another invokes that RPC on the local player's death, and the
 * handler plays the clip through the static instance.
 */
using System.Collections;
using System.IO;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Networking;

namespace DeathSoundMetalPipe
{
    [BepInPlugin(PluginGuid, "Death Sound Metal Pipe", "1.0.0")]
    [BepInProcess("valheim.exe")]
    public class DeathSoundPlugin : BaseUnityPlugin
    {
        public const string PluginGuid = "Selriria.DeathSoundMetalPipe";
        /// <summary>
        /// Register and InvokeRoutedRPC both use this constant, so sender and receiver match only
        /// while they share it.
        /// </summary>
        private const string RpcName = "SelriRia_DeathSoundMetalPipe";
        private const string SoundFileName = "death_metal_pipe.wav";
        private const float PlayDuration = 5f;
        /// <summary>
        /// Dividing the setting by this maps 0..20 onto AudioSource volume 0..1; the default 15
        /// gives 0.75.
        /// </summary>
        private const float MaxVolumeSetting = 20f;

        private readonly Harmony harmony = new Harmony(PluginGuid);

        /// <summary>
        /// Set in Awake; the static RPC handler reaches the plugin only through it and does nothing
        /// while it is null.
        /// </summary>
        internal static DeathSoundPlugin Instance;

        private ConfigEntry<float> volumeSetting;
        private AudioClip deathClip;
        private AudioSource source;
        private Coroutine stopRoutine;

        private void Awake()
        {
            Instance = this;

            volumeSetting = Config.Bind(
                "General", "Volume", 15f,
                new ConfigDescription("Death sound volume (0 = silent, 20 = full volume of the file).",
                    new AcceptableValueRange<float>(0f, MaxVolumeSetting)));

            source = gameObject.AddComponent<AudioSource>();
            source.spatialBlend = 0f; // 2D
            source.playOnAwake = false;
            source.loop = false;

            // The clip loads asynchronously, and PlayDeathSound returns without sound until
            // deathClip is set.
            StartCoroutine(LoadClip());
            harmony.PatchAll();
        }

        private void OnDestroy()
        {
            harmony.UnpatchSelf();
        }

        private IEnumerator LoadClip()
        {
            // The WAV is expected in the same folder as the plugin assembly.
            string path = Path.Combine(Path.GetDirectoryName(Info.Location), SoundFileName);
            if (!File.Exists(path))
            {
                Logger.LogError("Sound file not found: " + path);
                yield break;
            }

            // The file path is turned into a URI because UnityWebRequest takes a URI rather than a
            // plain path.
            using (UnityWebRequest req = UnityWebRequestMultimedia.GetAudioClip(new System.Uri(path).AbsoluteUri, AudioType.WAV))
            {
                yield return req.SendWebRequest();
                if (req.result != UnityWebRequest.Result.Success)
                {
                    Logger.LogError("Failed to load sound: " + req.error);
                    yield break;
                }
                deathClip = DownloadHandlerAudioClip.GetContent(req);
                Logger.LogInfo("Death sound loaded: " + SoundFileName);
            }
        }

        internal void PlayDeathSound()
        {
            if (deathClip == null) return;

            // Without this, a timer left from an earlier death could stop the new playback early.
            if (stopRoutine != null)
            {
                StopCoroutine(stopRoutine);
            }

            source.Stop();
            source.clip = deathClip;
            // Clamp01 keeps the volume within 0..1 even if the setting lies outside 0..20.
            source.volume = Mathf.Clamp01(volumeSetting.Value / MaxVolumeSetting);
            source.Play();

            stopRoutine = StartCoroutine(StopAfter(PlayDuration));
        }

        private IEnumerator StopAfter(float seconds)
        {
            // A realtime wait makes the cutoff independent of Time.timeScale.
            yield return new WaitForSecondsRealtime(seconds);
            source.Stop();
            stopRoutine = null;
        }

        private static void RPC_DeathSound(long sender)
        {
            if (Instance != null)
            {
                Instance.PlayDeathSound();
            }
        }

        // ---- Networking: broadcast to every client when a player dies ----

        [HarmonyPatch(typeof(Game), "Start")]
        private class Game_Start_Patch
        {
            private static void Postfix()
            {
                if (ZRoutedRpc.instance != null)
                {
                    ZRoutedRpc.instance.Register(RpcName, new System.Action<long>(RPC_DeathSound));
                }
            }
        }

        [HarmonyPatch(typeof(Player), "OnDeath")]
        private class Player_OnDeath_Patch
        {
            private static void Postfix(Player __instance)
            {
                // Only the client whose own player died invokes the RPC.
                if (__instance != Player.m_localPlayer) return;
                if (ZRoutedRpc.instance != null)
                {
                    ZRoutedRpc.instance.InvokeRoutedRPC(0, RpcName);
                }
            }
        }
    }
}
