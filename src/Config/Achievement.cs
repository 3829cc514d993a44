using System;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Achievement", menuName = "Game Config/Achievement", order = 100)]
    public class Achievement : ScriptableObject
    {
        public AchievementType Type;
        public string AppStoreID;
        public string GooglePlayID;

        public int ValueInt;
        public string ValueString;

        public string RuntimeID
        {
            get
            {
#if UNITY_ANDROID
                return GooglePlayID;
#else
                return AppStoreID;
#endif
            }
        }
    }
}
