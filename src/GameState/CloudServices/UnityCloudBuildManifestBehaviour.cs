using UnityEngine;

namespace GameState.CloudServices
{
    public class UnityCloudBuildManifestBehaviour : MonoBehaviour
    {
        /// <summary>
        /// The manifest of a Unity Cloud Build; null in a build made elsewhere, which has none.
        /// </summary>
        public UnityCloudBuildManifestInfo ManifestInfo { get; private set; }
    }
}
