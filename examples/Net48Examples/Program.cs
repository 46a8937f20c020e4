/*
 * Runs the example named by the first argument and returns 0. With no argument or an unknown name
 * it writes the usage line to standard error and returns 2. Any arguments after the first are
 * ignored.
 */
using System;

namespace Net48Examples
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "thridlibray": ThridLibrayExample.Run(); return 0;
                case "gxiapi": GxIAPIExample.Run(); return 0;
                case "basler": BaslerExample.Run(); return 0;
                case "automation": AutomationExample.Run(); return 0;
                case "garvidex": GarvidexExample.Run(); return 0;
                default:
                    Console.Error.WriteLine("usage: Net48Examples thridlibray|gxiapi|basler|automation|garvidex");
                    return 2;
            }
        }
    }
}
