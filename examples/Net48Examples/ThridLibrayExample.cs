/*
 * Builds six parameter-name objects, one each of the float, integer, enum, boolean, command and
 * string kinds, and prints the names they hold. No camera is opened or touched.
 */
using System;
using ThridLibray;

namespace Net48Examples
{
    public static class ThridLibrayExample
    {
        public static void Run()
        {
            IFloatName exposure = new FloatName("ExposureTime");
            IIntegerName width = new IntegerName("Width");
            IEnumName pixelFormat = new EnumName("PixelFormat");
            IBooleanName reverseX = new BooleanName("ReverseX");
            ICommandName trigger = new CommandName("TriggerSoftware");
            IStringName userId = new StringName("DeviceUserID");
            foreach (string name in new[] { exposure.Name, width.Name, pixelFormat.Name, reverseX.Name, trigger.Name, userId.Name })
                Console.WriteLine("parameter: " + name);
        }
    }
}
