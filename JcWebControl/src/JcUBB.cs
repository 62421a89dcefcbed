/*
 * Renders a row of UBB buttons inside the control's outer tag and registers the insertAtCaret
 * script once per page. Each button calls ubbInsert with the target box's client ID and its tag
 * name. The button list comes from OnlyUBBButtons, or from the full default list when that is
 * empty.
 */
using System;
using System.Web.UI;

namespace Just.WebControls
{
    /// <summary>
    /// UBB按钮条:点击按钮在Target文本框的光标处插入UBB标记(RelativePathPrex + "cms/js/UBB/insertAtCaret.js")
    /// </summary>
    public class JcUBB : JcWebControlBase
    {
        public enum emUBBType
        {
            /// <summary>
            /// b,i,u,url,img,color,quote
            /// </summary>
            Basic
        }

        public emUBBType UBBType
        {
            get { return ViewState["UBBType"] == null ? emUBBType.Basic : (emUBBType)ViewState["UBBType"]; }
            set { ViewState["UBBType"] = value; }
        }

        /// <summary>
        /// 只显示这些按钮(逗号分隔,如"b,i,u,url");为空时按UBBType
        /// </summary>
        public string OnlyUBBButtons
        {
            get { return StateBag.GetString("OnlyUBBButtons", ""); }
            set { StateBag.SetValue("OnlyUBBButtons", value); }
        }

        /// <summary>
        /// 目标文本框的ID
        /// </summary>
        public string Target
        {
            get { return StateBag.GetString("Target", ""); }
            set { StateBag.SetValue("Target", value); }
        }

        /// <summary>
        /// 当前页到网站根目录的相对路径,如"../"
        /// </summary>
        public string RelativePathPrex
        {
            get { return StateBag.GetString("RelativePathPrex", ""); }
            set { StateBag.SetValue("RelativePathPrex", value); }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
                Page.ClientScript.RegisterClientScriptInclude(typeof(JcUBB), "JcUBB", RelativePathPrex + "cms/js/UBB/insertAtCaret.js");
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string sButtons = OnlyUBBButtons;
            if (sButtons.Length == 0)
                sButtons = "b,i,u,url,img,color,quote";
            // Target is a server ID, so it is looked up in the naming container to get the
            // rendered client ID. If it is not found, Target is written as given and must already
            // be a client ID.
            Control target = NamingContainer == null ? null : NamingContainer.FindControl(Target);
            string sTargetID = target == null ? Target : target.ClientID;
            foreach (string sButton in sButtons.Split(','))
            {
                // Each entry is trimmed and lower-cased for the tag, and upper-cased for the
                // caption, so "b, Url" gives buttons B and URL that insert b and url.
                string sTag = sButton.Trim().ToLower();
                writer.Write("<input type=\"button\" value=\"{0}\" onclick=\"ubbInsert('{1}','{2}')\" /> ", sTag.ToUpper(), sTargetID, sTag);
            }
        }
    }
}
