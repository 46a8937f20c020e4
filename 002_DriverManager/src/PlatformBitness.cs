namespace DriverManager
{
    /// <summary>
    /// Operating systems a camera series' driver runs on.
    /// </summary>
    public enum PlatformBitness
    {
        x86,
        x64,
        x86x64
    }
}
