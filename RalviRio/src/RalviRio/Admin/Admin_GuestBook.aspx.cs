/*
 * Admin page for guest book messages. After the admin check, a first GET request's "type" query
 * value chooses one action: show the reply form, delete one message and reload the list, or just
 * show the paged list. Postbacks arrive through two buttons. The batch button deletes every
 * message whose id is in the posted IDList. The reply button writes the reply text, the logged-in
 * member id and the current time into the record named by GuestBookID. Each action catches its own
 * errors and passes them to WriteLog instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Just.CmsKenel;
using Just.CmsKenel.DAL.GuestBook;
using Just.DataBase;
using Just.CmsKenel.DAL.Member;
using Just.Utility;
using Just.WebControls;

namespace RalviRio.Admin
{
    public class Admin_GuestBook : JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected JcSpan spnMenu;
        protected JcDiv divList;
        protected DataList dlGuestBookList;
        protected JcPageButton PageButton;
        protected DropDownList ddlBatchType;
        protected Button btnBatchManage;
        protected JcDiv divReply;
        protected TextBox txtReply;
        protected Button btnReply;

        /// <summary>
        /// 加载模板
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The admin check runs on every request, postbacks included, before any query-string
            // or button action.
            CheckAdminPage("网站留言管理");
            if (!IsPostBack)
            {
                switch (Request.QueryString["type"])
                {
                    case "reply":  //回复留言
                        InitReplyForm();
                        break;
                    case "del":    //删除留言
                        try
                        {
                            // A missing GuestBookID converts to 0, and a non-numeric one throws a
                            // FormatException that the catch below logs. The delete runs before
                            // the list reload, so the reloaded page no longer shows the message.
                            JcGuestBookRecord jcGuestBooRecord = new JcGuestBookRecord(Convert.ToInt32(Request.QueryString["GuestBookID"]));
                            jcGuestBooRecord.Delete();
                            LoadGuestBookList();    //加载留言信息列表
                            ShowResult("成功删除ID号为<span>[" + Request.QueryString["GuestBookID"] + "]</span>的留言", 1);
                            divList.Visible = true;
                        }
                        catch (Exception exp)
                        {
                            WriteLog("删除留言过程中出现错误：<span>" + exp.Message + "</span>", 3);
                        }
                        break;
                    default:   //加载列表
                        LoadGuestBookList();    //加载留言信息列表
                        divList.Visible = true;
                        break;
                }
            }
        }

        
        /// <summary>
        /// 初始化回复表单
        /// </summary>
        private void InitReplyForm()
        {
            try
            {
                // GuestBookID defaults to -1 when absent. If no record matches, EOF is true and
                // neither panel is made visible here.
                JcGuestBookRecord jcGuestBookRecord = new JcGuestBookRecord(GetRequestInt("GuestBookID", -1));
                jcGuestBookRecord.FillTable();
                if (!jcGuestBookRecord.EOF)
                {
                    // Replies are saved HTML-encoded by btnReply_Click, so they are decoded here
                    // to show plain text in the textbox for editing.
                    txtReply.Text = JcString.DecodeHtml(jcGuestBookRecord["ReplyContent"].ToString());
                    divList.Visible = false;
                    divReply.Visible = true;
                }
            }
            catch (Exception exp)
            {
                WriteLog("回复留言[" + GetRequestString("GuestBookID", "-1") + "]出现错误：<span>" + exp.Message + "</span>", 3);
            }
        }

        /// <summary>
        /// 载入留言列表
        /// </summary>
        private void LoadGuestBookList()
        {
            try
            {
                JcGuestBookRSet jcGuestBookRSet = new JcGuestBookRSet();
                jcGuestBookRSet.AllowPaging = true;
                jcGuestBookRSet.PageSize = 6;
                // A missing Page value converts to 0. The pager is then set from the record set's
                // Page after Load, so it shows the page that was actually loaded.
                jcGuestBookRSet.Page = Convert.ToInt32(Request.QueryString["Page"]);
                // Newest messages come first. Messages with the same addtime are ordered by id
                // descending, so the order stays stable across pages.
                jcGuestBookRSet.SqlOrderBy = " addtime desc,id desc";
                jcGuestBookRSet.Load();
                PageButton.PageCount = jcGuestBookRSet.PageCount;
                PageButton.Page = jcGuestBookRSet.Page;
                dlGuestBookList.DataSource = jcGuestBookRSet.DataSource;  //绑定数据到列表
                dlGuestBookList.DataBind();
            }
            catch (Exception exp)
            {
                WriteLog("载入留言列表过程中出现错误：<span>" + exp.Message + "</span>", 3);
            }
        }

        /// <summary>
        /// 批量管理
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void btnBatchManage_Click(object sender, EventArgs e)
        {
            // The "0" default keeps the SQL "in(...)" list non-empty when no checkbox was posted.
            string sIDList = "0";
            if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
            {
                // Browsers post several checked boxes with the same name as one comma-joined
                // value, such as "3,7,12". JoinIDList reduces that value to integers before it is
                // put into the SQL.
                sIDList = JoinIDList(Request.Form["IDList"]);
            }
            try
            {
                // Only "批量删除" does any work. Any other selected value falls through and just
                // reloads the list.
                switch (ddlBatchType.SelectedValue)
                {
                    case "批量删除":
                        JcDbFactory.ExecuteNonQuery("delete from JT_GuestBook where id in(" + sIDList + ")");
                        ShowResult("成功删除ID为<span>[" + sIDList + "]</span>的留言", 1);
                        break;
                    default:
                        break;
                }
                LoadGuestBookList();    //加载留言信息列表
                divList.Visible = true;
            }
            catch (Exception exp)
            {
                WriteLog("执行留言批量管理过程中出现错误：<span>" + exp.Message + "</span>", 3);
            }
        }

        /// <summary>
        /// 只保留数字ID
        /// </summary>
        /// <param name="sRawList">逗号分隔的ID列表</param>
        /// <returns>逗号分隔的数字ID列表</returns>
        private static string JoinIDList(string sRawList)
        {
            // Each item is trimmed and kept only if it parses as an int, and it is re-emitted in
            // canonical form. For example, " 3, x,007" becomes "3,7". If no item parses, the
            // result is "0", matching the caller's default.
            List<string> lstID = new List<string>();
            foreach (string sItem in sRawList.Split(','))
            {
                int iID;
                if (int.TryParse(sItem.Trim(), out iID))
                {
                    lstID.Add(iID.ToString());
                }
            }
            return lstID.Count > 0 ? string.Join(",", lstID.ToArray()) : "0";
        }

        /// <summary>
        /// 回复留言
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        protected void btnReply_Click(object sender, EventArgs e)
        {
            try
            {
                JcGuestBookRecord jcGuestBookRecord = new JcGuestBookRecord(GetRequestInt("GuestBookID", -1));
                jcGuestBookRecord.FillTable();
                if (!jcGuestBookRecord.EOF)
                {
                    // The reply is stored HTML-encoded, and InitReplyForm decodes it again when
                    // the form is reopened.
                    jcGuestBookRecord["ReplyContent"] = JcString.EncodeHtml(txtReply.Text); //回复内容
                    // The reply author is the member currently logged in, not the one who wrote
                    // the message.
                    jcGuestBookRecord["Replyer"] = JcMemberRecord.GetLoginInfo().MemberID;  //回复人
                    jcGuestBookRecord["ReplyTime"] = DateTime.Now; //回复时间
                    jcGuestBookRecord.Update();
                    LoadGuestBookList();
                    ShowResult("回复留言[" + GetRequestString("GuestBookID", "-1") + "]" + "成功", 0);
                    divReply.Visible = false;
                    divList.Visible = true;
                }
            }
            catch (Exception exp)
            {
                WriteLog("回复留言[" + GetRequestString("GuestBookID", "-1") + "]出现错误：<span>" + exp.Message + "</span>", 3);
            }
        }
    }
}
