using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// A camera series whose driver this program installs, upgrades and removes: its installer,
    /// the driver version it offers, the installed state, and its details and buttons in
    /// <see cref="MainWindow"/>.
    /// </summary>
    public abstract class CameraSeries
    {
        private readonly App _app;
        private readonly MainWindow _window;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected CameraSeries(MainWindow window, Version version)
        {
            _window = window;
            _app = (App)Application.Current;
            Version = version;
        }

        /// <summary>
        /// Driver version this program installs; null when the series has no driver of its own.
        /// </summary>
        public Version Version { get; protected set; }

        /// <summary>
        /// Name shown in the series list.
        /// </summary>
        public abstract string DisplayName { get; }

        /// <summary>
        /// Description shown in the details.
        /// </summary>
        public abstract string BaseText { get; }

        /// <summary>
        /// Operating systems the driver runs on.
        /// </summary>
        public abstract PlatformBitness SupportedPlatformBitness { get; }

        /// <summary>
        /// File name of the installer in the series' folder.
        /// </summary>
        public abstract string InstallationEntry { get; }

        /// <summary>
        /// Folder of the installer under the drivers folder; series sharing it share one driver.
        /// </summary>
        public abstract string RelativePath { get; }

        /// <summary>
        /// True when the console service must be restarted to load a newly installed driver.
        /// </summary>
        public virtual bool RestartConsoleService => false;

        /// <summary>
        /// True when an upgrade removes the installed driver before installing the new one.
        /// </summary>
        public virtual bool RemoveBeforeUpgrade => true;

        /// <summary>
        /// True when the driver takes the cameras for itself on this system.
        /// </summary>
        public virtual bool IsSystemExclusive => false;

        /// <summary>
        /// True while this series is the one selected in the list.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// The details shown in the window's details box.
        /// </summary>
        public FlowDocument DetailText { get; } = new FlowDocument();

        /// <summary>
        /// Image shown in the series list.
        /// </summary>
        public BitmapImage Image => new BitmapImage(GetImageUri());

        /// <summary>
        /// Pack URI of the series' image.
        /// </summary>
        protected abstract Uri GetImageUri();

        /// <summary>
        /// Installed driver version, or null when none is installed.
        /// </summary>
        public Version InstalledVersion => _app.Installation.GetInstalledVersion(this);

        /// <summary>
        /// The installed driver compared with <see cref="Version"/>.
        /// </summary>
        public virtual DriverState InstalledDriverState
        {
            get
            {
                Version installed = InstalledVersion;
                if (installed == null)
                {
                    return DriverState.NotInstalled;
                }
                int comparison = installed.CompareTo(Version);
                return comparison == 0 ? DriverState.Installed : comparison < 0 ? DriverState.Upgrade : DriverState.Downgrade;
            }
        }

        private bool RunsOnThisSystem =>
            (SupportedPlatformBitness != PlatformBitness.x86 || !Environment.Is64BitOperatingSystem) &&
            (SupportedPlatformBitness != PlatformBitness.x64 || Environment.Is64BitOperatingSystem);

        /// <summary>
        /// Makes this the selected series and shows its details and action buttons.
        /// </summary>
        public void Select()
        {
            Selected = true;
            BuildDetailsText();
            ConfigureActionButtons();
        }

        /// <summary>
        /// Runs the installer and waits for it.
        /// </summary>
        public virtual InstallationResult Install()
        {
            return _app.Installation.ExecuteSelectedInstallation(this, false);
        }

        /// <summary>
        /// Installs in the background, then shows the new state.
        /// </summary>
        public virtual void InstallAsync()
        {
            _ = Task.Run(() =>
            {
                Install();
                Select();
            });
        }

        /// <summary>
        /// Installs the offered driver over the installed one in the background, removing the
        /// installed one first where <see cref="RemoveBeforeUpgrade"/> asks for it.
        /// </summary>
        public virtual void UpgradeAsync()
        {
            _ = Task.Run(() =>
            {
                if (RemoveBeforeUpgrade)
                {
                    _app.Installation.ExecuteSelectedRemoval(this, false, true);
                }
                _app.Installation.ExecuteSelectedInstallation(this, false);
                Select();
            });
        }

        /// <summary>
        /// Removes the installed driver in the background, then shows the new state.
        /// </summary>
        public virtual void RemoveAsync()
        {
            _ = Task.Run(() =>
            {
                _app.Installation.ExecuteSelectedRemoval(this, false, false);
                Select();
            });
        }

        /// <summary>
        /// Builds the details (state, description, notices) and shows them in the details box.
        /// </summary>
        public virtual void BuildDetailsText()
        {
            _window.detailsTxtBox.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                DetailText.Blocks.Clear();
                DriverState state = InstalledDriverState;
                Paragraph installedStatus = new Paragraph();
                installedStatus.Inlines.Add(new Bold(new Run(DisplayName + " Driver")));
                installedStatus.Inlines.Add(new Bold(new Run(state == DriverState.NotInstalled ? " (not installed)\n" : string.Format(" (v{0} installed)\n", InstalledVersion))));
                installedStatus.Inlines.Add(new Run(BaseText));
                DetailText.Blocks.Add(installedStatus);

                bool pyrocamNotice = GetType() == typeof(PyrocamIII) && !_app.Installation._pyrocamBusCompatibility && Environment.OSVersion.Version >= new Version(6, 1);
                if (pyrocamNotice)
                {
                    DetailText.Blocks.Add(new Paragraph(new Bold(new Run(Resources.PyrocamIIINonCompatibilityText))));
                }
                bool xenics = this is Xenics;
                if (xenics && Environment.Is64BitOperatingSystem)
                {
                    DetailText.Blocks.Add(new Paragraph(new Bold(new Run(Resources.Xenics64BitText))));
                }
                _window.PDFBtn.Visibility = (pyrocamNotice || xenics) ? Visibility.Visible : Visibility.Hidden;

                if (state == DriverState.Upgrade)
                {
                    Paragraph upgradeText = new Paragraph(new Run(Resources.UpgradeText2));
                    upgradeText.Inlines.Add(new Bold(new Run(" (v" + Version + ")")));
                    DetailText.Blocks.Add(upgradeText);
                }
                if (!RunsOnThisSystem)
                {
                    string unsupported = Environment.Is64BitOperatingSystem ? Resources.UnsupportedOn64BitText : Resources.UnsupportedOn32BitText;
                    DetailText.Blocks.Add(new Paragraph(new Bold(new Run(unsupported))));
                }

                _window.detailsTxtBox.Document = DetailText;
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Shows the one action the driver state calls for, enabled unless an installation is
        /// active or the driver can't run here.
        /// </summary>
        public virtual void ConfigureActionButtons()
        {
            _window.installBtn.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                bool buttonsStatus = !_app.Installation._isInstallationActive && Version != null && RunsOnThisSystem;
                _window.installBtn.IsEnabled = buttonsStatus;
                _window.uninstallBtn.IsEnabled = buttonsStatus;
                _window.upgradeBtn.IsEnabled = buttonsStatus;

                DriverState state = InstalledDriverState;
                _window.installBtn.Visibility = state == DriverState.NotInstalled ? Visibility.Visible : Visibility.Hidden;
                _window.upgradeBtn.Visibility = state == DriverState.Upgrade ? Visibility.Visible : Visibility.Hidden;
                // A newer driver than offered is removed; the offered one can be installed after.
                _window.uninstallBtn.Visibility = (state == DriverState.Installed || state == DriverState.Downgrade) ? Visibility.Visible : Visibility.Hidden;
            }), DispatcherPriority.Normal);
        }
    }
}
