namespace DriverManager
{
    /// <summary>
    /// Outcome of one installer run.
    /// </summary>
    public class InstallationResult
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public InstallationResult(ExitCodes exitCode)
        {
            ExitCode = exitCode;
        }

        /// <summary>
        /// Exit code of the installer.
        /// </summary>
        public ExitCodes ExitCode { get; }

        /// <summary>
        /// True unless the installer succeeded, with or without a reboot to follow.
        /// </summary>
        public bool Failed => ExitCode != ExitCodes.ERROR_SUCCESS && ExitCode != ExitCodes.ERROR_SUCCESS_REBOOT_REQUIRED;

        /// <summary>
        /// True when the installer succeeded and the computer must restart to finish.
        /// </summary>
        public bool RebootRequired => ExitCode == ExitCodes.ERROR_SUCCESS_REBOOT_REQUIRED;
    }
}
