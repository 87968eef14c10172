/*
 * Shows the given error text in the window's ErrorText element.
 */
using System.Windows;

namespace launcher.MVVM.View
{
    public partial class CustomErrorsWindow : Window
    {
        public CustomErrorsWindow(string error)
        {
            InitializeComponent();
            ErrorText.Text = error;
        }
    }
}
