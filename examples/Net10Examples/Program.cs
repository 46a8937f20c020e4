/*
 * Picks an example by the first argument. bgsetup needs an edition and a file, and an optional
 * fourth argument that must be exactly write.
 */
using System;

namespace Net10Examples
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "tool": ToolExample.Run(); return 0;
                case "bgsetup" when args.Length >= 3: BGSetupExample.Run(args[1], args[2], args.Length > 3 && args[3] == "write"); return 0;
                default:
                    Console.Error.WriteLine("usage: Net10Examples tool | bgsetup EDITION FILE [write]");
                    // Exit code 2 means the arguments were unknown or incomplete.
                    return 2;
            }
        }
    }
}
