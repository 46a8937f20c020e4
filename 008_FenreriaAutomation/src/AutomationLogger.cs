/*
 * Adapts the core logger to the IALogger automation interface: the constructor resolves a logging
 * trunk from the given core trunk, and every member then reaches either the logger or its
 * subscription object, each looked up from that trunk on first use and cached. A lookup returning
 * null throws AutomationCoreCorruptionException, so a missing piece fails at the first member that
 * needs it rather than at construction.
 */
using System;
using Fenreria.Interfaces.Logger;
using Fenreria.TreePattern;
using Fenreria.TreePattern.Interfaces;

namespace Fenreria.Automation
{
    public class AutomationLogger :
        SingletonRefObject, IALogger
    {
        private ICoreLogicTrunk _logTrunk;

        public AutomationLogger(ICoreLogicTrunk Trunk)
        {
            // The trunk must implement ISupportGetInterfaceX; the log trunk is required up front,
            // unlike the logger and subscription resolved later.
            _logTrunk = (ICoreLogicTrunk)((ISupportGetInterfaceX)Trunk).GetInterfaceX(LoggerInterfaces.LOGGER_TRUNK.ToString());
            if (_logTrunk == null)
                throw new AutomationCoreCorruptionException(LoggerInterfaces.LOGGER_TRUNK.ToString());
        }

        public string LogName
        {
            // Reads and writes the results file name on the core logger, resolving that logger on
            // first use.
            get { return Logger.ResultsFileName; }
            set { Logger.ResultsFileName = value; }
        }

        public void EnableLogging(bool OnOff)
        {
            Logger.ResultsLoggingOn = OnOff;
        }

        public bool LoggingEnabled => Logger.ResultsLoggingOn;

        public ALoggerSubscriptionTypes LoggerSubscription
        {
            get
            {
                // Maps core modes one to one onto the automation enum; a core mode outside the
                // three known values throws InvalidOperationException naming it.
                switch(Subscription.LogMode)
                {
                    case LogSubscriptionModes.CONTINUOUS:
                        return ALoggerSubscriptionTypes.CONTINUOUS;
                    case LogSubscriptionModes.FRAMES:
                        return ALoggerSubscriptionTypes.FRAMES;
                    case LogSubscriptionModes.TIME:
                        return ALoggerSubscriptionTypes.TIME;
                }
                throw new System.InvalidOperationException("Unknown LogSubscriptionMode returned to AutomationLogger: " + Subscription.LogMode.ToString());
            }
            set
            {
                // A value outside the three named members, such as a cast integer, leaves the mode
                // unchanged without error.
                switch (value)
                {
                    case ALoggerSubscriptionTypes.CONTINUOUS:
                        Subscription.LogMode = LogSubscriptionModes.CONTINUOUS;
                        break;
                    case ALoggerSubscriptionTypes.FRAMES:
                        Subscription.LogMode = LogSubscriptionModes.FRAMES;
                        break;
                    case ALoggerSubscriptionTypes.TIME:
                        Subscription.LogMode = LogSubscriptionModes.TIME;
                        break;
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Frames and Time pass straight through to the subscription with no range check; zero is
        /// forwarded as is.
        /// </summary>
        public uint Frames
        {
            get { return Subscription.NumFrames; }
            set { Subscription.NumFrames = value; }
        }

        public uint Time
        {
            get { return Subscription.Time; }
            set { Subscription.Time = value; }
        }

        #region Internals

        private ILogger Logger
        {
            get
            {
                // A failed lookup is not cached, so each later access retries it and throws again
                // while it stays null.
                if (_logger == null)
                {
                    _logger = (ILogger)((ISupportGetInterfaceX)_logTrunk).GetInterfaceX(LoggerInterfaces.LOGGER.ToString());
                    if (_logger == null)
                        throw new AutomationCoreCorruptionException(LoggerInterfaces.LOGGER.ToString());
                }
                return _logger;
            }
        }
        private ILogger _logger;

        private ILoggerSubscription Subscription
        {
            get
            {
                if (_subscription == null)
                {
                    _subscription = (ILoggerSubscription)((ISupportGetInterfaceX)_logTrunk).GetInterfaceX(LoggerInterfaces.LOGGER_SUBSCRIPTION.ToString());
                    if (_subscription == null)
                        throw new AutomationCoreCorruptionException(LoggerInterfaces.LOGGER_SUBSCRIPTION.ToString());
                }
                return _subscription;
            }
        }

        private ILoggerSubscription _subscription;

        #endregion
    }
}
