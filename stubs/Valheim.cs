// Stand-in for the game: a Game that spawns the local player, and a network of one peer.
using UnityEngine;

public class Game : MonoBehaviour
{
    private void Start()
    {
        ZRoutedRpc.instance = new ZRoutedRpc();
        Player.m_localPlayer = new GameObject().AddComponent<Player>();
    }
}

public class Player : MonoBehaviour
{
    public static Player m_localPlayer;

    protected virtual void OnDeath() { }
}

public class ZRoutedRpc
{
    public static ZRoutedRpc instance;

    private readonly Dictionary<string, Action<long>> functions = [];

    public void Register(string name, Action<long> function) => functions[name] = function;

    // 0 is everybody: this peer, whose ID is 1.
    public void InvokeRoutedRPC(long targetPeerID, string methodName, params object[] parameters)
    {
        if (targetPeerID == 0 && functions.TryGetValue(methodName, out Action<long> function)) function(1);
    }
}
