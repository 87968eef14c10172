/*
 * Exercises downloading and validation against a small HTTP file server on loopback that serves
 * the server folder of the test output. Each test gets a fresh temporary Game folder written into
 * settings.json, which is where CheckModificatedFiles looks. The tests cover a full listed
 * download, a partial one limited to missing and changed files, and a single archive download that
 * lands as game.zip or throws on 404. The server logs every requested path so tests can count
 * fetches.
 */
using launcher.Core.Modules;
using launcher.MVVM.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace launcher.Tests
{
    // Ход installGame() против stubs/server, отданного по loopback
    public class InstallTests : IDisposable
    {
        /// <summary>
        /// Going by the assertions, files.json here lists data/gta.dat, gta_sa.exe and samp.exe,
        /// and game holds those files.
        /// </summary>
        private static readonly string ServerRoot = Path.Combine(AppContext.BaseDirectory, "server");
        private readonly FileServer _server = new(ServerRoot);
        /// <summary>
        /// The Game folder itself is not created here; the downloader or the test creates it.
        /// </summary>
        private readonly string _gamePath = Path.Combine(Directory.CreateTempSubdirectory().FullName, "Game");

        public InstallTests()
        {
            // Saving the path is what points FilesValidator at this test's folder, since it reads
            // GamePath from settings.
            GameSettingsModel.saveGameSettings(new() { GamePath = _gamePath });
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task DownloadType0InstallsEveryListedFile()
        {
            FilesValidator validator = new();
            DownloaderNew downloader = new();
            List<(string, int)> progress = new();
            // Collects every progress report as a pair of name and percent.
            downloader.ProgressChanged += (s, e) => progress.Add((e.FileName, e.ProgressPercentage));

            var files = validator.GetFilesDictionary(_server.Url + "files.json");
            await downloader.DownloadFilesAsync(_server.Url + "game/", _gamePath, files);

            Assert.Equal(3, files.Count);
            Assert.True(File.Exists(Path.Combine(_gamePath, "data", "gta.dat")));
            // An empty result means every listed file exists and matches its hash.
            Assert.Equal("", validator.CheckModificatedFiles(files));
            // Reaching 100 percent shows that a Content-Length was sent and the whole body was
            // written.
            Assert.Contains(("gta_sa.exe", 100), progress);
        }

        [Fact]
        public async Task ProtectFetchesOnlyChangedAndMissingFiles()
        {
            FilesValidator validator = new();
            DownloaderNew downloader = new();
            // Sets up one matching file (samp.exe), one changed file (gta_sa.exe) and one missing
            // file (data/gta.dat).
            Directory.CreateDirectory(_gamePath);
            File.Copy(Path.Combine(ServerRoot, "game", "samp.exe"), Path.Combine(_gamePath, "samp.exe"));
            File.WriteAllText(Path.Combine(_gamePath, "gta_sa.exe"), "изменён");

            var files = validator.GetFilesDictionary(_server.Url + "files.json");
            string modFiles = validator.CheckModificatedFiles(files);
            // Sorted because dictionary order is not fixed.
            Assert.Equal(new[] { "data/gta.dat", "gta_sa.exe" }, modFiles.Split('\n').Order());

            await downloader.DownloadFilesAsync(_server.Url + "game/", _gamePath, modFiles.Split('\n'));
            // Only the two differing files were fetched, besides files.json.
            Assert.Equal(new[] { "files.json", "game/data/gta.dat", "game/gta_sa.exe" }, _server.Requests.Order());

            // After the fetch nothing differs, so the list is empty, the second call requests
            // nothing and the count stays at 3.
            modFiles = validator.CheckModificatedFiles(files);
            await downloader.DownloadFilesAsync(_server.Url + "game/", _gamePath, modFiles.Split('\n'));
            Assert.Equal("", modFiles);
            Assert.Equal(3, _server.Requests.Count);
        }

        [Fact]
        public async Task ZipLandsAsGameZipAndMissingFileFails()
        {
            // Rebuilds game.zip from the game folder on each run; File.Delete does nothing when
            // the file is absent.
            File.Delete(Path.Combine(ServerRoot, "game.zip"));
            ZipFile.CreateFromDirectory(Path.Combine(ServerRoot, "game"), Path.Combine(ServerRoot, "game.zip"));
            DownloaderNew downloader = new();

            // The file is saved as game.zip under _gamePath whatever the URL's name.
            await downloader.DownloadZipFileAsync(_server.Url + "game.zip", _gamePath);

            using (ZipArchive archive = ZipFile.OpenRead(Path.Combine(_gamePath, "game.zip")))
            {
                Assert.NotNull(archive.GetEntry("data/gta.dat"));
            }
            // The server's 404 makes EnsureSuccessStatusCode throw HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => downloader.DownloadZipFileAsync(_server.Url + "missing.zip", _gamePath));
        }

        // Раздаёт файлы папки по http://127.0.0.1 и запоминает запрошенные пути
        private sealed class FileServer : IDisposable
        {
            private readonly HttpListener _listener = new();
            public readonly List<string> Requests = new();
            public string Url { get; }

            public FileServer(string root)
            {
                // Binding port 0 lets the OS pick a free port; the probe is stopped so
                // HttpListener can take that port.
                TcpListener probe = new(IPAddress.Loopback, 0);
                probe.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
                probe.Stop();
                _listener.Prefixes.Add(Url);
                _listener.Start();
                // Serves requests one at a time on a background task while the listener is
                // running.
                Task.Run(async () =>
                {
                    while (_listener.IsListening)
                    {
                        HttpListenerContext context = await _listener.GetContextAsync();
                        // E.g. /game/data/gta.dat becomes game/data/gta.dat, which is both the
                        // logged request and the path under root.
                        string path = context.Request.Url!.AbsolutePath.TrimStart('/');
                        // Locked because the handler task adds entries while tests may read the
                        // list.
                        lock (Requests) Requests.Add(path);
                        string file = Path.Combine(root, path);
                        if (File.Exists(file))
                        {
                            byte[] data = File.ReadAllBytes(file);
                            context.Response.ContentLength64 = data.Length;
                            await context.Response.OutputStream.WriteAsync(data);
                        }
                        else
                            context.Response.StatusCode = 404;
                        // Close completes the response so the client receives it.
                        context.Response.Close();
                    }
                });
            }

            public void Dispose() => _listener.Close();
        }
    }
}
