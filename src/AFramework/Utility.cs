using System;

namespace AFramework
{
    public static class Utility
    {
        /// <summary> Today's local date. </summary>
        public static DateTime GetCurrentDate()
        {
            return DateTime.Now.Date;
        }
    }
}
