using System;

namespace BeamStack.Application
{
    /// <summary>
    /// The editions of the application.
    /// </summary>
    public enum ApplicationTypes
    {
        FenreriaApp,
        LBP2,
        LBP2T,
        LBP2F,
        Mic
    }

    /// <summary>
    /// Keys under which a setup file records the application that wrote it.
    /// </summary>
    public enum ApplicationVersionState
    {
        AppType
    }

    /// <summary>
    /// What the running application is: its edition and its versions. Handed in through the trunk.
    /// </summary>
    public interface IApplicationInfo
    {
        ApplicationTypes ApplicationType { get; }

        VersionInfo VersionInfo { get; }
    }

    /// <summary>
    /// The versions of the running application.
    /// </summary>
    public class VersionInfo
    {
        public VersionInfo(Version fileVersion)
        {
            FileVersion = fileVersion;
        }

        /// <summary>
        /// The newest setup file version this application reads.
        /// </summary>
        public Version FileVersion { get; private set; }
    }
}
