/*
 * Carries one progress report for a file download: its name, percent done, and megabytes received
 * and expected.
 */
using System;

namespace launcher.Core.Events
{
    internal class DownloadProgressChangedEventArgs : EventArgs
    {
        public string FileName { get; init; } = null!;
        public int ProgressPercentage { get; init; }
        // МБ
        public double RecivedWeight { get; init; }
        /// <summary>
        /// Zero when the server sends no Content-Length.
        /// </summary>
        public double TotalFileWeight { get; init; }
    }
}
