using System.Windows;

namespace MCAnalysis
{
    public partial class App : Application
    {
        // MainWindow lives in the class library, so it is opened here instead of by StartupUri.
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            new MainWindow().Show();
        }
    }
}
