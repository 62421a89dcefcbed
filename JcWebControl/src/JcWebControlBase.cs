/*
 * Gives subclasses a typed view over their ViewState and a site-wide folder for their scripts and
 * images, read from appSettings.
 */
using System.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Just.WebControls
{
    /// <summary>
    /// 控件基类,提供状态包和控件资源路径
    /// </summary>
    public abstract class JcWebControlBase : WebControl
    {
        private JcStateBag stateBag;
        /// <summary>
        /// 控件的状态包(保存在ViewState中)
        /// </summary>
        protected JcStateBag StateBag
        {
            get
            {
                // Created on first use and then cached, so every call during a request works on
                // the same ViewState.
                if (stateBag == null) stateBag = new JcStateBag(ViewState);
                return stateBag;
            }
        }

        /// <summary>
        /// 控件脚本和图片所在目录:appSettings的WebControlPath,默认为RootPath + "WebControls"
        /// </summary>
        public static string WebControlPath
        {
            get
            {
                string sPath = ConfigurationManager.AppSettings["WebControlPath"];
                if (string.IsNullOrEmpty(sPath))
                    sPath = (ConfigurationManager.AppSettings["RootPath"] ?? "/") + "WebControls";
                // Trailing slashes are trimmed so callers can append "/...". RootPath /site/ gives
                // /site/WebControls, and WebControlPath /wc/ gives /wc.
                return sPath.TrimEnd('/');
            }
        }
    }

    /// <summary>
    /// 状态包,按键读写控件的ViewState
    /// </summary>
    public class JcStateBag
    {
        private readonly StateBag bag;
        public JcStateBag(StateBag viewState)
        {
            bag = viewState;
        }

        public void SetValue(string sKey, object value)
        {
            bag[sKey] = value;
        }

        public string GetString(string sKey, string sDefault)
        {
            object value = bag[sKey];
            return value == null ? sDefault : value.ToString();
        }

        public int GetInt(string sKey, int iDefault)
        {
            object value = bag[sKey];
            // A stored value that is not a boxed int throws InvalidCastException, while GetString
            // accepts any stored type through ToString.
            return value == null ? iDefault : (int)value;
        }
    }
}
