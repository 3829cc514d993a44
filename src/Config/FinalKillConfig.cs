using System;
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    /// <summary>
    /// Music of the final kills: the fade time, and the tracks of Murder Marathon, one picked at random.
    /// </summary>
    [CreateAssetMenu(fileName = "Final Kill Config", menuName = "Game Config/Final Kill Config", order = 100)]
    public class FinalKillConfig : ScriptableObject
    {
        [Serializable]
        public class MurderMarathonMusic
        {
            public AudioClip _clip;
            public Sprite _infoSprite;
        }

        [Serializable]
        public class BonusKillMusic
        {
            public AudioClip _finale;
        }

        public float _musicFadeTime;
        public List<MurderMarathonMusic> _murderMarathonMusic;

        public MurderMarathonMusic GetRandomMurderMarathonMusic()
        {
            return _murderMarathonMusic[UnityEngine.Random.Range(0, _murderMarathonMusic.Count)];
        }
    }
}
