using System.Windows;

namespace launcher
{
    public partial class App : Application
    {
    }
}
