// Stand-in for the camera maker's camera enumeration (Basler.Pylon): the simulated cameras are read from
// the environment variable BASLER_CAMERAS, entries "serial:WIDTHxHEIGHT" separated by ';'.
using System;
using System.Collections.Generic;

namespace Basler.Pylon
{
    public interface ICameraInfo
    {
        string this[string key] { get; }
    }

    public static class CameraInfoKey
    {
        public const string SerialNumber = "SerialNumber";
    }

    public static class CameraFinder
    {
        public const string CamerasVariable = "BASLER_CAMERAS";

        public static List<ICameraInfo> Enumerate()
        {
            List<ICameraInfo> cameras = new List<ICameraInfo>();
            string list = Environment.GetEnvironmentVariable(CamerasVariable) ?? "";
            foreach (string entry in list.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Trim().Split(':');
                string[] size = parts.Length == 2 ? parts[1].Split('x') : new string[0];
                if (size.Length != 2)
                {
                    // Unlike pylon's Enumerate, which reports attached devices, one malformed
                    // entry here makes the whole call throw. A non-numeric size throws from
                    // int.Parse instead.
                    throw new FormatException(CamerasVariable + " entry \"" + entry + "\" is not serial:WIDTHxHEIGHT");
                }
                cameras.Add(new SimulatedCameraInfo(parts[0], int.Parse(size[0]), int.Parse(size[1])));
            }
            return cameras;
        }
    }

    internal class SimulatedCameraInfo : ICameraInfo
    {
        readonly Dictionary<string, string> m_values = new Dictionary<string, string>();

        public SimulatedCameraInfo(string serialNumber, int width, int height)
        {
            m_values[CameraInfoKey.SerialNumber] = serialNumber;
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public string this[string key] { get { return m_values[key]; } }
    }
}
