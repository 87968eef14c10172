/*
 * Stores the player's settings as indented JSON in settings.json next to the executable and reads
 * them back. Each read deserializes the file anew, so a caller changes its own copy and must save
 * it for the change to last. When the file is absent, a read returns defaults of empty strings,
 * false and 0 without creating the file.
 */
using Newtonsoft.Json;
using System;
using System.IO;

#pragma warning disable IDE1006 // Стили именования
namespace launcher.MVVM.Model
{
    // Настройки игрока в settings.json рядом с exe
    internal class GameSettingsModel
    {
        private static readonly string _settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.json");

        public string GamePath { get; set; } = "";
        public string PlayerName { get; set; } = "";
        public bool IsGameDownloaded { get; set; }
        public int ServerID { get; set; }
        public string BypassVersion { get; set; } = "";

        public static GameSettingsModel getGameSettings()
        {
            if (!File.Exists(_settingsPath))
            {
                return new();
            }
            return JsonConvert.DeserializeObject<GameSettingsModel>(File.ReadAllText(_settingsPath))!;
        }

        public static void saveGameSettings(GameSettingsModel settings)
        {
            File.WriteAllText(_settingsPath, JsonConvert.SerializeObject(settings, Formatting.Indented));
        }
    }
}
