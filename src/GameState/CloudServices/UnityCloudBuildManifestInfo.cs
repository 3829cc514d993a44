using System;

namespace GameState.CloudServices
{
    /// <summary>
    /// The build details that Unity Cloud Build writes into its manifest.
    /// </summary>
    [Serializable]
    public class UnityCloudBuildManifestInfo
    {
        public string scmCommitId;
        public string scmBranch;
        public string buildNumber;
        public string buildStartTime;
        public string cloudBuildTargetName;
    }
}
