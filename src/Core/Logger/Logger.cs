/*
 * Appends one timestamped, tagged line per call to launcher.log in the app base directory.
 */
using System;
using System.IO;

namespace launcher.Core.Logger
{
    internal static class Logger
    {
        private static readonly object _lock = new();
        private static readonly string _logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launcher.log");

        public static void WriteLog(string message, string tag)
        {
            // The lock keeps concurrent callers in this process from interleaving or colliding on
            // the file.
            lock (_lock)
            {
                File.AppendAllText(_logPath, $"[{DateTime.Now:yyyy-MM-dd HH:mm:ss}] [{tag}] {message}{Environment.NewLine}");
            }
        }
    }
}
