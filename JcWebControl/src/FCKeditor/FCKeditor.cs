/*
 * Edits HTML in a plain textarea. The control renders a <textarea> named by its UniqueID that
 * holds the encoded Value. On postback, ASP.NET hands the posted field back through LoadPostData,
 * which stores it in view state as the new Value.
 */
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Just.WebControls.FCKeditor
{
    /// <summary>
    /// 富文本编辑框。编辑器本身的脚本不在本项目中,这里呈现为放着HTML的多行文本框,提交回Value。
    /// 所在页面需 ValidateRequest="false" 才能提交HTML。
    /// </summary>
    public class FCKeditor : WebControl, IPostBackDataHandler
    {
        public FCKeditor() : base(HtmlTextWriterTag.Textarea)
        {
        }

        /// <summary>
        /// 编辑内容(HTML)
        /// </summary>
        public string Value
        {
            get { return (string)ViewState["Value"] ?? ""; }
            set { ViewState["Value"] = value; }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            // The name must equal UniqueID, since that is the key the posted text arrives under
            // and the key LoadPostData reads.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Rows, "20");
            if (Width.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Width, "100%");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            // 浏览器会去掉<textarea>后的第一个换行
            writer.Write("\r\n" + HttpUtility.HtmlEncode(Value));
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // A missing field gives an empty Value, and returning false means no change event is
            // raised.
            Value = postCollection[postDataKey] ?? "";
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
