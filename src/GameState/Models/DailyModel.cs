/*
 * Builds and tracks the daily challenge. On configuration it generates one level per day from a
 * fixed start date until 100 days past today. It chooses level files from a fixed seed, so the
 * same files give the same schedule on each run. The selected date, which is today unless UseDate
 * replaces it, picks the current level. Each completed daily level raises the streak counter and
 * records the win date, and a full streak can be cashed in for loot, which resets the counter.
 * Only the streak, the win record and the current day's level are saved and restored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Config;
using GameState.Loot;
using GameState.Loot.Drops;
using GameState.Models.CurrentDate;
using GameState.Persistence.Models;
using UnityEngine;

namespace GameState.Models
{
    public class DailyModel : ModelBase
    {
        private DailyConfig _dailyConfig;

        public DailyModel()
        {
        }

        public GameModel Game { get; protected set; }
        public DailyLevelModel[] Levels { get; protected set; }
        public IDate Date { get; protected set; }
        public int StreakLength
        {
            get { return _dailyConfig.StreakLength; }
        }
        public int StreakCounter { get; protected set; }
        public bool EverWon { get; protected set; }
        public DateTime? LastWin { get; protected set; }
	    public int LastWinTimeZoneOffsetHours { get; protected set;}
        /// <summary>
        /// Size of the window of recent picks that a random pick may not repeat; Configure sets it
        /// to 90.
        /// </summary>
        public int MinDaysToLevelRepeat { get; protected set; }

        public VictimConfig[] RandomVictims
        {
            // ToArray builds a new array on each read, so changing the result leaves the config
            // untouched.
            get { return _dailyConfig.RandomVictims.ToArray(); }
        }

        public VictimConfig[] SpecialVictims
        {
            get { return _dailyConfig.SpecialVictims.ToArray(); }
        }

        /// <summary>
        /// Returns the level whose date equals the selected date. If none matches, for example a
        /// selected date outside the generated range, it returns a random level, so two calls can
        /// disagree. SingleOrDefault would throw on two matches, but the consecutive dates assigned
        /// in Configure rule that out.
        /// </summary>
        public DailyLevelModel FindCurrentDailyLevel()
        {
            var model = Levels.SingleOrDefault(l => l.Year == Date.Year 
                                                 && l.Month == Date.Month 
                                                 && l.Day == Date.Day);
            if (model == null)
            {
                int levelIndexToPlay = UnityEngine.Random.Range(0, Levels.Length);
                model = Levels[levelIndexToPlay];
            }

            return model;
        }

        public DailyLevelModel FindLevel(string levelID)
        {
            return Levels.SingleOrDefault(l => l.ID == levelID);
        }

        public bool IsLevelAvailable
        {
            get
            {
                // A win already recorded for the selected date closes the day, even if the level
                // found below is not completed.
                if ( LastWin != null 
                  && LastWin.Value.Year == Date.Year
                  && LastWin.Value.Month == Date.Month
                  && LastWin.Value.Day == Date.Day )
                    return false;

                var model = FindCurrentDailyLevel();
                // For a date outside the generated levels, this answer comes from the randomly
                // chosen fallback level.
                return model != null && !model.Completed;
            }
        }

        public bool IsStreakFull 
        {
            // With a streak length of 7, the seventh completed level makes this true. Further wins
            // keep counting past the length, and it stays true until FinishStreak resets the
            // counter.
            get { return StreakCounter >= StreakLength; }
        }

        /// <summary>
        /// Replaces the selected date, for example with a settable date, so levels and wins can be
        /// tied to days other than today.
        /// </summary>
        public void UseDate(IDate date)
        {
            if (date == null)
                throw new ArgumentNullException("Date object is null");

            Date = date;
        }

        public IEnumerable<ILootItem> FinishStreak()
        {
            // The streak must be full; otherwise no loot is created and the counter is untouched.
            if (!IsStreakFull)
                throw new Exception("No loot drop is available");

            // The counter is reset before the drop is unwrapped, so one full streak is cashed in
            // only once.
            StreakCounter = 0;

            var drop = new DailyDeathLootDrop(Game);
            var itemsDropped = drop.UnwrapItems();
            // Requests a save so the reset counter is written.
            Game.SetSaveFlag();
            return itemsDropped;
        }

        /// <summary>
        /// Called by a daily level when it ends. Only a completed level changes the streak and win
        /// record, but a save is requested either way.
        /// </summary>
        public void FinishedPlayingLevel(DailyLevelModel level)
        {
            if (level == null)
                throw new ArgumentNullException("Daily Level Model is null");

            if (level.Completed)
            {
                // Setting the last win time to the currently selected date rather than today since the player
                // can choose different days from the menu, which will mess up daily streaks.
                var currentDate = new DateTime(Date.Year, Date.Month, Date.Day);

                System.TimeZone currentTimeZone = System.TimeZone.CurrentTimeZone;
                // Only whole hours are kept, so a UTC offset of +5:30 stores 5.
                int offsetHours = currentTimeZone.GetUtcOffset( System.DateTime.Now ).Hours;

                    // Grows by one per completed level; only FinishStreak or loading saved state
                    // lowers it.
                    StreakCounter++;
                EverWon = true;
                LastWin = currentDate;
                LastWinTimeZoneOffsetHours = offsetHours;
            }

            Game.SetSaveFlag();
        }

        protected override void Configure(ConfigBase config, ModelBase parent, int? setIndex)
        {
            base.Configure(config, parent, setIndex);
            _dailyConfig = (DailyConfig)config;
            // The date is captured now and stays fixed until UseDate replaces it.
            Date = new DailyDate();  // Today.
            Game = (GameModel)Parent;

            MinDaysToLevelRepeat = 90;

            // Streak and win fields start empty and are overwritten later if saved state is
            // restored.
            LastWin = null;
	        LastWinTimeZoneOffsetHours = 0;
            StreakCounter = 0;
            EverWon = false;

            var levelConfigs = new List<LevelConfig>();

            // Seeding Unity's shared random generator makes every draw below repeat identically on
            // each run. It also resets the generator for any other code that draws from it
            // afterwards.
            UnityEngine.Random.InitState(1);
            // Sorting by name fixes which file each index refers to, whatever the config order.
            var xmlFiles = _dailyConfig.DailyLevelXmlFiles.OrderBy(f => f.name).ToArray();
            var startDate = new DateTime(2018, 4, 24);
            // Counted in whole days from the current clock, not from the selected date.
            var daysSinceStart = (DateTime.Now - startDate).Days;

            // We need to make sure that there are enough levels
            // to last until the current date.
            const int minDaysToLastToCurrentDate = 100;
            // For example, 10 days since the start gives 110 levels, leaving 100 days of levels
            // ahead of today.
            var totalDaysToPrepare = daysSinceStart + minDaysToLastToCurrentDate;


            // These 27 indices are used as they are for the first 27 days before any random pick,
            // and they enter the recent-picks window like the others.
            var indices_Apr24_to_May20_2018 = new Queue<int>();
            new List<int>("115,146,55,47,20,134,103,74,71,31,111,46,249,12,13,61,171,67,108,118,94,107,84,143,123,183,195"
                          .Split(',')
                          .Select(int.Parse))
                          .ForEach(i => indices_Apr24_to_May20_2018.Enqueue(i));

            
            // Draws 69 values and discards them, moving the seeded sequence forward. Changing the
            // count or removing the loop changes every random pick that follows, and so the level
            // of every later day.
            for (int i = 0; i < 69; ++i)
            {
                UnityEngine.Random.Range(0, xmlFiles.Length);
            }



            var indexHistory = new List<string>();
            var recentIndices = new Queue<int>();
            for (var i = 0; i < totalDaysToPrepare; ++i)
            {
                var levelConfig = ScriptableObject.CreateInstance<LevelConfig>();
                // SetDate later gives the created level model a date-based ID and name.
                levelConfig.InternalID = i.ToString();
                levelConfig.Name_BabelID = i.ToString();

                // Create a level to be played at any specified date
                int levelIndexToPlay = 0;

                if (indices_Apr24_to_May20_2018.Count > 0)
                {
                    levelIndexToPlay = indices_Apr24_to_May20_2018.Dequeue();
                }
                else
                { 
                    // Redraws until the index is outside the recent window, so a random file is
                    // not reused within 90 picks of its last use.
                    do
                    {
                        levelIndexToPlay = UnityEngine.Random.Range(0, xmlFiles.Length);
                    }
                    while (recentIndices.Contains(levelIndexToPlay)); // Make sure it has not been played recently.
                }

                recentIndices.Enqueue(levelIndexToPlay);
                // Keeps only the newest 90 picks; on the 91st, the oldest falls out and becomes
                // eligible again.
                if (recentIndices.Count > MinDaysToLevelRepeat)
                    recentIndices.Dequeue();

                indexHistory.Add(levelIndexToPlay.ToString());

                levelConfig.XmlFile = xmlFiles[levelIndexToPlay];
                levelConfig.LevelDecorationPrefab = _dailyConfig.LevelDecorationPrefab;
                levelConfig.Floor = _dailyConfig.Floor;
                levelConfig.KeepDirectionalWalls = true;
                levelConfigs.Add(levelConfig);
            }

            Levels = CreateChildModels<LevelConfig, DailyLevelModel>(this, levelConfigs);

            var currentDate = startDate;
            // Level i gets the start date plus i days, so dates are consecutive and distinct and
            // match the day count used above.
            foreach (var level in Levels)
            {
                level.SetDate(currentDate);
                currentDate = currentDate.AddDays(1);
            }

            // Groups levels by their date-based ID. Every group caught by the count check is
            // logged with its size before loading fails, so all offenders appear in the console.
            var dupes = Levels.GroupBy(l => l.ID)
                              .Where(g => g.Count() > 2); // GroupBy even detects a single entry as a count of 1.
            if (dupes.Count() > 0)
            {
                foreach (var dupe in dupes)
                    Debug.LogError(string.Format("Duplicate Daily Level ID: '{0}', # of levels with this ID: {1}", dupe.Key, dupe.Count()));

                throw new Exception("Cannot load with duplicate daily level IDs. See Console Log for duplicate IDs.");
            }
        }

        /// <summary>
        /// Saves the streak and win flag, plus only the currently selected day's level; progress on
        /// other days is not written.
        /// </summary>
        public override PersistableObjectBase ToPersistableObject()
        {
            var currentLevel = FindCurrentDailyLevel();
            var result = new PersistDaily
                         {
                             ID = this.ID,
                             StreakCounter = StreakCounter,
                             CurrentDailyLevel = currentLevel != null
                                 ? (PersistLevel)currentLevel.ToPersistableObject()
                                 : null,
                             EverWon = EverWon,
                         };

            if (LastWin != null)
            {
                result.LastWin = LastWin.Value;
                // The time zone offset is saved only alongside a win date.
                result.LastWinTimeZoneOffset = LastWinTimeZoneOffsetHours;
            }

            return result;
        }

        protected override void FromPersistableObjectImplementation(PersistableObjectBase persistableObject)
        {
            var persistDaily = (PersistDaily)persistableObject;

            // Restore currently selected level
            if (persistDaily.CurrentDailyLevel != null)
            {
                // The current level is looked up again and restored only if its ID matches the
                // saved one. This guards against the selected date or the random fallback having
                // changed since saving.
                var currentLevel = FindCurrentDailyLevel();
                if (currentLevel != null && persistDaily.CurrentDailyLevel.ID == currentLevel.ID)
                    currentLevel.FromPersistableObject(persistDaily.CurrentDailyLevel);
            }

            StreakCounter = persistDaily.StreakCounter;
            EverWon = persistDaily.EverWon;

            // A stored win is restored only when its value is positive; otherwise LastWin keeps
            // its existing value.
            if (persistDaily.LastWin.Value > 0)
            {
                LastWin = persistDaily.LastWin;
                LastWinTimeZoneOffsetHours = persistDaily.LastWinTimeZoneOffset;
            }
        }
    }
}
