// Stand-in for Stan's Assets Android Native local notifications (AndroidNotificationManager,
// AndroidNotificationBuilder): scheduled notifications are kept and printed, never shown.
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class AndroidNotificationBuilder
{
    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id;
        Title = title;
        Message = message;
        Time = time;
    }

    public int Id { get; private set; }
    public string Title { get; private set; }
    public string Message { get; private set; }
    /// <summary>Seconds from scheduling until it shows.</summary>
    public int Time { get; private set; }
    public bool Repeating { get; private set; }
    public int RepeatDelay { get; private set; }
    public bool ShowIfAppForeground { get; private set; } = true;
    public bool Vibration { get; private set; } = true;
    public string IconName { get; private set; }
    public string SoundName { get; private set; }

    public void SetRepeating(bool repeating) { Repeating = repeating; }
    public void SetRepeatDelay(int seconds) { RepeatDelay = seconds; }
    public void ShowIfAppIsForeground(bool show) { ShowIfAppForeground = show; }
    public void SetVibration(bool vibration) { Vibration = vibration; }
    public void SetIconName(string name) { IconName = name; }
    public void SetSoundName(string name) { SoundName = name; }
}

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    readonly List<AndroidNotificationBuilder> _scheduled = new List<AndroidNotificationBuilder>();

    /// <summary>The notifications scheduled and not cancelled.</summary>
    public IReadOnlyList<AndroidNotificationBuilder> Scheduled { get { return _scheduled; } }

    public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        _scheduled.RemoveAll(n => n.Id == builder.Id);
        _scheduled.Add(builder);
        Debug.Log("Notification scheduled: id " + builder.Id + ", title '" + builder.Title + "', message '" + builder.Message + "', in " + builder.Time + " s"
            + (builder.Repeating ? ", repeating every " + builder.RepeatDelay + " s" : ""));
    }

    public void CancelLocalNotification(int id, bool clearFromPrefs = true)
    {
        if (_scheduled.RemoveAll(n => n.Id == id) > 0) Debug.Log("Notification cancelled: id " + id);
    }

    public void CancelAllLocalNotifications()
    {
        Debug.Log("Notifications cancelled: all (" + _scheduled.Count + ")");
        _scheduled.Clear();
    }
}
