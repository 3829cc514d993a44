using UnityEngine;

namespace GameState.CloudServices
{
    public class UnityCloudBuildManifestBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Read from the UnityCloudBuildManifest.json resource; null in a build made elsewhere, which
        /// has no manifest.
        /// </summary>
        public UnityCloudBuildManifestInfo ManifestInfo { get; private set; }

        private void Awake()
        {
            TextAsset manifest = Resources.Load<TextAsset>("UnityCloudBuildManifest.json");
            if (manifest != null)
            {
                ManifestInfo = JsonUtility.FromJson<UnityCloudBuildManifestInfo>(manifest.text);
            }
        }
    }
}
