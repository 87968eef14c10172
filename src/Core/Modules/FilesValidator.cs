/*
 * Compares local game files with a server-supplied map of relative path to MD5 hex. The map is
 * fetched as JSON, blocking until the response arrives. The check hashes each listed file under
 * the saved GamePath and returns the keys of missing or differing files joined by '\n', or an
 * empty string when every file matches.
 */
using launcher.MVVM.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;

namespace launcher.Core.Modules
{
    internal class FilesValidator
    {
        // Список: относительный путь файла -> MD5
        public Dictionary<string, string> GetFilesDictionary(string hashUrl)
        {
            using HttpClient client = new();
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(client.GetStringAsync(hashUrl).Result)!;
        }

        // Пути отсутствующих и изменённых файлов через '\n'
        public string CheckModificatedFiles(Dictionary<string, string> files)
        {
            string gamePath = GameSettingsModel.getGameSettings().GamePath;
            List<string> modificated = new();
            foreach (var file in files)
            {
                string path = Path.Combine(gamePath, file.Key);
                // Case is ignored so that a lower-case hash in the list still matches the
                // upper-case output of Convert.ToHexString.
                if (!File.Exists(path) || !getFileHash(path).Equals(file.Value, StringComparison.OrdinalIgnoreCase))
                {
                    modificated.Add(file.Key);
                }
            }
            return string.Join('\n', modificated);
        }

        private static string getFileHash(string path)
        {
            using FileStream stream = File.OpenRead(path);
            return Convert.ToHexString(MD5.HashData(stream));
        }
    }
}
