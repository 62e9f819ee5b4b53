/*
 * Starts the WPF application on an STA thread, with MainWindow.xaml as the startup window, then
 * runs its message loop.
 */
namespace FolderHider {
    public partial class App : System.Windows.Application {
        [System.Diagnostics.DebuggerNonUserCode()]
        public void InitializeComponent() {
            this.StartupUri = new System.Uri("MainWindow.xaml", System.UriKind.Relative);
        }
        
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCode()]
        public static void Main() {
            FolderHider.App app = new FolderHider.App();
            // Must come before Run, so that StartupUri is already set when the application starts.
            app.InitializeComponent();
            app.Run();
        }
    }
}
