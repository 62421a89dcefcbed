/*
 * Static string helpers for web pages: number checks, case-insensitive search, HTML encoding with
 * line breaks, truncation, extraction of marked template blocks, regex splitting and conversion of
 * UBB markup to HTML. UBB builds on EncodeHtml, so its input is encoded before any tag is
 * produced.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;

namespace Just.Utility
{
    /// <summary>
    /// 字符串处理的常用方法
    /// </summary>
    public static class JcString
    {
        /// <summary>
        /// 字符串是数字时返回它本身,否则返回默认值
        /// </summary>
        public static string GetNum(string sValue, string sDefault)
        {
            double d;
            // Parsing uses the current culture, and the trimmed text is returned, so " 12 " gives
            // "12".
            if (sValue != null && double.TryParse(sValue.Trim(), out d))
                return sValue.Trim();
            return sDefault;
        }

        /// <summary>
        /// sSource中是否包含sFind
        /// </summary>
        public static bool Instr(string sSource, string sFind)
        {
            if (String.IsNullOrEmpty(sSource) || String.IsNullOrEmpty(sFind))
                return false;
            return sSource.IndexOf(sFind, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// HTML编码,换行转为&lt;br /&gt;
        /// </summary>
        public static string EncodeHtml(string sValue)
        {
            if (sValue == null) return "";
            // CRLF is folded to LF first so that a Windows line break yields one <br /> rather
            // than two: a, CRLF, b becomes a<br />b.
            return HttpUtility.HtmlEncode(sValue).Replace("\r\n", "\n").Replace("\n", "<br />");
        }

        /// <summary>
        /// EncodeHtml的逆操作
        /// </summary>
        public static string DecodeHtml(string sValue)
        {
            if (sValue == null) return "";
            // Breaks are restored before decoding. Text encoded by EncodeHtml holds any literal
            // <br /> as &lt;br /&gt;, so only inserted breaks are replaced.
            return HttpUtility.HtmlDecode(sValue.Replace("<br />", "\r\n"));
        }

        /// <summary>
        /// 取左边的iLength个字符
        /// </summary>
        public static string Left(string sValue, int iLength)
        {
            if (sValue == null) return "";
            return sValue.Length > iLength ? sValue.Substring(0, iLength) : sValue;
        }

        /// <summary>
        /// 去掉HTML标记后取左边的iLength个字符
        /// </summary>
        public static string LeftWithoutHtml(string sValue, int iLength)
        {
            if (sValue == null) return "";
            return Left(Regex.Replace(sValue, "<[^>]*>", ""), iLength);
        }

        /// <summary>
        /// 取出&lt;!--strSign--&gt;与&lt;!--/strSign--&gt;之间的内容
        /// </summary>
        public static string ReadSignT(string strSign, string strContent)
        {
            if (String.IsNullOrEmpty(strSign)) return strContent;
            string sBegin = "<!--" + strSign + "-->", sEnd = "<!--/" + strSign + "-->";
            string temp = "";
            // Matching is non-greedy, case-insensitive and spans lines, and every block found is
            // joined. <!--a-->x<!--/a--> y <!--a-->z<!--/a--> gives xz, and no block gives an
            // empty string.
            foreach (Match m in Regex.Matches(strContent, Regex.Escape(sBegin) + ".*?" + Regex.Escape(sEnd), RegexOptions.IgnoreCase | RegexOptions.Singleline))
                temp += m.Value.Substring(sBegin.Length, m.Value.Length - sBegin.Length - sEnd.Length);
            return temp;
        }

        /// <summary>
        /// 按正则表达式分割字符串
        /// </summary>
        public static string[] Split(string sValue, string sPattern)
        {
            // A null input is split as an empty string, which gives a one-element array.
            return Regex.Split(sValue ?? "", sPattern);
        }

        /// <summary>
        /// 把UBB代码转为HTML(先对内容进行HTML编码)
        /// </summary>
        public static string UBB(string sValue)
        {
            string s = EncodeHtml(sValue);
            RegexOptions opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // The backreference requires matching open and close tags, so [b]hi[/b] becomes
            // <b>hi</b> while [b]hi[/i] stays as text.
            s = Regex.Replace(s, @"\[(b|i|u)\](.*?)\[/\1\]", "<$1>$2</$1>", opt);
            s = Regex.Replace(s, @"\[url\](.*?)\[/url\]", "<a href=\"$1\" target=\"_blank\">$1</a>", opt);
            // Addresses may not contain a double quote. The url= address stops at the first ], and
            // the img address at the first [.
            s = Regex.Replace(s, @"\[url=([^\]""]*)\](.*?)\[/url\]", "<a href=\"$1\" target=\"_blank\">$2</a>", opt);
            s = Regex.Replace(s, @"\[img\]([^\[""]*)\[/img\]", "<img src=\"$1\" alt=\"\" />", opt);
            s = Regex.Replace(s, @"\[color=([#\w]+)\](.*?)\[/color\]", "<span style=\"color:$1\">$2</span>", opt);
            s = Regex.Replace(s, @"\[quote\](.*?)\[/quote\]", "<blockquote>$1</blockquote>", opt);
            return s;
        }
    }
}
