using System;

namespace Just.Web
{
    /// <summary>
    /// 文件上传异常
    /// </summary>
    public class JcFileUploadException : Exception
    {
        /// <summary>
        /// 文件名
        /// </summary>
        private string _sFileName = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sMessage">异常原因</param>
        public JcFileUploadException(string sMessage)
            : base(sMessage)
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="sMessage">异常原因</param>
        /// <param name="sFileName">出错文件</param>
        public JcFileUploadException(string sMessage, string sFileName)
            : base(sMessage)
        {
            this._sFileName = sFileName;
        }

        /// <summary>
        /// 出错传文件
        /// </summary>
        public string FileName
        {
            // Empty, not null, after the one-argument constructor. Otherwise it holds whatever was
            // passed, including null.
            get { return this._sFileName; }
        }
    }
}
