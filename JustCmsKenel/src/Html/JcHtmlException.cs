using System;
using System.Web;

namespace Just.CmsKenel.Html
{
    /// <summary>
    /// 静态化异常类
    /// </summary>
    public class JcHtmlException : Exception
    {
        /// <summary>
        /// Fields start as empty strings, so Url and FilePath return empty, never null, after the
        /// one-argument constructor.
        /// </summary>
        private string _sUrl = "";
        private string _sFilePath = "";
        private string _sMessage = "";

        /// <summary>
        /// 生成静态化html时产生自定义异常
        /// </summary>
        /// <param name="sErrMsg">出错信息</param>
        public JcHtmlException(string sErrMsg)
        {
            _sMessage = sErrMsg;
        }

        /// <summary>
        /// 生成静态化html时产生自定义异常
        /// </summary>
        /// <param name="sUrl">出错的url</param>
        /// <param name="sFilePath">文件路径</param>
        /// <param name="sErrMsg">出错信息</param>
        public JcHtmlException(string sUrl, string sFilePath, string sErrMsg)
        {
            _sUrl = sUrl;
            _sFilePath = sFilePath;
            _sMessage = sErrMsg;
        }

        /// <summary>
        /// 错误的Url地址
        /// </summary>
        public string Url
        {
            get { return _sUrl; }
        }

        /// <summary>
        /// 错误的文件路径
        /// </summary>
        public string FilePath
        {
            get { return _sFilePath; }
        }

        /// <summary>
        /// 出错信息
        /// </summary>
        public override string Message
        {
            // Overridden because the base constructor never receives the text, so the base Message
            // would not show it.
            get { return _sMessage; }
        }
    }
}
