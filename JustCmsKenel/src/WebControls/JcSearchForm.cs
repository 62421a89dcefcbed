/*
 * Builds the site search box. It fills the template tags for the keyword text box, a fixed module
 * selector (articles, software, pictures) and a search button. The button is an image when
 * SearchImage was set and a plain button otherwise. Every button calls the client-side Search
 * function with the site root path.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.DAL;
using Just.DataBase;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// JcSearchForm
    /// </summary>
    [ToolboxData("<{0}:JcSearchForm runat=server></{0}:JcSearchForm>")]
    public class JcSearchForm : JcCmsControlBase
    {
        string sSearchImage = "";
        public JcSearchForm()
        {
            TemplateName = "SearchForm";
            // The status is set before any rendering, so GetCacheHtml is reached with this control
            // marked NoCache.
            _CacheStatus = CacheStatusOptions.NoCache;
        }

        public override string GetRenderHtml()
        {
            return GetCacheHtml(GetSingleHtml);
        }

        protected override void InitTagList()
        {
            // Power tags in the template are formatted before the base tags are added.
            sTemplate = FormatPowerTag(TemplateHtml);
            base.InitTagList();
            // Empty by default, so the plain button is used unless SearchImage was assigned a
            // non-empty value.
            if (sSearchImage.Length > 0)
            {
                //使用图片作为按钮
                htCommonTags.Add("搜索按钮", string.Format("<img src=\"{1}\" style=\"cursor:pointer;\" onclick=\"Search('{0}');\" />", Just.CmsKenel.JcGlobalMessage.GetMessage().RootPath, sSearchImage.Replace("{JustTag:网站路径}",Just.CmsKenel.JcGlobalMessage.GetMessage().RootPath)));
            }
            else
            {
                //使用普通按钮（文本框）
                htCommonTags.Add("搜索按钮", string.Format("<input type=\"button\" value=\"搜索\" onclick=\"Search('{0}');\" />", Just.CmsKenel.JcGlobalMessage.GetMessage().RootPath));
            }
            // The doubled braces make string.Format emit the literal {JustForm:Width} token into
            // the markup. The class attribute is written only when CssClass is non-empty.
            htCommonTags.Add("关键字", string.Format("<input type=\"text\" id=\"JustKeyword\"{0}{{JustForm:Width}} />",CssClass.Length>0?"class=\""+CssClass+"\"":""));
            htCommonTags.Add("搜索模块", "<select id=\"JustModuleType\"><option value=\"Article\" selected>文章</option><option value=\"Soft\">软件</option><option value=\"Picture\">图片</option></select>");
        }
        /// <summary>
        /// 设置搜索按钮成为图片按钮,图片地址,如果不设置就是普通按扭
        /// </summary>
        [CategoryAttribute("Appearance"), Description("设置搜索按钮成为图片按钮,图片地址,如果不设置就是普通按扭")]
        public string SearchImage
        {
            // Write-only. The image path may contain {JustTag:网站路径}, which is replaced with the
            // site root path when the button is built.
            set
            {
                sSearchImage = value;
            }
        }
    }
}
