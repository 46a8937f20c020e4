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
                default:
                    Console.Error.WriteLine("usage: Net10Examples tool");
                    return 2;
            }
        }
    }
}
