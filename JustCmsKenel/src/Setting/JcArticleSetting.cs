/*
 * Holds the article module's default view and list page paths under the fixed setting name
 * JustArticle, which has no setter.
 */
namespace Just.CmsKenel.Setting
{
    public class JcArticleSetting:ISetting
    {
        public string DefaultViewPath
        {
            get {
                return sDefaultViewPath;
            }
            set {
                sDefaultViewPath = value;
            }
        }
        public string DefaultListPath
        {
            get {
                return sDefaultListPath;
            }
            set {
                sDefaultListPath = value;
            }
        }

        public string SettingName
        {
            get
            {
                return "JustArticle";
            }
        }

        #region 私有属性
        /// <summary>
        /// Both paths start empty, meaning none is configured until one is assigned.
        /// </summary>
        string sDefaultViewPath = "";
        string sDefaultListPath = "";
        #endregion
    }
}
