using System;

namespace AFramework
{
    public static class Utility
    {
        public static DateTime GetCurrentDate()
        {
            return DateTime.Now;
        }
    }
}
