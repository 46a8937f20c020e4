/*
 * Runs the Tool library on fixed data. It prints the minimum, maximum and average of four
 * readings, the result of Method.GetMD5 for one word, and a log file after two AppandText calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tool;

namespace Net10Examples
{
    public static class ToolExample
    {
        public static void Run()
        {
            var readings = new List<double> { 12.5, 9.75, 14.0, 11.25 };
            Console.WriteLine("readings: " + string.Join(", ", readings));
            Console.WriteLine("min {0}, max {1}, average {2}", DataCal.GetMinValue(readings), DataCal.GetMaxValue(readings), DataCal.GetAverage(readings));
            Console.WriteLine("MD5 of \"beam\": " + Method.GetMD5("beam"));

            string path = Path.Combine(Path.GetTempPath(), "tool-example.log");
            // File.Delete does nothing when the file is missing, so the first run needs no check.
            File.Delete(path);
            var log = new Log(path);
            log.AppandText("measurement started");
            log.AppandText("measurement done");
            Console.Write("log " + path + ":" + Environment.NewLine + File.ReadAllText(path));
        }
    }
}
