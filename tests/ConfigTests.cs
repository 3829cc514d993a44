/*
 * Checks the shipped game configuration and the locale tables, with each test first calling
 * TestHost.FreshStart so nothing from an earlier test carries over. The first test follows every
 * reference from series to episodes, levels, daily files, characters, store and weapons, and
 * requires each one to land on an object that the same config holds.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void ShippedGameConfigResolvesItsWholeGraph()
        {
            TestHost.FreshStart();
            var config = TestHost.LoadGameConfig();

            var episodes = config.Series.SelectMany(s => s.Episodes).ToList();
            Assert.Equal(2, episodes.Count);
            // Each level's XmlFile must contain a level element, so an empty or wrongly assigned
            // asset fails here and not in play.
            Assert.All(episodes.SelectMany(e => e.Levels), l => Assert.Contains("<level", l.XmlFile.text));
            Assert.All(config.DailyConfig.DailyLevelXmlFiles, f => Assert.Contains("<level", f.text));
            Assert.All(episodes, e => Assert.Contains(e.DefaultCharacter, config.Characters));
            Assert.True(episodes[1].RequiresPurchase);

            var store = config.StoreConfig;
            // Assert.Same, not Equal: the episode on sale must be the very episode object in the
            // series list.
            Assert.Same(episodes[1], store.EpisodesForSale.Single().Episode);
            Assert.Contains(store.StandaloneCharactersForSale.Single().Character, config.Characters);
            Assert.Same(store.WeaponPacksForSale.Single(), store.DLCPacksForSale.Single().WeaponPacks.Single());
            Assert.Contains(config.StartingWeapon, config.WeaponList.AllWeapons);
        }

        [Fact]
        public void LocalizationTranslatesFromTheLocaleTable()
        {
            TestHost.FreshStart();
            LocalizationManager.Instance.SetLocale("english");
            Assert.Equal("Music Volume", LocalizationManager.Instance.Translate("setting_music_volume"));
            // An unknown key comes back as itself, not empty or null.
            Assert.Equal("no_such_key", LocalizationManager.Instance.Translate("no_such_key"));

            LocalizationManager.Instance.SetLocale("german");
            Assert.Equal("german", LocalizationManager.Instance.GetLanguage());
            Assert.Equal("Musiklautstärke", LocalizationManager.Instance.Translate("setting_music_volume"));
            // A language without its own table reads the English one.
            LocalizationManager.Instance.SetLocale("french");
            Assert.Equal("Music Volume", LocalizationManager.Instance.Translate("setting_music_volume"));
        }
    }
}
