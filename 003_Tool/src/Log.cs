/*
 * Appends timestamped lines to a text file whose path is fixed at construction, creating the file
 * first if it is missing.
 */
using System;
using System.IO;

namespace Tool
{
    public class Log
    {
        string path = "";
        public Log(string path1)
        {
            path = path1;
            if (!File.Exists(path))
                File.Create(path).Close();
        }
        public void AppandText(string msg)
        {
            File.AppendAllText(path, DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss    ") + msg+Environment.NewLine);
        }

    }
}
