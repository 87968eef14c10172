/*
 * A user control that keeps its most recently created instance in a static field for other code.
 */
using System.Windows.Controls;

namespace launcher.MVVM.View
{
    public partial class MainView : UserControl
    {
        public static MainView Instance = null!;

        public MainView()
        {
            Instance = this;
            InitializeComponent();
        }
    }
}
