/*
 * Asset holding the icon, sound and vibration setting for Android notifications. AndroidNotifier
 * passes only the asset names of the icon and sound, so those names must match the plugin's
 * resource files.
 */
using UnityEngine;

namespace GameState.Notifications.Styles
{
    [CreateAssetMenu(fileName = "Android Notification Style", menuName = "Game Config/Android Notification Style", order = 100)]
    public class AndroidNotificationStyle : ScriptableObject
    {
        [Header("Filenames must be lowercase with only letters, numbers, and underscore")]
        [Space(15)]
        [Header("Icon file must be in Plugins/Android/AN_Res/drawable")]
        public Texture2D Icon;

        [Header("Sound file must be in Plugins/Android/AN_Res/raw")]
        public AudioClip Sound;

        public bool Vibrate;
    }
}
