using System.Web;
using System.Web.UI;

namespace Just.Web
{
    /// <summary>
    /// 在页面上弹出提示框
    /// </summary>
    public class JcMessageBox
    {
        private JcMessageBox()
        {
        }

        /// <summary>
        /// 弹出提示, 页面照常输出
        /// </summary>
        public static void Show(Page page, string sMessage)
        {
            RegisterScript(page, GetAlert(sMessage));
        }

        /// <summary>
        /// 弹出提示后重新载入当前页面
        /// </summary>
        public static void ShowAndRefresh(Page page, string sMessage)
        {
            RegisterScript(page, GetAlert(sMessage) + "window.location.href=window.location.href;");
        }

        /// <summary>
        /// 弹出提示后返回上一页面, 本页不再输出
        /// </summary>
        public static void ShowAndGoBack(Page page, string sMessage)
        {
            // The script is written straight into the response instead of being registered,
            // because the page is ended before it renders.
            ResponseScript(page, GetAlert(sMessage) + "window.history.go(-1);");
            // Ending the response stops the rest of the page from being output, as the summary
            // promises.
            page.Response.End();
        }

        /// <summary>
        /// 直接向页面输出一段脚本
        /// </summary>
        public static void ResponseScript(Page page, string sScript)
        {
            page.Response.Write("<script type=\"text/javascript\">" + sScript + "</script>");
        }

        private static string GetAlert(string sMessage)
        {
            // The message is encoded as a JavaScript string so that quotes or line breaks in it
            // cannot end the single-quoted literal.
            return "alert('" + HttpUtility.JavaScriptStringEncode(sMessage) + "');";
        }

        private static void RegisterScript(Page page, string sScript)
        {
            // The script text is also the registration key, so the same message registered twice
            // on one page is emitted only once.
            page.ClientScript.RegisterStartupScript(typeof(JcMessageBox), sScript, sScript, true);
        }
    }
}
