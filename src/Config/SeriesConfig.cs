/*
 * Orders the episodes of a series and names a separate credits episode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Config
{
    [CreateAssetMenu(fileName = "New Series", menuName = "Game Config/Series Config", order = 3)]
    public class SeriesConfig : ConfigBase
    {
        public List<EpisodeConfig> Episodes;
        public EpisodeConfig PlayCreditsEpisode;
    }
}
