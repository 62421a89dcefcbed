/*
 * Holds an agent's display details as plain mutable strings: name, mail, default admin skin, home
 * site, descriptive info, logo URL and help server address. Every field starts as an empty string.
 * Each property reads or writes its field directly with no checks or conversion, so a property
 * returns null only after null has been assigned to it. The class holds no other state and no
 * behaviour, so it can be filled and passed around freely as a value holder.
 */
using Just.Web;
using Just.Data;

namespace Just.CmsKenel.Model
{
    /// <summary>
    /// 代理商信息类
    /// </summary>
    public class JcAgentInfo
    {
        #region 字段定义
        /// <summary>
        /// Fields start as empty strings rather than null, so callers can check Length or
        /// concatenate them without a null test until something assigns null.
        /// </summary>
        private string sName = "";                                  // 代理商名称
        private string sMail = "";                                  // 代理商邮箱
        private string sAdminSkin = "";                             // 后台皮肤
        private string sSite = "";                                  // 代理商主页
        private string sSiteInfo = "";                              // 代理商信息
        private string sSiteLogo = "";                              // 代理商LOGO
        private string sHelpUrl = "";                               // 代理商帮助服务器
        #endregion  

        #region 属性定义
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return sName; }
            set { sName = value; }
        }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Mail
        {
            get { return sMail; }
            set { sMail = value; }
        }
        /// <summary>
        /// 默认后台皮肤
        /// </summary>
        public string AdminSkin
        {
            get { return sAdminSkin; }
            set { sAdminSkin = value; }
        }
        /// <summary>
        /// 代理商URL
        /// </summary>
        public string Site
        {
            get { return sSite; }
            set { sSite = value; }
        }
        /// <summary>
        /// 代理商信息
        /// </summary>
        public string SiteInfo
        {
            get { return sSiteInfo; }
            set { sSiteInfo = value; }
        }
        /// <summary>
        /// 代理商LOGO URL
        /// </summary>
        public string SiteLogo
        {
            get { return sSiteLogo; }
            set { sSiteLogo = value; }
        }
        /// <summary>
        /// 代理商帮助服务器
        /// </summary>
        public string HelpUrl
        {
            get { return sHelpUrl; }
            set { sHelpUrl = value; }
        }
        #endregion
    }
}
