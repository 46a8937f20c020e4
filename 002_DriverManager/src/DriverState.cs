namespace DriverManager
{
    /// <summary>
    /// Installed driver of a camera series compared with the driver version this program offers.
    /// </summary>
    public enum DriverState
    {
        NotInstalled,
        Installed,
        Upgrade,
        Downgrade
    }
}
