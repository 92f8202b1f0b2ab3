/*
 * Formats the local current time as a fourteen-digit timestamp string.
 */
using System;

namespace BaseClass
{
    public static class Date
    {
        // 現在時間 yyyyMMddHHmmss（西元）
        public static string GetCurrentAdDateTime()
        {
            return DateTime.Now.ToString("yyyyMMddHHmmss");
        }
    }
}
