using System;
using System.IO;
using System.Reflection;
using BeamStack.Application;
using BeamStack.Configuration;
using Fenreria.Interfaces.Applications;
using Fenreria.Interfaces.DataSource;
using Fenreria.Interfaces.RawDataSource.Config;
using Fenreria.Interfaces.Setup;
using Fenreria.Setup;
using Fenreria.TreePattern.Interfaces;

namespace BG.Setup
{
    public class BGSetupManager : SetupManager
    {
        public BGSetupManager(ICoreLogicTrunk trunk, IManageRibbonVisibility dsManager = null) : base(trunk, dsManager)
        {
        }

        /// <summary>
        /// Called to load a setup file and set the settings on the
        /// various objects that support the interface.  The behavior
        /// is as follows:
        /// 1.  Attemp to load the specified file.  Settings will be used to update the object's
        /// states if no problem.
        /// 2.  Attempt #1 fails; and we are loading default settings due to failure to
        /// restore a recently loaded setup file. We will use the factory assigned default settings
        /// and load those.
        /// 3.  Attempt to load factory assigned default settings failed.  Use the object's
        /// default states value.
        /// </summary>
        /// <param name="fileName">Complete path and filename</param>
        /// <param name="loadDefaultOnFailure">if true: do attempt #2 if #1 failes</param>
        /// <returns>none</returns>
        /// <exception cref="System/ArgumentException">
        /// Thrown if filename is null.
        /// </exception>
        public override void Load(string fileName, bool loadDefaultOnFailure)
        {
            // These flags stay set for the whole load and are cleared together at the end, so data
            // source change events are ignored while settings are applied.
            _loadingSetup = true;
            _ignoreDSChangeEvents = true; // We are changing setups, so ignore changes on DS that don't impact setup.

            _currentWorkingFile = fileName;
            _failedFileName = String.Empty;

            // The check comes after the working file fields are assigned, so a null name throws
            // with _loadingSetup and _ignoreDSChangeEvents still true.
            if (fileName == null)
                throw new ArgumentException("A file name must be supplied");

            if (_sourceStartStop.Status == Fenreria.Interfaces.DataSourceManager.DataSourceStatus.ACQUIRING)
            {
                _sourceStartStop.Stop();
            }

            // _loadingDefault is cleared only while SetupManagerWorking is raised and then
            // restored, so listeners see false during that callback.
            bool tempLoadingDefault = _loadingDefault;   // Save this value just in case we are trying to

            _loadingDefault = false; // load the default setup and it failed so we tell people.
            _persister.Set(fileName);
            _status = FileManagerStatus.BUSY;
            _callbackImp.CallAll(cb => cb.SetupManagerWorking(this));

            _loadingDefault = tempLoadingDefault;

            // Try to read the settings file.
            var settings = new PersistentStateDictionary();
            PersisterStatus returnValue = _persister.ReadSetup(settings);
            // Any read failure switches to the default path; the wrong-edition check below can
            // also set it from loadDefaultOnFailure.
            _loadingDefault = returnValue != PersisterStatus.Success;
            // FenreriaApp is recorded as the persisted type when the file could not be read.
            _persistedType = ApplicationTypes.FenreriaApp;
            if (returnValue == PersisterStatus.Success)
            {
                _persistedType = ExtractApplicationType(settings);
                var loadedStateVersion = ExtractFileVersion(settings);
                // A file is rejected if it belongs to an incompatible edition or was written by a
                // newer file version than this application supports.
                bool legalSettings = SettingsAreValidForApplicationType(_appInfo.ApplicationType,
                                                                        _persistedType) && loadedStateVersion <= _appInfo.VersionInfo.FileVersion;
                if (!legalSettings)
                {
                    // If file is not for this app then 
                    _failedFileName = fileName;
                    _recentFiles.Remove(_failedFileName);
                    _status = FileManagerStatus.WRONGAPP;
                    _callbackImp.CallAll(cb => cb.SetupManagerLoadError(this));
                    // The settings are discarded, so with loadDefaultOnFailure false nothing from
                    // the rejected file is applied.
                    _loadingDefault = loadDefaultOnFailure; // Loading the default setup for this App Type.
                    settings = new PersistentStateDictionary();
                }
            }
            if (_loadingDefault) // If we are loading the default setup then we had some reason for it. Let people know. Also, reset the default file.
            {
                _recentFiles.Remove(_currentWorkingFile);
                _failedFileName = _currentWorkingFile;
                TranslateStatus(returnValue);
                // The error callback is skipped for WRONGAPP because it was already raised above,
                // and for an empty file name.
                if (fileName != String.Empty && _status != FileManagerStatus.WRONGAPP)
                    _callbackImp.CallAll(cb => cb.SetupManagerLoadError(this));
                ((IMVCManager)_mainApplication).SetupType = SetupType.Factory;
            }

            // Factory defaults replace the file only when the caller asked for them and the load
            // actually failed.
            if (_loadingDefault && loadDefaultOnFailure)
            {
                // Get the default location of the file. Input setup settings will always indicate this.
                string directory = ".";
                Assembly settingsAssembly;
                try
                {
                    // Falls back to the current directory when the executing assembly has no
                    // location.
                    directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                }
                catch (NullReferenceException) { } //Dll stored in memory; testing; etc

                settingsAssembly = Assembly.LoadFrom(Path.Combine(directory, "Fenreria.Setup.dll"));
                // The setup is an embedded resource.  We have to write it into a temporary file so it can be easily
                // loaded into this setup manager.  Create a temporary file to avoid cluttering up the user's
                // machine with preset setup files.
                using (TempFile tempFile = TempFile.Create())
                {
                    // The default setup is an embedded resource, so it is copied to a temporary
                    // file that the persister can read by path.
                    fileName = tempFile.File;
                    var writer = new FileStream(fileName, FileMode.Create, FileAccess.Write);
                    Stream reader;
                    ApplicationTypes appType = _trunk.GetInterface<IApplicationInfo>(ApplicationInterfaces.ApplicationInfo.ToString()).ApplicationType;
                    // Each edition maps to its own resource name; any unlisted edition, including
                    // FenreriaApp, receives the standard setup.
                    switch (appType)
                    {
                        case ApplicationTypes.Mic:
                            reader = settingsAssembly.GetManifestResourceStream("Fenreria.Setup.Resources.default.mcSetup");
                            break;
                        case ApplicationTypes.LBP2T:
                            reader = settingsAssembly.GetManifestResourceStream("Fenreria.Setup.Resources.defaultMic.bmSetup");
                            break;
                        case ApplicationTypes.LBP2F:
                            reader = settingsAssembly.GetManifestResourceStream("Fenreria.Setup.Resources.defaultLBP2.lbp2Setup");
                            break;
                        case ApplicationTypes.LBP2:
                            reader = settingsAssembly.GetManifestResourceStream("Fenreria.Setup.Resources.defaultPro.bgSetup");
                            break;
                        default:
                            reader = settingsAssembly.GetManifestResourceStream("Fenreria.Setup.Resources.defaultStd.bgSetup");
                            break;
                    }
                    using (reader)
                    {
                        TransferFile(reader, writer);
                    }
                    _persister.Set(fileName);
                    returnValue = _persister.ReadSetup(settings);
                    // Status is set to NORMAL even if reading the defaults fails; in that case the
                    // settings are not applied.
                    _status = FileManagerStatus.NORMAL;
                }
            }

            // If we successfully read the file then update the state of the
            // system with the values
            if (returnValue == PersisterStatus.Success && _status != FileManagerStatus.WRONGAPP)
            {
                // SetState comes before UpdateState; SetupType is marked Factory when the factory
                // defaults were loaded, else User.
                _mainApplication.SetState(settings);
                _mainApplication.UpdateState(settings);
                ((IMVCManager)_mainApplication).SetupType = _loadingDefault ? SetupType.Factory : SetupType.User;
                _status = FileManagerStatus.NORMAL;
            }


            if (_loadingDefault && loadDefaultOnFailure)
            {
                // After defaults are loaded, this object is reset with empty dictionaries.
                _sss.SetState(new PersistentStateDictionary());
                _sss.UpdateState(new PersistentStateDictionary());
            }

            if (!_loadingDefault && _status != FileManagerStatus.WRONGAPP)
            {
                // Only a file that loaded successfully is added to the recent list; failed files
                // were removed from it earlier.
                AddSetupToList();
            }

            if (!_dsChangeFailed)   // If we switch to a DS that fails to produce data, we need to hold these setting until
            // the DS starts producing data.   This avoids reloading of setup twice, the first time without data occurs.
            {
                _settingsHelper.WriteBoolean("loading_default_setup", _loadingDefault);
            }
            _settingsHelper.WriteStringList("recent_setup", _recentFiles);
            _settingsHelper.Persist();

            // Setup status report for controls
            _currentWorkingFile = string.Empty;
            _callbackImp.CallAll(cb => cb.SetupManagerWorking(this));
            if (_sss.RawDataSourceTrunk != null &&
                !_sss.DataSourceInfo.IsFileConsole() &&
                DSIsLicensed() && !_dsChangeFailed)
            {
                // Acquisition restarts only for a licensed, non-file data source whose change did
                // not fail, as it was stopped at the start of the load.
                _sourceStartStop.Start();
                // enable auto2D after load a default setting file
                if (_loadingDefault)
                {
                    // For the LBP2T and LBP2F editions, AutoX is switched on after factory
                    // defaults are loaded. It is toggled only when it is off, so an active AutoX
                    // stays on.
                    if(_appInfo.ApplicationType == ApplicationTypes.LBP2T || _appInfo.ApplicationType == ApplicationTypes.LBP2F)
                    {
                        var autoXControl = (IAutoX)_DsTrunk.GetInterfaceX(DataSourceInterfaces.AutoX.ToString());
                        if(!autoXControl.AutoXOn)
                        {
                            autoXControl.ToggleStart();
                        }
                    }

                }
            }
            _ignoreDSChangeEvents = false;
            _dsChangeFailed = false;
            _loadingSetup = false;
        }

        /// <summary>
        /// Reads the edition that wrote the file. A missing key gives LBP2, and an unparsable value
        /// keeps the last value parsed into returnValue.
        /// </summary>
        private static ApplicationTypes ExtractApplicationType(IPersistentStateDictionary settings)
        {
            var returnValue = ApplicationTypes.LBP2;
            var isDefined = settings.ContainsKey(ApplicationVersionState.AppType.ToString());
            if (!isDefined)
            {
                return returnValue;
            }
            // This will allow us to store application type value in the settings file as ether a string or as an integer. 
            // Why?  Hard to explain, but we have N setup files out in the world.
            // The importance of switching to this string representation will allow easy merge
            // of new application type into Quasar app type list.   Now we only need to update the interface.ApplicationTypes to reflect
            // added application types.
            var appTypeAsString = settings[ApplicationVersionState.AppType.ToString()] as string;
            if (!string.IsNullOrEmpty(appTypeAsString))
            {
                // A string that is not a member name leaves returnValue at its default. An integer
                // string can still be converted below.
                if (Enum.TryParse(settings[ApplicationVersionState.AppType.ToString()] as string, out returnValue))
                {
                    return returnValue;
                }
            }
            try
            {
                // A numeric value is cast directly, so an integer outside the defined members is
                // passed on unchecked.
                var id = Convert.ToInt32(settings[ApplicationVersionState.AppType.ToString()]);
                returnValue = (ApplicationTypes)id;
            }
            catch (InvalidCastException) { }
            catch (FormatException) { }
            return returnValue;
        }

        /// <summary>
        /// Accepts a Version object or a parsable version string, for example "5.5" gives 5.5;
        /// otherwise it returns 1.0, which passes the version check.
        /// </summary>
        private static Version ExtractFileVersion(IPersistentStateDictionary settings)
        {
            Version version;

            if (settings.TryGetValue<Version>("StateVersion", out version))
            {
                return version;
            }

            string versionAsString;
            // State Version was a simple string like "1.0" used to be stored in Settings File, but in verison 6.0 we now store actual System.Version type.
            // Especially important for Mic, where older Mic versions (5.5) used a simple string.
            if (settings.TryGetValue("StateVersion", out versionAsString))
            {
                if (Version.TryParse(versionAsString, out version))
                {
                    return version;
                }
            }

            return new Version(1, 0);
        }

        /// <summary>
        /// Decides whether settings saved by one edition may be loaded by another. LBP2 accepts all
        /// named editions. LBP2T, LBP2F and Mic accept only their own.
        /// </summary>
        private bool SettingsAreValidForApplicationType(ApplicationTypes actualType, ApplicationTypes persistedType)
        {
            switch (actualType)
            {
                case ApplicationTypes.LBP2T:
                    return persistedType == ApplicationTypes.LBP2T;
                case ApplicationTypes.LBP2F:
                    return persistedType == ApplicationTypes.LBP2F;
                case ApplicationTypes.FenreriaApp:
                    if (persistedType == ApplicationTypes.LBP2T ||
                        persistedType == ApplicationTypes.LBP2F ||
                        persistedType == ApplicationTypes.FenreriaApp ||
                        persistedType == ApplicationTypes.Mic)
                    {
                        return true;
                    }
                    break;
                case ApplicationTypes.LBP2:
                    if (persistedType == ApplicationTypes.LBP2T ||
                        persistedType == ApplicationTypes.LBP2F ||
                        persistedType == ApplicationTypes.FenreriaApp ||
                        persistedType == ApplicationTypes.Mic ||
                        persistedType == ApplicationTypes.LBP2
                        )
                    {
                        return true;
                    }
                    break;
                case ApplicationTypes.Mic:
                    return persistedType == ApplicationTypes.Mic;
                default:
                    // Unlisted editions accept files from FenreriaApp or LBP2 only.
                    return (persistedType == ApplicationTypes.FenreriaApp ||
                            persistedType == ApplicationTypes.LBP2);
            }

            return false;
        }
    }
}
