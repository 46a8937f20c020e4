using System;
using System.IO;

namespace Fenreria.Setup
{
    /// <summary>
    /// A file in the temporary folder, deleted on Dispose.
    /// </summary>
    public sealed class TempFile : IDisposable
    {
        private TempFile(string file)
        {
            File = file;
        }

        public string File { get; private set; }

        public static TempFile Create()
        {
            return new TempFile(Path.GetTempFileName());
        }

        public void Dispose()
        {
            System.IO.File.Delete(File);
        }
    }
}
