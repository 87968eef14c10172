/*
 * Lets the user pick the game folder and save it to the settings file.
 */
using launcher.MVVM.Model;
using Microsoft.Win32;
using System.Windows;

namespace launcher.MVVM.View
{
    public partial class SettingsWindowView : Window
    {
        public SettingsWindowView()
        {
            InitializeComponent();
            // Shows the saved path, which is empty when no settings exist yet.
            GamePathBox.Text = GameSettingsModel.getGameSettings().GamePath;
        }

        private void Browse_Click(object sender, RoutedEventArgs e)
        {
            OpenFolderDialog dialog = new();
            // ShowDialog returns false or null on cancel, and only true updates the box.
            if (dialog.ShowDialog(this) == true)
            {
                GamePathBox.Text = dialog.FolderName;
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Settings are read again before GamePath is changed so the other saved fields are
            // kept rather than reset to defaults.
            GameSettingsModel settings = GameSettingsModel.getGameSettings();
            settings.GamePath = GamePathBox.Text;
            GameSettingsModel.saveGameSettings(settings);
            Close();
        }
    }
}
