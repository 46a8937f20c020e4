namespace Fenreria.Interfaces.Setup
{
    /// <summary>
    /// Where the setup in use came from.
    /// </summary>
    public enum SetupType
    {
        User,
        Factory
    }

    /// <summary>
    /// What the setup manager is doing, or why its last load failed.
    /// </summary>
    public enum FileManagerStatus
    {
        NORMAL,
        BUSY,
        WRONGAPP,
        FILENOTFOUND,
        READERROR
    }
}
