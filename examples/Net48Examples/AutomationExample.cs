/*
 * Creates an AutomatedBeamMic named "Example", sets its logger to write example-results.csv,
 * subscribe by frames and take 50 frames, then prints the three settings as read back. The using
 * block disposes the AutomatedBeamMic when done.
 */
using System;
using Fenreria.Automation;

namespace Net48Examples
{
    public static class AutomationExample
    {
        /// <summary>
        /// Needs the host application listening on the console port (FENRERIA_CONSOLE_PORT).
        /// </summary>
        public static void Run()
        {
            using (AutomatedBeamMic beamMic = new AutomatedBeamMic("Example", false))
            {
                IALogger logger = beamMic.Logger;
                logger.LogName = "example-results.csv";
                logger.LoggerSubscription = ALoggerSubscriptionTypes.FRAMES;
                logger.Frames = 50;
                Console.WriteLine("log name: " + logger.LogName);
                Console.WriteLine("subscription: " + logger.LoggerSubscription);
                Console.WriteLine("frames: " + logger.Frames);
            }
        }
    }
}
