using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BeamStack.Application;
using BeamStack.Configuration;
using BG.Setup;
using Fenreria.Interfaces.Applications;
using Fenreria.Interfaces.DataSource;
using Fenreria.Interfaces.DataSourceManager;
using Fenreria.Interfaces.RawDataSource.Config;
using Fenreria.Interfaces.Setup;
using Fenreria.Setup;
using Fenreria.TreePattern;
using Fenreria.TreePattern.Interfaces;
using Xunit;

namespace Net10Tests
{
    public class BGSetupTests
    {
        // Absolute: another test class changes the current directory.
        private static readonly string _folder = Path.Combine(Path.GetTempPath(), "bgsetup-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once before any test of the class, so the folder exists and the variable is set
        /// before the first manager is built.
        /// </summary>
        static BGSetupTests()
        {
            Directory.CreateDirectory(_folder);
            // The setup manager keeps its recent list under LocalApplicationData: here, in this folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
        }

        private class Info : IApplicationInfo, IDataSourceInfo, IDataSourceFinder
        {
            public ApplicationTypes ApplicationType { get; set; }
            public VersionInfo VersionInfo { get; set; }
            public string Model { get; set; }
            public IList<string> Models = new List<string>();

            public IList<IDataSourceInfo> FindDataSources()
            {
                return Models.Select(model => (IDataSourceInfo)new Info { Model = model }).ToList();
            }
        }

        // Stands for the main application and for the data source's side.
        private class StatePart : IStateSupport, IMVCManager, IDataSourceStateSupport, IDataSourceStartStop, ISetupManagerCallback
        {
            /// <summary>
            /// Stays null until the manager calls SetState, which lets the rejection test see that
            /// nothing was applied.
            /// </summary>
            public IPersistentStateDictionary State;
            public int Updates;
            public SetupType SetupType { get; set; }
            public ISupportGetInterfaceX RawDataSourceTrunk => null;
            public IDataSourceInfo DataSourceInfo => null;
            public DataSourceStatus Status => DataSourceStatus.STOPPED;
            public List<FileManagerStatus> LoadErrors = new List<FileManagerStatus>();

            public void SetState(IPersistentStateDictionary settings) { State = settings; }
            public void UpdateState(IPersistentStateDictionary settings) { Updates++; }
            public void Start() { }
            public void Stop() { }
            public void SetupManagerWorking(SetupManager setupManager) { }
            /// <summary>
            /// Records the manager's status at the moment of each failed load, so a test can check
            /// both which error came and how many times.
            /// </summary>
            public void SetupManagerLoadError(SetupManager setupManager) { LoadErrors.Add(setupManager.Status); }
        }

        private readonly StatePart _application = new StatePart();

        private BGSetupManager CreateManager(ApplicationTypes edition)
        {
            var trunk = new CoreLogicTrunk();
            // The version 2.0 registered here is what a file's StateVersion is measured against: a
            // file at 1.5 loads, one at 2.1 of the same edition is rejected.
            trunk.Register(ApplicationInterfaces.ApplicationInfo.ToString(), new Info { ApplicationType = edition, VersionInfo = new VersionInfo(new Version(2, 0)) });
            trunk.Register(ApplicationInterfaces.MainApplication.ToString(), _application);
            var dataSource = new StatePart();
            trunk.Register(ApplicationInterfaces.DataSourceStartStop.ToString(), dataSource);
            trunk.Register(ApplicationInterfaces.DataSourceStateSupport.ToString(), dataSource);
            var manager = new BGSetupManager(trunk);
            // Load errors and the applied state land on _application, the object the tests
            // inspect.
            manager.RegisterCallback(_application);
            return manager;
        }

        /// <summary>
        /// appType and stateVersion are objects, so a test can store an enum, its int value, a
        /// string or a Version and see how the manager reads each. Exposure is the fixed marker
        /// that shows a file's values were applied.
        /// </summary>
        private string WriteSetup(string name, object appType, object stateVersion)
        {
            var settings = new PersistentStateDictionary();
            settings[ApplicationVersionState.AppType.ToString()] = appType;
            settings["StateVersion"] = stateVersion;
            settings["Exposure"] = 12.5;
            string fileName = Path.Combine(_folder, name);
            new BGHDF5Serializer(null).Serialize(fileName, settings);
            return fileName;
        }

        [Theory]
        [InlineData(ApplicationTypes.LBP2T, "SP300,FIREFLY_MV")]
        [InlineData(ApplicationTypes.Mic, "BeamMaker,SP300")]
        [InlineData(ApplicationTypes.LBP2, "FIREFLY_MV")]
        public void FinderLeavesOutTheModelsOfTheEditionsFilter(ApplicationTypes edition, string kept)
        {
            var finder = new Info { Models = { "BeamMaker", "SP300", "FIREFLY_MV" } };
            // The finder is expected to keep the wrapped finder's order and drop models per
            // edition: LBP2T drops BeamMaker, Mic drops FIREFLY_MV, and LBP2 keeps only
            // FIREFLY_MV.
            var found = new BGDataSourceFinder(finder, new Info { ApplicationType = edition }, null).FindDataSources();

            Assert.Equal(kept, string.Join(",", found.Select(dataSource => dataSource.Model)));
        }

        [Fact]
        public void SerializerReadsBackWhatItWrote()
        {
            string fileName = WriteSetup("values.bgSetup", ApplicationTypes.Mic, new Version(1, 2, 3));

            var settings = new PersistentStateDictionary();
            new BGHDF5Serializer(null).Deserialize(fileName, settings);

            // The expected values carry the types that were written: an ApplicationTypes member, a
            // Version and a double.
            Assert.Equal(ApplicationTypes.Mic, settings[ApplicationVersionState.AppType.ToString()]);
            Assert.Equal(new Version(1, 2, 3), settings["StateVersion"]);
            Assert.Equal(12.5, settings["Exposure"]);
        }

        [Fact]
        public void LoadAppliesAGoodFileAndListsItAsRecent()
        {
            // The app type and version are written as strings here, and a Mic file at version 1.5
            // is expected to load into an LBP2 manager whose version is 2.0.
            string fileName = WriteSetup("good.bgSetup", "Mic", "1.5");
            var manager = CreateManager(ApplicationTypes.LBP2);

            manager.Load(fileName, true);

            Assert.Equal(12.5, _application.State["Exposure"]);
            Assert.Equal(1, _application.Updates);
            // Load with true is expected to mark the applied setup as a user setup.
            Assert.Equal(SetupType.User, _application.SetupType);
            Assert.Equal(fileName, manager.RecentFiles[0]);
            Assert.Empty(_application.LoadErrors);
        }

        [Theory]
        [InlineData(ApplicationTypes.LBP2T, ApplicationTypes.Mic, "1.0")]
        [InlineData(ApplicationTypes.LBP2, ApplicationTypes.LBP2, "2.1")]
        public void LoadRejectsAWrongEditionOrANewerVersion(ApplicationTypes edition, ApplicationTypes fileEdition, string stateVersion)
        {
            // In the first case an LBP2T manager gets a Mic file. In the second the edition
            // matches but the version is 2.1, newer than the manager's 2.0. Both must end in
            // WRONGAPP, and here the edition is written as its int value.
            string fileName = WriteSetup("rejected.bgSetup", (int)fileEdition, new Version(stateVersion));
            var manager = CreateManager(edition);

            manager.Load(fileName, false);

            Assert.Equal(new[] { FileManagerStatus.WRONGAPP }, _application.LoadErrors);
            // nothing is applied, the status stays and the file is not listed as recent
            Assert.Null(_application.State);
            Assert.Equal(FileManagerStatus.WRONGAPP, manager.Status);
            Assert.DoesNotContain(fileName, manager.RecentFiles);
        }

        [Theory]
        [InlineData(ApplicationTypes.Mic, "Mic")]
        [InlineData(ApplicationTypes.LBP2T, "LBP2T")]
        [InlineData(ApplicationTypes.LBP2F, "LBP2F")]
        [InlineData(ApplicationTypes.LBP2, "LBP2")]
        [InlineData(ApplicationTypes.FenreriaApp, "FenreriaApp")]
        public void LoadOfAnUnreadableFileAppliesTheEditionsFactoryDefault(ApplicationTypes edition, string defaultAppType)
        {
            string fileName = Path.Combine(_folder, "unreadable.bgSetup");
            // Text that is not HDF5 makes the read fail, so the manager is expected to fall back
            // to the edition's defaults.
            File.WriteAllText(fileName, "not HDF5");
            var manager = CreateManager(edition);

            manager.Load(fileName, true);

            Assert.Equal(new[] { FileManagerStatus.READERROR }, _application.LoadErrors);
            // The default setup records the edition by its name as a string, and a single update
            // means the defaults were applied once.
            Assert.Equal(defaultAppType, _application.State[ApplicationVersionState.AppType.ToString()]);
            Assert.Equal(1, _application.Updates);
            Assert.DoesNotContain(fileName, manager.RecentFiles);
        }

        [Fact]
        public void LoadWithoutANameThrows()
        {
            Assert.Throws<ArgumentException>(() => CreateManager(ApplicationTypes.LBP2).Load(null, true));
        }
    }
}
