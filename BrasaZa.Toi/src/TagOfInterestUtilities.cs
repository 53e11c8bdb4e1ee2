/*
 * Turns the older line-based tag list format into the JSON shape that the schema check expects:
 * the given name, a Tags array and Version 1.0.0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BrasaZa.Toi
{
    class TagOfInterestUtilities
    {
        internal static JObject ConvertOldFormatToJsonObject(string toiName, string oldFormatString)
        {
            var separatorLine = new string[] { "\r\n" };
            var comma = new string[] { ",Color=" };
            StringBuilder sb = new StringBuilder();

            sb.Append("{\"Name\":" + "\"" + toiName + "\"" + ",\"Tags\":[");

            var splitArray = oldFormatString.Split(separatorLine, StringSplitOptions.RemoveEmptyEntries);

            foreach (var tag in splitArray)
            {
                // Each CRLF line is split at ",Color=". "AB12,Color=#FF0000" yields EPC AB12 with
                // that color, while a bare "AB12" gets the fixed fallback color below.
                var s = tag.Split(comma, StringSplitOptions.RemoveEmptyEntries);

                if (s.Length > 1)
                {
                    sb.Append("{\"Epc\":" + "\"" + s[0] + "\"" + ",\"Color\":" + "\"" + s[1] + "\"" + "},");
                }
                else
                {
                    sb.Append("{\"Epc\":" + "\"" + s[0] + "\"" + ",\"Color\":" + "\"" + "#00A19B" + "\"" + "},");
                }
            }
            // Drops the trailing comma. With exactly one line the comma stays, which JObject.Parse
            // accepts after the last array item.
            if (splitArray.Length > 1)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            // With no lines at all, the Tags array stays empty and nothing was removed.
            sb.Append("],\"Version\": \"1.0.0\"}");
            return JObject.Parse(sb.ToString());       
        }
    }
}
