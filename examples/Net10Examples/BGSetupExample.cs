/*
 * Runs a setup load from the caller's side. Two small classes play the application and a camera
 * data source, and both are registered on a plain trunk under the names the setup manager looks
 * up. A BGSetupManager built on that trunk then loads the file, and with write the file is first
 * written holding the edition and a StateVersion. The console shows the model filter, what the
 * application received, the setup type, the acquisition state and the recent setups.
 */
using System;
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

namespace Net10Examples
{
    public static class BGSetupExample
    {
        // The caller's side that the setup manager takes from the trunk: the application ...
        private class Application : IApplicationInfo, IStateSupport, IMVCManager, ISetupManagerCallback
        {
            public ApplicationTypes ApplicationType { get; set; }
            /// <summary>
            /// Each get returns a new VersionInfo, always with file version 1.0.
            /// </summary>
            public VersionInfo VersionInfo { get { return new VersionInfo(new Version(1, 0)); } }
            public SetupType SetupType { get; set; }

            public void SetState(IPersistentStateDictionary settings)
            {
                Console.WriteLine("state applied: " + string.Join(", ", settings.Select(setting => setting.Key + "=" + setting.Value)));
            }

            public void UpdateState(IPersistentStateDictionary settings) { }
            public void SetupManagerWorking(SetupManager setupManager) { }

            public void SetupManagerLoadError(SetupManager setupManager)
            {
                Console.WriteLine("load error: " + setupManager.Status);
            }
        }

        // ... and a camera as data source, with a trunk that holds no licence.
        private class DataSource : IDataSourceStateSupport, IDataSourceStartStop, IDataSourceInfo
        {
            /// <summary>
            /// The trunk is empty, so DSIsLicensed finds no licence and returns false.
            /// </summary>
            private readonly CoreLogicTrunk _trunk = new CoreLogicTrunk();
            public ISupportGetInterfaceX RawDataSourceTrunk { get { return _trunk; } }
            public IDataSourceInfo DataSourceInfo { get { return this; } }
            /// <summary>
            /// This is not the FileConsole model, so IsFileConsole is false for this source.
            /// </summary>
            public string Model { get { return "SP920"; } }
            public DataSourceStatus Status { get; private set; }
            public void SetState(IPersistentStateDictionary settings) { }
            public void UpdateState(IPersistentStateDictionary settings) { }
            public void Start() { Status = DataSourceStatus.ACQUIRING; }
            public void Stop() { Status = DataSourceStatus.STOPPED; }
        }

        /// <summary>
        /// With write, FILE is first written as a setup of the edition: nothing else here writes one.
        /// </summary>
        public static void Run(string edition, string fileName, bool write)
        {
            // Made absolute, so the name printed and passed to Load does not depend on the working
            // folder.
            fileName = Path.GetFullPath(fileName);
            // Enum.Parse throws for a name that is not an ApplicationTypes member, and the match
            // is case-sensitive: "LBP2T" works, "lbp2t" does not.
            var application = new Application { ApplicationType = (ApplicationTypes)Enum.Parse(typeof(ApplicationTypes), edition) };
            // The finder is built here only to print its ModelFilter. FindDataSources is never
            // called on it.
            Console.WriteLine("model filter: " + string.Join(", ", new BGDataSourceFinder(null, application, null).ModelFilter()));

            if (write)
            {
                var settings = new PersistentStateDictionary();
                // The edition is stored as its name string under AppType.
                settings[ApplicationVersionState.AppType.ToString()] = edition;
                settings["StateVersion"] = new Version(1, 0);
                new BGHDF5Serializer(null).Serialize(fileName, settings);
            }

            var trunk = new CoreLogicTrunk();
            var dataSource = new DataSource();
            // These are the four names the SetupManager constructor asks for. No Logger is
            // registered, so the logger it receives is null.
            trunk.Register(ApplicationInterfaces.ApplicationInfo.ToString(), application);
            trunk.Register(ApplicationInterfaces.MainApplication.ToString(), application);
            trunk.Register(ApplicationInterfaces.DataSourceStartStop.ToString(), dataSource);
            trunk.Register(ApplicationInterfaces.DataSourceStateSupport.ToString(), dataSource);
            var setupManager = new BGSetupManager(trunk);
            // The application also receives the manager's working and load-error callbacks.
            setupManager.RegisterCallback(application);

            Console.WriteLine("loading " + fileName);
            // Passing true asks for a default to be loaded if this file fails.
            setupManager.Load(fileName, true);
            Console.WriteLine("setup type: " + application.SetupType + ", acquisition: " + dataSource.Status);
            Console.WriteLine("recent setups: " + string.Join(", ", setupManager.RecentFiles));
        }
    }
}
