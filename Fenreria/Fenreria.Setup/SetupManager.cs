using System;
using System.Collections.Generic;
using System.IO;
using BeamStack.Application;
using BeamStack.Configuration;
using BeamStack.Configuration.HDF5;
using BeamStack.Diagnostics;
using Fenreria.HDF5Persister;
using Fenreria.Interfaces.Applications;
using Fenreria.Interfaces.DataSource;
using Fenreria.Interfaces.DataSourceManager;
using Fenreria.Interfaces.Setup;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Setup
{
    /// <summary>
    /// Told when the setup manager starts or ends work on a setup, and when a load fails.
    /// </summary>
    public interface ISetupManagerCallback
    {
        void SetupManagerWorking(SetupManager setupManager);

        void SetupManagerLoadError(SetupManager setupManager);
    }

    /// <summary>
    /// Loads setup files and hands their settings to the application and the data source. Its
    /// collaborators are taken from the trunk by their ApplicationInterfaces names; an edition's
    /// manager supplies Load. The recent setups are kept in the settings file.
    /// </summary>
    public abstract class SetupManager
    {
        private const int MaxRecentFiles = 10;

        protected readonly ICoreLogicTrunk _trunk;
        protected readonly IManageRibbonVisibility _dsManager;
        protected readonly IApplicationInfo _appInfo;
        protected readonly IStateSupport _mainApplication;
        protected readonly IDataSourceStartStop _sourceStartStop;
        protected readonly IDataSourceStateSupport _sss;
        protected readonly HDF5SetupPersister _persister;
        protected readonly SettingsHelper _settingsHelper;
        protected readonly CallbackImp<ISetupManagerCallback> _callbackImp = new CallbackImp<ISetupManagerCallback>();
        protected readonly List<string> _recentFiles;

        protected bool _loadingSetup;
        protected bool _ignoreDSChangeEvents;
        protected bool _loadingDefault;
        protected bool _dsChangeFailed;
        protected string _currentWorkingFile = string.Empty;
        protected string _failedFileName = string.Empty;
        protected FileManagerStatus _status = FileManagerStatus.NORMAL;
        protected ApplicationTypes _persistedType;

        protected SetupManager(ICoreLogicTrunk trunk, IManageRibbonVisibility dsManager)
        {
            _trunk = trunk;
            _dsManager = dsManager;
            _appInfo = trunk.GetInterface<IApplicationInfo>(ApplicationInterfaces.ApplicationInfo.ToString());
            _mainApplication = trunk.GetInterface<IStateSupport>(ApplicationInterfaces.MainApplication.ToString());
            _sourceStartStop = trunk.GetInterface<IDataSourceStartStop>(ApplicationInterfaces.DataSourceStartStop.ToString());
            _sss = trunk.GetInterface<IDataSourceStateSupport>(ApplicationInterfaces.DataSourceStateSupport.ToString());
            var logger = trunk.GetInterface<IAppLogger>(ApplicationInterfaces.Logger.ToString());
            _persister = new HDF5SetupPersister(new HDF5Serializer(logger, new CommonHDF5SerializationBinder()));
            _settingsHelper = new SettingsHelper(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                              "Fenreria", "setup_settings.json"));
            _recentFiles = _settingsHelper.ReadStringList("recent_setup");
        }

        public FileManagerStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// The setups loaded last, newest first.
        /// </summary>
        public IList<string> RecentFiles
        {
            get { return _recentFiles.AsReadOnly(); }
        }

        public void RegisterCallback(ISetupManagerCallback callback)
        {
            _callbackImp.Add(callback);
        }

        public abstract void Load(string fileName, bool loadDefaultOnFailure);

        /// <summary>
        /// The trunk of the current data source.
        /// </summary>
        protected ISupportGetInterfaceX _DsTrunk
        {
            get { return _sss.RawDataSourceTrunk; }
        }

        /// <summary>
        /// Sets the status that tells why reading a setup failed; a successful read leaves the
        /// status as it is.
        /// </summary>
        protected void TranslateStatus(PersisterStatus persisterStatus)
        {
            switch (persisterStatus)
            {
                case PersisterStatus.FileNotFound:
                    _status = FileManagerStatus.FILENOTFOUND;
                    break;
                case PersisterStatus.ReadError:
                    _status = FileManagerStatus.READERROR;
                    break;
            }
        }

        /// <summary>
        /// Puts the file being worked on at the top of the recent setups.
        /// </summary>
        protected void AddSetupToList()
        {
            _recentFiles.Remove(_currentWorkingFile);
            _recentFiles.Insert(0, _currentWorkingFile);
            if (_recentFiles.Count > MaxRecentFiles)
                _recentFiles.RemoveRange(MaxRecentFiles, _recentFiles.Count - MaxRecentFiles);
        }

        /// <summary>
        /// The licence check of the current data source: licensed only when its trunk holds a
        /// licence that says so.
        /// </summary>
        protected bool DSIsLicensed()
        {
            var license = _DsTrunk.GetInterfaceX(DataSourceInterfaces.License.ToString()) as IDataSourceLicense;
            return license != null && license.IsLicensed;
        }

        /// <summary>
        /// Copies the reader into the writer and closes the writer, so the file can be read next.
        /// </summary>
        protected static void TransferFile(Stream reader, Stream writer)
        {
            using (writer)
            {
                reader.CopyTo(writer);
            }
        }
    }
}
