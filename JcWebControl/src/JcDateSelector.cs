/*
 * Renders a single text input for a date, registers a calendar script once per page, and opens the
 * calendar when the input gains focus. The value lives in view state through the inherited
 * StateBag. On render it is reformatted with DateStyle when possible, and on postback the posted
 * text replaces it as it is.
 */
using System;
using System.Collections.Specialized;
using System.Web.UI;

namespace Just.WebControls
{
    /// <summary>
    /// 日期选择框:文本框获得焦点时弹出日历(WebControlPath/JcDateSelector/JavaScript/DateSelector.js)
    /// </summary>
    public class JcDateSelector : JcWebControlBase, IPostBackDataHandler
    {
        /// <summary>
        /// 日期值
        /// </summary>
        public string Value
        {
            get { return StateBag.GetString("Value", ""); }
            set { StateBag.SetValue("Value", value); }
        }

        /// <summary>
        /// 日期格式,如"yyyy-MM-dd";为空时原样显示Value
        /// </summary>
        public string DateStyle
        {
            get { return StateBag.GetString("DateStyle", ""); }
            set { StateBag.SetValue("DateStyle", value); }
        }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Input; }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (Page != null)
            {
                Page.ClientScript.RegisterClientScriptInclude(typeof(JcDateSelector), "JcDateSelector",
                    WebControlPath + "/JcDateSelector/JavaScript/DateSelector.js");
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            string sValue = Value;
            DateTime dt;
            // Only a Value that parses as a date under the current culture is reformatted. Text
            // that does not parse, or any text when DateStyle is empty, is written unchanged.
            if (DateStyle.Length > 0 && DateTime.TryParse(sValue, out dt))
                sValue = dt.ToString(DateStyle);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, sValue);
            // The calendar always gets a format: DateStyle, or yyyy-MM-dd when DateStyle is empty.
            writer.AddAttribute("onfocus", "popUpCalendar(this,this,'" + (DateStyle.Length > 0 ? DateStyle : "yyyy-MM-dd") + "')");
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            Value = postCollection[postDataKey] ?? "";
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
