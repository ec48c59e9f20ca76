using System;

namespace Steema.TeeChart
{
    public static class Utils
    {
        /// <summary>
        /// Rounds to the nearest int; halves go to the even neighbour, as Math.Round does.
        /// </summary>
        public static int Round(double value)
        {
            return (int)Math.Round(value);
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }

        public static double Rad2Deg(double radians)
        {
            return radians * 180 / Math.PI;
        }

        public static bool IsNullOrEmpty(string text)
        {
            return string.IsNullOrEmpty(text);
        }
    }
}
