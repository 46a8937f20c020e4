using BeamStack.Configuration;

namespace Fenreria.Interfaces.Applications
{
    /// <summary>
    /// Names under which the application's parts are registered on the trunk.
    /// </summary>
    public enum ApplicationInterfaces
    {
        ApplicationInfo,
        MainApplication,
        DataSourceStartStop,
        DataSourceStateSupport,
        Logger
    }

    /// <summary>
    /// A part whose state is set from a setup: SetState hands it the settings, UpdateState asks it
    /// to apply them.
    /// </summary>
    public interface IStateSupport
    {
        void SetState(IPersistentStateDictionary settings);

        void UpdateState(IPersistentStateDictionary settings);
    }

    /// <summary>
    /// The main application as the setup manager sees it: which kind of setup is in use.
    /// </summary>
    public interface IMVCManager
    {
        Fenreria.Interfaces.Setup.SetupType SetupType { get; set; }
    }

    /// <summary>
    /// The data-source manager that shows or hides its ribbon; handed to the setup manager.
    /// </summary>
    public interface IManageRibbonVisibility
    {
    }
}
