/*
 * Renders a custom order form and stores each submitted order as one JcCustomOrderRecord. The
 * form's fields are fixed contact inputs plus fields read from an XML file chosen by OrderType.
 * InitTagList builds the tag table the template is filled from and records each configured form
 * field name in lstFormName. CustomOrderForm then wraps the rendered template in a self-posting
 * form. When the request carries the hidden Post field, it reads the contact fields and every name
 * in lstFormName into the record. Each insert is gated by the posting interval kept in the member
 * login info, and the outcome is reported by a script alert placed before the form.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Collections.Generic;
using Just;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.CustomOrder;
using Just.Utility;
using Just.Web;
using Just.CmsKenel.Model;

namespace Just.CmsKenel.WebControls
{
    [ToolboxData("<{0}:JcCustomOrderForm runat=server></{0}:JcCustomOrderForm>")]
    public class JcCustomOrderForm : JcCmsControlBase
    {
        private string sSingleInputCssClass = "";
        /// <summary>
        /// Key and value accumulators for the custom fields. They start null and grow by one
        /// separator-terminated entry per posted field.
        /// </summary>
        private string sFields;
        private string sValues;
        private string sMultiInputCssClass = "";
        private string sSubmitImage = "";
        private string sSuccessMessage = "发送订单成功";
        /// <summary>
        /// Defaults to Order.aspx under the site root, read from JcGlobalMessage when the control
        /// is constructed.
        /// </summary>
        private string sSuccessRedirect = JcGlobalMessage.GetMessage().RootPath + "Order.aspx";
        private string sOrderType = "";
        private int sProductId = 0;
        private int sModuleId = 0;

        /// <summary>
        /// Filled by InitTagList from the order config. CustomOrderForm reads only these names from
        /// the post, so no custom field is stored unless InitTagList has filled this list first.
        /// </summary>
        private List<string> lstFormName = new List<string>(); 
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcCustomOrderForm()
        {
            TemplateName = "CustomOrderForm";
        }

        #region 重载相关函数

        /// <summary>
        /// 主程序获得预订表单
        /// </summary>
        protected string CustomOrderForm()
        {
            // DateSelector.js provides popUpCalendar, which the date fields built in InitTagList
            // call on focus. The script path comes from the WebControlPath app setting.
            string sReturn = string.Format("<script type=\"text/javascript\">var imgDir = '{0}/JcDateSelector/images/';</script>\n" +
                "<script src=\"{0}/JcDateSelector/JavaScript/DateSelector.js\" type=\"text/javascript\"></script>\n", JcWeb.GetAppSetting("WebControlPath"));
            string sTempHtml = GetSingleHtml();
            // The empty action posts back to the current URL. The hidden Post field carries the
            // control ID and marks the request as a submission; only its presence is tested below,
            // not its value.
            sTempHtml = string.Format("<form method=\"post\" action=\"\">" +
                "<input type=\"hidden\" name=\"Post\" value=\"" + ID + "\" />{0}</form>", sTempHtml);

            if (Page.Request.Form["Post"] != null)
            {
                try
                {
                    // ResetPostTime runs only after Insert returns, so an exception from the
                    // insert skips it.
                    if (JcMemberRecord.GetLoginInfo().CheckPostTime())
                    {
                        JcCustomOrderRecord aRecord = new JcCustomOrderRecord(0);
                        aRecord.FillTable();
                        // Each contact value is HTML-encoded, and an absent field is stored as an
                        // empty string.
                        aRecord["OrderUser"] = JcString.EncodeHtml(GetRequestFormStr("OrderUser", ""));
                        aRecord["LinkPhone"] = JcString.EncodeHtml(GetRequestFormStr("LinkPhone", ""));
                        aRecord["LinkMobile"] = JcString.EncodeHtml(GetRequestFormStr("LinkMobile", ""));
                        aRecord["Email"] = JcString.EncodeHtml(GetRequestFormStr("Email", ""));
                        aRecord["QQ"] = JcString.EncodeHtml(GetRequestFormStr("QQ", ""));
                        aRecord["RecordID"] = ProductID;
                        string sJustField = "###JUST###";
                        // A name is appended only when it appears in the post, and its key and
                        // value are added in the same step, so the two strings stay aligned.
                        // Example: Room=A1 and Count=2 give keys "Room###JUST###Count###JUST###"
                        // and values "A1###JUST###2###JUST###".
                        foreach (string str in lstFormName)
                        {
                            if (HttpContext.Current.Request.Form[str] != null)
                            {
                                sFields += str + sJustField;
                                sValues += JcString.EncodeHtml(HttpContext.Current.Request.Form[str]) + sJustField;
                            }
                        }
                        aRecord["Addtime"] = DateTime.Now.ToString();
                        aRecord["IsChecked"] = 1;
                        aRecord["OrderType"] = OrderType;
                        aRecord["CustomFieldKeys"] = sFields;
                        aRecord["CustomFieldValues"] = sValues;
                        aRecord.Insert();
                        // Replacing sReturn drops the DateSelector scripts. The alert shows
                        // sSuccessMessage and then navigates to sSuccessRedirect, and the form
                        // HTML is still appended after it.
                        sReturn = string.Format("<script type=\"text/javascript\">alert('{0}');window.location.href='{1}';</script>", sSuccessMessage, sSuccessRedirect);
                        JcMemberRecord.GetLoginInfo().ResetPostTime();
                    }
                    else
                    {
                        // A rejected post stores nothing and is told to wait NextPostNeedTime
                        // seconds.
                        sReturn = string.Format("<script type=\"text/javascript\">alert('{0}');</script>", "您需要等待[" + JcMemberRecord.GetLoginInfo().NextPostNeedTime.ToString() + "]秒后才能提交订单！");
                    }
                }
                catch (Exception e)
                {
                    // Any exception from reading, inserting or resetting the post time shows a
                    // generic alert and is logged at level 3.
                    sReturn = string.Format("<script type=\"text/javascript\">alert('{0}');</script>", "提交订单失败，请稍后重试。该错误操作已记录日志中。");
                    WriteLog("提交预订失败:" + e.Message, 3);
                }
            }
            return sReturn + sTempHtml;
        }
        /// <summary>
        /// 获取预订表单
        /// </summary>
        public override string GetRenderHtml()
        {
            return GetCacheHtml(new OnRenderHtml(this.CustomOrderForm));
        }
     
        protected override void InitTagList()
        {
            sTemplate = TemplateHtml;
            base.InitTagList();

            string sClass = "";
            string sMultiClass = "";
            // The class attribute is emitted only when a class name is set. It is placed on the
            // contact inputs and on the text, date and textarea fields, but not on select.
            if (sSingleInputCssClass.Length > 0)
            {
                sClass = "class=\"" + sSingleInputCssClass + "\" ";
            }
            if (sMultiInputCssClass.Length > 0)
            {
                sMultiClass = "class=\"" + sMultiInputCssClass + "\" ";
            }
            //添加下单公共部分
            if (sOrderType != "")
            {
                // With an empty OrderType, neither these contact inputs nor the config fields are
                // added, and lstFormName stays empty. Each contact input keeps a {JustForm:Width}
                // placeholder in its markup.
                htCommonTags.Add("姓名", "<input " + sClass + " type=\"text\" name=\"OrderUser\" id=\"OrderUser\"{JustForm:Width} />");
                htCommonTags.Add("联系电话", "<input " + sClass + " type=\"text\" name=\"LinkPhone\" id=\"LinkPhone\"{JustForm:Width} />");
                htCommonTags.Add("手机号码", "<input " + sClass + " type=\"text\" name=\"LinkMobile\" id=\"LinkMobile\"{JustForm:Width} />");
                htCommonTags.Add("电子邮件", "<input " + sClass + " type=\"text\" name=\"Email\" id=\"Email\"{JustForm:Width} />");
                htCommonTags.Add("QQ或MSN", "<input " + sClass + " type=\"text\" name=\"QQ\" id=\"QQ\"{JustForm:Width} />"); 
                try
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.XmlResolver = null;
                    // The file read is ~/Config/CustomOrder/<OrderType>.config. Each Field element
                    // needs Type, TagName and FormName attributes, and a missing one throws into
                    // the catch below. With XmlResolver null, external DTDs and entities are not
                    // fetched.
                    xdoc.Load(HttpContext.Current.Server.MapPath("~/Config/CustomOrder/" + sOrderType + ".config"));
                    XmlNodeList nodeList = xdoc.GetElementsByTagName("Field");
                    foreach (XmlNode node in nodeList)
                    {
                        string sType = node.Attributes["Type"].Value.ToLower();
                        string sTagName = node.Attributes["TagName"].Value;
                        string sFormName = node.Attributes["FormName"].Value;
                        // Every FormName is recorded before its Type is checked, so on post it is
                        // read back whatever its Type is.
                        lstFormName.Add(sFormName);
                        if (sType == "text")
                        {
                            htCommonTags.Add(sTagName, string.Format("<input " + sClass + " type=\"text\" name=\"{0}\" id=\"{1}\" />", sFormName, sFormName));
                        }
                        if (sType == "select")
                        {
                            string sTempOption = string.Format("<select name=\"{0}\" id=\"{0}\">", sFormName);
                            // Options is a comma-separated list, and each item becomes both the
                            // value and the text. For example, "Single,Double" gives two options,
                            // Single and Double.
                            string sOption = node.Attributes["Options"].Value;
                            string[] sArrTempOption = sOption.Split(',');
                            foreach (string sTempOp in sArrTempOption)
                            {
                                sTempOption += string.Format("<option value=\"{0}\">{0}</option>", sTempOp);
                            }
                            sTempOption += "</select>";
                            htCommonTags.Add(sTagName, sTempOption);
                        }
                        if (sType == "date")
                        {
                            htCommonTags.Add(sTagName, string.Format("<input " + sClass + " type=\"text\" name=\"{0}\"  onfocus = popUpCalendar(this,this,'yyyy-mm-dd') id=\"{1}\" />", sFormName, sFormName));
                        }
                        if (sType == "money")
                        {
                        }
                        if (sType == "ubbarea")
                        {
                        }
                        if (sType == "textarea")
                        {
                            htCommonTags.Add(sTagName, string.Format("<textarea " + sClass + " name=\"{0}\" id=\"{1}\"></textarea>", sFormName, sFormName));
                        }
                    }
                }
                catch (Exception e)
                {
                    // Processing stops at the failing Field. Tags and names added before it are
                    // kept, and the submit button below is still added.
                    WriteLog("读取预订配置，初始化订单界面失败:" + e.Message, 3);
                }
            }
            if (sSubmitImage.Length > 0)
            {
                // The {JustTag:网站路径} placeholder in the image path is replaced with the site root.
                // Both kinds of button run the client-side CheckCustomOrder first, and a false
                // return cancels the submission.
                htCommonTags.Add("订单按钮", "<input type=\"image\" onclick=\"return CheckCustomOrder();\" name=\"imageField\" src=\"" + sSubmitImage.Replace("{JustTag:网站路径}", JcGlobalMessage.GetMessage().RootPath) + "\"  />");
            }
            else
            {
                htCommonTags.Add("订单按钮", "<input type=\"submit\" onclick=\"return CheckCustomOrder();\" value=\"提交订单\" />");
            }
        }

        void RegisterScript()
        {

            if (!Page.ClientScript.IsStartupScriptRegistered("JcDateSelector"))
            {
                Page.ClientScript.RegisterStartupScript(typeof(JcCustomOrderForm), "JcDateSelector", string.Format("<script type=\"text/javascript\">var imgDir = '{0}/JcDateSelector/images/';</script>" +
                  "<script src=\"{0}/JcDateSelector/JavaScript/DateSelector.js\" type=\"text/javascript\"></script>",
                  JcWeb.GetAppSetting("WebControlPath")));
            }
        }
        #endregion

        #region 公共属性定义

        /// <summary>
        /// 设置单行文本框样式名
        /// </summary>
        [Category("Appearance")]
        [Description("设置单行文本框样式名")]
        public string SingleInputCssClass
        {
            set
            {
                sSingleInputCssClass = value;
            }
        }
        /// <summary>
        /// 设置多行文本框样式名
        /// </summary>
        [Category("Appearance")]
        [Description("设置多行文本框样式名")]
        public string MultiInputCssClass
        {
            set
            {
                sMultiInputCssClass = value;
            }
        }

        /// <summary>
        /// 设置多行文本框样式名
        /// </summary>
        [Category("Appearance")]
        [Description("设置多行文本框样式名")]
        public string SubmitImage
        {
            // Image URL for the submit button; when it is empty, a plain submit button is used
            // instead.
            set
            {
                sSubmitImage = value;
            }
        }

        /// <summary>
        /// 获取或设置成功发表留言后的消息提示
        /// </summary>
        [Category("Appearance")]
        [Description("获取或设置成功发表留言后的消息提示")]
        public string SuccessMessage
        {
            get
            {
                return sSuccessMessage;
            }
            set
            {
                sSuccessMessage = value;
            }
        }

        /// <summary>
        /// 获取或设置成功发表留言后转向地址,默认为不转向
        /// </summary>
        [Category("Appearance")]
        [Description("获取或设置成功发表留言后转向地址,默认为不转向")]
        public string SuccessRedirect
        {
            get
            {
                return sSuccessRedirect;
            }
            set
            {
                sSuccessRedirect = value;
            }
        }

        /// <summary>
        /// 设置订单类型
        /// </summary>
        [Category("Appearance")]
        [Description("设置订单类型")]
        public string OrderType
        {
            get
            {
                return sOrderType;
            }
            set
            {
                sOrderType = value;
            }
        }

        /// <summary>
        /// 获取或设置产品ID
        /// </summary>
        public int ProductID
        {
            get
            {
                // The ProID request value takes precedence; the value set on the control is passed
                // to GetRequestInt as the default.
                return GetRequestInt("ProID", sProductId);
            }
            set
            {
                sProductId = value;
            }
        }

        /// <summary>
        /// 获取或设置模块ID
        /// </summary>
        public int ModuleID
        {
            get
            {
                return sModuleId;
            }
            set
            {
                sModuleId = value;
            }
        }
        #endregion
    }
}
