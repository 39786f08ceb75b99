// Stand-in for Unity's web requests, for a local file, read at once.
namespace UnityEngine.Networking;

public static class UnityWebRequestMultimedia
{
    public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) => new(uri);
}

public class UnityWebRequest(string uri) : IDisposable
{
    public enum Result { Success, ConnectionError }

    public Result result;
    public string error;

    public object SendWebRequest()
    {
        // Unlike Unity, this reads synchronously and returns null instead of an asynchronous
        // operation.
        try { File.ReadAllBytes(new Uri(uri).LocalPath); }
        catch (IOException e) { (result, error) = (Result.ConnectionError, e.Message); }
        return null;
    }

    public void Dispose() { }
}

public static class DownloadHandlerAudioClip
{
    public static AudioClip GetContent(UnityWebRequest request) => new();
}
