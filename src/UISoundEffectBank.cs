using UnityEngine;

using System.Collections.Generic;

// Allows for playing a category of UI Sound Effects by random pitch within ranges from a list by bank key. 
// Handles UI sound effects triggered by the animation event system. 

public class UISoundEffectBank : MonoBehaviour
{
    [System.Serializable]
    public class AudioClipWithParams
    {
        public float _pitchRangeMin;
        public float _pitchRangeMax;
        public AudioClip _audioClip;
    }

    [System.Serializable]
    public class AudioClipList
    {
        public List<AudioClipWithParams> _audioClips = new List<AudioClipWithParams>();

        /// <summary>
        /// With an empty list Random.Range returns 0 and the index lookup throws.
        /// </summary>
        public void PlayRandom()
        {
            // The integer overload of Random.Range excludes the maximum, so every index from 0 to
            // Count - 1 can be picked.
            int index = Random.Range(0, _audioClips.Count);

            AudioClipWithParams clipWithParams = _audioClips[index];

            // The pitch is set on a shared source before PlayOneShot, so it also applies to later
            // one-shots on that source.
            AudioManagerBehaviour.Instance.UISoundEffectBankAudioSource.pitch = Random.Range(clipWithParams._pitchRangeMin, clipWithParams._pitchRangeMax);

            AudioManagerBehaviour.Instance.UISoundEffectBankAudioSource.PlayOneShot(clipWithParams._audioClip);
        }
    }

    [System.Serializable]
    public class AudioClipListDictionary : SerializableDictionary<string, AudioClipList>
    {

    }

    public AudioClipListDictionary _audioClipDictionary;

    private void Awake()
    {
    }

    /// <summary>
    /// Called from animation events; a key that is not in the bank plays nothing.
    /// </summary>
    public void AnimEvent_PlaySFX(string bankKey)
    {
        AudioClipList audioClipList;

        if (!_audioClipDictionary.dictionary.TryGetValue(bankKey, out audioClipList))
        {
            return;
        }

        audioClipList.PlayRandom();
    }
}
