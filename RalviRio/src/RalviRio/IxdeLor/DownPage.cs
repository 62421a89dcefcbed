/*
 * Handles a download request named by the DownID query value. It loads the extent-url record, then
 * the soft record that record points to through RecordID, and checks in turn: the soft record
 * exists, the member group is high enough (NeedPower), and payment has been made (NeedMoney). A
 * failed group or payment check writes an HTML notice with a login or purchase link and ends the
 * response. A missing soft record only clears isCanDown, so no redirect happens. Passing every
 * check raises DownTimes and redirects to UrlPath.
 */
using System;
using System.Web;
using Just.CmsKenel;
using Just.Web;
using Just.DataBase;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.Soft;
using Just.CmsKenel.DAL.Utility;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Pay;

namespace RalviRio.IxdeLor
{
    public class DownPage : JcPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm frmDownLoad;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Cleared by any failed check; it alone decides whether the counter update and the
            // redirect run.
            bool isCanDown = true;

            string messageStr = string.Empty;
            // Only a DownID above zero is handled; -1 is the fallback passed to GetRequestInt.
            if (GetRequestInt("DownID", -1) > 0)
            {
                JcExtentUrlRecord downLoadRS = new JcExtentUrlRecord(GetRequestInt("DownID", -1));
                downLoadRS.FillTable();
                if (!downLoadRS.EOF)
                {
                    // RecordID links the url record to its soft record, and the same id is used
                    // later in the DownTimes update.
                    JcSoftRecord GameDownRS = new JcSoftRecord(Convert.ToInt32(downLoadRS["RecordID"]));
                    GameDownRS.FillTable();
                    if (GameDownRS.EOF)
                    {
                        isCanDown = false;
                        messageStr = "您要下载的软件已经被删除.";
                    }
                    else
                    {
                        // NeedPower holds a member group id; a value of 0 or less means no group
                        // is required.
                        if (Convert.ToInt32(GameDownRS["NeedPower"]) > 0)
                        {
                            // The BackUrl of the current area lets the login page send the visitor
                            // back here. Response.End stops the request, so an anonymous visitor
                            // never reaches the level comparison below.
                            if (!JcMemberRecord.IsLogin())
                            {
                                isCanDown = false;
                                messageStr = "<div id=\"divNoPower\">该软件需要<span>["
                                    + JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(GameDownRS["NeedPower"])).GroupName
                                    + "]</span>部门或更高权限的部门才能浏览。<br />是否立即<a href=\""
                                    + JcWeb.GetAppSetting("RootPath")
                                    + "Member/Member_Login.aspx?BackUrl="
                                    + JcWeb.GetCurrentArea()
                                    + "\"><span>[登录]</span></a>以验证权限? </div>";
                                Response.Write(messageStr);
                                Response.End();
                            }
                            // Compares group Levels numerically. For example, a member at level 2
                            // asking for software that needs a level-3 group is refused, while
                            // level 3 or higher passes.
                            if (JcMemberRecord.GetLoginInfo().MemberGroupInfo.Level
                                < JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(GameDownRS["NeedPower"])).Level)
                            {
                                isCanDown = false;
                                messageStr = "<div id=\"divNoPower\">该软件需要<span>["
                                    + JcMemberGroupRecord.GetGroupInfo(Convert.ToInt32(GameDownRS["NeedPower"])).GroupName
                                    + "]</span>部门或更高权限的部门才能浏览。</div>";
                                Response.Write(messageStr);
                                Response.End();
                            }
                        }

                        // NeedMoney is the price in money units; any positive value requires a
                        // purchase record.
                        if (Convert.ToInt32(GameDownRS["NeedMoney"]) > 0)
                        {
                            // A MemberGroup below 1 counts as not logged in here, so the visitor
                            // gets a login link instead of a purchase link.
                            if (JcMemberRecord.GetLoginInfo().MemberGroup < 1)
                            {
                                isCanDown = false;
                                messageStr = "<div id=\"divNoPower\">该软件需要您支付 <span>" + Convert.ToString(GameDownRS["NeedMoney"])
                                    + "</span> 个金钱才能下载，您还未<a href=\"" + JcWeb.GetAppSetting("RootPath")
                                    + "Member/Member_Login.aspx?BackUrl=" + JcWeb.GetCurrentArea()
                                    + "\"><span>[登录]</span></a> ，无法进行购买操作。</div>";
                                Response.Write(messageStr);
                                Response.End();
                            }
                            else
                            {
                                DateTime tempTime = System.DateTime.Now;
                                //检查会员是否购买该产品
                                if (JcPayRecord.CheckMemberPayHistory(JcMemberRecord.GetLoginInfo().MemberID, Convert.ToInt32(GameDownRS["ID"]),1,out tempTime) < 1)
                                {
                                    isCanDown = false;
                                    // The product string is built from the title, type 1, the soft
                                    // ID, the price and -1. It is URL-encoded so it can travel as
                                    // the ProductParam query value.
                                    string PayEncryStr = HttpUtility.UrlEncode(JcPayRecord.GetProductEncryptStr("下载软件：" + Convert.ToString(GameDownRS["Title"]),
                                        1, Convert.ToInt32(GameDownRS["ID"]), Convert.ToInt32(GameDownRS["NeedMoney"]), -1));
                                    messageStr = "<div id=\"divNoPower\">该软件需要您支付 <span>" + Convert.ToString(GameDownRS["NeedMoney"]) + "</span> 金钱才能下载，是否立即<a href=\""
                                        + JcWeb.GetAppSetting("RootPath") + "Member/Member_PayCenter.aspx?type=addCartProduct&ProductParam="
                                        + PayEncryStr + "&BackUrl=" + JcWeb.GetCurrentArea() + "\"><span> [购买] </span></a>?</div>";
                                    Response.Write(messageStr);
                                    Response.End();
                                }
                            }
                        }
                    }
                    if (isCanDown)
                    {
                        // The counter is raised before the redirect. The id is converted to an
                        // integer before it is joined into the statement.
                        JcDbFactory.ExecuteNonQuery("Update JT_Soft Set DownTimes = DownTimes + 1 Where ID="
                            + Convert.ToInt32(downLoadRS["RecordID"]).ToString());
                        // IsLocalPath 1 means UrlPath is relative and gets the site RootPath from
                        // JcGlobalMessage in front; any other value redirects to UrlPath as it is.
                        if (Convert.ToInt32(downLoadRS["IsLocalPath"]) == 1)
                        {
                            Response.Redirect(JcGlobalMessage.GetMessage().RootPath + Convert.ToString(downLoadRS["UrlPath"]));
                        }
                        else
                        {
                            Response.Redirect(Convert.ToString(downLoadRS["UrlPath"]));
                        }
                    }
                }
            }
        }
    }
}
