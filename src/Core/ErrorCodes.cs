/*
 * Holds fixed Russian message texts for archive, game-file, unzip, bypass, server address and game
 * launch errors; two of them end in ': ' so a detail can be appended.
 */
namespace launcher.Core
{
    internal static class ErrorCodes
    {
        public const string E_GAME_ARCHIVE = "Не удалось распаковать архив игры";
        public const string E_GAME_FILES = "Ошибка файлов игры: ";
        public const string E_UNZIP_CRASH = "Распаковка прервана, переустановите игру";
        public const string E_BYPASS_UNZIP = "Не удалось распаковать bypass";
        public const string E_SERVER_IP = "Неверный адрес сервера";
        public const string E_GAME_TYPE = "Не удалось запустить игру: ";
    }
}
