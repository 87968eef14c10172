/*
 * Holds one news item's title, body, image and link; OpenNewsCommand opens NewsURL through the
 * shell.
 */
using launcher.Core;
using System.Diagnostics;

namespace launcher.MVVM.ViewModel
{
    internal class NewsViewModel : ObservableObject
    {
        public string NewsTitle { get; set; } = null!;
        public string NewsBody { get; set; } = null!;
        public string NewsImage { get; set; } = null!;
        public string NewsURL { get; set; } = null!;

        public RelayCommand OpenNewsCommand { get; }

        public NewsViewModel()
        {
            // UseShellExecute lets the system open the URL with its default handler; NewsURL is
            // read when the command runs, not when it is built.
            OpenNewsCommand = new((o) => Process.Start(new ProcessStartInfo(NewsURL) { UseShellExecute = true }));
        }
    }
}
