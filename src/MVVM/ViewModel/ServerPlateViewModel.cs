/*
 * Backs one server plate: its address built from ip and port, display text, ID and highlight
 * color. Choosing a plate sets the main view model's ServerID and repaints every plate in
 * ServersList, white for the chosen one and #555555 for the rest.
 */
using launcher.Core;

namespace launcher.MVVM.ViewModel
{
    internal class ServerPlateViewModel : ObservableObject
    {
        private const string ServerColor = "#555555";

        public string ServerAddress { get; }
        public string ServerLogoText { get; set; } = null!;
        public int ServerID { get; set; }

        private string _choosedServerColor = ServerColor;
        public string ChoosedServerColor
        {
            get => _choosedServerColor;
            set
            {
                _choosedServerColor = value;
                NotifyPropertyChanged(nameof(ChoosedServerColor));
            }
        }

        public RelayCommand ChooseServerCommand { get; }

        public ServerPlateViewModel(string ip, ushort port)
        {
            ServerAddress = $"{ip}:{port}";
            ChooseServerCommand = new((o) =>
            {
                // ServerID is read when the command runs, so it must be set before the plate is
                // chosen.
                MainViewModel.Instance.ServerID = ServerID;
                foreach (var server in MainViewModel.Instance.ServersList)
                {
                    server.ChoosedServerColor = server == this ? "#ffffff" : ServerColor;
                }
            });
        }
    }
}
