/*
 * A Button whose Click is skipped while the page is invalid, and which tells the browser to skip
 * its own required and pattern checks when the button does not validate or belongs to a validation
 * group.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Just.WebControls
{
    /// <summary>
    /// 按钮:页面验证不通过(如JcTextBox必填项为空)时不执行Click。
    /// 不验证或只验证其它验证组的按钮,浏览器也不检查文本框(formnovalidate)。
    /// </summary>
    public class JcButton : Button
    {
        protected override void OnClick(EventArgs e)
        {
            if (CausesValidation && Page != null && !Page.IsValid) return;
            base.OnClick(e);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            if (!CausesValidation || ValidationGroup.Length > 0)
                writer.AddAttribute("formnovalidate", "formnovalidate");
        }
    }
}
