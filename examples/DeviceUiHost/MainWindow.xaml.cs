using System.Windows;

namespace DeviceUiHost
{
    /// <summary>
    /// The frame's window: command bar, status bar and the part's About view.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
