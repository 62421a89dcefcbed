/*
 * Lets an administrator list, add, edit and delete single-column pages, which are announce records
 * stored with ClassID 1. Page_Load checks admin rights and, on the first request only, picks a
 * mode from the "type" query value. It shows either the divInfo edit form or the divList list. On
 * postbacks the save and batch button handlers do the work and switch the panels. The "AnnounceID"
 * query value carries the record being edited or deleted between the link, the form load and the
 * save.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Announce;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.Model;

namespace RalviRio.Admin
{
    public partial class Admin_UnitPage : JcPage
    {
        /// <summary>
        /// 页面载入事件
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The permission check runs on every request, postbacks included, before any mode is
            // handled.
            CheckAdminPage("单一栏目管理");
            // This condition covers the whole switch, so postbacks skip mode handling and leave it
            // to the button handlers.
            if(!IsPostBack)
            switch (Request.QueryString["type"])
            {
                case "add":
                    divInfo.Visible = true;
                    divList.Visible = false;
                    break;
                case "edit":
                    InitEditForm();
                    divInfo.Visible = true;
                    divList.Visible = false;
                    break;
                case "del":
                    // 删除单一栏目页
                    try
                    {
                        // A missing AnnounceID converts to 0 through Convert.ToInt32 on a null
                        // string.
                        JcAnnounceRecord Record = new JcAnnounceRecord(Convert.ToInt32(Request.QueryString["AnnounceID"]));
                        Record.Delete();
                        // The list is reloaded after the delete so the removed row no longer
                        // appears.
                        LoadAnnounceList();
                        ShowResult("成功删除ID号为<span>[" + Request.QueryString["AnnounceID"]
                            + "]</span>的单一栏目页", 1);
                        divInfo.Visible = false;
                        divList.Visible = true;
                    }
                    catch (Exception ex)
                    {
                        WriteLog("删除单一栏目页过程中出现错误：<span>" + ex.Message + "</span>",
                            EuLogType.Runtime);
                    }
                    break;
                default:
                    LoadAnnounceList();
                    divInfo.Visible = false;
                    divList.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// 初始化编辑表单
        /// </summary>
        private void InitEditForm()
        {
            try
            {
                // A missing or non-numeric AnnounceID either gives id 0 or throws, and the
                // exception is only logged, leaving the form empty.
                JcAnnounceRecord Record = new JcAnnounceRecord(Convert.ToInt32(Request.QueryString["AnnounceID"]));
                Record.FillTable();
                // When no row matches the id, the fields stay blank.
                if (!Record.EOF)
                {
                    txtTitle.Text = Convert.ToString(Record["Title"]);
                    txtContent.Value = Convert.ToString(Record["Content"]);
                }
            }
            catch (Exception e)
            {
                WriteLog("初始化单一栏目页编辑窗体过程中出现错误：<span>" + e.Message + "</span>", EuLogType.Runtime);
            }
        }

        /// <summary>
        /// 加载公告列表
        /// </summary>
        private void LoadAnnounceList()
        {
            try
            {
                JcAnnounceRSet Rs = new JcAnnounceRSet();
                Rs.AllowPaging = true;
                Rs.PageSize = 20;
                // A missing Page value converts to 0.
                Rs.Page = Convert.ToInt32(Request.QueryString["Page"]);
                // The ClassID=1 filter matches the value btnSave_Click writes, so only pages saved
                // here are listed. Newest addtime comes first, and id breaks ties.
                Rs.LoadWith("ClassID=1", " addtime desc,id desc");
                PageButton.PageCount = Rs.PageCount;
                PageButton.Page = Rs.Page;
                dlAnnounceList.DataSource = Rs.DataSource;
                dlAnnounceList.DataBind();
            }
            catch (Exception e)
            {
                WriteLog(string.Concat("载入单一栏目页列表过程中出现错误：<span>", e.Message, "</span>"),
                    EuLogType.Runtime);
            }
        }

        /// <summary>
        /// 保存单一栏目页按钮Click事件
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                JcAnnounceRecord Record = null;
                // The presence of AnnounceID decides between editing an existing row and inserting
                // a new one. The same test picks Update or Insert below.
                if (Request.QueryString["AnnounceID"] != null)
                {
                    Record = new JcAnnounceRecord(Convert.ToInt32(Request.QueryString["AnnounceID"]));
                    Record.FillTable();
                }
                else
                {
                    // Id 0 together with FillTable supplies an empty record whose fields can be
                    // set before Insert. Adder and addtime are only set here, so edits keep the
                    // original values.
                    Record = new JcAnnounceRecord(0);
                    Record.FillTable();
                    Record["adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                    Record["addtime"] = System.DateTime.Now;
                }
                // ClassID is forced to 1 on every save, which keeps the record inside the list
                // filter.
                Record["ClassID"] = 1;
                Record["title"] = txtTitle.Text;
                Record["Content"] = txtContent.Value;
                
                if (Request.QueryString["AnnounceID"] != null)
                {
                    // After an update the edit form stays visible. Only an insert switches back to
                    // the refreshed list.
                    Record.Update();
                    ShowResult("成功修改编号为<span>[" + Request.QueryString["AnnounceID"]
                        + "]</span>的单一栏目页", 0);
                }
                else
                {
                    Record.Insert();
                    LoadAnnounceList();
                    divInfo.Visible = false;
                    divList.Visible = true;
                    ShowResult("成功添加单一栏目页：<span>[" + txtTitle.Text
                        + "]</span>", 0);
                }
            }
            catch (Exception ex)
            {
                WriteLog("添加单一栏目页过程中出现错误：<span>" + ex.Message + "</span>", EuLogType.Runtime);
            }
        }

        /// <summary>
        /// 批量管理正文页
        /// </summary>
        protected void btnBatchManage_Click(object sender, EventArgs e)
        {

            // "0" is the fallback so the IN clause below is never empty when no IDs are posted.
            string annoucementlist = "0";

            if (Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
                annoucementlist = ToIdList(Request.Form["IDList"]);
            try
            {
                switch (ddlBatchType.SelectedValue)
                {
                    case "批量删除":
                        // annoucementlist only ever holds comma-joined integers or "0", because
                        // ToIdList discards every other token.
                        JcDbFactory.ExecuteNonQuery("delete from JT_Announce where id in(" + annoucementlist + ")");
                        ShowResult("成功删除ID为<span>[" + annoucementlist + "]</span>的单一栏目页", 1);
                        break;
                    default: break;
                }

                // The list reloads whatever batch type was chosen, including unknown ones.
                LoadAnnounceList();
                divInfo.Visible = false;
                divList.Visible = true;
            }
            catch (Exception ex)
            {
                WriteLog("执行单一栏目页批量管理过程中出现错误：<span>" + ex.Message + "</span>", EuLogType.Runtime);
            }
        }

        /// <summary>
        /// 将提交的ID列表整理为只含整数的列表
        /// </summary>
        private static string ToIdList(string value)
        {
            // Each comma token is trimmed and kept only if it parses as an int, then written back
            // in normal form. For example, "12, abc , 007" becomes "12,7", and "x,y" becomes "0".
            List<string> ids = new List<string>();
            foreach (string item in value.Split(','))
            {
                int id;
                if (int.TryParse(item.Trim(), out id))
                    ids.Add(id.ToString());
            }
            return ids.Count > 0 ? string.Join(",", ids.ToArray()) : "0";
        }
    }
}
