using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Runs a camera series' installer, one at a time, from the drivers folder beside the program
    /// (Drivers\RelativePath\InstallationEntry), records the driver version it installed and
    /// reports the result.
    /// </summary>
    public class Installation
    {
        private const string DRIVERS_FOLDER = "Drivers";
        private const string INSTALLED_DRIVERS_KEY = @"Software\DriverManager\InstalledDrivers";

        /// <summary>
        /// True while an installer runs; the action buttons stay disabled meanwhile.
        /// </summary>
        public bool _isInstallationActive;

        /// <summary>
        /// Pyrocam III needs the legacy IEEE 1394 bus driver, which Windows 7 (6.1) and later no
        /// longer ship; true when it is present.
        /// </summary>
        public readonly bool _pyrocamBusCompatibility = File.Exists(Path.Combine(Environment.SystemDirectory, "drivers", "1394bus.sys"));

        private readonly object _lock = new object();

        /// <summary>
        /// Installed driver version of the series' folder, as recorded by a successful installation.
        /// </summary>
        public Version GetInstalledVersion(CameraSeries series)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(INSTALLED_DRIVERS_KEY))
            {
                return key?.GetValue(series.RelativePath) is string version ? new Version(version) : null;
            }
        }

        /// <summary>
        /// Installs the series' driver; quiet runs the installer without its own dialogs.
        /// </summary>
        public InstallationResult ExecuteSelectedInstallation(CameraSeries series, bool quiet)
        {
            InstallationResult result = Execute(series, "/install", quiet, true);
            if (!result.Failed)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(INSTALLED_DRIVERS_KEY))
                {
                    key.SetValue(series.RelativePath, series.Version.ToString());
                }
            }
            Report("Installation", series, result);
            return result;
        }

        /// <summary>
        /// Removes the series' driver; quiet runs the uninstaller without its own dialogs and
        /// noRestart keeps it from restarting the computer, as when an installation follows.
        /// </summary>
        public InstallationResult ExecuteSelectedRemoval(CameraSeries series, bool quiet, bool noRestart)
        {
            InstallationResult result = Execute(series, "/uninstall", quiet, noRestart);
            if (!result.Failed)
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(INSTALLED_DRIVERS_KEY))
                {
                    key.DeleteValue(series.RelativePath, false);
                }
            }
            Report("Removal", series, result);
            return result;
        }

        private InstallationResult Execute(CameraSeries series, string action, bool quiet, bool noRestart)
        {
            string installer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DRIVERS_FOLDER, series.RelativePath, series.InstallationEntry);
            string arguments = action + (quiet ? " /quiet" : "") + (noRestart ? " /norestart" : "");
            lock (_lock)
            {
                _isInstallationActive = true;
                series.ConfigureActionButtons();
                try
                {
                    if (!File.Exists(installer))
                    {
                        return new InstallationResult(ExitCodes.ERROR_FILE_NOT_FOUND);
                    }
                    using (Process process = Process.Start(new ProcessStartInfo(installer, arguments) { WorkingDirectory = Path.GetDirectoryName(installer) }))
                    {
                        process.WaitForExit();
                        return new InstallationResult((ExitCodes)process.ExitCode);
                    }
                }
                catch (Win32Exception e)
                {
                    // e.g. the user declined the installer's elevation prompt
                    return new InstallationResult((ExitCodes)e.NativeErrorCode);
                }
                finally
                {
                    _isInstallationActive = false;
                }
            }
        }

        private static void Report(string action, CameraSeries series, InstallationResult result)
        {
            string message = result.Failed
                ? string.Format(Resources.FailedText, action, series.DisplayName, (int)result.ExitCode)
                : string.Format(Resources.SucceededText, action, series.DisplayName);
            if (result.RebootRequired)
            {
                message += "\n" + Resources.RebootRequiredText;
            }
            if (!result.Failed && series.RestartConsoleService)
            {
                message += "\n" + Resources.RestartConsoleServiceText;
            }
            Application.Current.Dispatcher.Invoke(() => MessageBox.Show(Application.Current.MainWindow, message, series.DisplayName,
                MessageBoxButton.OK, result.Failed ? MessageBoxImage.Error : MessageBoxImage.Information));
        }
    }
}
