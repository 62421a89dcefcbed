/*
 * Admin page that lists, deletes and batch-deletes custom orders of one type, chosen by the type
 * query value (lineorder, rummeryorder or ticketorder), each guarded by its own admin permission
 * name. A first request either deletes one order (oper=del) or shows a paged list. The batch
 * button re-derives the type on postback, because sOrderType is an ordinary field and is empty
 * again on each new request. Before binding, LoadOrderConfig fills dicKeyValue from that type's
 * field config, so the list template can call GetCoustomContent to turn stored key and value
 * strings into labelled lines.
 */
using System;
using Just.CmsKenel.DAL.CustomOrder;
using Just.Web;
using Just.WebControls;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Just.DataBase;

namespace RalviRio.Admin
{
    public class Admin_CustomOrder : Just.CmsKenel.JcPage
    {
        protected HtmlHead Head1;
        protected HtmlForm form1;
        protected JcSpan spnMenu;
        protected JcDiv divList;
        protected DataList dlCustomOrder;
        protected JcPageButton PageButton;
        protected DropDownList ddlBatchType;
        protected Button btnBatchManage;

        #region 变量定义
        /// <summary>
        /// Holds the order type for this request only; LoadOrderConfig reads it to pick the config
        /// file, so it must be set before LoadCustomOrderList runs.
        /// </summary>
        private string sOrderType = "";
        /// <summary>
        /// Maps a form field name (FormName) to its display label (TagName); filled by
        /// LoadOrderConfig.
        /// </summary>
        private Dictionary<string, string> dicKeyValue = new Dictionary<string, string>();
        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
           
            if (!this.IsPostBack)
            {
                // The type value must be present for ToLower to work; a value outside the three
                // cases leaves the page unfilled.
                switch (this.Request.QueryString["type"].ToLower())
                {
                    case "lineorder":
                        this.CheckAdminPage("线路预订");
                        this.sOrderType = "lineorder";
                        this.spnMenu.Text = "自定义订单-线路预订管理";
                        // An oper value other than del does nothing, and only a request without
                        // oper loads the list.
                        if (this.Request.QueryString["oper"] != null)
                        {
                            if (this.Request.QueryString["oper"] == "del")
                            {
                                this.DelCustomOrder(Convert.ToInt32(this.Request.QueryString["OrderID"]));
                            }
                        }
                        else
                        {
                            this.LoadCustomOrderList("lineorder");
                        }
                        break;
                    case "rummeryorder":
                        
                        this.CheckAdminPage("酒店预订");
                        this.sOrderType = "rummeryorder";
                        this.spnMenu.Text = "自定义订单-酒店预订管理";
                        if (this.Request.QueryString["oper"] != null)
                        {
                            if (this.Request.QueryString["oper"] == "del")
                            {
                                this.DelCustomOrder(Convert.ToInt32(this.Request.QueryString["OrderID"]));
                            }
                        }
                        else
                        {
                            this.LoadCustomOrderList("rummeryorder");
                        }
                        break;
                    case "ticketorder":
                        this.CheckAdminPage("票务预订");
                        this.sOrderType = "ticketorder";
                        this.spnMenu.Text = "自定义订单-票务预订管理";
                        if (this.Request.QueryString["oper"] != null)
                        {
                            if (this.Request.QueryString["oper"] == "del")
                            {
                                this.DelCustomOrder(Convert.ToInt32(this.Request.QueryString["OrderID"]));
                            }
                        }
                        else
                        {
                            this.LoadCustomOrderList("ticketorder");
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// 删除订单
        /// </summary>
        /// <param name="iID">ID号</param>
        private void DelCustomOrder(int iID)
        {
            try
            {
                // After the delete the list is reloaded, so the page shows the remaining orders
                // along with the result message.
                JcCustomOrderRecord record = new JcCustomOrderRecord(iID);
                record.Delete();
                this.LoadCustomOrderList(this.sOrderType);
                this.ShowResult("成功删除ID号为<span>[" + iID + "]</span>的订单", JcResultButtonType.Back);
                this.divList.Visible = true;
            }

            catch (Exception ex)
            {
                this.WriteLog("删除订单过程中出现错误：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }
        /// <summary>
        /// 根据订单类型载入相关订单列表
        /// </summary>
        /// <param name="sOrderType"></param>
        private void LoadCustomOrderList(string sOrderType)
        {
            try
            {
                // Add throws on a repeated key, so this must run only once per request; a
                // duplicate FormName in the config also ends in the catch below.
                this.LoadOrderConfig(); 
                JcCustomOrderRSet rs = new JcCustomOrderRSet();
                rs.AllowPaging = true;
                rs.PageSize = 6;
                // A missing Page value converts to 0, since Convert.ToInt32 returns 0 for a null
                // string.
                rs.Page = Convert.ToInt32(this.Request.QueryString["Page"]);
                // Single quotes are stripped before the value is placed inside the quoted SQL
                // literal.
                rs.SqlWhere = "OrderType='" + sOrderType.Replace("'","") + "'";
                rs.SqlOrderBy = " addtime desc,id desc";
                rs.Load();
                // The pager takes Page back from the record set after Load rather than from the
                // query string.
                this.PageButton.PageCount=rs.PageCount;
                this.PageButton.Page=rs.Page;
                this.dlCustomOrder.DataSource = rs.DataSource;
                this.dlCustomOrder.DataBind();
            }
            catch (Exception ex)
            {
                this.WriteLog("载入自定义订单列表过程中出现错误：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }
        /// <summary>
        /// 根据配置文件来输出订单表头
        /// </summary>
        private void LoadOrderConfig()
        {
            XmlDocument doc = new XmlDocument();
            // The path uses the sOrderType field, not the caller's argument; type lineorder, for
            // example, loads ~/Config/CustomOrder/lineorder.config.
            doc.Load(HttpContext.Current.Server.MapPath(@"~/Config/CustomOrder/" + sOrderType + ".config"));
            XmlNodeList xmlNodeList = doc.GetElementsByTagName("Field");
            foreach (XmlNode xmlNode in xmlNodeList)
            {
                this.dicKeyValue.Add(xmlNode.Attributes["FormName"].Value, xmlNode.Attributes["TagName"].Value);
            }
            
        }

        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            this.sOrderType = (this.Request.QueryString["type"] ?? "").ToLower();
            // A missing or unknown type yields null, and the handler returns without touching
            // anything.
            string sAdminPage = this.GetAdminPageName(this.sOrderType);
            if (sAdminPage == null)
            {
                return;
            }
            this.CheckAdminPage(sAdminPage);
            // Defaults to 0, so a missing or malformed list gives id in(0). The pattern accepts
            // only digits separated by commas with optional spaces: "3, 7,12" passes, while "3;7"
            // falls back to 0.
            string sIDList = "0";
            if (this.Request.Form["IDList"] != null && this.Request.Form["IDList"].Length > 0
                && Regex.IsMatch(this.Request.Form["IDList"], @"^\s*\d+(\s*,\s*\d+)*\s*$"))
            {
                sIDList = this.Request.Form["IDList"];
            }
            try
            {
                switch (this.ddlBatchType.SelectedValue)
                {
                    case "批量删除":
                        // Only the single listed option deletes; any other selection just reloads
                        // the list.
                        JcDbFactory.ExecuteNonQuery("delete from JT_CustomOrder where id in(" + sIDList + ")");
                        this.ShowResult("成功删除ID为<span>[" + sIDList + "]</span>的订单", JcResultButtonType.Back);
                        break;
                }
                this.sOrderType = this.Request.QueryString["type"].ToLower();    //回传时订单类型不在视图状态中,重新取得
                this.LoadCustomOrderList(this.sOrderType);
                this.divList.Visible = true;
            }
            catch (Exception ex)
            {
                this.WriteLog("执行订单批量管理过程中出现错误：<span>" + ex.Message + "</span>", JcResultButtonType.Error);
            }
        }

        private string GetAdminPageName(string sType)
        {
            switch (sType)
            {
                case "lineorder": return "线路预订";
                case "rummeryorder": return "酒店预订";
                case "ticketorder": return "票务预订";
            }
            return null;
        }

        /// <summary>
        /// Both strings are split on ###JUST###, and only the first Length-1 key segments are used,
        /// which expects a trailing separator: keys "a###JUST###b###JUST###" give [a, b, ""] and
        /// two lines. Each key must exist in dicKeyValue or the indexer throws. Values are
        /// HTML-encoded after the select-placeholder text is replaced.
        /// </summary>
        protected string GetCoustomContent(string sFiledKeys, string sFiledValues)
        {
            string sResult = "";
            string[] arrKeys = Regex.Split(sFiledKeys, "###JUST###", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            string[] arrValues = Regex.Split(sFiledValues, "###JUST###", RegexOptions.IgnoreCase | RegexOptions.Compiled);
            for (int i = 0; i < arrKeys.Length - 1; i++)
            {
                sResult += this.dicKeyValue[arrKeys[i]] + " ： " + HttpUtility.HtmlEncode(arrValues[i].Replace("==请选择==", "未选择")) + "<br/>";
            }
            return sResult;
        }

       
    }
}
