/*
 * Hashes strings to lowercase hex MD5 and appends error reports and raw content to per-day text
 * files; both writers discard any exception, so a failed write goes unnoticed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Tool
{
    public static class Method
    {
        public static string GetMD5(string psw)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            // Encoding.Default is the process's default encoding, so non-ASCII input can hash
            // differently across machines.
            byte[] byte1 = Encoding.Default.GetBytes(psw);
            byte[] bytemd5 = md5.ComputeHash(byte1);
            string md5str = "";
            for (int i = 0; i < bytemd5.Length; i++)
            {
                // Two lowercase hex digits per byte give a 32-character string for the 16-byte
                // digest.
                md5str += bytemd5[i].ToString("x2");
            }
            return md5str;
        }

        public static void SaveError(StackTrace tmpST, StackFrame tmpSF, Exception ex)
        {
            try
            {
                // The passed-in frame is ignored and replaced by the top frame of the trace.
                tmpSF = tmpST.GetFrame(0);

                string msg = "";
                if (ex.ToString().Contains("行号"))
                {
                    // The line number is the text after the first marker in the exception text, up
                    // to the next marker if there is one.
                    msg = ex.ToString().Split(new string[] { "行号" }, StringSplitOptions.RemoveEmptyEntries)[1];
                }
                else
                {
                    // ElementAtOrDefault yields null when no marker exists, which concatenates as
                    // an empty line number.
                    msg = ex.ToString().Split(new string[] { "line" }, StringSplitOptions.RemoveEmptyEntries).ElementAtOrDefault(1);
                }
                string s = "----------     " + DateTime.Now.ToString() + "     ----------" + Environment.NewLine +
                        "出错文件：" + tmpSF.GetFileName() + Environment.NewLine +
                        "出错函数：" + tmpSF.GetMethod().Name + Environment.NewLine +
                        "出错行号：" + msg + Environment.NewLine +
                        "出错列号：" + tmpSF.GetFileColumnNumber() + Environment.NewLine +
                        "出错信息：" + ex.Message.ToString() + Environment.NewLine;
                s = s + Environment.NewLine;
                //保存错误日志的路径
                string path = "C:\\ErrorLog";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                //取得当前日期，转换成文件名
                string cur = path + "\\" + DateTime.Now.ToShortDateString().Replace("/", "-") + ".txt";
                if (!File.Exists(cur))
                {
                    File.Create(cur).Close();
                }
                File.AppendAllText(cur, s);
            }
            catch
            { }
        }

        public static void SaveLog(string content)
        {
            try
            {
                string cur = DateTime.Now.ToString("yyyy-MM-dd");
                // The Record\ShowLogRecord folder must already exist; otherwise File.Create throws
                // and the content is dropped.
                string fileName = Directory.GetCurrentDirectory() + "\\Record\\ShowLogRecord\\" + cur + ".txt";
                if (!File.Exists(fileName))
                {
                    File.Create(fileName).Close();
                    File.WriteAllText(fileName, content);
                }
                else
                {
                    File.AppendAllText(fileName, content);
                }
            }
            catch 
            {
            }
        }
    }
}
