/*
 * Page that offers to launch an installer executable from a fixed path on the C: drive. The
 * constructor checks for the file once and enables the start button only if it is there. The
 * buttons raise the static exit and back events, and a successful launch also raises the back
 * event.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace ZenreRia
{
    /// <summary>
    /// Interaction logic for Page_5_Install.xaml
    /// </summary>
    public partial class Page_5_Install : Page
    {
        /// <summary>
        /// Invoked directly with no null check, so a handler must be attached before either button
        /// is clicked.
        /// </summary>
        public static event EventHandler Evn_Exit;
        public static event EventHandler Evn_Back;

        public Page_5_Install()
        {
            InitializeComponent();

            // The check runs only when the page is built, so a file copied there later is not seen
            // until a new page instance is created.
            if (File.Exists("C:\\Solnovan_USB\\Solnovan\\SoftWare\\AppInstall\\CALLAREL_AppInstall.exe"))
            {
                lbl_message1.Content = "Start the CALLAREL__AppInstaller to install Softwin3\nor any other application for Softwin3.\n";
                btn_InstallStart.IsEnabled = true;

            }
            else
            {
                lbl_message1.Content = "CALLAREL__AppInstaller not available!\nFirts transfer Solnovan__USB files\nto C: Drive. Then try this page again.";
                btn_InstallStart.IsEnabled = false;
            }
        }

        private void btn_Exit_Click(object sender, RoutedEventArgs e)
        {
            Evn_Exit();
        }

        private void btn_Back_Click(object sender, RoutedEventArgs e)
        {
            Evn_Back();
        }

        private void btn_InstallStart_Click(object sender, RoutedEventArgs e)
        {
            var runPath = @"C:\Solnovan_USB\Solnovan\SoftWare\AppInstall\CALLAREL_AppInstall.exe";
            // UseShellExecute must be true for the runas verb to take effect, and Windows then
            // shows its elevation prompt.
            var startInfo = new ProcessStartInfo
            {
                FileName = runPath,
                UseShellExecute = true,
                Verb = "runas"
            };

            // If the user declines elevation or the file has gone, Process.Start throws, the
            // exception is swallowed and the page stays where it is.
            try
            {
                // Start the setup executable with elevated permissions
                Process proc = Process.Start(startInfo);
                // Close only releases this process handle; the installer keeps running and is not
                // waited for.
                proc.Close();
                Evn_Back();
            }
            catch (Exception)
            {
                //do nothing
            }
        }

    }
}
