/*
 * Runs the admin pay-log page and the member top-up form, choosing between them by the
 * query-string "type" on first load. On the log view, InitPayHistory takes its filters from the
 * query string on a GET, or from the search controls on a postback. It then binds one page of
 * JcPayRSet results and builds pager links that carry every filter back as query-string values.
 * The batch handler applies one posted action to a list of record IDs and then rebuilds the list
 * from the query-string filters. The top-up handler credits a member and shows the returned
 * balance.
 */
using System;
using System.Web; 
using Just.CmsKenel;


namespace RalviRio.Admin
{
    public class Admin_PayCenter : JcPage
    {
        /// <summary>
        /// Control fields that ASP.NET binds by ID to the page's markup; each group below belongs
        /// to the panel declared first in it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Panel pnlPayLog;
        protected System.Web.UI.WebControls.DropDownList ddlModuleID;
        protected System.Web.UI.WebControls.RadioButton rdoAll;
        protected System.Web.UI.WebControls.RadioButton rdoNotChecked;
        protected System.Web.UI.WebControls.RadioButton rdoChecked;
        protected System.Web.UI.WebControls.DataList dlPayHistory;
        protected Just.WebControls.JcPageButton pbPayHistory;
        protected System.Web.UI.WebControls.Button btnBatchManage;

        protected System.Web.UI.WebControls.TextBox txtSearchProductName;
        protected System.Web.UI.WebControls.TextBox txtSearchAdder;
        protected Just.WebControls.JcDateSelector jdsSearchBeginTime;
        protected Just.WebControls.JcDateSelector jdsSearchEndTime;
        protected Just.WebControls.JcMoneyBox txtMinNewMoney;
        protected Just.WebControls.JcMoneyBox txtMaxNewMoney;
        protected System.Web.UI.WebControls.Button btnSearch;

        protected System.Web.UI.WebControls.Panel pnlPrepaid;
        protected Just.WebControls.JcTextBox txtMemberID;
        protected Just.WebControls.JcTextBox txtPrepaidMoney;
        protected System.Web.UI.WebControls.Button btnPrepaid;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.CheckAdminPage("支付记录管理");
            Ajax.Utility.RegisterTypeForAjax(typeof(Just.CmsKenel.DAL.Pay.JcPayRSet));
            // The first request only picks a panel. Postbacks without a "type" re-run the search
            // from the form, so a search or batch post refreshes the list before the click
            // handlers run.
            if (!IsPostBack)
            {
                switch (Request.QueryString["type"])
                {
                    case "prepaid":
                        {
                            pnlPrepaid.Visible = true;
                            break;
                        }
                    default:
                        {
                            InitPayHistory(false);
                            // The drop-down gets its items only after InitPayHistory has set
                            // SelectedValue. ListControl keeps that pending value and applies it
                            // when DataBind runs.
                            ddlModuleID.DataSource = Just.CmsKenel.JcModuleHelper.GetEnableModuleList();
                            ddlModuleID.DataBind();
                            pnlPayLog.Visible = true;
                            break;
                        }
                }
            }
            else
            {
                // URLs built by the pager carry type=manage, so postbacks from a paged view skip
                // this re-search. The list is then rebuilt only where a handler calls
                // InitPayHistory.
                if (GetRequestString("type", "").Length < 1)
                {
                    InitPayHistory(true);
                }
            }
        }


        /// <summary>
        /// isSearchPost picks the filter source: true reads the search controls, false reads the
        /// query string and writes the values back into those controls so a later search post
        /// starts from them.
        /// </summary>
        private void InitPayHistory(bool isSearchPost)
        {
            try
            {
                // Defaults the page uses to mean "no filter": status -2 for all, and -1 for module
                // and both price bounds.
                int iStatus = -2;
                int iModuleID = -1;
                string sAdder = "";
                string sProductName = "";
                string sBeginTime = "";
                string sEndTime = "";
                int iMinNewPrice = -1;
                int iMaxNewPrice = -1;

                if (isSearchPost)
                {
                    // Maps the radio buttons to the status code: checked gives 1, not checked
                    // gives 0. If none is set, it stays -2.
                    if (rdoAll.Checked) iStatus = -2;
                    if (rdoChecked.Checked) iStatus = 1;
                    if (rdoNotChecked.Checked) iStatus = 0;
                    sAdder = txtSearchAdder.Text;
                    sProductName = txtSearchProductName.Text;
                    sBeginTime = jdsSearchBeginTime.Value;
                    sEndTime = jdsSearchEndTime.Value;
                    iModuleID = Convert.ToInt32(ddlModuleID.SelectedValue);
                    // An empty box gives -1. Text that isn't an integer makes Convert throw, and
                    // the catch below reports it.
                    iMinNewPrice = txtMinNewMoney.Text.Length > 0 ? Convert.ToInt32(txtMinNewMoney.Text) : -1;
                    iMaxNewPrice = txtMaxNewMoney.Text.Length > 0 ? Convert.ToInt32(txtMaxNewMoney.Text) : -1;
                }
                else
                {
                    iStatus = GetRequestInt("Status", -2);
                    iModuleID = GetRequestInt("ModuleID", -1);
                    sAdder = GetRequestString("Adder", "");
                    sProductName = GetRequestString("ProductName", "");
                    sBeginTime = GetRequestString("BeginTime", "");
                    sEndTime = GetRequestString("EndTime", "");
                    iMinNewPrice = GetRequestInt("MinNewPrice", -1);
                    iMaxNewPrice = GetRequestInt("MaxNewPrice", -1);

                    if (iStatus == 1)
                    {
                        rdoChecked.Checked = true;
                    }
                    else if (iStatus == 0)
                    {
                        rdoNotChecked.Checked = true;
                    }
                    else
                    {
                        rdoAll.Checked = true;
                    }

                    txtSearchAdder.Text = sAdder;
                    txtSearchProductName.Text = sProductName;
                    jdsSearchBeginTime.Value = sBeginTime;
                    jdsSearchEndTime.Value = sEndTime;
                    ddlModuleID.SelectedValue = iModuleID.ToString();
                    // Writing -1 back here round-trips cleanly: a later search post reads "-1" and
                    // gets the same "no bound" value.
                    txtMinNewMoney.Text = iMinNewPrice.ToString();
                    txtMaxNewMoney.Text = iMaxNewPrice.ToString();
                }

                Just.CmsKenel.DAL.Pay.JcPayRSet JcPayRSet = new Just.CmsKenel.DAL.Pay.JcPayRSet();
                JcPayRSet.AllowPaging = true;
                JcPayRSet.PageSize = 20;
                // A missing Page parameter converts from null to 0.
                JcPayRSet.Page = Convert.ToInt32(Request.QueryString["Page"]);
                JcPayRSet.SearchPayLog(iStatus, iModuleID, sAdder, sProductName, sBeginTime, sEndTime, iMinNewPrice, iMaxNewPrice);
                dlPayHistory.DataSource = JcPayRSet.DataSource;
                dlPayHistory.DataBind();

                pbPayHistory.PageCount = JcPayRSet.PageCount;
                pbPayHistory.Page = JcPayRSet.Page;
                // Every filter is embedded so that following a pager link reaches the GET branch
                // with the same search. For example, Status=1 and ModuleID=-1 reproduce "checked,
                // any module".
                pbPayHistory.LinkPath = "Admin_PayCenter.aspx?type=manage&Adder=" + sAdder + "&Status=" + iStatus.ToString() + "&ProductName=" + sProductName + "&BeginTime=" + sBeginTime + "&EndTime=" + sEndTime + "&ModuleID=" + iModuleID.ToString() + "&MinNewPrice=" + iMinNewPrice.ToString() + "&MaxNewPrice=" + iMaxNewPrice.ToString();
            }
            catch (Exception err)
            {
                ShowResult("后台管理载入支付记录历史时出现异常" + err.Message, ResultType.Failed);
            }
        }


        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            CheckAdminPage("支付记录管理");
            string strID = "0";
            if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0 && System.Text.RegularExpressions.Regex.IsMatch(Request.Form["IDList"], @"^[\d\,]+$"))
            {
                // IDList passes only as digits and commas, for example "3,7,12". Anything else
                // leaves strID as "0".
                strID = Request.Form["IDList"].Replace("'", "''");
            }

            try
            {
                int iResult = 0;
                // The posted action label selects the operation: the first two labels call
                // CheckPayLog with 1 and 0, then refund, then delete. An unknown label leaves
                // iResult at 0 and produces the failure message.
                switch (Request.Form["ddlBatchType"])
                {
                    case "审核所选":
                        iResult = Just.CmsKenel.DAL.Pay.JcPayRSet.CheckPayLog(strID, 1);
                        break;
                    case "取消审核":
                        iResult = Just.CmsKenel.DAL.Pay.JcPayRSet.CheckPayLog(strID, 0);
                        break;
                    case "退款":
                        iResult = Just.CmsKenel.DAL.Pay.JcPayRSet.HandBackMoney(strID);
                        break;
                    case "批量删除":
                        iResult = Just.CmsKenel.DAL.Pay.JcPayRSet.DelPayLog(strID);
                        break;
                    default:
                        iResult = 0;
                        break;
                }

                // Each call returns a count of affected records, and that count is echoed in the
                // success text.
                if (iResult > 0)
                {
                    this.ShowResult("成功" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + strID + "]</span>的交易记录，共计<span>[" + iResult.ToString() + "]</span>条", ResultType.Successful);
                }
                else
                {
                    this.ShowResult(HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "ID为<span>[" + strID + "]</span>的交易记录失败，选定的交易记录已经被删除");
                }

                // Reloads from the query-string filters so the list shows the records after the
                // change.
                InitPayHistory(false);
            }
            catch (Exception err)
            {
                this.ShowResult("执行交易记录批量[" + HttpUtility.HtmlEncode(Request.Form["ddlBatchType"]) + "]管理过程中出现错误：<span>" + err.Message + "</span>", ResultType.Failed);
            }
        }



        protected void btnPrepaid_Click(object sender, EventArgs e)
        {
            double dResult = 0;
            try
            {
                dResult = Just.CmsKenel.DAL.Pay.JcPayRecord.PrepaidForMember(txtMemberID.Text, Convert.ToDouble(txtPrepaidMoney.Text));
                this.ShowResult("充值成功。会员<span>[" + txtMemberID.Text + "]</span>当前帐户余额<span> [" + dResult.ToString() + "]</span> " + Just.CmsKenel.JcGlobalMessage.GetMessage().MoneyName, ResultType.Successful);
            }
            catch (Exception err)
            {
                this.ShowResult("为会员<span>[" + txtMemberID.Text + "]</span>冲值出现错误：<span>" + err.Message + "</span>", ResultType.Failed);
            }

        }
    }
}//Namespace
