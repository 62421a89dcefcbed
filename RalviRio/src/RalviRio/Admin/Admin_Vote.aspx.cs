/*
 * Runs the admin vote page: the query-string "type" picks list, add, edit, delete or set-current
 * on first load. Editing builds HTML rows into m_sOptionList, one per stored option, each with a
 * hidden editOptionID input and a text box named from that ID. btnSave_Click inserts a new theme
 * when the ThemeID row is absent, or otherwise updates it. On update it reads those posted rows
 * back, updates them, deletes options no longer posted and appends new ones. The list view pages
 * themes newest first, twenty at a time.
 */
using System;
using System.Data;

using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Vote;
using Just.CmsKenel.DAL.Member;

namespace RalviRio.Admin
{
    public class Admin_Vote : JcPage
    {
        protected System.Web.UI.HtmlControls.HtmlHead Head1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected System.Web.UI.WebControls.Panel pnlVoteManage;
        protected System.Web.UI.WebControls.DataList dlVoteThemeList;
        protected Just.WebControls.JcPageButton pbVoteTheme;

        protected System.Web.UI.WebControls.Panel pnlVoteInfo;
        protected Just.WebControls.JcTextBox txtVoteTheme;
        protected System.Web.UI.WebControls.DropDownList ddlVoteType;
        protected System.Web.UI.WebControls.DropDownList ddlLimitType;
        protected Just.WebControls.JcDateSelector jdsEndTime;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divOptions;
        protected Just.WebControls.JcButton btnSave;


        protected void Page_Load(object sender, EventArgs e)
        {
            this.CheckAdminPage("网站投票管理");

            if (!this.IsPostBack)
            {
                // The add view shows the empty form. edit preloads it from ThemeID, del and set
                // act on ThemeID before showing the list, and any other value just lists.
                switch (Request.QueryString["type"])
                {
                    case "add":
                        {
                            pnlVoteInfo.Visible = true;
                            break;
                        }
                    case "edit":
                        {
                            InitEditForm(GetRequestInt("ThemeID", 0));
                            pnlVoteInfo.Visible = true;
                            break;
                        }
                    case "del":
                        {
                            DelVoteTheme(GetRequestInt("ThemeID", 0));
                            pnlVoteManage.Visible = true;
                            break;
                        }
                    case "set":
                        {
                            SetCurrentVote(GetRequestInt("ThemeID", 0));
                            InitThemeList();
                            pnlVoteManage.Visible = true;
                            break;
                        }
                    default:
                        {
                            InitThemeList();
                            pnlVoteManage.Visible = true;
                            break;
                        }
                }
            }

        }//Page_Load


        #region 主题列表管理


        private void InitThemeList()
        {
            try
            {
                JcVoteThemeRSet listRecord = new JcVoteThemeRSet();
                listRecord.AllowPaging = true;
                // Newest themes come first. For equal add times, the higher ID comes first, so
                // paging is stable.
                listRecord.SqlOrderBy = "Addtime desc, id desc";
                listRecord.PageSize = 20;
                // Defaults to the first page when no Page parameter is given.
                listRecord.Page = GetRequestInt("Page", 1);
                listRecord.Load();
                dlVoteThemeList.DataSource = listRecord.DataSource;
                dlVoteThemeList.DataBind();

                pbVoteTheme.Page = listRecord.Page;
                pbVoteTheme.PageCount = listRecord.PageCount;

            }
            catch (Exception err)
            {
                // Failures here are only logged, so the list shows empty with no message on the
                // page.
                WriteLog("初始化投票主题列表时出现异常:" + err.Message, LogType.Error);
            }
        }



        private void InitEditForm(int iThemeID)
        {
            try
            {
                JcVoteThemeRecord jcVoteTheme = new JcVoteThemeRecord(iThemeID);
                jcVoteTheme.FillTable();
                // EOF means no theme has this ID. The form then stays blank, as for add.
                if (!jcVoteTheme.EOF)
                {
                    txtVoteTheme.Text = Convert.ToString(jcVoteTheme["Title"]);
                    ddlVoteType.SelectedValue = Convert.ToString(jcVoteTheme["VoteType"]);
                    ddlLimitType.SelectedValue = Convert.ToString(jcVoteTheme["LimitType"]);
                    jdsEndTime.Value = Convert.ToString(jcVoteTheme["EndTime"]);

                    DataTable dt = jcVoteTheme.GetOptions();
                    foreach (DataRow row in dt.Rows)
                    {
                        // Several hidden inputs share the name editOptionID, so the browser posts
                        // them comma-joined, for example "4,9,11". btnSave_Click relies on that
                        // format. Titles are HTML-encoded for the value attribute.
                        m_sOptionList += string.Format("<div class=\"SingleModule\"><input type=\"hidden\" name=\"editOptionID\" value=\"{0}\" /><input type=\"text\" name=\"editOption{0}\" class=\"dataInput\" value=\"{1}\" /> <img src=\"../skin/just/icon/del.gif\" alt=\"点击删除一个选项\" class=\"btnIcon\" onclick=\"RemoveVoteOption(this)\" /></div>", Convert.ToString(row["ID"]), System.Web.HttpUtility.HtmlEncode(Convert.ToString(row["Title"])));
                    }
                }
            }
            catch (Exception err)
            {
                ShowResult("初始化投票主题修改表单出现异常：" + err.Message, ResultType.Failed);
            }
        }


        protected void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                int iThemeID = GetRequestInt("ThemeID", 0);
                JcVoteThemeRecord jcVoteTheme = new JcVoteThemeRecord(iThemeID);
                jcVoteTheme.FillTable();

                // A missing row, for example ThemeID 0 from the add page, means insert. An
                // existing row means update.
                if (jcVoteTheme.EOF)
                {

                    jcVoteTheme["Title"] = txtVoteTheme.Text;
                    jcVoteTheme["VoteType"] = ddlVoteType.SelectedValue;
                    jcVoteTheme["LimitType"] = ddlLimitType.SelectedValue;
                    jcVoteTheme["EndTime"] = jdsEndTime.Value;
                    jcVoteTheme["AddTime"] = System.DateTime.Now;
                    jcVoteTheme["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                    jcVoteTheme.Insert();
                    // Points the record at the newly inserted row so that AddNewOption attaches
                    // options to that theme.
                    jcVoteTheme.ChangeID(JcRecord.GetLastRecordID("JT_VoteTheme"));

                    ///添加选项
                    string[] optList;
                    optList = Request.Form.GetValues("newOption");
                    // Blank new-option boxes are skipped.
                    for (int i = 0; i < optList.Length; i++)
                    {
                        if (optList[i].Length > 0)
                        {
                            jcVoteTheme.AddNewOption(optList[i]);
                        }
                    }

                    ShowResult("添加投票<span>[" + txtVoteTheme.Text + "]</span>成功", ResultType.Normal);

                    InitThemeList();
                    // After an add, the page switches back to the theme list.
                    pnlVoteInfo.Visible = false;
                    pnlVoteManage.Visible = true;

                }
                else
                {

                    jcVoteTheme["Title"] = txtVoteTheme.Text;
                    jcVoteTheme["VoteType"] = ddlVoteType.SelectedValue;
                    jcVoteTheme["LimitType"] = ddlLimitType.SelectedValue;
                    jcVoteTheme["EndTime"] = jdsEndTime.Value;
                    jcVoteTheme.Update();

                    //更新或添加选项
                    if (Request.Form["editOptionID"] != null && System.Text.RegularExpressions.Regex.IsMatch(Request.Form["editOptionID"], @"^[\d\,]+$"))
                    {
                        string[] optList;
                        optList = Request.Form["editOptionID"].Split(',');
                        for (int i = 0; i < optList.Length; i++)
                        {
                            // Each option ID is paired with the text box named after it, as
                            // rendered by InitEditForm.
                            jcVoteTheme.UpdateOption(Convert.ToInt32(optList[i]), Request.Form["editOption" + optList[i]]);
                        }

                        //删除掉不需要的选项
                        JcDbFactory.ExecuteNonQuery("delete from JT_VoteOption Where ThemeID=" + iThemeID.ToString() + " and ID not in(" + Request.Form["editOptionID"] + ")");
                    }

                    // New options are added only after the delete. Their fresh IDs aren't in the
                    // posted list, so adding them earlier would get them removed.
                    string[] newOptList;
                    newOptList = Request.Form.GetValues("newOption");
                    for (int i = 0; i < newOptList.Length; i++)
                    {
                        if (newOptList[i].Length > 0)
                        {
                            jcVoteTheme.AddNewOption(newOptList[i]);
                        }
                    }
                    // Rebuilds the option rows from the database so the form shows the saved
                    // options with their assigned IDs.
                    InitEditForm(iThemeID);
                    ShowResult("修改投票<span>[" + txtVoteTheme.Text + "]</span>成功", ResultType.Normal);
                }
            }
            catch (Exception err)
            {
                ShowResult("保存投票数据时出现异常：" + err.Message, ResultType.Failed);
            }
        }


        private void DelVoteTheme(int iThemeID)
        {
            try
            {
                JcVoteThemeRecord jcVoteTheme = new JcVoteThemeRecord(iThemeID);
                // Delete returns the affected row count. A count of 0 means no theme had this ID.
                int iResult = jcVoteTheme.Delete();
                if (iResult > 0)
                {
                    ShowResult("删除编号为<span>[" + iThemeID.ToString() + "]</span>的投票主题成功.", ResultType.Successful);
                }
                else
                {
                    ShowResult("删除失败。编号为<span>[" + iThemeID.ToString() + "]</span>的投票主题不存在.");
                }
            }
            catch (Exception err)
            {
                ShowResult("删除投票主题时出现异常：" + err.Message, ResultType.Failed);
            }
        }



        private void SetCurrentVote(int iVoteThemeId)
        {
            try
            {
                // After setting the current vote, the list is reloaded so the page reflects the
                // change.
                JcVoteThemeRecord.SetCurrentVote(Convert.ToInt32(iVoteThemeId));
                InitThemeList();
                ShowResult("将主题ID[" + iVoteThemeId.ToString() + "]设置为当前投票成功", ResultType.Normal);
            }
            catch (Exception err)
            {
                ShowResult("设置成当前投票：" + err.Message, ResultType.Failed);
            }
        }
        #endregion

        /// <summary>
        /// Filled by InitEditForm with one HTML row per stored option. It stays empty for a new
        /// theme, and its inputs are what btnSave_Click reads back.
        /// </summary>
        protected string m_sOptionList = "";//投票选项列表


    }
}//Namespace
