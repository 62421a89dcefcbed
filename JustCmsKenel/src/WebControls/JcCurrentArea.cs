/*
 * Renders a breadcrumb line for the current page. InitTagList takes the title trail left in the
 * current login info and prefixes it with the control's template HTML or a default home link. It
 * stores the result as the template and then clears the trail. GetRenderHtml passes GetSingleHtml
 * and the URL query string to GetCacheHtml.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using Just.DataBase;

namespace Just.CmsKenel.WebControls
{
    [ToolboxData("<{0}:JcCurrentArea runat=server></{0}:JcCurrentArea>")]
    public class JcCurrentArea:JcCmsControlBase
    {
        string sSplitString = " > ";
        /// <summary>
        /// The default prefix links to index.aspx under the site root; it can be replaced through
        /// CurrentTitle.
        /// </summary>
        string sCurrentTitle = string.Format("<a href=\"{0}index.aspx\">首页</a>", JcGlobalMessage.GetMessage().RootPath);
        public JcCurrentArea()
        {
            templateOption = TemplateOptions.TemplateHtml;
        }
        protected override void InitTagList()
        {
            string sRenderHtml = DAL.Member.JcMemberRecord.GetLoginInfo().CurrentAreaTitle;
           
            //如果标题不为空则 将 - 换成 >
            //（- 和 > 都能实现）
            if (sRenderHtml.Length > 0)
            {
                // Converts the dash separator to the split string, e.g. News - Sports becomes News
                // > Sports with the default separator.
                sRenderHtml = sRenderHtml.Replace(" - ", sSplitString);
            }
            //如果初始化模板不为空 则直接输出初始化模板
            //如果初始化模板为空 则采用系统默认方式"首页"->‘标题’
            if (TemplateHtml.Length > 0)
            {
                sRenderHtml = TemplateHtml + sRenderHtml;
            }
            else
            {
                sRenderHtml = sCurrentTitle + sRenderHtml;
            }
            // After the result is stored, the trail in the login info is reset to empty, so later
            // renders that set no trail do not repeat it.
            sTemplate = sRenderHtml;
            //记当完全后就删除在某些应用中不需要显示的
            DAL.Member.JcMemberRecord.GetLoginInfo().CurrentAreaTitle = "";
        }
        public override string GetRenderHtml()
        {
            return GetCacheHtml(new OnRenderHtml(GetSingleHtml),this.Page.Request.Url.Query);
        }
        /// <summary>
        /// 分隔符
        /// </summary>
        public string SplitString
        {
            set { sSplitString = value; }
        }
        /// <summary>
        /// 当前频道
        /// </summary>
        public string CurrentTitle
        {
            set { sCurrentTitle = value; }
        }
    }
}
