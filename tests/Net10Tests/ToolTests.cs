/*
 * Tests the Tool helpers: DataCal's statistics, the Log file writer, and Method's MD5, error log
 * and daily log. SaveError and SaveLog build paths from the current directory. For that reason the
 * constructor moves the process into a fresh temporary directory, and Dispose moves it back and
 * deletes that directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Tool;
using Xunit;

namespace Net10Tests
{
    /// <summary>
    /// SaveError and SaveLog write beside the current directory, so each test runs in a
    /// temporary one of its own.
    /// </summary>
    public class ToolTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("tool").FullName;
        private readonly string _oldDir = Directory.GetCurrentDirectory();

        public ToolTests()
        {
            Directory.SetCurrentDirectory(_dir);
        }

        public void Dispose()
        {
            // The old directory is restored before the delete, so the directory removed is no
            // longer the process's current one.
            Directory.SetCurrentDirectory(_oldDir);
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void DataCalGivesMinMaxAndAverage()
        {
            var list = new List<double> { 4, -2.5, 10, 0.5 };
            Assert.Equal(-2.5, DataCal.GetMinValue(list));
            Assert.Equal(10, DataCal.GetMaxValue(list));
            // The average is (4 - 2.5 + 10 + 0.5) / 4 = 12 / 4 = 3.
            Assert.Equal(3, DataCal.GetAverage(list));
        }

        [Fact]
        public void LogAppendsTimestampedLines()
        {
            string path = Path.Combine(_dir, "app.log");
            var log = new Log(path);
            log.AppandText("first");
            log.AppandText("second");
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            // Each line is expected as a date with slashes, a time with colons, four spaces, then
            // the text.
            Assert.Matches(@"^\d{4}/\d{2}/\d{2} \d{2}:\d{2}:\d{2}    second$", lines[1]);

            // a second log keeps to its own file
            var other = new Log(Path.Combine(_dir, "other.log"));
            log.AppandText("third");
            other.AppandText("elsewhere");
            Assert.EndsWith("third", File.ReadAllLines(path)[2]);
            Assert.Single(File.ReadAllLines(Path.Combine(_dir, "other.log")));
        }

        [Fact]
        public void GetMD5GivesKnownDigest()
        {
            // The expected value is the well-known MD5 digest of "abc", as lowercase hex.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Method.GetMD5("abc"));
        }

        [Fact]
        public void SaveErrorWritesMethodLineAndMessage()
        {
            int line = 0;
            try
            {
                throw new InvalidOperationException("disk full");
            }
            catch (Exception ex)
            {
                // Frame 0 of the caught exception is the throw above. The true argument asks for
                // file and line information, and that line number is what SaveError must log.
                line = new StackTrace(ex, true).GetFrame(0).GetFileLineNumber();
                Method.SaveError(new StackTrace(true), null, ex);
            }
            // The path holds backslashes, so where backslash is not a separator it names one file
            // in the current directory, which is the test's temporary one.
            string text = File.ReadAllText("C:\\ErrorLog\\" + DateTime.Now.ToShortDateString().Replace("/", "-") + ".txt");
            Assert.Contains("出错函数：" + nameof(SaveErrorWritesMethodLineAndMessage), text);
            Assert.Contains("出错行号： " + line, text);
            Assert.Contains("出错信息：disk full", text);

            // an exception never thrown has no stack trace and no line in its text, and is logged too
            Method.SaveError(new StackTrace(true), null, new InvalidOperationException("never thrown"));
            // The same day's file now holds both entries, so the check looks only for the second
            // message.
            text = File.ReadAllText("C:\\ErrorLog\\" + DateTime.Now.ToShortDateString().Replace("/", "-") + ".txt");
            Assert.Contains("出错信息：never thrown", text);
        }

        [Fact]
        public void SaveLogCreatesTheDaysFileAndAppends()
        {
            Method.SaveLog("one;");
            Method.SaveLog("two;");
            string fileName = Directory.GetCurrentDirectory() + "\\Record\\ShowLogRecord\\" + DateTime.Now.ToString("yyyy-MM-dd") + ".txt";
            // Both calls are expected to land in one file for the day with nothing added between
            // them, and the file is removed afterwards.
            Assert.Equal("one;two;", File.ReadAllText(fileName));
            File.Delete(fileName);
        }
    }
}
