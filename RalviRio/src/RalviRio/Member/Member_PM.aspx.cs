/*
 * Member page for private messages. Every request first passes CheckMemberPage. On a first load
 * the type query value picks one panel: compose with a prefilled receiver, inbox, sent box or a
 * single message. A cmd=del value then deletes a message and shows the inbox. LoadPMInfo shows a
 * message only to its sender or receiver and marks it read when the receiver opens it.
 * btnAdd_Click sends a message subject to the member's posting wait and then switches to the sent
 * box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.PM;

namespace RalviRio.member
{
    /// <summary>
    /// 短消息管理页面
    /// </summary>
    public partial class Member_PM : JcPage
    {
        /// <summary>
        /// 页面载入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            CheckMemberPage("");
            
            if (!IsPostBack)
            {
                switch (Request.QueryString["type"])
                {
                    //增加短消息
                    case "add":
                        txtReceiver.Text = GetRequestString("Receiver", "");
                        pnlAdd.Visible = true;
                        break;
                    //浏览收信箱
                    case "receiveBox":
                        LoadPMList(0);
                        pnlList.Visible = true;
                        break;
                    //浏览发信箱
                    case "sendBox":
                        LoadPMList(1);
                        pnlList.Visible = true;
                        break;
                    //浏览短消息具体信息
                    case "info":
                        LoadPMInfo(GetRequestInt("PMID", 0));
                        pnlPMInfo.Visible = true;
                        break;
                    default:
                        break;
                }

                //删除自己的短消息
                if (GetRequestString("cmd", "").Equals("del"))
                {
                    DelMyPM(GetRequestInt("PMID", 0));
                    LoadPMList(0);
                    pnlList.Visible = true;
                }
            }
        }

        /// <summary>
        ///载入短消息自身
        /// </summary>
        /// <param name="iPMID"></param>
        private void LoadPMInfo(int iPMID)
        {
            try
            {
                // A missing PMID becomes 0. EOF after FillTable means no such message, which is
                // handled by the last else.
                JcPMRecord pm = new JcPMRecord(iPMID);
                pm.FillTable();

                if (!pm.EOF)
                {
                    // Only the message's receiver or sender may view it; anyone else gets the
                    // no-permission result.
                    if (Convert.ToString(pm["Receiver"]).Equals(JcMemberRecord.GetLoginInfo().MemberID) ||
                        Convert.ToString(pm["Sender"]).Equals(JcMemberRecord.GetLoginInfo().MemberID))
                    {
                        // Title and content go through HtmlEncode before they are shown.
                        spnTitle.Text = HttpUtility.HtmlEncode(Convert.ToString(pm["Title"]));
                        spnReceiver.Text = Convert.ToString(pm["Receiver"]);
                        spnSender.Text = Convert.ToString(pm["Sender"]);
                        if (Convert.ToInt32(pm["IsRead"]) == 1)
                        {
                            spnIsRead.Text = "已阅读";
                            spnIsRead.CssClass = "greenText";
                        }
                        else
                        {
                            spnIsRead.Text = "未阅读";
                            spnIsRead.CssClass = "redText";
                        }
                        spnAddTime.Text = Convert.ToString(pm["AddTime"]);
                        spnContent.Text = HttpUtility.HtmlEncode(Convert.ToString(pm["Content"]));

                        //控制删除操作
                        if (Convert.ToString(pm["Receiver"]).Equals(JcMemberRecord.GetLoginInfo().MemberID))
                        {
                            spnControl.Text = @"<a href=""?type=receiveBox&cmd=del&PMID=" + iPMID.ToString() + @""" onclick=""return confirm('确定删除?')""><img src=""../skin/just/icon/del.gif"" alt=""删除"" class=""btnIcon""></a>";
                            //阅读短消息
                            pm["IsRead"] = 1;
                            pm.Update();
                        }
                    }
                    else
                    {
                        ShowResult("您没有权限阅读编号<span>[" + iPMID.ToString() + "]</span>的短消息。");
                    }
                }
                else
                {
                    ShowResult("编号<span>[" + iPMID.ToString() + "]</span>的短消息不存在或已被删除。");
                }
            }
            catch (Exception err)
            {
                ShowResult("阅读编号<span>[" + iPMID.ToString() + "]</span>的短消息时出现异常：" + err.Message, 3);
            }
        }

        /// <summary>
        /// 载入短消息列表
        /// </summary>
        /// <param name="iType">0为收信箱，其他为发信箱</param>
        private void LoadPMList(int iType)
        {
            try
            {
                JcPMRSet pm = new JcPMRSet();
                pm.AllowPaging = true;
                pm.PageSize = 20;
                // The page defaults to 1. iType 0 loads messages received by the logged-in member,
                // and any other value loads the ones they sent.
                pm.Page = GetRequestInt("Page", 1);

                if (iType == 0)
                {
                    pm.LoadReceiveList(JcMemberRecord.GetLoginInfo().MemberID);
                }
                else
                {
                    pm.LoadSenderList(JcMemberRecord.GetLoginInfo().MemberID);
                }

                dlPMList.DataSource = pm.DataSource;
                dlPMList.DataBind();

                // The pager is set after loading so it reflects the recordset's current page and
                // page count.
                pbPM.Page = pm.Page;
                pbPM.PageCount = pm.PageCount;
            }
            catch (Exception err)
            {
                ShowResult("载入短消息列表时出现异常:" + err.Message, 3);
            }
        }

        /// <summary>
        /// 发送短消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // A NextPostNeedTime of 0 means the member may post now. Otherwise the remaining
                // seconds are shown and nothing is sent.
                if (JcMemberRecord.GetLoginInfo().NextPostNeedTime == 0)
                {
                    // PostMessage returning false is reported as a possibly unknown receiver
                    // account, and focus moves to the receiver box.
                    if (JcPMRecord.PostMessage(JcMemberRecord.GetLoginInfo().MemberID, txtReceiver.Text, txtTitle.Text, txtContent.Text))
                    {
                        ShowResult("成功给<span>[" + txtReceiver.Text + "]</span>发送了短消息。");
                        // After a successful send the sent box replaces the compose panel, and
                        // ResetPostTime starts the member's wait before the next post.
                        LoadPMList(1);
                        JcMemberRecord.GetLoginInfo().ResetPostTime();
                        pnlAdd.Visible = false;
                        pnlList.Visible = true;
                    }
                    else
                    {
                        txtReceiver.Focus();
                        ShowResult("发送失败，请查看收信人的帐号是否存在。");
                    }
                }
                else
                {
                    ShowResult("您需要休息<span>[" + JcMemberRecord.GetLoginInfo().NextPostNeedTime.ToString() + "]</span>秒后才能再发消息。");
                }
            }
            catch (Exception err)
            {
                ShowResult("会员<span>[" + JcMemberRecord.GetLoginInfo().MemberID + "]</span>发送站内短消息时出现异常:" + err.Message, 3);
            }
        }

        /// <summary>
        /// 删除短消息
        /// </summary>
        /// <param name="iPMID"></param>
        private void DelMyPM(int iPMID)
        {
            try
            {
                // The logged-in member's ID is passed with the PMID, so the deletion is made on
                // behalf of the current member.
                JcPMRecord.DelMemberPM(JcMemberRecord.GetLoginInfo().MemberID, iPMID);
                ShowResult("成功删除编号为<span>[" + iPMID.ToString() + "]</span>的短消息。");
            }
            catch (Exception err)
            {
                ShowResult("会员<span>[" + JcMemberRecord.GetLoginInfo().MemberID + "]</span>删除站内短消息<span>[" + iPMID.ToString() + "]</span>时出现异常:" + err.Message, 3);
            }
        }
    }
}
