/*
 * Wraps one raw field value, such as a DataRow cell handed out by JcRSet's indexer, and converts
 * it on demand to text, an integer or a date, replacing missing values with defaults.
 */
using System;

namespace Just.Data
{
    public class JcDbItemParse
    {
        private object JObject;
        public JcDbItemParse(object obj)
        {
            JObject = obj;
        }

        /// <summary>
        /// 转换为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string tStr = "";
            if (JObject != null) tStr = JObject.ToString();
            return tStr;
        }
        /// <summary>
        /// 转换为整数
        /// </summary>
        /// <returns></returns>
        public int ToInt()
        {
            int tInt = 0;
            try
            {
                // A DBNull cell prints as an empty string, so it falls back to 0 just like null.
                // Any failed conversion, for example the text "abc", is also swallowed and gives
                // 0.
                if (JObject != null && JObject.ToString() != "") tInt = Convert.ToInt32(JObject);
            }
            catch { tInt = 0; }
            return tInt;
        }

        /// <summary>
        /// 转换为日期
        /// </summary>
        /// <returns></returns>
        public DateTime ToDate()
        {
            DateTime tDate = System.DateTime.Now;
            // Null or empty input yields the current time. Unlike ToInt, text that is not a date
            // lets the Convert exception escape.
            if (JObject != null && JObject.ToString() != "") tDate = Convert.ToDateTime(JObject);
            return tDate;
        }
    }
}
