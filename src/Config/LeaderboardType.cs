namespace Config
{
    /// <summary>
    /// The leaderboards, one for each Murder Marathon record.
    /// </summary>
    public enum LeaderboardType
    {
        MurderMarathonHighScore,
        MurderMarathonTotalKills
    }
}
