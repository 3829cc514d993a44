// Stand-in for the InternetReachabilityVerifier plug-in: with no network to probe, the connection
// counts as verified as soon as the verifier starts; a test may set another status.
using StandIns.Services;
using UnityEngine;

namespace GameState.UIModels
{
    public class InternetReachabilityVerifier : MonoBehaviour
    {
        public enum Status
        {
            Offline,
            PendingVerification,
            Error,
            Mismatch,
            NetVerified
        }

        static InternetReachabilityVerifier _instance;

        public static InternetReachabilityVerifier Instance
        {
            get
            {
                if (_instance == null) _instance = KeptObjects.FindOrCreate<InternetReachabilityVerifier>();
                return _instance;
            }
        }

        public Status status { get; set; } = Status.PendingVerification;

        void Awake()
        {
            if (_instance == null) _instance = this;
            status = Status.NetVerified;
            Debug.Log("InternetReachabilityVerifier: " + status);
        }
    }
}
