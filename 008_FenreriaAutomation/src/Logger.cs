namespace Fenreria.Interfaces.Logger
{
    /// <summary>
    /// Names under which the logger pieces are registered: LOGGER_TRUNK on the core trunk, the
    /// others on the logger trunk.
    /// </summary>
    public enum LoggerInterfaces
    {
        LOGGER_TRUNK,
        LOGGER,
        LOGGER_SUBSCRIPTION
    }

    public enum LogSubscriptionModes
    {
        CONTINUOUS,
        FRAMES,
        TIME
    }

    /// <summary>
    /// The results logger: where it writes and whether it writes.
    /// </summary>
    public interface ILogger
    {
        string ResultsFileName { get; set; }
        bool ResultsLoggingOn { get; set; }
    }

    /// <summary>
    /// What the logger captures: continuously, a number of frames, or for a time.
    /// </summary>
    public interface ILoggerSubscription
    {
        LogSubscriptionModes LogMode { get; set; }
        uint NumFrames { get; set; }
        uint Time { get; set; }
    }
}
