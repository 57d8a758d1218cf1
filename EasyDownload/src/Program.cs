/*
 * Creates the WPF application and runs a new MainWindow as its main window.
 */
using System;
using System.Windows;

namespace EasyDownload
{
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App app = new App();
            MainWindow window = new MainWindow();
            app.Run(window);
        }
    }
}
