/*
 * Main window: it creates its own view model and routes closing to the main view model's CloseApp
 * command.
 */
using launcher.MVVM.ViewModel;
using System.Windows;

namespace launcher.MVVM.View
{
    public partial class MainWindow : Window
    {
        public static MainWindow Instance = null!;

        public MainWindow()
        {
            Instance = this;
            InitializeComponent();
            DataContext = new MainWindowViewModel();
            Closing += (s, e) => MainViewModel.Instance.CloseApp.Execute(null);
        }
    }
}
