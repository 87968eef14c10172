/*
 * Top-level view model exposing the launcher name and the main view model; the constructor records
 * itself in MainWindowSelf and creates MainVM.
 */
using launcher.Core;

namespace launcher.MVVM.ViewModel
{
    internal class MainWindowViewModel : ObservableObject
    {
        public static MainWindowViewModel MainWindowSelf = null!;

        string _launcherName = null!;
        public string LauncherName
        {
            get => _launcherName;
            set
            {
                _launcherName = value;
                // Notifies so that bound views show the new name.
                NotifyPropertyChanged(nameof(LauncherName));
            }
        }

        public MainViewModel MainVM { get; }

        public MainWindowViewModel()
        {
            MainWindowSelf = this;
            MainVM = new();
        }
    }
}
