/*
 * Static helpers that serialize a DataTable to JSON through Json.NET and reformat stored dates.
 */
using System;
using System.Data;
using System.Globalization;
using Newtonsoft.Json;

namespace BaseClass
{
    public static class Convert
    {
        // DataTable 轉為 JSON 陣列，每列一個以欄名為鍵的物件
        public static string ConvDtToJSon(DataTable dt)
        {
            return JsonConvert.SerializeObject(dt);
        }

        // 資料庫存的 yyyyMMdd 轉為西元日期 yyyy/MM/dd，無法轉換時原樣回傳
        public static string ConvAdDate(object value)
        {
            string sValue = System.Convert.ToString(value).Trim();
            DateTime dtValue;
            // Only an exact eight-digit year-month-day string forming a real date is reformatted;
            // anything else, such as dashes or a trailing time, returns trimmed.
            if (!DateTime.TryParseExact(sValue, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtValue))
            {
                return sValue;
            }
            return dtValue.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
        }
    }
}
