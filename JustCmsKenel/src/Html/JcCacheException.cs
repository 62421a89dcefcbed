namespace Just.CmsKenel.Html
{
    /// <summary>
    /// 类说明：定义缓存时产生的异常
    /// </summary>
    public class JcCacheException : System.Exception   
    {
        /// <summary>
        /// 功能说明：构造函数
        /// </summary>
        public JcCacheException(string sErrMsg) : base(sErrMsg) { }
    }
}
