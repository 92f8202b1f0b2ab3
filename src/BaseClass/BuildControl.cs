/*
 * Maps each element of a JSON array to a compact JSON object entry keyed and valued by its text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BaseClass
{
    public class BuildControl
    {
        // JSON 字串陣列 ["甲","乙"] 轉為下拉選單 source 用的 {"甲":"甲","乙":"乙"}
        public string ArrayObjectFilter(string sData)
        {
            JObject options = new JObject();
            foreach (JToken item in JArray.Parse(sData))
            {
                // Repeated values overwrite one key.
                options[item.ToString()] = item.ToString();
            }
            return options.ToString(Formatting.None);
        }
    }
}
