/*
 * Lets a logged-in member submit, edit, delete and list their own articles. Page_Load checks
 * member rights, loads the article classes and, on a first request, chooses a mode from the "type"
 * query value. On postbacks it rebuilds the list from the radio filter and returns, leaving saving
 * to btnSaveArticle_Click. Edits and deletes are tied to the current member through the record's
 * Adder field. A save always resets the review flag, and a save of an existing article is refused
 * once that article has been reviewed.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.DAL.Article;

namespace RalviRio.Member
{
    public partial class Member_Article : JcPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            HideResult();
            try
            {
                // The combined check covers all three article rights. Each action below repeats
                // the check for its own right.
                CheckMemberPage("自助文章发布,自助文章修改,自助文章删除", false);
                // 加载文章栏目目录
                JcClassRSet rsClass = new JcClassRSet();
                // Only classes whose channel belongs to module 0 are loaded into the class
                // drop-down.
                rsClass.LoadWith(" ChannelID in (select ID from JT_Channel where ModuleID=0)", "sortNum desc");
                ddlArticleClass.DataSource = rsClass.DataTable.DataSet;
                // The client script gets the control IDs of the HTML path box and the content row,
                // so it can toggle them when the external box is clicked.
                ckbIsExternal.Attributes.Add("onclick", "ShowExternalUrl(this, '"
                    + txtHtmlPath.ClientID + "','" + trContent.ClientID + "');");
                if (IsPostBack)
                {
                    // On postback the list is rebuilt from the radio buttons. This runs before any
                    // button handler, and the return skips the query-driven modes.
                    InitArticleList(true);
                    return;
                }
                // 根据用户的选择类型处理页面
                switch (Request.QueryString["type"])
                {
                    case "add":
                        // A new article starts with the member ID as its author.
                        txtAuthor.Text = JcMemberRecord.GetLoginInfo().MemberID;
                        pnlArticleInfo.Visible = true;
                        break;
                    case "edit":
                        InitEditForm();
                        pnlArticleInfo.Visible = true;
                        break;
                    case "del":
                        DelMemberArticle(Convert.ToInt32(GetRequestInt("ArticleID", 0)));
                        InitArticleList(false);
                        pnlArticleManage.Visible = true;
                        break;
                    default:
                        InitArticleList(false);
                        pnlArticleManage.Visible = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                ShowResult("在载入文章中心管理页面时出现异常：<span>" + ex.Message + "</span>", 3);
            }
        }

        /// <summary>
        /// 删除会员稿件
        /// </summary>
        /// <param name="iArticleID">会员稿件ID</param>
        private void DelMemberArticle(int iArticleID)
        {
            try
            {
                CheckMemberPage("自助文章删除");
                // DeleteByMemberID returns the number of rows removed for this id and member. Zero
                // means the article is missing or belongs to someone else, and both give the same
                // refusal message.
                if (JcArticleRecord.DeleteByMemberID(iArticleID, JcMemberRecord.GetLoginInfo().MemberID) > 0)
                {
                    ShowResult("删除文章稿件ID为<span>[" + iArticleID.ToString() + "]</span>成功。", 1);
                }
                else
                {
                    ShowResult("删除失败！该文章您没有权限进行删除。");
                }
            }
            catch (Exception e)
            {
                ShowResult("删除会员<span>[" + JcMemberRecord.GetLoginInfo().MemberID 
                    + "]</span>的投稿时出现异常：" + e.Message);
            }
        }

        /// <summary>
        /// 初始化会员的文章投稿列表
        /// </summary>
        private void InitArticleList(bool isSearchPost)
        {
            try
            {
                // -1 means all articles, 1 reviewed and 0 not reviewed. It is passed straight to
                // SearchArticle.
                int isChecked = -1;
                // 检测查询方式是否为 POST 提交
                if (isSearchPost)
                {
                    // The radio buttons are tested in turn, so if more than one were checked the
                    // last test would win.
                    if (rdoAll.Checked)
                        isChecked = -1;
                    if (rdoChecked.Checked)
                        isChecked = 1;
                    if (rdoNotChecked.Checked)
                        isChecked = 0;
                }
                else
                {
                    // 检测查询方式是否为 GET 链接方式
                    isChecked = GetRequestInt("isChecked", -1);
                    // Any value other than 0 or 1 selects the "all" radio button, but isChecked
                    // keeps the raw value. For example, isChecked=5 is still passed as 5.
                    switch (isChecked)
                    {
                        case 0:
                            rdoNotChecked.Checked = true;
                            break;
                        case 1:
                            rdoChecked.Checked = true;
                            break;
                        default:
                            rdoAll.Checked = true;
                            break;
                    }
                }
                
                JcArticleRSet rs = new JcArticleRSet();
                rs.AllowPaging = true;
                rs.PageSize = 20;
                rs.Page = Convert.ToInt32(Request.QueryString["Page"]);
                rs.SearchArticle(JcMemberRecord.GetLoginInfo().MemberID, isChecked);
                dlArticleList.DataSource = rs.DataSource;
                dlArticleList.DataBind();
                pbArticle.Page = rs.Page;
                pbArticle.PageCount = rs.PageCount;
                // The filter goes into the paging links so that moving between pages keeps the
                // same review filter.
                pbArticle.LinkPath = "Member_Article.aspx?type=manage&isChecked=" + isChecked.ToString();
            }
            catch (Exception e)
            {
                ShowResult("在载入[" + JcMemberRecord.GetLoginInfo().MemberID + "]投搞文章列表时出现异常：<span>" 
                    + e.Message + "</span>", 3);
            }
        }

        /// <summary>
        /// 初始化文章编辑表单
        /// </summary>
        private void InitEditForm()
        {
            try
            {
                if (Request.QueryString["ArticleID"] != null)
                {
                    CheckMemberPage("自助文章修改");
                    JcArticleRecord record = new JcArticleRecord(Convert.ToInt32(Request.QueryString["ArticleID"]));
                    record.FillTable();
                    // 检测该文章 Adder 是不是当前用户
                    if (!Convert.ToString(record["Adder"]).Equals(JcMemberRecord.GetLoginInfo().MemberID))
                    {
                        ShowResult("该文章您没有权限进行修改。");
                        return;
                    }
                    txtContent.Value = Convert.ToString(record["Content"]);
                    txtDescription.Text = Convert.ToString(record["Description"]);
                    txtHtmlPath.Text = Convert.ToString(record["HtmlPath"]);
                    txtKeyword.Text = Convert.ToString(record["Keywords"]);
                    txtAuthor.Text = Convert.ToString(record["Author"]);
                    txtComefrom.Text = Convert.ToString(record["Comefrom"]);
                    txtMiniPicture.Text = Convert.ToString(record["MiniPicture"]);
                    txtPageSize.Text = Convert.ToString(record["PageSize"]);
                    txtSecondTitle.Text = Convert.ToString(record["SecondTitle"]);
                    txtShortTitle.Text = Convert.ToString(record["ShortTitle"]);
                    txtTitle.Text = Convert.ToString(record["Title"]);
                    ddlArticleClass.Value = Convert.ToString(record["ClassID"]);
                    ddlPageSplitType.SelectedValue = Convert.ToString(record["PageSplitType"]);
                    ddlShortType.SelectedValue = Convert.ToString(record["ShortType"]);
                    ddlTitleColor.Value = Convert.ToString(record["TitleColor"]);
                    ddlTitleFontFace.Value = Convert.ToString(record["TitleFontFace"]);
                    // An external article shows the HTML path box and hides the content row, which
                    // is the same state the client toggle produces.
                    if (Convert.ToBoolean(record["IsExternal"]))
                    {
                        ckbIsExternal.Checked = true;
                        txtHtmlPath.Enabled = true;
                        trContent.Style[HtmlTextWriterStyle.Display] = "none";
                    }
                }
            }
            catch (Exception ex)
            {
                WriteLog("在初始化文章编辑表单时出现异常：<span>" + ex.Message + "</span>", EuLogType.Runtime);
            }
        }

        /// <summary>
        /// 保存文章数据
        /// </summary>
        protected void btnSaveArticle_Click(object sender, EventArgs e)
        {
            try
            {
                // 判断是更新处理还是添加处理
                int iArticleID = 0;
                if (Request.QueryString["ArticleID"] != null)
                {
                    iArticleID = Convert.ToInt32(Request.QueryString["ArticleID"]);
                }
                // Id 0 gives an empty record to insert. Otherwise the stored row is loaded so its
                // Adder and IsChecked can be checked.
                JcArticleRecord record = new JcArticleRecord(iArticleID);
                record.FillTable();
                // The old review flag is saved before IsChecked is overwritten with 0 below,
                // because the edit check needs the stored value.
                object oOldChecked = iArticleID != 0 ? record["IsChecked"] : null;
                // 赋值给字段
                record["Content"] = txtContent.Value;
                record["Description"] = txtDescription.Text;
                // Hits and NeedMoney are reset to 0 on every save, edits included.
                record["Hits"] = 0;
                record["HtmlPath"] = txtHtmlPath.Text;
                record["Keywords"] = txtKeyword.Text;
                record["Author"] = txtAuthor.Text;
                record["Comefrom"] = txtComefrom.Text;
                record["MiniPicture"] = RootPath2Relative(txtMiniPicture.Text);
                record["NeedMoney"] = 0;
                record["PageSize"] = txtPageSize.Text;
                record["SecondTitle"] = txtSecondTitle.Text;
                record["ShortTitle"] = txtShortTitle.Text;
                record["Title"] = txtTitle.Text;
                record["ClassID"] = ddlArticleClass.Value;
                // ChannelID is not taken from the form. It is copied from the chosen class's
                // record.
                JcClassRecord rClass = new JcClassRecord(Convert.ToInt32(ddlArticleClass.Value));
                rClass.FillTable();
                record["ChannelID"] = rClass["ChannelID"];
                record["NeedPower"] = 0;
                record["PageSplitType"] = ddlPageSplitType.SelectedValue;
                record["ArticleRank"] = 3;
                record["ShortType"] = ddlShortType.SelectedValue;
                record["TitleColor"] = ddlTitleColor.Value;
                record["TitleFontFace"] = ddlTitleFontFace.Value;
                record["isExternal"] = ckbIsExternal.Checked ? 1 : 0;
                // Every save, new or edited, is sent back as not reviewed.
                record["IsChecked"] = 0;
                record["IsCommend"] = 0;
                record["IsHot"] = 0;
                record["IsTop"] = 0;
                if (iArticleID != 0)
                {
                    // 检测该文章 Adder 是不是当前用户，且当前文章没有被审核
                    if (record["Adder"].ToString().Equals(JcMemberRecord.GetLoginInfo().MemberID)
                        && (oOldChecked == null || oOldChecked == DBNull.Value || Convert.ToInt32(oOldChecked) == 0))
                    {
                        // The permission check runs after the fields are filled, but before
                        // anything is written.
                        CheckMemberPage("自助文章修改");
                        record.Update();
                        ShowResult("修改文章<span>[" + txtShortTitle.Text + "]</span>成功", 0);
                    }
                    else
                    {
                        ShowResult("该文章已经通过审核,无法再进行修改操作。");
                    }
                }
                else
                {
                    CheckMemberPage("自助文章发布");
                    // AddTime and Adder are set only on insert, so edits keep the original
                    // submitter.
                    record["AddTime"] = DateTime.Now;
                    record["Adder"] = JcMemberRecord.GetLoginInfo().MemberID;
                    record.Insert();
                    ShowResult("发表投稿<span>[" + txtShortTitle.Text + "]</span>成功", 0);
                    // After an insert the page returns to the refreshed list. An edit leaves the
                    // form open.
                    InitArticleList(false);
                    pnlArticleInfo.Visible = false;
                    pnlArticleManage.Visible = true;
                }
            }
            catch (Exception ex)
            {
                ShowResult("在保存文章数据时出现异常：<span>" + ex.Message + "</span>", 3);
            }
        }
    }
}
