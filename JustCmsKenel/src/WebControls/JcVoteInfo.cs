/*
 * Renders a vote form for one theme and records a vote when a form carrying VoteThemeID is posted.
 * The theme defaults to the current one unless VoteThemeID is set. InitTagList loads the theme and
 * builds the option inputs, buttons and an embedded results list as template tags. GetVoteHtml
 * wraps the filled template in a form that posts to VoteResult.aspx with the theme ID hidden.
 * OnLoad runs the vote and appends a script alert with the result message to the rendered HTML.
 */
using System;
using System.Text;
using System.Web.UI;
using Just.CmsKenel.DAL.Vote;
using System.Data;
using Just.CmsKenel.TagsParser;
using System.ComponentModel;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 投票信息
    /// </summary>
    [ToolboxData("<{0}:JcVoteForm runat=server></{0}:JcVoteForm>")]
    public class JcVoteInfo : JcCmsControlBase
    {
        /// <summary>
        /// Starts at -1; the constructor replaces it with the current theme's ID, and the
        /// VoteThemeID setter overrides that.
        /// </summary>
        private int iVoteThemeID = -1;
        /// <summary>
        /// 设置投票主题id
        /// </summary>
        [Category("Data"), Description("设置投票主题id")]
        public int VoteThemeID
        {
            set { iVoteThemeID = value; }
        }
        /// <summary>
        /// Class for the options list; when empty, an inline list-style-type:none is used instead.
        /// </summary>
        private string sVoteOptionsCssClass = "";
        private string sSubmitImage = "";
        /// <summary>
        /// 设置提交按钮成为图片按钮,图片地址,如果不设置就是普通按扭
        /// </summary>
        [Category("Appearance"), Description("设置提交按钮成为图片按钮,图片地址,如果不设置就是普通按扭")]
        public string SubmitImage
        {
            set { sSubmitImage = value; }
        }
        private string sViewResultImage = "";
        /// <summary>
        /// 设置查看结果按钮成为图片按钮,图片地址,如果不设置就是普通按扭
        /// </summary>
        [Category("Appearance"), Description("设置查看结果按钮成为图片按钮,图片地址,如果不设置就是普通按扭")]
        public string ViewResultImage
        {
            set { sViewResultImage = value; }
        }
        /// <summary>
        /// 设置投票选项UL标签的样式
        /// </summary>
        [Category("Appearance"), Description("设置投票选项UL标签的样式")]
        public string VoteOptionsCssClass
        {
            set { sVoteOptionsCssClass = value; }
        }
        /// <summary>
        /// UL, the default, puts each option in a list item, and BR ends each option with a line
        /// break.
        /// </summary>
        public enum VoteOptionStyleOption
        {
            BR, UL
        }
        private VoteOptionStyleOption voteOptionStyle = VoteOptionStyleOption.UL;
        public VoteOptionStyleOption VoteOptionStyle
        {
            set { voteOptionStyle = value; }
        }
        /// <summary>
        /// 构造方法 
        /// </summary>
        public JcVoteInfo()
        {
            TemplateName = "VoteInfo";
            //如果设置情况为-1，则就返回当前时间段中的主题的id
            if (iVoteThemeID < 1)
            {
                iVoteThemeID = JcVoteThemeRecord.GetCurrentThemeID();
            }
        }

        override protected void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The hidden VoteThemeID input written by GetVoteHtml marks a vote post. The vote uses
            // this control's own theme ID, not the posted value, with the VoteOptions field
            // holding the chosen option values.
            if (Page.Request.Form["VoteThemeID"] != null)
            {
                string sReultMessage = JcVoteThemeRecord.Vote(Page.Request.Form["VoteOptions"], iVoteThemeID);
                // The result message appears through a script alert appended after the rendered
                // form.
                sRenderHtml = GetRenderHtml() + "<script type=\"text/javascript\">alert('" + sReultMessage.Replace("'", "'") + "');</script>";
            }
        }


        protected override void InitTagList()
        {
            sTemplate = TemplateHtml;
            StringBuilder strOptions = new StringBuilder();
            // When the theme row is missing, EOF holds, no tags are added and the base tags are
            // skipped as well.
            JcVoteThemeRecord record = new JcVoteThemeRecord(iVoteThemeID);
            record.FillTable();
            AddQuery();
            if (!record.EOF)
            {
                base.InitTagList();
                htCommonTags.Add("主题ID", record["ID"]);
                htCommonTags.Add("投票标题", record["Title"]);
                DataTable dtOptions = record.GetOptions();
                if ((VoteOptionStyleOption)voteOptionStyle == VoteOptionStyleOption.UL)
                {
                    // A configured CSS class replaces the inline style that hides the bullets.
                    strOptions.AppendFormat("<ul {0}>", (((sVoteOptionsCssClass.Length) > 0) ? "class=\"" + sVoteOptionsCssClass + "\"" : "style=\"list-style-type:none\""));
                    foreach (DataRow option in dtOptions.Rows)
                    {
                        // VoteType 1 allows several choices through checkboxes, and any other
                        // value gives radio buttons. All inputs share the name VoteOptions, so the
                        // chosen option IDs post under one field.
                        if (Convert.ToInt32(record["VoteType"]) == 1)
                        {
                            strOptions.AppendFormat("<li><input type=\"checkbox\" name=\"VoteOptions\" value=\"{0}\" />{1}</li>", option["ID"], option["Title"]);
                        }
                        else
                        {
                            strOptions.AppendFormat("<li><input type=\"radio\" name=\"VoteOptions\" value=\"{0}\" />{1}</li>", option["ID"], option["Title"]);
                        }
                    }
                    strOptions.Append("</ul>");
                }
                else
                {
                    foreach (DataRow option in dtOptions.Rows)
                    {
                        if (Convert.ToInt32(record["VoteType"]) == 1)
                        {
                            strOptions.AppendFormat("<input type=\"checkbox\" name=\"VoteOptions\" value=\"{0}\" />{1}<br />", option["ID"], option["Title"]);
                        }
                        else
                        {
                            strOptions.AppendFormat("<input type=\"radio\" name=\"VoteOptions\" value=\"{0}\" />{1}<br />", option["ID"], option["Title"]);
                        }
                    }
                }
                htCommonTags.Add("投票选项", strOptions.ToString());
                // An image submit sends the form to VoteResult.aspx in a new window on click, and
                // the {JustTag:网站路径} placeholder in the image path becomes the site root.
                if (sSubmitImage.Length > 0)
                {
                    htCommonTags.Add("投票按钮", string.Format("<input type=\"image\" name=\"imageField\" src=\"{1}\" onclick=\"this.form.action = '{0}VoteResult.aspx';this.form.target='_blank'\" />", JcGlobalMessage.GetMessage().RootPath, sSubmitImage.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath)));
                }
                else
                {
                    htCommonTags.Add("投票按钮", string.Format("<input type=\"submit\" value=\"投票\"  />", JcGlobalMessage.GetMessage().RootPath));
                }
                // The view button opens VoteResult.aspx in a 500 by 300 popup without submitting
                // the form.
                if (sViewResultImage.Length > 0)
                {
                    htCommonTags.Add("查看按钮", string.Format("<img src=\"{1}\" style=\"cursor:hand;\" alt=\"查看\" onclick=\"window.open('{0}VoteResult.aspx','','width=500,height=300')\" />", JcGlobalMessage.GetMessage().RootPath, sViewResultImage.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath)));
                }
                else
                {
                    htCommonTags.Add("查看按钮", string.Format("<input type=\"button\" value=\"查看\" onclick=\"window.open('{0}VoteResult.aspx','','width=500,height=300')\" />", JcGlobalMessage.GetMessage().RootPath));
                }
                // Total votes go to htDeferTags, apart from the common tags filled above.
                htDeferTags.Add("总票数", record.GetVoteCount);
                JcVoteOptionList ctrlReplace = new JcVoteOptionList();
                ctrlReplace.VoteThemeID = iVoteThemeID;
                // The 投票结果 list tag in the template is replaced by a JcVoteOptionList result for
                // the same theme.
                sTemplate = FormatListTag(sTemplate, "投票结果", ctrlReplace.GetVoteResultByMatch);
            }
        }

        protected string GetVoteHtml()
        {
            // The filled template sits inside a form posting to VoteResult.aspx in a new window,
            // with the theme ID in the hidden VoteThemeID field that OnLoad checks.
            string sResult = GetSingleHtml();
            sResult = "<form name=\"frmVote\" method=\"post\" action=\"" + JcGlobalMessage.GetMessage().RootPath + "VoteResult.aspx\" target=\"_blank\">"
                + "<input type=\"hidden\" value=\"" + iVoteThemeID + "\" name=\"VoteThemeID\" />"
                + "\r\n" + sResult + "\r\n</form>";
            return sResult;
        }
        public override string GetRenderHtml()
        {
            // The output is cached without extra key parts, so it does not vary by page or by
            // viewer.
            return this.GetCacheHtml(GetVoteHtml);
        }
    }
}
