/*
 * Downloads files over HTTP into a folder, streaming each one to disk and raising ProgressChanged
 * after every chunk written. A list of relative names is fetched one after another by appending
 * each name to a base URL, while a single archive is saved as game.zip. One HttpClient is shared
 * by all instances. A failed status throws before the target file is created, and any failure in a
 * list stops the downloads after it.
 */
using launcher.Core.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace launcher.Core.Modules
{
    internal class DownloaderNew
    {
        private static readonly HttpClient _client = new();

        public event Action<object, DownloadProgressChangedEventArgs>? ProgressChanged;

        public Task DownloadFilesAsync(string url, string path, Dictionary<string, string> files)
        {
            // Only the keys, the relative paths, are used; the hash values play no part in
            // downloading.
            return DownloadFilesAsync(url, path, files.Keys.ToArray());
        }

        public async Task DownloadFilesAsync(string url, string path, string[] files)
        {
            // Empty names are skipped, so splitting an empty change list on '\n' gives one empty
            // entry and no request.
            foreach (string file in files.Where(f => f != ""))
            {
                await downloadFileAsync(url + file, path, file);
            }
        }

        public Task DownloadZipFileAsync(string url, string path)
        {
            return downloadFileAsync(url, path, "game.zip");
        }

        private async Task downloadFileAsync(string url, string path, string fileName)
        {
            string target = Path.Combine(path, fileName);
            // Creates nested folders such as data for 'data/gta.dat' before the file is opened.
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            using HttpResponseMessage response = await _client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            // A missing length gives 0, which makes both the percentage and the total size report
            // 0.
            long total = response.Content.Headers.ContentLength ?? 0;
            long received = 0;
            byte[] buffer = new byte[81920];
            int read;
            await using Stream source = await response.Content.ReadAsStreamAsync();
            await using FileStream destination = File.Create(target);
            while ((read = await source.ReadAsync(buffer)) > 0)
            {
                await destination.WriteAsync(buffer.AsMemory(0, read));
                received += read;
                // Example: 40960 of 81920 bytes received gives 50 percent, 0.04 MB received and
                // 0.08 MB total after rounding.
                ProgressChanged?.Invoke(this, new()
                {
                    FileName = fileName,
                    ProgressPercentage = total > 0 ? (int)(received * 100 / total) : 0,
                    RecivedWeight = Math.Round(received / 1048576.0, 2),
                    TotalFileWeight = Math.Round(total / 1048576.0, 2)
                });
            }
        }
    }
}
