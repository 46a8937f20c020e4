using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using DriverManager.Properties;

namespace DriverManager
{
    /// <summary>
    /// Represents a collection of camera series that are handled together as a single camera series.
    /// </summary>
    public abstract class CompositeCameraSeries : CameraSeries
    {
        /// <summary>
        /// Gets a List of Types that point to a camera series that composite this
        /// <see cref="CameraSeries"/> instance.  This is used to identify and group
        /// camera series for purposes of operational handling of the camera series
        /// and the graphical display of the camera series.
        /// </summary>
        public abstract List<Type> TargetTypes { get; }

        /// <summary>
        /// Gets a List of <see cref="CameraSeries"/> instances that compose this instance.
        /// </summary>
        public List<CameraSeries> TargetCameraSeries = new List<CameraSeries>();

        /// <summary>
        /// Captured once at construction; every install, upgrade and removal below goes through its
        /// Installation object.
        /// </summary>
        private readonly App _app;
        private MainWindow _window;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CompositeCameraSeries(MainWindow window) : base(window, null)
        {
            _window = window;
            // The cast assumes the running WPF application is an App; any other Application type
            // throws InvalidCastException here.
            _app = (App)Application.Current;
        }

        /// <summary>
        /// Resolves the <see cref="TargetTypes"/> to a collection of <see cref="CameraSeries"/> instances that
        /// represent this composite.
        /// </summary>
        public void Initialize(List<CameraSeries> allCameraSeries)
        {
            // Each target type binds to the first series whose runtime type matches, in
            // TargetTypes order. Calling this twice appends a second copy of the same instances.
            foreach (Type t in TargetTypes) 
            {
                bool found = false;
                foreach (CameraSeries cs in allCameraSeries)
                {
                    // Exact type comparison: a subclass of a target type does not satisfy it.
                    if (cs.GetType() == t)
                    {
                        TargetCameraSeries.Add(cs);
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // Types resolved before the missing one stay in TargetCameraSeries when this
                    // throws.
                    throw new InvalidOperationException($"Could not find CameraSeries for {t}");
                }
            }
        }

        /// <inheritdoc/>
        public override string RelativePath => throw new InvalidOperationException("RelativePath is not applicable for a composite camera series.");

        /// <inheritdoc/>
        public override string InstallationEntry => throw new InvalidOperationException("InstallationDirectory is not applicable for a composite camera series."); 

        /// <inheritdoc/>
        public override PlatformBitness SupportedPlatformBitness => throw new InvalidOperationException("SupportedPlatformBitness is not applicable for a composite camera series.");
        
        /// <summary>
        /// Example: one x86 child and one x86x64 child count x86=2, x64=1 and give x86x64. Children
        /// with any other bitness value add to neither count.
        /// </summary>
        private PlatformBitness GetCompositeBitness()
        {
            int x86Ct = 0;
            int x64Ct = 0;
            foreach (CameraSeries cs in TargetCameraSeries)
            {
                switch (cs.SupportedPlatformBitness)
                {
                    case PlatformBitness.x86:
                        x86Ct++;
                        break;
                    case PlatformBitness.x64:
                        x64Ct++;
                        break;
                    case PlatformBitness.x86x64:
                        x86Ct++;
                        x64Ct++;
                        break;
                }
            }
            // With no children both counts are zero, and this branch returns x64.
            if (x86Ct == 0)
            {
                return PlatformBitness.x64;
            }
            else if (x64Ct == 0)
            {
                return PlatformBitness.x86;
            }
            else
            {
                return PlatformBitness.x86x64;
            }   
        }

        /// <inheritdoc/>
        /// <remarks>
        /// Specifically checks for <see cref="DriverState.Installed"/>, <see cref="DriverState.NotInstalled"/>, <see cref="DriverState.Downgrade"/> and <see cref="DriverState.Upgrade"/>.
        /// </remarks>
        public override DriverState InstalledDriverState 
        {
            // Children with no driver Version are ignored, and states other than these four are
            // not counted. If nothing is counted the result is NotInstalled.
            get 
            {
                int installedCt = 0;
                int notInstalledCt = 0;
                int upgradeCt = 0;
                int downgradeCt = 0;
                foreach (CameraSeries cs in TargetCameraSeries)
                {
                    if (cs.Version == null)
                    {
                        // no driver available for this camera series; don't mark anything
                        continue;
                    }
                    switch (cs.InstalledDriverState)
                    {
                        case DriverState.Installed:
                            installedCt++;
                            break;
                        case DriverState.NotInstalled:
                            notInstalledCt++;
                            break;
                        case DriverState.Upgrade:
                            upgradeCt++;
                            break;
                        case DriverState.Downgrade:
                            downgradeCt++;
                            break;
                    }
                }
                //Prioritize not installed first to alert user to action which we can always take is install (only when driver not installed)
                if (notInstalledCt > 0)
                {
                    return DriverState.NotInstalled;
                }
                //Prioritize installed second to alert user to action which can always be taken is upgraded
                //If not installed, priorities are also unique in that we can only upgrade or remove (get to not installed state)
                if (installedCt > 0)
                {
                    return DriverState.Installed;
                }
                //Prioritize upgrade third, as it's recommended action is install or remove then install
                if (upgradeCt > 0)
                {
                    return DriverState.Upgrade;
                }
                //Prioritize downgrade last, as it's recommended action is remove or manually remove then install 
                if (downgradeCt > 0)
                {
                    return DriverState.Downgrade;
                }
                //Default to not installed
                return DriverState.NotInstalled;
            }
        }

        private bool ValidBitness(PlatformBitness bitness)
        {
            // x86x64 always passes; x86 passes only on a 32-bit OS and x64 only on a 64-bit OS.
            // Example: SP932U (x64) is skipped on a 32-bit system.
            return (bitness != PlatformBitness.x86 || !Environment.Is64BitOperatingSystem) && //Skip 32-bit installers on 64-bit systems
                              (bitness != PlatformBitness.x64 || Environment.Is64BitOperatingSystem) //Skip 64-bit installers on 32-bit systems 
            ;
        }

        /// <inheritdoc/>
        public override InstallationResult Install()
        {
            bool rebootRequired = false;
            // Children run one at a time in TargetCameraSeries order. The first failure is
            // returned at once, and children already installed are left installed.
            var installable = TargetCameraSeries
                .Select(s => s)
                .Where(s => s.Version != null && s.InstalledDriverState == DriverState.NotInstalled && ValidBitness(s.SupportedPlatformBitness));
            foreach (CameraSeries cs in installable)
            {
                InstallationResult ir = cs.Install();
                if (ir.Failed)
                {
                    return ir;
                }
                // Any one child needing a reboot makes the combined result ask for one.
                rebootRequired |= ir.RebootRequired;
            }
            // With nothing to install this reports plain success.
            return new InstallationResult(rebootRequired ? ExitCodes.ERROR_SUCCESS_REBOOT_REQUIRED : ExitCodes.ERROR_SUCCESS);
        }

        /// <inheritdoc/>
        /// <remarks>
        /// Iterates over each child CameraSeries and performs an asynchronous install, iff the child camera
        /// series has a driver to install, is not currently installed and its installer runs on this system.
        /// </remarks>
        public override void InstallAsync()
        {
            // The method returns before any child is processed and the task is not awaited. Each
            // child's state is read when the loop reaches it.
            _ = Task.Run(() =>
            {
                foreach (CameraSeries cs in TargetCameraSeries)
                {
                    if (cs.Version != null && cs.InstalledDriverState == DriverState.NotInstalled && ValidBitness(cs.SupportedPlatformBitness))
                    {
                        _app.Installation.ExecuteSelectedInstallation(cs, true);
                        // Select runs after every child, not once at the end.
                        Select();
                    }
                }
            });
        }

        /// <inheritdoc/>
        /// <remarks>
        /// Iterates over each child CameraSeries and performs an asynchronous upgrade, iff the child camera
        /// series has a driver to upgrade and there is a driver to upgrade.
        /// </remarks>
        public override void UpgradeAsync()
        {
            _ = Task.Run(() =>
            {
                // Where is deferred, so each child's Version, state and bitness are read only when
                // the loop reaches it, after earlier children have been processed.
                var upgradable = TargetCameraSeries
                    .Select(s => s)
                    .Where(s => s.Version != null && s.InstalledDriverState == DriverState.Upgrade && ValidBitness(s.SupportedPlatformBitness));
                foreach (CameraSeries cs in upgradable)
                {
                    // For series that require it, the old driver is removed before the new one is
                    // installed; Pleora sets this false and installs over the existing driver.
                    if (cs.RemoveBeforeUpgrade)
                    {
                        _app.Installation.ExecuteSelectedRemoval(cs, true, true);
                    }
                    _app.Installation.ExecuteSelectedInstallation(cs, true);
                    Select();
                }
            });
        }

        /// <inheritdoc/>
        /// <remarks>
        /// Iterates over each child CameraSeries and performs an asynchronous removal, iff the child camera
        /// series has a driver to remove and there is a driver installed to remove.
        /// </remarks>
        public override void RemoveAsync()
        {
            _ = Task.Run(() =>
            {
                // Any state other than NotInstalled counts as removable, including Upgrade and
                // Downgrade.
                var removable = TargetCameraSeries
                    .Select(s => s)
                    .Where(s => s.Version != null && s.InstalledDriverState != DriverState.NotInstalled && ValidBitness(s.SupportedPlatformBitness));
                foreach (CameraSeries cs in removable)
                {
                    _app.Installation.ExecuteSelectedRemoval(cs, true, true);
                    Select();
                }
            });
        }

        /// <inheritdoc/>
        public override void BuildDetailsText()
        {
            // Queued on the details box's dispatcher so this can be called from the background
            // tasks above; the document is rebuilt from scratch each time.
            _window.detailsTxtBox.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                DetailText.Blocks.Clear();
                DetailText.Blocks.Add(new Paragraph(new Run(BaseText)));
                // Major.Minor as text, e.g. "6.1" or "10.0", parsed below with the invariant
                // culture so "." is the decimal separator on any locale.
                var osVersion = Environment.OSVersion.Version.Major + "." + Environment.OSVersion.Version.Minor;
                foreach (var camSeries in TargetCameraSeries)
                {
                    Paragraph installedStatus = new Paragraph();

                    // The heading uses the child's type name, not its DisplayName.
                    installedStatus.Inlines.Add(new Bold(new Run(camSeries.GetType().Name + " Driver")));
                    if (camSeries.InstalledDriverState == DriverState.Installed)
                    {
                        // Upgrade and Downgrade children, and NotInstalled children with no
                        // driver, fall to the else branch and get only a line break.
                        installedStatus.Inlines.Add(new Bold(new Run(string.Format(" (v{0} installed)\n", camSeries.InstalledVersion))));
                    }
                    else if (camSeries.InstalledDriverState == DriverState.NotInstalled && camSeries.Version != null)
                    {
                        installedStatus.Inlines.Add(new Bold(new Run(" (not installed)\n")));
                    }
                    else
                    {
                        installedStatus.Inlines.Add(new Run("\n"));
                    }

                    installedStatus.Inlines.Add(new Run(camSeries.BaseText));

                    DetailText.Blocks.Add(installedStatus);


                    // Neither this check nor the Xenics one below depends on camSeries, so every
                    // pass gives the same result and the button visibility ends as set on the last
                    // pass.
                    bool pyroIIIFound = _app._series.Find(x => x.GetType() == typeof(PyrocamIII)).Selected;
                    
                    // The notice appears only when bus compatibility is off, Pyrocam III is
                    // selected and the OS version is at least 6.1.
                    if (!_app.Installation._pyrocamBusCompatibility && pyroIIIFound && Convert.ToDouble(osVersion, CultureInfo.InvariantCulture) >= 6.1)
                    {
                        DetailText.Blocks.Add(new Paragraph(new Bold(new Run(Properties.Resources.PyrocamIIINonCompatibilityText))));
                        _window.PDFBtn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        var xenicsFound = _app._series.Find(x => x.GetType() == typeof(Xenics)).Selected;
                        // Selected here is this composite's own flag, combined with whether Xenics
                        // is one of its target types.
                        var contains64BitXenics = TargetTypes.Contains(typeof(Xenics)) && Selected;
                        _window.PDFBtn.Visibility = (xenicsFound || contains64BitXenics) ? Visibility.Visible : Visibility.Hidden;
                    }

                    // IsAssignableFrom also matches subclasses of Xenics, unlike the exact-type
                    // checks elsewhere.
                    var pureXenics = typeof(Xenics).IsAssignableFrom(camSeries.GetType());
                    if (pureXenics && Environment.Is64BitOperatingSystem)
                    {

                        DetailText.Blocks.Add(new Paragraph(new Bold(new Run(Resources.Xenics64BitText))));
                    }

                    Paragraph upgradeText = new Paragraph();
                    if (camSeries.InstalledDriverState == DriverState.Upgrade)
                    {
                        upgradeText.Inlines.Add(new Run(Properties.Resources.UpgradeText2));
                        // Shows the driver version offered, e.g. " (v4.1.7.3988)" for the Pleora
                        // family.
                        upgradeText.Inlines.Add(new Bold(new Run(" (v" + camSeries.Version?.ToString() + ")")));
                        DetailText.Blocks.Add(upgradeText);
                    }

                    Paragraph spText = new Paragraph();
                    // x86x64 children add no bitness note.
                    switch (camSeries.SupportedPlatformBitness)
                    {
                        case PlatformBitness.x64:
                            if (!Environment.Is64BitOperatingSystem)
                            {
                                spText.Inlines.Add(new Bold(new Run(Properties.Resources.UnsupportedOn32BitText)));
                                DetailText.Blocks.Add(spText);
                            }
                            break;
                        case PlatformBitness.x86:
                            if (Environment.Is64BitOperatingSystem)
                            {
                                spText.Inlines.Add(new Bold(new Run(Properties.Resources.UnsupportedOn64BitText)));
                                DetailText.Blocks.Add(spText);
                            }
                            break;
                    }
                }

                // Assigned only after all blocks are built.
                _window.detailsTxtBox.Document = DetailText;
            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Gets the count of child <see cref="CameraSeries"/> instances that can have their
        /// installers run on your system.
        /// </summary>
        public int ValidInstallerCount
        {
            get {
                // Counts children with a driver that can run on this OS, whatever their installed
                // state.
                var valid = TargetCameraSeries
                    .Select(s => s)
                    .Where(s => s.Version != null && ValidBitness(s.SupportedPlatformBitness));
                return valid.Count();
            }
        }

        /// <summary>
        /// Configures which action buttons are available to the viewer based on the
        /// selection and the current driver installation state.
        /// </summary>
        public override void ConfigureActionButtons()
        {
            // All three buttons share one enabled state: off while any installation is active or
            // when no child has a runnable installer.
            _window.installBtn.Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                bool buttonsStatus = true;
                if (buttonsStatus && _app.Installation._isInstallationActive)
                {
                    buttonsStatus = false;
                }

                var validCt = ValidInstallerCount;
                if (validCt == 0)
                {
                    buttonsStatus = false;
                }
                _window.installBtn.IsEnabled = buttonsStatus;
                _window.uninstallBtn.IsEnabled = buttonsStatus;
                _window.upgradeBtn.IsEnabled = buttonsStatus;

                _window.installBtn.Visibility = Visibility.Hidden;
                _window.uninstallBtn.Visibility = Visibility.Hidden;
                _window.upgradeBtn.Visibility = Visibility.Hidden;

                int installedCt = 0;
                int notInstalledCt = 0;
                int upgradeCt = 0;
                // Downgrade is not counted here, so a composite whose children are all Downgrade
                // falls through to the install default. The order also differs from
                // InstalledDriverState: Upgrade wins over Installed.
                foreach (CameraSeries cs in TargetCameraSeries)
                {
                    if (cs.Version == null)
                    {
                        // no driver available for this camera series; don't mark anything
                        continue;
                    }
                    switch (cs.InstalledDriverState)
                    {
                        case DriverState.Installed:
                            installedCt++;
                            break;
                        case DriverState.NotInstalled:
                            notInstalledCt++;
                            break;
                        case DriverState.Upgrade:
                            upgradeCt++;
                            break;
                    }
                }
                //Prioritize not installed first to alert user to action which we can always take is install (only when driver not installed)
                if (notInstalledCt > 0)
                {
                    _window.installBtn.Visibility = Visibility.Visible;
                    return;
                }
                //Prioritize upgrade second, as it's recommended action is install or remove then install
                if (upgradeCt > 0)
                {
                    _window.upgradeBtn.Visibility = Visibility.Visible;
                    return;
                }
                //Prioritize installed last to alert user to action which can always be taken is upgraded
                //If not installed, priorities are also unique in that we can only upgrade or remove (get to not installed state)
                if (installedCt > 0)
                {
                    _window.uninstallBtn.Visibility = Visibility.Visible;
                    return;
                }
                //Default to install
                _window.installBtn.Visibility = Visibility.Visible;
            }), DispatcherPriority.Normal);
        }
    }
}
