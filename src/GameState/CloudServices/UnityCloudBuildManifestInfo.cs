namespace GameState.CloudServices
{
    /// <summary>
    /// The build details that Unity Cloud Build writes into its manifest; nothing reads them yet.
    /// </summary>
    public class UnityCloudBuildManifestInfo
    {
    }
}
