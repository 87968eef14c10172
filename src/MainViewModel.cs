/*
 * Main-window view model of a game launcher. It turns the launcher configuration
 * (`LauncherModel.LauncherModelSelf`) and the persisted game settings (`GameSettingsModel`) into
 * bindable state: header link buttons, a news carousel, a server list, the player nickname and
 * download progress. The `AppStatus` setter is the central state machine: every status decides the
 * main button caption, whether the button is enabled and the status line. The main button either
 * installs the game (file by file, or one zip that is then extracted) or launches it per game type
 * by writing registry values and starting a process. For two game types, missing or outdated extra
 * files are fetched as `bypass.zip`, extracted, and the game is launched again.
 * `_gameSettingsModel` is shared by all of this: it is reloaded through `getGameSettings` at
 * several points and saved after each change. The constructor's order therefore matters, because
 * setters write into that model.
 */
using Microsoft.Win32;
using launcher.Core;
using launcher.Core.Enums;
using launcher.Core.Events;
using launcher.Core.Logger;
using launcher.Core.Modules;
using launcher.MVVM.Model;
using launcher.MVVM.View;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

#pragma warning disable IDE1006 // Стили именования
namespace launcher.MVVM.ViewModel
{
    /// <summary>
    /// Observable view model bound by the main view. It raises change notifications through the
    /// `ObservableObject` base, and the constructor publishes the latest instance in the static
    /// `Instance` field.
    /// </summary>
    internal class MainViewModel : ObservableObject
    {
        /// <summary>
        /// Slot 0 shows or hides the whole upper panel. Slots 1 to 5 each show or hide one header
        /// button; `initUserButtons` fills them.
        /// </summary>
        private ObservableCollection<Visibility> _upperPanelVisibility = null!;
        /// <summary>
        /// Holds one caption per configured header button, in the same order as
        /// `UpperButtonCommands`.
        /// </summary>
        private ObservableCollection<string> _buttonText = null!;
        /// <summary>
        /// Holds one command per header button, at the same index as its caption in `ButtonText`.
        /// </summary>
        private ObservableCollection<RelayCommand> _upperButtonCommands = null!;

        public ObservableCollection<Visibility> UpperPanelVisibility
        {
            get => _upperPanelVisibility;
            set
            {
                _upperPanelVisibility = value;
                NotifyPropertyChanged(nameof(UpperPanelVisibility));
            }
        }
        public ObservableCollection<string> ButtonText
        {
            get => _buttonText;
            set
            {
                _buttonText = value;
                NotifyPropertyChanged(nameof(ButtonText));
            }
        }

        public ObservableCollection<RelayCommand> UpperButtonCommands
        {
            get => _upperButtonCommands;
            set
            {
                _upperButtonCommands = value;
                NotifyPropertyChanged(nameof(UpperButtonCommands));
            }
        }

        /// <summary>
        /// The constructor copies the launcher name here and also pushes it to
        /// `MainWindowViewModel.MainWindowSelf`.
        /// </summary>
        string _launcherName = null!;
        public string LauncherName
        {
            get => _launcherName;
            set
            {
                _launcherName = value;
                NotifyPropertyChanged(nameof(LauncherName));
            }
        }

        /// <summary>
        /// Holds the index into `_launcherModel.launcher_ips` that `startGame` connects to.
        /// </summary>
        int _serverID;
        public int ServerID
        {
            get => _serverID;
            set
            {
                _serverID = value;
                NotifyPropertyChanged(nameof(ServerID));
                // Mirrors the choice into the settings model but does not save it. It is persisted
                // later, when the nickname is set or when `CloseApp` runs. For this reason
                // `_gameSettingsModel` must already be loaded before `ServerID` is assigned.
                _gameSettingsModel.ServerID = value;
            }
        }


        /// <summary>
        /// Static handle to the most recently constructed view model, assigned first thing in the
        /// constructor.
        /// </summary>
        public static MainViewModel Instance = null!;
        /// <summary>
        /// Launcher configuration: download type, URLs, server endpoints, news arrays, game type
        /// and bypass version.
        /// </summary>
        private LauncherModel _launcherModel = null!;
        /// <summary>
        /// Working copy of the persisted settings. Several methods replace it with a fresh
        /// `getGameSettings()` result before reading it.
        /// </summary>
        private GameSettingsModel _gameSettingsModel = null!;

        private ObservableCollection<ServerPlateViewModel> _serversList = null!;
        public ObservableCollection<ServerPlateViewModel> ServersList
        {
            get => _serversList;
            set
            {
                _serversList = value;
                NotifyPropertyChanged(nameof(ServersList));
            }
        }
        /// <summary>
        /// Shown only while the nickname contains an underscore. It stays hidden for an empty name.
        /// </summary>
        private Visibility _nickVisibility = Visibility.Hidden;
        public Visibility NickVisibility
        {
            get => _nickVisibility;
            set
            {
                _nickVisibility = value;
                NotifyPropertyChanged(nameof(NickVisibility));
            }
        }
        /// <summary>
        /// Colour for the nickname field. The `PlayerNickName` setter switches it between two
        /// values depending on whether the name contains an underscore.
        /// </summary>
        private string _isNickTrueColor = "#000000";
        public string IsNickTrueColor
        {
            get => _isNickTrueColor;
            set
            {
                _isNickTrueColor = value;
                NotifyPropertyChanged(nameof(IsNickTrueColor));
            }
        }

        /// <summary>
        /// Always set to the opposite of `NickVisibility` by the `PlayerNickName` setter.
        /// </summary>
        private Visibility _accountIconVisibility;
        public Visibility AccIconVisibility
        {
            get => _accountIconVisibility;
            set
            {
                _accountIconVisibility = value;
                NotifyPropertyChanged(nameof(AccIconVisibility));
            }
        }
        private string _playerNickName = null!;
        /// <summary>
        /// Besides storing the name, this setter recomputes the application status and persists the
        /// name. The constructor relies on this when it assigns the saved name.
        /// </summary>
        public string PlayerNickName
        {
            get => _playerNickName;
            set
            {
                _playerNickName = value;
                // For an empty name, the tip is shown, the status becomes `eGameNickname` (which
                // disables the start button), and the early return skips the property notification
                // and the save.
                if (_playerNickName.Length <= 0)
                {
                    IsNickTipShown = true;
                    AppStatus = E_ApplicationStatus.eGameNickname;
                    NickVisibility = Visibility.Hidden;
                    AccIconVisibility = Visibility.Visible;
                    return;
                }
                else
                {
                    IsNickTipShown = false;
                    // Re-enables the button first. The `AppStatus` assignment just below may turn
                    // it off again, for example for `eGamePathError`.
                    IsStartButtonEnabled = true;

                    // The branches are checked in order and the first match wins. Example: path
                    // "D:\Game" with `IsGameDownloaded` false gives `eGameNotFoundError`, even if
                    // gta_sa.exe is present there.
                    if ((GameSettingsModel.getGameSettings().IsGameDownloaded == false 
                        && GameSettingsModel.getGameSettings().GamePath != string.Empty)
                        || !File.Exists(GameSettingsModel.getGameSettings().GamePath + @"/gta_sa.exe"))
                    {
                        AppStatus = E_ApplicationStatus.eGameNotFoundError;
                    }
                    else if (GameSettingsModel.getGameSettings().GamePath == string.Empty)
                    {
                        AppStatus = E_ApplicationStatus.eGamePathError;
                    }
                    else
                        AppStatus = E_ApplicationStatus.eGameReadyToPlay;

                    // Only the presence of an underscore is checked. Example: "Ivan_Petrov"
                    // switches to the nickname badge; "Ivan" keeps the account icon.
                    if (_playerNickName.Contains("_"))
                    {
                        IsNickTrueColor = "#138808";
                        AccIconVisibility = Visibility.Hidden;
                        NickVisibility = Visibility.Visible;
                    }
                    else
                    {
                        IsNickTrueColor = "#808080";
                        AccIconVisibility = Visibility.Visible;
                        NickVisibility = Visibility.Hidden;
                    }

                    // The name is written into the shared settings model and saved at once, so it
                    // survives without `CloseApp` running.
                    _gameSettingsModel.PlayerName = _playerNickName;
                    GameSettingsModel.saveGameSettings(_gameSettingsModel ?? throw new Exception("Ошибка геймсеттингс"));
                }
                NotifyPropertyChanged(nameof(PlayerNickName));
            }
        }

        /// <summary>
        /// True whenever the nickname is empty. `AppStatus` also sets it for `eGameNickname`, but
        /// nothing in that setter clears it.
        /// </summary>
        private bool _isNickTipShown;
        public bool IsNickTipShown
        {
            get => _isNickTipShown;
            set
            {
                _isNickTipShown = value;
                NotifyPropertyChanged(nameof(IsNickTipShown));
            }
        }

        /// <summary>
        /// Index of the news item on display. `LeftNewsButton`, `RightNewsButton`,
        /// `changeAnimations` and `Storyboard_Completed` all share it.
        /// </summary>
        private int newsIndex = 0;
        /// <summary>
        /// Filled once by `initNewsList`. Only entries with a non-empty image are kept, so
        /// positions may differ from the launcher arrays.
        /// </summary>
        private ObservableCollection<NewsViewModel>? _newsList = null!;
        public ObservableCollection<NewsViewModel>? NewsList
        {
            get => _newsList;
            set
            {
                _newsList = value;
                NotifyPropertyChanged(nameof(NewsList));
            }
        }

        /// <summary>
        /// Holds the `NewsViewModel` currently bound to the news area. It is typed `object` and set
        /// only from `NewsList` elements.
        /// </summary>
        private object newsView = null!;
        public object CurrentNews
        {
            get { return newsView; }
            set
            {
                newsView = value;
                NotifyPropertyChanged(nameof(CurrentNews));
            }
        }
        /// <summary>
        /// Left and right carousel commands. Wrapping past the first item happens in the lambda;
        /// wrapping past the last item happens in `changeAnimations`.
        /// </summary>
        public RelayCommand LeftNewsButton { get; set; } = null!;
        public RelayCommand RightNewsButton { get; set; } = null!;

        /// <summary>
        /// A percentage from 0 to 100, taken from progress events. It is forced to 100 on ready and
        /// 0 when the game is not found.
        /// </summary>
        private double _downloadingProgressValue;
        public double DownloadingProgressValue
        {
            get => _downloadingProgressValue;
            set
            {
                _downloadingProgressValue = value;
                NotifyPropertyChanged(nameof(DownloadingProgressValue));
            }
        }

        /// <summary>
        /// Text form of the same percentage with a "%" suffix. It is emptied when the game is not
        /// found.
        /// </summary>
        private string _downloadingProgressPercentage = null!;
        public string DownloadingProgressPercentage
        {
            get => _downloadingProgressPercentage;
            set
            {
                _downloadingProgressPercentage = value;
                NotifyPropertyChanged(nameof(DownloadingProgressPercentage));

            }
        }

        /// <summary>
        /// The status line under the progress bar. Both `AppStatus` and the progress handlers
        /// overwrite it, so the most recent writer wins.
        /// </summary>
        private string _downloadingFileName = "";
        public string DownloadingFileName
        {
            get => _downloadingFileName;
            set
            {
                _downloadingFileName = value;
                NotifyPropertyChanged(nameof(DownloadingFileName));
            }
        }

        /// <summary>
        /// Received and total size text, written only by the progress handlers.
        /// </summary>
        private string _downloadingFileSize = null!;
        public string DownloadingFileSize
        {
            get => _downloadingFileSize;
            set
            {
                _downloadingFileSize = value;
                NotifyPropertyChanged(nameof(DownloadingFileSize));
            }
        }

        /// <summary>
        /// Made visible by every progress handler except the bypass one, and hidden again only by
        /// `eGameReadyToPlay`.
        /// </summary>
        private Visibility _isTooltipVisible = Visibility.Hidden;
        public Visibility IsTooltipVisible
        {
            get => _isTooltipVisible;
            set
            {
                _isTooltipVisible = value;
                NotifyPropertyChanged(nameof(IsTooltipVisible));
            }
        }

        /// <summary>
        /// Indexed directly by `launcher_game`, the same integer that `startGame` casts to
        /// `E_GameType`. The position of each label must therefore match that enum value. An
        /// out-of-range value throws inside the constructor's try block.
        /// </summary>
        private string[] game_versions = new string[] {
            "SAMP 0.3.7",
        "CRMP 0.3e",
        "CRMP 0.3.7",
        "SAMP [R]",
        "SAMP [A]"
        };

        private string _gameVersionText = null!;
        public string GameVersionText
        {
            get => _gameVersionText;
            set
            {
                _gameVersionText = value;
                NotifyPropertyChanged(nameof(GameVersionText));
            }
        }
        /// <summary>
        /// Opens the settings dialog modally, then recomputes the status from the reloaded
        /// settings.
        /// </summary>
        public RelayCommand SettingsButtonCommand { get; set; } = null!;

        /// <summary>
        /// Caption of the main button, set only by the `AppStatus` setter.
        /// </summary>
        private string _startButtonStatus = null!;
        public string StartButtonStatus
        {
            get => _startButtonStatus;
            set
            {
                _startButtonStatus = value;
                NotifyPropertyChanged(nameof(StartButtonStatus));
            }
        }
        /// <summary>
        /// Installs the game when it is missing or not marked as downloaded; otherwise launches it.
        /// </summary>
        public RelayCommand MainButtonCommand { get; set; } = null!;

        /// <summary>
        /// Bound to the main button's enabled state. Both the `AppStatus` setter and the nickname
        /// setter change it.
        /// </summary>
        private bool _isStartButtonEnabled = true;
        public bool IsStartButtonEnabled
        {
            get => _isStartButtonEnabled;
            set
            {
                _isStartButtonEnabled = value;
                NotifyPropertyChanged(nameof(IsStartButtonEnabled));
            }
        }

        private E_ApplicationStatus _appStatus;
        /// <summary>
        /// Every status assigns its own combination of caption, enabled flag and status text. Any
        /// property a case does not set keeps its previous value. Example: `eGameDownloading`
        /// changes only the caption and the flag, leaving the file name to the progress handlers;
        /// `eAppError` leaves the enabled flag as it was.
        /// </summary>
        public E_ApplicationStatus AppStatus
        {
            get => _appStatus;
            set
            {
                _appStatus = value;
                // Setters of several bound properties run from here, and some callers run on
                // thread-pool threads inside `Task.Run`.
                switch (_appStatus)
                {
                    case E_ApplicationStatus.eGameReadyToPlay:
                        StartButtonStatus = "Играть";
                        IsStartButtonEnabled = true;
                        DownloadingFileName = "Обновление не требуется";
                        DownloadingProgressPercentage = "100%";
                        DownloadingProgressValue = 100;
                        IsTooltipVisible = Visibility.Hidden;
                        break;
                    case E_ApplicationStatus.eGameDownloading:
                        StartButtonStatus = "Скачивание";
                        IsStartButtonEnabled = false;
                        break;
                    case E_ApplicationStatus.eGameFilesChecking:
                        StartButtonStatus = "Проверка";
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Проверка файлов игры";
                        break;
                    case E_ApplicationStatus.eGameHashChecking:
                        StartButtonStatus = "Проверка";
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Проверка целостности сборки";
                        break;
                    case E_ApplicationStatus.eGameHashError:
                        StartButtonStatus = "Обновить";
                        IsStartButtonEnabled = true;
                        DownloadingFileName = "Ошибка целостности сборки, переустановите игру в настройках";
                        break;
                    case E_ApplicationStatus.eNeedUpdateGame:
                        StartButtonStatus = "Обновить";
                        IsStartButtonEnabled = true;
                        DownloadingFileName = "Доступна новая версия";
                        break;
                    case E_ApplicationStatus.eNeedGameBypass:
                        StartButtonStatus = "Обновить";
                        IsStartButtonEnabled = true;
                        DownloadingFileName = "Отсутствует bypass";
                        break;
                    case E_ApplicationStatus.eGameBypassDownloading:
                        StartButtonStatus = "Ожидайте";
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Cкачивание bypass";
                        break;
                    case E_ApplicationStatus.eGameUpdateDownloading:
                        StartButtonStatus = "Ожидайте";
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Cкачивание обновления";
                        break;
                    case E_ApplicationStatus.eGameUnzipping:
                        StartButtonStatus = "Ожидайте";
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Не закрывайте лаунчер, идет распаковка";
                        break;
                    case E_ApplicationStatus.eByPassUnzipping:
                        StartButtonStatus = "Ожидайте";
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Не закрывайте лаунчер. bypass.zip";
                        break;
                    case E_ApplicationStatus.eGameNickname:
                        StartButtonStatus = "Ошибка";
                        IsNickTipShown = true;
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Проверьте ник!";
                        break;
                    case E_ApplicationStatus.eEmptyServerID:
                        DownloadingFileName = "Выберите сервер!";
                        IsStartButtonEnabled = true;
                        break;
                    case E_ApplicationStatus.eGamePathError:
                        StartButtonStatus = "Ошибка";
                        IsStartButtonEnabled = false;
                        DownloadingFileName = "Проверьте путь!";
                        break;
                    case E_ApplicationStatus.eGameNotFoundError:
                        StartButtonStatus = "Скачать";
                        IsStartButtonEnabled = true;
                        DownloadingFileName = "Игра не найдена";
                        DownloadingProgressValue = 0;
                        DownloadingProgressPercentage = "";
                        break;
                    case E_ApplicationStatus.eGameBypassFilesError:
                        StartButtonStatus = "Обновить";
                        IsStartButtonEnabled = true;
                        DownloadingFileName = "Ошибка обходных файлов";
                        break;
                    case E_ApplicationStatus.eAppError:
                        StartButtonStatus = "";
                        DownloadingFileName = "Ошибка лаунчера";
                        break;
                    // Any status not listed above changes only the status text.
                    default:
                        DownloadingFileName = "проверка..";
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when the window closes and saves the in-memory settings, including the last
        /// `ServerID`.
        /// </summary>
        public RelayCommand CloseApp { get; set; } = null!;

        /// <summary>
        /// Initialisation order matters. `_launcherModel` is needed by every init method.
        /// `initGameSettings` must load `_gameSettingsModel` before the `PlayerNickName` and
        /// `ServerID` setters write into it. `initServersList` reads the saved server index. Any
        /// exception stops the sequence and shows an error dialog, leaving later properties and
        /// commands unassigned.
        /// </summary>
        public MainViewModel()
        {
            try
            {
                Instance = this;
                _launcherModel = LauncherModel.LauncherModelSelf;

                MainWindowViewModel.MainWindowSelf.LauncherName = _launcherModel.launcher_name;

                // An empty endpoint list is replaced with one default endpoint, so the server list
                // and server selection always have an element 0.
                if (!_launcherModel.launcher_ips.Any())
                {
                    _launcherModel.launcher_ips = new[] { "127.0.0.1:7777" };
                }
                LauncherName = _launcherModel.launcher_name;
                initUserButtons();
                // Example: `launcher_game` = 1 shows the second label of `game_versions`.
                GameVersionText = game_versions[_launcherModel.launcher_game];
                // Besides returning the initial status, this call loads `_gameSettingsModel`,
                // which the following assignments depend on.
                AppStatus = initGameSettings();

                CloseApp = new((o) =>
                {
                    GameSettingsModel.saveGameSettings(_gameSettingsModel);
                });

                // Runs the nickname setter. It overrides the status just computed, unless the
                // saved name is empty (that branch sets `eGameNickname`), and saves the settings.
                PlayerNickName = _gameSettingsModel.PlayerName;

                initNewsList();
                LeftNewsButton = new((o) =>
                {
                    // Wraps backwards. With 3 items at index 0, the next index is 2; otherwise it
                    // decrements by one.
                    newsIndex = newsIndex == 0 ? NewsList!.Count - 1 : newsIndex - 1;
                    changeAnimations(newsIndex);
                });
                // Increments first. `changeAnimations` turns an index equal to `NewsList.Count`
                // back to 0.
                RightNewsButton = new((o) => changeAnimations(++newsIndex));
                initServersList();

                // A saved choice is honoured only with exactly 3 endpoints. With 2 the second
                // endpoint is forced, with 1 the first. Any other count leaves `ServerID` at its
                // default of 0 and does not touch the settings model.
                if (_launcherModel.launcher_ips.Length == 3)
                {
                    ServerID = _gameSettingsModel.ServerID;
                }

                else if (_launcherModel.launcher_ips.Length == 2)
                {
                    ServerID = 1;
                }

                else if (_launcherModel.launcher_ips.Length == 1)
                {
                    ServerID = 0;
                }

                MainButtonCommand = new(async (o) =>
                {
                    // Reloads the settings first, so changes made in the settings window are seen.
                    _gameSettingsModel = GameSettingsModel.getGameSettings();
                    // Install path: gta_sa.exe is missing, or the game is not marked as downloaded
                    // while a path is set.
                    if (!File.Exists(_gameSettingsModel.GamePath + @"/gta_sa.exe") || (!_gameSettingsModel.IsGameDownloaded && _gameSettingsModel.GamePath != ""))
                    {
                        try
                        {
                            if (MessageBox.Show("Вы уверены, что хотите установить игру в " + (_gameSettingsModel.GamePath == "" ? "папку с лаунчером" : _gameSettingsModel.GamePath) + " ?\nИзменить путь можно в настройках", "Внимание", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            {
                                // An empty path defaults to a "Game\" folder under the launcher's
                                // base directory. It is saved before the reload on the next line,
                                // so installation uses it.
                                if(GameSettingsModel.getGameSettings().GamePath == "" || GameSettingsModel.getGameSettings().GamePath == string.Empty)
                                {
                                    GameSettingsModel gs = GameSettingsModel.getGameSettings();
                                    gs.GamePath = AppDomain.CurrentDomain.BaseDirectory + @"Game\";
                                    GameSettingsModel.saveGameSettings(gs);
                                }
                                _gameSettingsModel = GameSettingsModel.getGameSettings();
                                if (!Directory.Exists(_gameSettingsModel.GamePath))
                                {
                                    Directory.CreateDirectory(_gameSettingsModel.GamePath);
                                }
                                // Every exception raised while creating the folder or installing,
                                // including those `unzipGameFiles` rethrows, is caught below and
                                // reported as a path error.
                                await installGame();
                            }
                        }
                        catch
                        {
                            AppStatus = E_ApplicationStatus.eGamePathError;
                        }
                    }
                    else
                    {
                        // Launch runs on a thread-pool thread. `startGame` uses `showError` to
                        // reach the UI dispatcher for dialogs.
                        if(_gameSettingsModel.GamePath != "")
                        Task.Run(async () => startGame((E_GameType)_launcherModel.launcher_game));
                        else
                            AppStatus = E_ApplicationStatus.eGamePathError;

                    }

                });

                // The dialog is modal, so the blur stays on until it closes. A running download
                // keeps its status; otherwise the status is rebuilt from the saved settings, which
                // also reloads `_gameSettingsModel`.
                SettingsButtonCommand = new((o) =>
                {
                    var v = new SettingsWindowView();
                    v.Owner = MainWindow.Instance;
                    addEffect(MainWindow.Instance);
                    v.ShowDialog();
                    clearEffect(MainWindow.Instance);

                    if (AppStatus == E_ApplicationStatus.eGameDownloading) return;

                    AppStatus = initGameSettings();
                });
            }
            catch (Exception e)
            { showError(e.Message); }
        }

        /// <summary>
        /// Builds the header buttons from the `launcher_buttons` key/value pairs (caption to
        /// target). Slot 0 of `UpperPanelVisibility` is the panel itself; slots 1 to 5 are
        /// per-button. A null button collection hides the panel and leaves no captions or commands.
        /// </summary>
        private void initUserButtons()
        {
            UpperPanelVisibility = new ObservableCollection<Visibility>();
            ButtonText = new ObservableCollection<string>();
            UpperButtonCommands = new ObservableCollection<RelayCommand>();
            Logger.WriteLog("Динамические кнопки", nameof(initUserButtons));

            UpperPanelVisibility.Add(Visibility.Visible);

            if (_launcherModel.launcher_buttons == null)
            {
                UpperPanelVisibility[0] = Visibility.Hidden;
                return;
            }
            foreach (var button in _launcherModel.launcher_buttons)
            {
                // An empty key falls back to a fixed caption.
                ButtonText.Add(button.Key == "" ? "Maze" : button.Key);
                // The foreach variable is a fresh variable on each iteration, so every command
                // keeps its own button's target.
                UpperButtonCommands.Add(new((o) =>
                {
                    // An empty target makes the button do nothing.
                    if (button.Value == "")
                    {
                        return;
                    }
                    if (button.Value.StartsWith("https") || button.Value.StartsWith("http"))
                    {
                        Process.Start(new ProcessStartInfo(button.Value) { UseShellExecute = true });
                    }
                    else
                        Process.Start(new ProcessStartInfo("https://" + button.Value) { UseShellExecute = true });
                }));
            }

            // Example: 2 configured buttons give [panel Visible, Visible, Visible, Hidden, Hidden,
            // Hidden]. Buttons beyond the fifth still get captions and commands, but no visibility
            // slot.
            for (int i = 1; i < 6; i++)
            {
                if (i <= ButtonText.Count)
                {
                    UpperPanelVisibility.Add(Visibility.Visible);
                }
                else
                {
                    UpperPanelVisibility.Add(Visibility.Hidden);
                }
            }
            Logger.WriteLog($"Инициализация кнопок успешна", nameof(initUserButtons));
        }

        /// <summary>
        /// Installs into `GamePath` using one of two strategies chosen by `launcher_download_type`.
        /// Type 0 downloads individual files listed at the hash URL. Any other value downloads
        /// `game.zip`, then extracts and deletes it. Both paths mark the game downloaded and save
        /// the settings before ending in `eGameReadyToPlay`. Progress reaches the UI through
        /// `D_ProgressChanged`.
        /// </summary>
        public async Task installGame()
        {
            Logger.WriteLog($"Установка игры", "game_installing");
            DownloadingFileName = "Проверка файлов";
            _gameSettingsModel = GameSettingsModel.getGameSettings();
            var downloader = new DownloaderNew();
            downloader.ProgressChanged += D_ProgressChanged;
            Logger.WriteLog("Установка игры завершена", "game_installing");

            // File-by-file mode. `GetFilesDictionary` builds the list of expected files from
            // `launcher_game_hashurl`.
            if (_launcherModel.launcher_download_type == 0)
            {
                string modFiles;
                FilesValidator newValidator = new();
                var files = newValidator.GetFilesDictionary(_launcherModel.launcher_game_hashurl);
                // With protection on, the modified files are computed on a background thread and
                // returned as one newline-separated string. Only those are downloaded; otherwise
                // the full list is downloaded.
                if (_launcherModel.launcher_game_protect)
                {
                    AppStatus = E_ApplicationStatus.eGameHashChecking;
                    modFiles = "";
                    await Task.Run(async () => { modFiles = newValidator.CheckModificatedFiles(files); });
                    AppStatus = E_ApplicationStatus.eGameDownloading;
                    await downloader.DownloadFilesAsync(_launcherModel.launcher_gameurl, _gameSettingsModel.GamePath, modFiles.Split('\n'));

                }
                else
                {
                    AppStatus = E_ApplicationStatus.eGameDownloading;
                    await downloader.DownloadFilesAsync(_launcherModel.launcher_gameurl, _gameSettingsModel.GamePath, files);
                }
                DownloadingFileName = "Процесс окончен";
                AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                // Marks the game installed so later checks (`initGameSettings`, the main button)
                // treat it as present.
                _gameSettingsModel.IsGameDownloaded = true;
                GameSettingsModel.saveGameSettings(_gameSettingsModel);
                AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                return;
            }
            else
            {
                // Zip mode: the archive is saved into `GamePath` as `game.zip`, the name
                // `unzipGameFiles` opens next.
                await downloader.DownloadZipFileAsync(_launcherModel.launcher_gameurl, _gameSettingsModel.GamePath);
                AppStatus = E_ApplicationStatus.eGameUnzipping;
                try
                {
                    // The awaited `Task.Run` brings exceptions from extraction back to this catch.
                    // `unzipGameFiles` has already shown its own dialog and rethrown, so an
                    // archive error dialog follows it.
                    await Task.Run(async () =>
                    {
                        Logger.WriteLog("Загрузка игры завершена, начинаем распаковку", "download_completed");
                        await unzipGameFiles("game.zip");
                        // The archive is deleted and the game marked downloaded only after
                        // extraction succeeds.
                        File.Delete(_gameSettingsModel.GamePath + "/game.zip");
                        _gameSettingsModel.IsGameDownloaded = true;
                        GameSettingsModel.saveGameSettings(_gameSettingsModel);
                        if (_launcherModel.launcher_game == (int)E_GameType.eGTARmr || _launcherModel.launcher_game == (int)E_GameType.eGTAAz)
                        {
                            Logger.WriteLog("Проверка типа игры(rmr||az)", "game_type_checking");
                            AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                        }
                        else
                            AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                    });
                    return;
                }
                catch
                {
                    showError(ErrorCodes.E_GAME_ARCHIVE);
                }
            }
        }

        /// <summary>
        /// Receives progress from `DownloaderNew`. The file name, percentage, sizes and tooltip are
        /// copied into bound properties as they arrive.
        /// </summary>
        private void D_ProgressChanged(object sender, Core.Events.DownloadProgressChangedEventArgs e)
        {
            DownloadingFileName = e.FileName;
            DownloadingProgressPercentage = $"{e.ProgressPercentage}%";
            DownloadingProgressValue = e.ProgressPercentage;
            DownloadingFileSize = $"{e.RecivedWeight} МБ из {e.TotalFileWeight} МБ";
            IsTooltipVisible = Visibility.Visible;
        }


        /// <summary>
        /// Progress handler for a `WebClient` download of the game archive. Byte counts are shown
        /// in whole megabytes by integer division, for example 5,767,168 bytes shows as 5.
        /// </summary>
        private void Game_ProgressChanged(object? sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            DownloadingFileName = "Скачивается: gta_sa.zip";
            DownloadingProgressPercentage = $"{e.ProgressPercentage}%";
            DownloadingProgressValue = e.ProgressPercentage;
            DownloadingFileSize = $"{e.BytesReceived / 1024 / 1024} Мб из {e.TotalBytesToReceive / 1024 / 1024} Мб";
            IsTooltipVisible = Visibility.Visible;
            // Holds the total size in bytes from the last progress event.
            bytes_to_receive = e.TotalBytesToReceive;
        }

        long bytes_to_receive = 0;

        /// <summary>
        /// Completion handler for a `WebClient` game download. It extracts `game.zip`, deletes it
        /// and marks the game downloaded. For the Rmr and Az types it also requires `starter.exe`
        /// and `mz_samp.dll` in `GamePath` before reporting ready; otherwise it sets
        /// `eGameBypassFilesError`.
        /// </summary>
        private void Game_DownloadCompleted(object? sender, AsyncCompletedEventArgs e)
        {
            DownloadingFileName = "Файл: gta_sa.zip скачан";
            AppStatus = E_ApplicationStatus.eGameUnzipping;
            try
            {
                // The task is started without being awaited, so the event handler returns
                // immediately.
                Task.Run(async () =>
                {
                    Logger.WriteLog("Загрузка игры завершена, начинаем распаковку", "download_completed");
                    await unzipGameFiles("game.zip");
                    Logger.WriteLog("Попытка удалить архив..", "archive_deleting");
                    File.Delete(_gameSettingsModel.GamePath + "/game.zip");
                    _gameSettingsModel.IsGameDownloaded = true;
                    GameSettingsModel.saveGameSettings(_gameSettingsModel);
                    if (_launcherModel.launcher_game == (int)E_GameType.eGTARmr || _launcherModel.launcher_game == (int)E_GameType.eGTAAz)
                    {
                        Logger.WriteLog("Проверка типа игры(rmr||az)", "game_type_checking");
                        if (!isFileExists(_gameSettingsModel.GamePath, "starter.exe") || !isFileExists(_gameSettingsModel.GamePath, "mz_samp.dll"))
                        {
                            AppStatus = E_ApplicationStatus.eGameBypassFilesError;
                        }
                        else
                        {
                            AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                        }
                    }
                    else
                        AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                });
            }
            catch
            {
                showError(ErrorCodes.E_GAME_ARCHIVE);
            }
        }

        /// <summary>
        /// Extracts an archive in `GamePath` into that folder, overwriting existing files. It is
        /// used for both `game.zip` and `bypass.zip`.
        /// </summary>
        private async Task unzipGameFiles(string filename)
        {
            try
            {
                // `mz_samp.dll` and `starter.exe` are removed first, so afterwards they exist only
                // if the archive supplied them. `File.Delete` does not throw when a file is
                // absent.
                File.Delete(_gameSettingsModel.GamePath + "/mz_samp.dll");
                File.Delete(_gameSettingsModel.GamePath + "/starter.exe");

                AppStatus = E_ApplicationStatus.eGameUnzipping;
                await Task.Run(() =>
                {
                    Logger.WriteLog("Стартовала распаковка файлов", nameof(unzipGameFiles));
                    using (ZipArchive archive = ZipFile.OpenRead(_gameSettingsModel.GamePath + "/" + filename))
                    {
                        archive.ExtractToDirectory(_gameSettingsModel.GamePath, true);
                    }
                });
            }
            catch (Exception e)
            {
                // Picks the message by whether the archive is present: absent means files are
                // missing (the exception text is appended); present means extraction itself
                // failed.
                if (!File.Exists(_gameSettingsModel.GamePath + "/" + filename))
                {
                    showError(ErrorCodes.E_GAME_FILES + e.Message);
                }
                else
                    showError(ErrorCodes.E_UNZIP_CRASH);

                Logger.WriteLog("Ошибка распаковки", "files_unzip");
                // Rethrows so callers skip deleting the archive, marking the game downloaded and
                // launching.
                throw;
            }
        }
        /// <summary>
        /// Blurs the main window with radius 4 while a modal dialog is open. `clearEffect` removes
        /// it.
        /// </summary>
        private void addEffect(MainWindow win)
        {
            BlurEffect be = new();
            be.Radius = 4;
            win.Effect = be;
        }

        private void clearEffect(MainWindow win)
        {
            win.Effect = null;
        }

        #region News
        /// <summary>
        /// Builds the carousel from the parallel `launcher_news_*` arrays. Entries with an empty
        /// image are skipped. The title, text and URL arrays are read at the same index, so each
        /// must be at least as long as the image array. The first kept item is shown if there is
        /// one.
        /// </summary>
        private void initNewsList()
        {
            NewsList = new();
            for (int i = 0; i < _launcherModel.launcher_news_images.Length; i++)
            {
                if (_launcherModel.launcher_news_images[i] != "")
                    NewsList.Add(new NewsViewModel()
                    {
                        NewsTitle = _launcherModel.launcher_news_titles[i],
                        NewsBody = _launcherModel.launcher_news_texts[i],
                        NewsImage = _launcherModel.launcher_news_images[i],
                        NewsURL = _launcherModel.launcher_news_urls[i]
                    });
            }

            if (NewsList.Count > 0)
            {
                CurrentNews = NewsList[newsIndex];
            }
        }
        /// <summary>
        /// Starts the "ChangeItemsBegin" storyboard on `NewsGrid` and swaps `CurrentNews`. Removing
        /// the handler before adding it keeps exactly one `Completed` subscription across clicks.
        /// </summary>
        private async void changeAnimations(int index)
        {
            var storyboard = MainView.Instance.FindResource("ChangeItemsBegin") as Storyboard;
            Storyboard.SetTarget(storyboard ?? throw new InvalidOperationException("changeitemsbegin"), MainView.Instance.NewsGrid);
            storyboard.Completed -= Storyboard_Completed;
            storyboard.Completed += Storyboard_Completed;
            storyboard.Begin();
            // Moving right past the last item wraps to 0. Example: 3 items at index 2 gives index
            // 3, equal to `Count`, so 0 is shown. The switch is delayed 300 ms in that case.
            if (index == NewsList.Count)
            {
                newsIndex = index = 0;
                await Task.Delay(300);
                CurrentNews = NewsList[index];
            }
            else
            {
                CurrentNews = NewsList[index];
            }
        }

        /// <summary>
        /// After the first storyboard finishes, this handler sets `CurrentNews` again from the
        /// shared `newsIndex` (wrapping at `Count` the same way), then plays "ChangeItemsEnd" on
        /// the same grid.
        /// </summary>
        private void Storyboard_Completed(object? sender, EventArgs e)
        {
            if (newsIndex == NewsList.Count)
            {
                newsIndex = 0;
                Task.Delay(300);
                CurrentNews = NewsList[newsIndex];
            }
            else
            {
                CurrentNews = NewsList[newsIndex];

            }

            var storyboard = MainView.Instance.FindResource("ChangeItemsEnd") as Storyboard;
            Storyboard.SetTarget(storyboard ?? throw new InvalidOperationException("changeitemsend"), MainView.Instance.NewsGrid);
            storyboard.Begin();
        }

        #endregion

        /// <summary>
        /// Creates one server plate per "host:port" entry, with `ServerID` equal to its position.
        /// It then highlights the saved server, falling back to the first. A missing port or one
        /// that does not fit a ushort (above 65535) throws, which the constructor's catch reports.
        /// </summary>
        private void initServersList()
        {
            Logger.WriteLog("Инициализация игровых серверов", nameof(initServersList));
            ServersList = new();
            for (int i = 0; i < _launcherModel.launcher_ips.Length; i++)
            {
                if (_launcherModel.launcher_ips[i] != null || _launcherModel.launcher_ips.Length != 0)
                {
                    ServersList.Add(new ServerPlateViewModel(_launcherModel.launcher_ips[i].Split(':')[0], ushort.Parse(_launcherModel.launcher_ips[i].Split(':')[1]))
                    {
                        // A null or empty logo falls back to the bundled "/assets/icon.ico".
                        ServerLogoText = _launcherModel.launcher_logo == null || _launcherModel.launcher_logo == string.Empty || _launcherModel.launcher_logo.Length == 0 ? "/assets/icon.ico" : _launcherModel.launcher_logo,
                        ServerID = i
                    });
                }
            }
            // A saved index outside the list throws and lands in the catch, which highlights the
            // first plate. The constructor guarantees at least one endpoint, so index 0 exists.
            try
            {
                ServersList[_gameSettingsModel.ServerID].ChoosedServerColor = "#ffffff";
            }
            catch
            {
                ServersList[0].ChoosedServerColor = "#ffffff";
            }
        }
        /// <summary>
        /// Reloads the settings model and maps it to a starting status. Checks run in priority
        /// order: empty path, then empty nickname, then missing gta_sa.exe or the game not marked
        /// downloaded, then ready. Example: a set path with an empty name returns `eGameNickname`,
        /// even if the game is absent.
        /// </summary>
        private E_ApplicationStatus initGameSettings()
        {
            _gameSettingsModel = GameSettingsModel.getGameSettings();
            Logger.WriteLog("Инициализация игровых настроек", "game_settings_init");
            if (_gameSettingsModel.GamePath == "" || _gameSettingsModel.GamePath == string.Empty)
            {
                return E_ApplicationStatus.eGamePathError;
            }
            else if (_gameSettingsModel.PlayerName == "")
            {
                return E_ApplicationStatus.eGameNickname;
            }
            else if (!File.Exists(_gameSettingsModel.GamePath + @"/gta_sa.exe") || !_gameSettingsModel.IsGameDownloaded)
            {
                return E_ApplicationStatus.eGameNotFoundError;
            }
            else if (File.Exists(_gameSettingsModel.GamePath + @"/gta_sa.exe"))
            {
                return E_ApplicationStatus.eGameReadyToPlay;
            }

            return E_ApplicationStatus.eAppError;
        }
        /// <summary>
        /// Joins path and file name with "/". A null argument is concatenated as an empty string.
        /// </summary>
        private bool isFileExists(string? path, string? filename)
        {
            if (File.Exists(path + "/" + filename))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Fetches `launcher_url_bypass` into `GamePath`/bypass.zip with `WebClient`. The
        /// completion handler extracts the archive and then launches the game.
        /// </summary>
        private void downloadBypassFiles()
        {
            Logger.WriteLog("Скачивание файла bypass.zip", "bypass_down");
            WebClient download_bypass = new();
            download_bypass.DownloadFileAsync(new Uri(_launcherModel.launcher_url_bypass), _gameSettingsModel.GamePath + "/bypass.zip");
            download_bypass.DownloadFileCompleted += Bypass_DownloadCompleted;
            download_bypass.DownloadProgressChanged += Bypass_ProgressChanged;
        }

        /// <summary>
        /// Mirrors bypass download progress into the same bound properties as the game download. It
        /// does not change tooltip visibility.
        /// </summary>
        private void Bypass_ProgressChanged(object? sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            DownloadingFileName = "Скачивается: bypass.zip";
            DownloadingProgressPercentage = $"{e.ProgressPercentage}%";
            DownloadingProgressValue = e.ProgressPercentage;
            DownloadingFileSize = $"{e.BytesReceived / 1024 / 1024} Мб из {e.TotalBytesToReceive / 1024 / 1024} Мб";

        }
        /// <summary>
        /// Handles the end of the bypass download, then extracts the archive, deletes it, records
        /// the bypass version and launches. Awaiting `Task.Run` lets this catch see the exception
        /// that `unzipGameFiles` rethrows.
        /// </summary>
        private async void Bypass_DownloadCompleted(object? sender, AsyncCompletedEventArgs e)
        {
            DownloadingFileName = "Файл: bypass.zip скачан";
            AppStatus = E_ApplicationStatus.eByPassUnzipping;
            try
            {
                await Task.Run(async () =>
                {
                    Logger.WriteLog("Распаковка bypass", "bypass_unzip");
                    await unzipGameFiles("bypass.zip");
                    File.Delete(_gameSettingsModel.GamePath + "/bypass.zip");
                    AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                    Logger.WriteLog("Распаковка завершена", "bypass_ready");
                    // The stored version is compared with `launcher_version_bypass` in
                    // `startGame`. Any mismatch triggers another bypass download, so this must be
                    // saved after a successful extraction.
                    _gameSettingsModel.BypassVersion = _launcherModel.launcher_version_bypass;
                    GameSettingsModel.saveGameSettings(_gameSettingsModel);
                    // Launches directly once extraction succeeds, without another click.
                    startGame((E_GameType)_launcherModel.launcher_game);
                });
            }
            catch
            {
                showError(ErrorCodes.E_BYPASS_UNZIP);
                Logger.WriteLog("[Error]:" + ErrorCodes.E_BYPASS_UNZIP, "bypass_unzip");
            }
        }

        /// <summary>
        /// Marshals to the UI dispatcher, because many callers run on thread-pool threads.
        /// `InvokeAsync` returns without waiting, and the dialog is modal to the main window.
        /// </summary>
        private void showError(string error)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                CustomErrorsWindow w = new(error);
                w.Owner = MainWindow.Instance;
                w.ShowDialog();
            });
        }

        #region starting game
        /// <summary>
        /// Launches the configured game type against the endpoint at `ServerID`. It stops early on
        /// an empty nickname or an unparsable endpoint. Every case returns without launching while
        /// `AppStatus` is `eGameHashError`. The Rmr and Az cases may instead start a bypass
        /// download, whose completion handler calls this method again.
        /// </summary>
        private async void startGame(E_GameType gameType)
        {
            string gameServerIP = "";
            ushort gameServerPort = 0;

            Logger.WriteLog($"Попытка запуска игры:{gameType}", "try_start_game");
            if (PlayerNickName == "")
            {
                AppStatus = E_ApplicationStatus.eGameNickname;
                return;
            }
            try
            {
                // Splits the selected "host:port" entry. A missing port, an out-of-range port or a
                // `ServerID` past the list end all land in the catch.
                gameServerIP = _launcherModel.launcher_ips[ServerID].Split(':')[0];
                gameServerPort = ushort.Parse(_launcherModel.launcher_ips[ServerID].Split(':')[1]);

                Logger.WriteLog($"Парсинг IP адреса", "start_ip");
            }
            catch
            {
                showError(ErrorCodes.E_SERVER_IP);
                Logger.WriteLog(ErrorCodes.E_SERVER_IP, "ip_parsing");
                return;
            }

            switch (gameType)
            {
                case E_GameType.eGTA_SA:
                    // Needs gta_sa.exe. The registry value points to it, then samp.exe starts with
                    // "host:port -n<name>", for example "h:7777 -nIvan_Petrov". Without the
                    // executable, the status asks for an update instead.
                    if (isFileExists(_gameSettingsModel.GamePath, "gta_sa.exe"))
                    {
                        if (AppStatus == E_ApplicationStatus.eGameHashError)
                        {
                            Logger.WriteLog($"Ошибка запуска игры:{gameType}", "gta_sa_hash");
                            return;
                        }
                        try
                        {
                            // `Registry.SetValue` creates the `HKEY_CURRENT_USER` key if it does
                            // not exist.
                            Registry.SetValue("HKEY_CURRENT_USER\\Software\\SAMP", "gta_sa_exe", _gameSettingsModel.GamePath + @"\gta_sa.exe");
                            Process.Start(_gameSettingsModel.GamePath + @"\samp.exe ", gameServerIP + ":" + gameServerPort.ToString() + " -n" + PlayerNickName);
                            Logger.WriteLog($"Игра успешно запущена:{gameType}", "gta_sa_start");
                        }
                        catch
                        {
                            showError(ErrorCodes.E_GAME_TYPE + "gtasa");
                            Logger.WriteLog("[Error] " + ErrorCodes.E_GAME_TYPE + " gta_sa", "gta_sa");
                        }
                    }
                    else
                    {
                        AppStatus = E_ApplicationStatus.eNeedUpdateGame;
                    }
                    break;

                // No file checks in this case. The player name goes to the registry, and the
                // multiplayer_c browser executable gets only "host:port".
                case E_GameType.eGTA_CRe:
                    if (AppStatus == E_ApplicationStatus.eGameHashError)
                    {
                        Logger.WriteLog($"Ошибка запуска игры:{gameType}", "gta_cre_hash");
                        return;
                    }
                    try
                    {
                        Registry.SetValue(@"HKEY_CURRENT_USER\Software\www.gtasrv.ru\CR-MP\GenerationC", "player_name", PlayerNickName);
                        Process.Start(_gameSettingsModel.GamePath + "/multiplayer_c/multiplayer_browser_cr.exe", gameServerIP + ":" + gameServerPort.ToString());
                        Logger.WriteLog($"Игра запущена:{gameType}", "gta_cr_start");
                    }
                    catch
                    {
                        showError(ErrorCodes.E_GAME_TYPE + "gtacre");
                        Logger.WriteLog("[Error] " + ErrorCodes.E_GAME_TYPE + " gta_cr", "gta_cr");
                    }
                    break;

                // Stores the client DLL path and the player name under the same registry key, then
                // starts the multiplayer_z browser with "host:port".
                case E_GameType.eGTA_CR7:
                    if (AppStatus == E_ApplicationStatus.eGameHashError)
                    {
                        Logger.WriteLog($"Ошибка запуска игры:{gameType}", "gta_cr7_hash");
                        return;
                    }
                    try
                    {
                        Registry.SetValue(@"HKEY_CURRENT_USER\Software\www.sampsrv.ru\CR-MP 0.3.7", "multiplayer_exe", _gameSettingsModel.GamePath + @"\multiplayer_z\grand_theft_auto_san_andreas.dll");
                        Registry.SetValue(@"HKEY_CURRENT_USER\Software\www.sampsrv.ru\CR-MP 0.3.7", "player_name", PlayerNickName);
                        Process.Start(_gameSettingsModel.GamePath + "/multiplayer_z/multiplayer_browser_cr.exe", gameServerIP + ":" + gameServerPort.ToString());
                        Logger.WriteLog($"Игра запущена:{gameType}", "gta_cr7_start");
                    }
                    catch
                    {
                        showError(ErrorCodes.E_GAME_TYPE + "gtacr7");
                        Logger.WriteLog("[error] gta_cr7.exe", "gta_cr7");
                    }
                    break;

                // Launches only when gta_sa.exe, mz_samp.dll and starter.exe are all present and
                // the saved bypass version equals the launcher's. Otherwise it fetches the bypass
                // archive or marks the game for reinstall. The launch passes the name, host and
                // port as separate -n/-h/-p options plus "-g 1".
                case E_GameType.eGTARmr:
                    if (isFileExists(_gameSettingsModel.GamePath, "gta_sa.exe") && isFileExists(_gameSettingsModel.GamePath, "mz_samp.dll") && isFileExists(_gameSettingsModel.GamePath, "starter.exe"))
                    {
                        if (AppStatus == E_ApplicationStatus.eGameHashError)
                        {
                            Logger.WriteLog($"Ошибка запуска игры:{gameType}", "gta_rmr_hash");
                            return;
                        }
                        AppStatus = E_ApplicationStatus.eGameReadyToPlay;
                        // A version mismatch deletes both bypass files so the fresh archive
                        // replaces them. It returns right away; `Bypass_DownloadCompleted` calls
                        // `startGame` again after extraction.
                        if (!_gameSettingsModel.BypassVersion.Equals(_launcherModel.launcher_version_bypass))
                        {
                            AppStatus = E_ApplicationStatus.eGameBypassFilesError;
                            File.Delete(_gameSettingsModel.GamePath + "/starter.exe");
                            File.Delete(_gameSettingsModel.GamePath + "/mz_samp.dll");
                            downloadBypassFiles();
                            return;
                        }
                        try
                        {
                            Registry.SetValue("HKEY_CURRENT_USER\\Software\\SAMP", "gta_sa_exe", _gameSettingsModel.GamePath + @"\starter.exe");
                            Process.Start(_gameSettingsModel.GamePath + @"\starter.exe", " -n " + PlayerNickName + " -h " + gameServerIP + " -p " + gameServerPort.ToString() + " -g " + 1.ToString());
                            Logger.WriteLog($"Игра запущена:{gameType}", "gta_rmr_start");
                        }
                        catch
                        {
                            showError(ErrorCodes.E_GAME_TYPE + "gtarmr");
                        }
                    }

                    else if (!isFileExists(_gameSettingsModel.GamePath, "gta_sa.exe"))
                    {
                        AppStatus = E_ApplicationStatus.eNeedUpdateGame;
                        _gameSettingsModel.IsGameDownloaded = false;
                        GameSettingsModel.saveGameSettings(_gameSettingsModel);
                        Logger.WriteLog("[Warning] Отсутствует: gta_sa.exe", "gta_sa");
                    }
                    else if (!isFileExists(_gameSettingsModel.GamePath, "mz_samp.dll") || !isFileExists(_gameSettingsModel.GamePath, "starter.exe"))
                    {
                        AppStatus = E_ApplicationStatus.eGameBypassFilesError;
                        File.Delete(_gameSettingsModel.GamePath + "/starter.exe");
                        File.Delete(_gameSettingsModel.GamePath + "/mz_samp.dll");
                        downloadBypassFiles();
                    }
                    break;

                // Same checks and recovery as Rmr, launching with "-g 2". Unlike Rmr, it does not
                // set `eGameReadyToPlay` before the version check.
                case E_GameType.eGTAAz:
                    if (isFileExists(_gameSettingsModel.GamePath, "gta_sa.exe") && isFileExists(_gameSettingsModel.GamePath, "mz_samp.dll") && isFileExists(_gameSettingsModel.GamePath, "starter.exe"))
                    {
                        if (AppStatus == E_ApplicationStatus.eGameHashError)
                        {
                            Logger.WriteLog($"Ошибка запуска игры:{gameType}", "gta_az_hash");
                            return;
                        }
                        if (!_gameSettingsModel.BypassVersion.Equals(_launcherModel.launcher_version_bypass))
                        {
                            AppStatus = E_ApplicationStatus.eGameBypassFilesError;
                            File.Delete(_gameSettingsModel.GamePath + "/starter.exe");
                            File.Delete(_gameSettingsModel.GamePath + "/mz_samp.dll");
                            downloadBypassFiles();
                            return;
                        }

                        try
                        {
                            Registry.SetValue(@"HKEY_CURRENT_USER\Software\SAMP", "gta_sa_exe", _gameSettingsModel.GamePath + @"\starter.exe");
                            Process.Start(_gameSettingsModel.GamePath + @"\starter.exe", " -n " + PlayerNickName + " -h " + gameServerIP + " -p " + gameServerPort.ToString() + " -g " + 2.ToString());
                            Logger.WriteLog($"Игра запущена:{gameType}", "gta_az_start");
                        }
                        catch
                        {
                            showError(ErrorCodes.E_GAME_TYPE + "gtaaz");
                            Logger.WriteLog("Ошибка " + ErrorCodes.E_GAME_TYPE, "gta_az");
                        }
                    }
                    else if (!isFileExists(_gameSettingsModel.GamePath, "gta_sa.exe"))
                    {
                        AppStatus = E_ApplicationStatus.eNeedUpdateGame;
                        _gameSettingsModel.IsGameDownloaded = false;
                        GameSettingsModel.saveGameSettings(_gameSettingsModel);
                        Logger.WriteLog("[Warning] Отсутствует: gta_sa.exe", "gta_sa");
                    }
                    else if (!isFileExists(_gameSettingsModel.GamePath, "mz_samp.dll") || !isFileExists(_gameSettingsModel.GamePath, "starter.exe"))
                    {
                        AppStatus = E_ApplicationStatus.eGameBypassFilesError;
                        File.Delete(_gameSettingsModel.GamePath + "/starter.exe");
                        File.Delete(_gameSettingsModel.GamePath + "/mz_samp.dll");
                        downloadBypassFiles();
                    }
                    break;
                // Any other `launcher_game` value is reported as a launcher error without starting
                // a process.
                default:
                    AppStatus = E_ApplicationStatus.eAppError;
                    break;
            }
        }
        #endregion
    }
}
