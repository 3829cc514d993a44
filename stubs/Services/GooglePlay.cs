// Stand-in for Stan's Assets Android Native Google Play plug-in: sign-in (GooglePlayConnection),
// achievements and leaderboards (GooglePlayManager) and saved games (GooglePlaySavedGamesManager,
// GP_*), kept as files in Application.persistentDataPath/cloud-saves; another device's version of a snapshot
// (SaveFromAnotherDevice) waits in cloud-saves/conflicts, and the next load of it meets the conflict. Results
// arrive at the next frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using SA.Common.Pattern;
using UnityEngine;

public class GooglePlayResult
{
    public GooglePlayResult(bool isSucceeded) { IsSucceeded = isSucceeded; }

    public bool IsSucceeded { get; private set; }
}

public class GooglePlayConnectionResult
{
    public GooglePlayConnectionResult(bool isSuccess) { IsSuccess = isSuccess; }

    public bool IsSuccess { get; private set; }
}

/// <summary>Sign-in to Google Play Games: it succeeds locally, at the next frame.</summary>
public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived = delegate { };
    public static event Action ActionPlayerConnected = delegate { };

    bool _connecting;

    public bool IsConnected { get; private set; }

    public void Connect()
    {
        if (IsConnected || _connecting) return;
        _connecting = true;
        Debug.Log("GooglePlayConnection: signing in");
        StartCoroutine(FinishConnect());
    }

    IEnumerator FinishConnect()
    {
        yield return null;
        _connecting = false;
        IsConnected = true;
        Debug.Log("GooglePlayConnection: signed in (local player)");
        ActionConnectionResultReceived(new GooglePlayConnectionResult(true));
        ActionPlayerConnected();
    }

}

/// <summary>Achievements and leaderboards of the signed-in player, kept for this run.</summary>
public class GooglePlayManager : Singleton<GooglePlayManager>
{
    readonly HashSet<string> _unlocked = new HashSet<string>();
    readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();

    public IEnumerable<string> UnlockedAchievementIds { get { return _unlocked; } }
    public IReadOnlyDictionary<string, long> LeaderboardScores { get { return _bestScores; } }

    static bool SignedIn(string what)
    {
        if (Singleton<GooglePlayConnection>.HasInstance && Singleton<GooglePlayConnection>.Instance.IsConnected) return true;
        Debug.Log("GooglePlayManager: not signed in, " + what + " ignored");
        return false;
    }

    public void UnlockAchievementById(string achievementId)
    {
        if (!SignedIn("achievement " + achievementId)) return;
        if (_unlocked.Add(achievementId)) Debug.Log("GooglePlayManager: achievement unlocked: " + achievementId);
    }

    public void SubmitScoreById(string leaderboardId, long score)
    {
        if (!SignedIn("score for " + leaderboardId)) return;
        long best;
        if (!_bestScores.TryGetValue(leaderboardId, out best) || score > best) _bestScores[leaderboardId] = score;
        Debug.Log("GooglePlayManager: score " + score + " submitted to leaderboard " + leaderboardId);
    }

    /// <summary>
    /// Only logs the unlocked ids, whereas the plug-in opens Google Play's own achievements screen.
    /// </summary>
    public void ShowAchievementsUI()
    {
        if (!SignedIn("achievements UI")) return;
        Debug.Log("GooglePlayManager: achievements UI (" + _unlocked.Count + " unlocked: " + string.Join(", ", _unlocked) + ")");
    }

    /// <summary>
    /// Only logs the kept best scores, whereas the plug-in opens Google Play's own leaderboards
    /// screen.
    /// </summary>
    public void ShowLeaderBoardsUI()
    {
        if (!SignedIn("leaderboards UI")) return;
        Debug.Log("GooglePlayManager: leaderboards UI (" + string.Join(", ", _bestScores.Select(p => p.Key + "=" + p.Value)) + ")");
    }

    public void ResetAllAchievements()
    {
        if (!SignedIn("achievement reset")) return;
        _unlocked.Clear();
        Debug.Log("GooglePlayManager: achievements reset");
    }
}

public class GP_SnapshotMeta
{
    public string Title;
    public string Description;
    /// <summary>Milliseconds since 1970-01-01 UTC.</summary>
    public long LastModifiedTimestamp;
    public long TotalPlayedTime;
}

public class GP_Snapshot
{
    public GP_SnapshotMeta meta = new GP_SnapshotMeta();
    public byte[] bytes;
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
    public GP_SpanshotLoadResult(bool isSucceeded, GP_Snapshot snapshot) : base(isSucceeded) { Snapshot = snapshot; }

    public GP_Snapshot Snapshot { get; private set; }
}

public class GP_DeleteSnapshotResult : GooglePlayResult
{
    public GP_DeleteSnapshotResult(bool isSucceeded) : base(isSucceeded) { }
}

/// <summary>Two versions of one saved game; Resolve keeps the one given.</summary>
public class GP_SnapshotConflict
{
    public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
    {
        Snapshot = snapshot;
        ConflictingSnapshot = conflictingSnapshot;
    }

    public GP_Snapshot Snapshot { get; private set; }
    public GP_Snapshot ConflictingSnapshot { get; private set; }

    public void Resolve(GP_Snapshot snapshot)
    {
        GooglePlaySavedGamesManager.Write(snapshot);
        GooglePlaySavedGamesManager.DropConflict(snapshot.meta.Title);
        Debug.Log("GooglePlaySavedGamesManager: conflict on '" + snapshot.meta.Title + "' resolved");
    }
}

/// <summary>Saved games: one file of bytes and one of metadata per snapshot name, under persistentDataPath/cloud-saves.</summary>
public class GooglePlaySavedGamesManager : Singleton<GooglePlaySavedGamesManager>
{
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult = delegate { };
    public static event Action<GP_SnapshotConflict> ActionConflict = delegate { };
    public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded = delegate { };
    public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded = delegate { };
    public static event Action<GP_DeleteSnapshotResult> ActionGameSaveRemoved = delegate { };

    static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true };

    List<GP_SnapshotMeta> _available = new List<GP_SnapshotMeta>();

    /// <summary>What the last LoadAvailableSavedGames found.</summary>
    public List<GP_SnapshotMeta> AvailableGameSaves { get { return _available; } }

    static string Folder
    {
        get
        {
            var folder = Path.Combine(Application.persistentDataPath, "cloud-saves");
            Directory.CreateDirectory(folder);
            return folder;
        }
    }

    static string Conflicts { get { return Directory.CreateDirectory(Path.Combine(Folder, "conflicts")).FullName; } }

    static string BytesPath(string name, string folder = null) { return Path.Combine(folder ?? Folder, Uri.EscapeDataString(name) + ".bytes"); }
    static string MetaPath(string name, string folder = null) { return Path.Combine(folder ?? Folder, Uri.EscapeDataString(name) + ".meta.json"); }

    internal static void Write(GP_Snapshot snapshot, string folder = null)
    {
        File.WriteAllBytes(BytesPath(snapshot.meta.Title, folder), snapshot.bytes ?? new byte[0]);
        File.WriteAllText(MetaPath(snapshot.meta.Title, folder), JsonSerializer.Serialize(snapshot.meta, JsonOptions));
    }

    internal static void DropConflict(string name)
    {
        File.Delete(MetaPath(name, Conflicts));
        File.Delete(BytesPath(name, Conflicts));
    }

    /// <summary>For tests only: another device saved this snapshot too; the cloud keeps both versions until a load resolves them.</summary>
    public static void SaveFromAnotherDevice(string name, string description, byte[] data)
    {
        var meta = new GP_SnapshotMeta { Title = name, Description = description, LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
        Write(new GP_Snapshot { meta = meta, bytes = data }, Conflicts);
    }

    static GP_SnapshotMeta ReadMeta(string metaPath)
    {
        return JsonSerializer.Deserialize<GP_SnapshotMeta>(File.ReadAllText(metaPath), JsonOptions);
    }

    static bool SignedIn(string what)
    {
        if (Singleton<GooglePlayConnection>.HasInstance && Singleton<GooglePlayConnection>.Instance.IsConnected) return true;
        Debug.Log("GooglePlaySavedGamesManager: not signed in, " + what + " failed");
        SA_StatusBar.text = "Google Play: not signed in";
        return false;
    }

    void Later(Action action) { StartCoroutine(Deliver(action)); }

    static IEnumerator Deliver(Action action)
    {
        yield return null;
        action();
    }

    /// <summary>
    /// The coverImage is ignored and nothing leaves the device: the bytes and metadata go to local
    /// files, whereas the real plug-in stores the snapshot, cover image included, in the player's
    /// Google Play saved games.
    /// </summary>
    public void CreateNewSnapshot(string name, string description, Texture2D coverImage, byte[] spanshotData, long PlayedTime)
    {
        GP_SpanshotLoadResult result;
        if (!SignedIn("save of '" + name + "'"))
        {
            result = new GP_SpanshotLoadResult(false, null);
        }
        else
        {
            var snapshot = new GP_Snapshot
            {
                bytes = spanshotData,
                meta = new GP_SnapshotMeta
                {
                    Title = name,
                    Description = description,
                    LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                    TotalPlayedTime = PlayedTime
                }
            };
            try
            {
                Write(snapshot);
                Debug.Log("GooglePlaySavedGamesManager: saved '" + name + "' (" + (spanshotData == null ? 0 : spanshotData.Length) + " bytes)");
                result = new GP_SpanshotLoadResult(true, snapshot);
            }
            catch (IOException e)
            {
                Debug.Log("GooglePlaySavedGamesManager: save of '" + name + "' failed: " + e.Message);
                SA_StatusBar.text = "Snapshot save failed: " + e.Message;
                result = new GP_SpanshotLoadResult(false, null);
            }
        }
        Later(() => ActionGameSaveResult(result));
    }

    public void LoadAvailableSavedGames()
    {
        var succeeded = SignedIn("listing saved games");
        if (succeeded)
        {
            _available = Directory.GetFiles(Folder, "*.meta.json").Select(ReadMeta).OrderBy(m => m.Title, StringComparer.Ordinal).ToList();
            Debug.Log("GooglePlaySavedGamesManager: " + _available.Count + " saved games: " + string.Join(", ", _available.Select(m => m.Title)));
        }
        var result = new GooglePlayResult(succeeded);
        Later(() => ActionAvailableGameSavesLoaded(result));
    }

    public void LoadSpanshotByName(string name)
    {
        GP_SpanshotLoadResult result;
        if (!SignedIn("load of '" + name + "'"))
        {
            result = new GP_SpanshotLoadResult(false, null);
        }
        else if (!File.Exists(MetaPath(name)) || !File.Exists(BytesPath(name)))
        {
            Debug.Log("GooglePlaySavedGamesManager: no saved game '" + name + "'");
            result = new GP_SpanshotLoadResult(false, null);
        }
        else
        {
            var snapshot = new GP_Snapshot { meta = ReadMeta(MetaPath(name)), bytes = File.ReadAllBytes(BytesPath(name)) };
            if (File.Exists(MetaPath(name, Conflicts)))
            {
                // The server's version is the other device's; the conflicting one is this device's.
                var other = new GP_Snapshot { meta = ReadMeta(MetaPath(name, Conflicts)), bytes = File.ReadAllBytes(BytesPath(name, Conflicts)) };
                Debug.Log("GooglePlaySavedGamesManager: '" + name + "' has two versions, a conflict");
                Later(() => ActionConflict(new GP_SnapshotConflict(other, snapshot)));
                return;
            }
            Debug.Log("GooglePlaySavedGamesManager: loaded '" + name + "' (" + snapshot.bytes.Length + " bytes)");
            result = new GP_SpanshotLoadResult(true, snapshot);
        }
        Later(() => ActionGameSaveLoaded(result));
    }

    public void DeleteSpanshotByName(string name)
    {
        var succeeded = false;
        if (SignedIn("delete of '" + name + "'"))
        {
            succeeded = File.Exists(MetaPath(name));
            if (succeeded)
            {
                File.Delete(MetaPath(name));
                if (File.Exists(BytesPath(name))) File.Delete(BytesPath(name));
                _available.RemoveAll(m => m.Title == name);
            }
            Debug.Log("GooglePlaySavedGamesManager: " + (succeeded ? "deleted '" : "nothing to delete for '") + name + "'");
        }
        var result = new GP_DeleteSnapshotResult(succeeded);
        Later(() => ActionGameSaveRemoved(result));
    }
}
