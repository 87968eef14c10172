/*
 * Checks logging, the launcher.json shipped with the tests, and settings round trips, all against
 * files in the test output folder. Parallel runs are turned off for the whole assembly because
 * these tests and the install tests use settings.json and launcher.log at fixed paths.
 */
using launcher.Core.Logger;
using launcher.MVVM.Model;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace launcher.Tests
{
    public class ModelTests
    {
        [Fact]
        public void WriteLogAppendsEachLine()
        {
            string log = Path.Combine(AppContext.BaseDirectory, "launcher.log");
            // Deleting first means only this test's two lines are counted; Delete does nothing if
            // the file is absent.
            File.Delete(log);

            Logger.WriteLog("первая", "test");
            Logger.WriteLog("вторая", "test");

            string[] lines = File.ReadAllLines(log);
            Assert.Equal(2, lines.Length);
            // EndsWith skips the timestamp, which differs on each run.
            Assert.EndsWith("[test] первая", lines[0]);
            Assert.EndsWith("[test] вторая", lines[1]);
        }

        [Fact]
        public void ShippedLauncherJsonLoads()
        {
            // Reading this field is what loads launcher.json from the test output folder.
            LauncherModel model = LauncherModel.LauncherModelSelf;

            Assert.Equal("Мой сервер", model.launcher_name);
            Assert.Equal(new[] { "127.0.0.1:7777", "127.0.0.1:7778", "127.0.0.1:7779" }, model.launcher_ips);
            Assert.Equal(0, model.launcher_download_type);
            Assert.True(model.launcher_game_protect);
            Assert.Equal("http://localhost:8000/game/", model.launcher_gameurl);
            Assert.Equal("http://localhost:8000/", model.launcher_buttons!["Сайт"]);
            Assert.Equal(model.launcher_news_images.Length, model.launcher_news_urls.Length);
        }

        [Fact]
        public void SettingsAreReadBackAndMissingFileGivesDefaults()
        {
            // Removing the file makes the next read fall back to defaults.
            File.Delete(Path.Combine(AppContext.BaseDirectory, "settings.json"));
            GameSettingsModel settings = GameSettingsModel.getGameSettings();
            Assert.Equal(("", "", false, 0, ""), (settings.GamePath, settings.PlayerName, settings.IsGameDownloaded, settings.ServerID, settings.BypassVersion));

            // These values are then read back from disk to show they survive serialization.
            GameSettingsModel.saveGameSettings(new() { GamePath = @"C:\Game\", PlayerName = "Ivan_Petrov", IsGameDownloaded = true, ServerID = 2, BypassVersion = "1" });

            settings = GameSettingsModel.getGameSettings();
            Assert.Equal((@"C:\Game\", "Ivan_Petrov", true, 2, "1"), (settings.GamePath, settings.PlayerName, settings.IsGameDownloaded, settings.ServerID, settings.BypassVersion));
        }
    }
}
