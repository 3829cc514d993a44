/*
 * Collects per-level play statistics (elapsed time, deaths, rewinds, restarts, pinch use) on a
 * single shared instance that other code reaches through the static Instance. Init resets the
 * per-level counters, and Update keeps adding frame time to LevelTimer, so LevelTimer measures
 * time since the last Init. The event-reporting methods take their parameters but have empty
 * bodies. WaitForRequest waits on a web request and logs its outcome.
 */
using System.Collections;
using System.Collections.Generic;
using GameState;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Analytics;

public class AnalyticsBehaviour : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it holds the most recently awakened component and is null until one
    /// has awoken.
    /// </summary>
    public static AnalyticsBehaviour Instance;
    public string AndroidVersion;
    public string BuildVersion;
	public string iOSVersion;
    public int LevelNumber;
    public float LevelTimer;
    public string MovieNo;
    public bool PlayerDied;
    public int RestartCount;
    public int RewindCount;
    public string SteamVersion;
    public float TimeAtDeath;
    public float TimeAtRevival;
    public bool UsedPinch;
    internal int DelLevelNumber;
    string _curLevel; 

    /// <summary>
    /// Zeroes only the per-level counters and flags; LevelNumber, MovieNo and the version strings
    /// keep their values.
    /// </summary>
    public void Init()
    {
        LevelTimer = 0;
        PlayerDied = false;
        RewindCount = 0;
        RestartCount = 0;
        TimeAtDeath = 0;
        TimeAtRevival = 0;
        UsedPinch = false; 
    }

    public void UpdateLevelFunnel()
    {
    }

    public void CanWatchAd( bool watched) 
    {
    }

    public void ChosePgMode( bool pgMode) 
    {
    }

    public void ClickedMysteryBox(bool boughtKiller)
    {
    }
    
    public void CustomEventButtonPress(string button)
    {
    }

    public void SelectedKiller(string button)
    {
    }

    
    public void CreditsDurationEvent()
    {
    }
    
    public void SkippedLevel() {
    }
    
    public void PurchasedItem(string eventName, string itemName, int price)
    {
    }

    public void SetLevelNumber() {
    }

    public void BonusKillGrindScene(int successCount)
    {
    }

    public void SubmitWebGLEvent(string eventType)
    {
    }
    
    public void SubmitWebGLEvent(string eventType, string propertiesJson)
    {
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // BuildVersion is overwritten with the Android value at startup, whatever it held in the
        // inspector.
        BuildVersion = AndroidVersion;

        if (!string.IsNullOrEmpty(BuildVersion))
        {
        }
    }

    /// <summary>
    /// Runs every frame, so LevelTimer counts seconds continuously, including while the level is
    /// paused, unless deltaTime is zero.
    /// </summary>
    void Update()
    {
        LevelTimer += Time.deltaTime;
    }

    /// <summary>
    /// Logs the outcome only when a GameStateBehaviour exists and has ShowLog set. A null error
    /// means the request succeeded.
    /// </summary>
    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        // check for errors
        if (www.error == null)
        {
            if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.ShowLog)
                Debug.Log("Sending analytics to kong: Ok!: " + www.text );
        }
        else
        {
            if (GameStateBehaviour.Instance != null && GameStateBehaviour.Instance.ShowLog)
                Debug.Log("Sending analytics to kong: " + "Error: " + www.error );
        }
    }
}
