/*
 * Renders a member login box from the LoginForm template, wrapped in a form that posts to
 * Member/Member_Login.aspx with the current address as BackUrl. InitTagList resolves power blocks
 * first, then adds button, account, password and verification tags on top of the common tags.
 * Caching is off because the output depends on the member and the session.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.Web;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 用户登录框控件
    /// </summary>
    [ToolboxData("<{0}:JcLoginForm runat=server></{0}:JcLoginForm>")]
    public class JcLoginForm : JcCmsControlBase
    {
        public JcLoginForm()
        {
            TemplateName = "LoginForm";
            _CacheStatus = CacheStatusOptions.NoCache;
        }

        public override string GetRenderHtml()
        {
            return GetCacheHtml(new OnRenderHtml(GetCommentPostHtml));
        }

        private string sLoginImage = "";
        [
        Description("设置提交按钮成为图片按钮,图片地址,如果不设置就是普通按扭"),
        Category("Appearance")
        ]
        public string LoginImage
        {
            set
            {
                sLoginImage = value;
            }
        }
        private string sRegImage = "";
        [
        Description("设置注册按钮成为图片按钮,图片地址,如果不设置就是普通按扭"),
        Category("Appearance")
        ]
        public string RegImage
        {
            set
            {
                sRegImage = value;
            }
        }

        private bool enableVerifyImage = false;
        [
        Description("设置开启图片验证码"),
        Category("Appearance")
        ]
        public bool EnableVerifyImage
        {
            set
            {
                enableVerifyImage = value;
            }
        }
        protected override void InitTagList()
        {
            // Power blocks are resolved before tag parsing, so the branch shown depends on the
            // member's level or powers at this request.
            sTemplate = FormatPowerTag(TemplateHtml);
            base.InitTagList();
            if (sLoginImage.Length > 0)
            {
                // A {JustTag:网站路径} placeholder in the image address is replaced here with
                // RootPath.
                htCommonTags.Add("登录按钮", "<input type=\"image\" name=\"imageField\" src=\"" + sLoginImage.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath) + "\" />");
            }
            else
            {
                htCommonTags.Add("登录按钮", "<input type=\"submit\" value=\"登录按钮\" />");
            }

            if (sRegImage.Length > 0)
            {
                htCommonTags.Add("注册按钮", String.Format("<img src=\"{1}\" style=\"cursor:pointer;\" onclick=\"window.location.href='{0}Member/Member_Reg.aspx';\" />", JcGlobalMessage.GetMessage().RootPath, sRegImage.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath)));
            }
            else
            {
                htCommonTags.Add("注册按钮", String.Format("<input type=\"button\" value=\"注册按钮\" onclick=\"window.location.href='{0}Member/Member_Reg.aspx';\" />", JcGlobalMessage.GetMessage().RootPath));
            }
            // The doubled braces emit a literal {JustForm:Width} into the input; a class attribute
            // is added only when CssClass is set.
            htCommonTags.Add("帐号", String.Format("<input type=\"text\" name=\"userid\"{0}{{JustForm:Width}} />", (this.CssClass.Length > 0) ? "class=\"" + CssClass + "\"" : ""));
            htCommonTags.Add("密码", String.Format("<input type=\"password\" name=\"userpass\"{0}{{JustForm:Width}} />", (this.CssClass.Length > 0) ? "class=\"" + CssClass + "\"" : ""));
            if (enableVerifyImage)
            {
                htCommonTags.Add("验证码输入框", String.Format("<input type=\"text\" name=\"verifycode\"{0}{{JustForm:Width}}/>", (this.CssClass.Length > 0) ? "class=\"" + CssClass + "\"" : ""));
                htCommonTags.Add("验证码图片", String.Format("{0}VerifyImage.aspx",JcGlobalMessage.GetMessage().RootPath));
            }
            else
            {
                // Without an image check, the session value and a hidden verifycode field
                // prepended to the template both carry 'LoginByCookies', so the posted code equals
                // the stored one.
                JcWeb.SetSession("VerifyImageText", "LoginByCookies");
                sTemplate = "<input type=\"hidden\" name=\"verifycode\" value=\"LoginByCookies\"/>" + sTemplate;
            }
        }

        protected string GetCommentPostHtml()
        {
            string sHtml = GetSingleHtml();
            // BackUrl is the current area, HTML-attribute-encoded and placed in the action's query
            // string.
            sHtml = String.Format("<form method=\"post\" action=\"{0}Member/Member_Login.aspx?BackUrl={2}\">{1}</form>", JcGlobalMessage.GetMessage().RootPath, sHtml, HttpUtility.HtmlAttributeEncode(GetCurrentArea()));

            return sHtml;
        }
    }
}
