/*
 * A TextBox that is checked twice: in the browser through the required and pattern attributes, and
 * on the server as a page validator registered in OnInit and removed in OnUnload. Both checks use
 * the same regex for each input type, so changing one changes the other. When validation leaves
 * IsValid false, Render writes ErrMsg, or a default message, in a red span right after the box.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Just.WebControls
{
    /// <summary>
    /// 带输入检查的文本框:Must为必填,Type为格式;不合要求时提交被拒绝并显示ErrMsg。
    /// 浏览器在提交时检查(required/pattern),服务器端作为页面的验证器检查(JcButton在页面无效时不执行Click)。
    /// </summary>
    public class JcTextBox : TextBox, IValidator
    {
        public enum emTextType
        {
            Basic,
            Numeric,
            PostCode,
            Email
        }

        /// <summary>
        /// 输入不合要求时的提示(可含HTML)
        /// </summary>
        public string ErrMsg
        {
            get { return (string)ViewState["ErrMsg"] ?? ""; }
            set { ViewState["ErrMsg"] = value; }
        }

        /// <summary>
        /// 是否必填
        /// </summary>
        public bool Must
        {
            get { return ViewState["Must"] != null && (bool)ViewState["Must"]; }
            set { ViewState["Must"] = value; }
        }

        /// <summary>
        /// 输入格式
        /// </summary>
        public emTextType Type
        {
            get { return ViewState["Type"] == null ? emTextType.Basic : (emTextType)ViewState["Type"]; }
            set { ViewState["Type"] = value; }
        }

        /// <summary>
        /// 样式文本,如"width:250px;"
        /// </summary>
        public string StyleText
        {
            get { return Style.Value; }
            set { Style.Value = value; }
        }

        /// <summary>
        /// 各格式的正则(浏览器的pattern与服务器端共用)
        /// </summary>
        private string Pattern
        {
            get
            {
                switch (Type)
                {
                    case emTextType.Numeric: return @"-?\d+";
                    case emTextType.PostCode: return @"\d{6}";
                    case emTextType.Email: return @"[\w.+\-]+@[\w\-]+(\.[\w\-]+)+";
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Starts true, so a box that was never validated renders without the error span.
        /// </summary>
        private bool isValid = true;
        public bool IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }

        public string ErrorMessage
        {
            get { return ErrMsg; }
            set { ErrMsg = value; }
        }

        /// <summary>
        /// 隐藏或禁用的文本框不检查
        /// </summary>
        public void Validate()
        {
            // The text is trimmed first, so a box of only spaces counts as empty and fails only
            // when Must is set. Basic has a null Pattern and accepts any text. The ^(?: )$ wrapper
            // makes the server match the whole text, as the browser's pattern attribute does.
            string sText = Text.Trim();
            if (!Visible || !Enabled)
                isValid = true;
            else if (sText.Length == 0)
                isValid = !Must;
            else
                isValid = Pattern == null || Regex.IsMatch(sText, "^(?:" + Pattern + ")$");
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // Adding itself to Page.Validators makes Page.Validate call Validate, so Page.IsValid,
            // which JcButton checks, reflects this box.
            if (Page != null) Page.Validators.Add(this);
        }

        protected override void OnUnload(EventArgs e)
        {
            if (Page != null) Page.Validators.Remove(this);
            base.OnUnload(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (Must) writer.AddAttribute("required", "required");
            // The pattern attribute is left off multi-line boxes because browsers do not apply it
            // to a textarea. The server check still runs for them.
            if (Pattern != null && TextMode != TextBoxMode.MultiLine) writer.AddAttribute("pattern", Pattern);
            if (ErrMsg.Length > 0 && (Must || Pattern != null))
            {
                // Tags are stripped because the browser shows the message as plain text. The
                // result is encoded so it fits inside the single-quoted script string.
                string sMsg = HttpUtility.JavaScriptStringEncode(Regex.Replace(ErrMsg, "<[^>]*>", ""));
                writer.AddAttribute("oninvalid", "this.setCustomValidity('" + sMsg + "')");
                // Clearing the custom message on input lets the browser recheck the field; while a
                // custom message is set, the field stays invalid.
                writer.AddAttribute("oninput", "this.setCustomValidity('')");
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            //多行文本框的内容前只有换行:缩进会写进<textarea>,随表单提交
            int iIndent = writer.Indent;
            if (TextMode == TextBoxMode.MultiLine) writer.Indent = 0;
            base.Render(writer);
            writer.Indent = iIndent;
            if (!isValid)
                writer.Write("<span class=\"JcErrMsg\" style=\"color:red;\">" + (ErrMsg.Length > 0 ? ErrMsg : "输入有误") + "</span>");
        }
    }
}
