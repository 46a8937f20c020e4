/*
 * Automation-facing logging contract: file name, on/off switch, subscription mode and its frame
 * and time counts.
 */
namespace Fenreria.Automation
{
    public enum ALoggerSubscriptionTypes
    {
        CONTINUOUS,
        FRAMES,
        TIME
    }

    public interface IALogger
    {
        string LogName { get; set; }

        void EnableLogging(bool OnOff);
        bool LoggingEnabled { get; }

        ALoggerSubscriptionTypes LoggerSubscription { get; set; }
        uint Frames { get; set; }
        uint Time { get; set; }
    }
}
