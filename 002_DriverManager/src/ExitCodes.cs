namespace DriverManager
{
    /// <summary>
    /// Windows system error codes that installers exit with; any other exit code is a failure.
    /// </summary>
    public enum ExitCodes
    {
        ERROR_SUCCESS = 0,
        ERROR_FILE_NOT_FOUND = 2,
        ERROR_SUCCESS_REBOOT_REQUIRED = 3010
    }
}
