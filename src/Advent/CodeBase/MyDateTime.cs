using System;

namespace Advent.CodeBase
{
    /// <summary>
    /// Dates as the database holds them: the earliest date SQL Server's datetime accepts stands for "no date".
    /// </summary>
    public static class MyDateTime
    {
        public static readonly DateTime MinValue = new DateTime(1753, 1, 1);

        public static bool IsMinValue(DateTime value)
        {
            return value <= MinValue;
        }
    }
}
