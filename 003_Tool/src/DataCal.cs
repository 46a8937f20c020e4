/*
 * Static helpers return the smallest, largest and mean value of a list of doubles; none of them
 * accepts an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tool
{
    public class DataCal
    {
        public static double GetMinValue(List<double> list)
        {
            // Seeding with the first element makes an empty list throw here; for {3, -1, 5} the
            // minimum starts at 3 and ends at -1.
            double minValue = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] < minValue)
                {
                    minValue = list[i];
                }
            }
            return minValue;
        }

        public static double GetMaxValue(List<double> list)
        {
            double maxValue = list[0];
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] > maxValue)
                {
                    maxValue = list[i];
                }
            }
            return maxValue;
        }

        public static double GetAverage(List<double> list)
        {
            return list.Average();
        }
    }
}
