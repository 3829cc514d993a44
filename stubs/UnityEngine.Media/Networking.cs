// Stand-in for Unity's WWW and the UnityEngine.Networking namespace: no run reaches the network, so every request is done at once and failed.
using System;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }

        public string url { get; }
        public string text { get { return ""; } }
        public string error { get { return "The network is not reachable (stand-in)."; } }
        public override bool keepWaiting { get { return false; } }

        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Holds the namespace that the game's code imports; the code sends no request through it.</summary>
    public class UnityWebRequest
    {
        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; }
    }
}
