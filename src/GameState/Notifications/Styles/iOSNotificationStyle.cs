/*
 * Asset holding iOS notification settings as plain strings: the name of a launch image and of a
 * sound file bundled with the app.
 */
using UnityEngine;

namespace GameState.Notifications.Styles
{
    [CreateAssetMenu(fileName = "iOS Notification Style", menuName = "Game Config/iOS Notification Style", order = 1)]
    public class iOSNotificationStyle : ScriptableObject
    {
        [Space(15)]
        [Header("Launch Image file must be added to project bundle in XCode")]
        public string LaunchImageName;

        [Header("Sound file must be added to project bundle in XCode")]
        public string SoundFilename;
    }
}
