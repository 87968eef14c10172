/*
 * Holds launcher configuration read from launcher.json in the base directory. The static
 * LauncherModelSelf is loaded once, on first use of the type, so later edits to the file are not
 * seen until restart. Property names match the JSON keys as written.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

#pragma warning disable IDE1006 // Стили именования
namespace launcher.MVVM.Model
{
    // Настройки лаунчера из launcher.json рядом с exe
    internal class LauncherModel
    {
        /// <summary>
        /// A missing or unreadable file throws here, and the exception surfaces as a
        /// TypeInitializationException at the first use of the class.
        /// </summary>
        public static LauncherModel LauncherModelSelf = JsonConvert.DeserializeObject<LauncherModel>(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launcher.json")))!;

        public string launcher_name { get; set; } = null!;
        public string[] launcher_ips { get; set; } = null!;
        public int launcher_game { get; set; }
        /// <summary>
        /// Declared nullable, unlike the other reference members, so the key may be left out.
        /// </summary>
        public Dictionary<string, string>? launcher_buttons { get; set; }
        public int launcher_download_type { get; set; }
        public string launcher_game_hashurl { get; set; } = null!;
        public bool launcher_game_protect { get; set; }
        public string launcher_gameurl { get; set; } = null!;
        public string? launcher_logo { get; set; }
        public string[] launcher_news_images { get; set; } = null!;
        public string[] launcher_news_titles { get; set; } = null!;
        public string[] launcher_news_texts { get; set; } = null!;
        public string[] launcher_news_urls { get; set; } = null!;
        public string launcher_url_bypass { get; set; } = null!;
        public string launcher_version_bypass { get; set; } = null!;
    }
}
