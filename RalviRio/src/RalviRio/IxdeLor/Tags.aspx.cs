/*
 * Manages tag records for the module and tag type given in the query string, with a paged list and
 * one form used for both adding and editing. On the first request, type=edit loads the tag named
 * by TagID into the form, and type=del deletes it. The list is then loaded, after either action,
 * so it reflects the change. On a postback, btnAdd_Click saves the form against that same TagID:
 * it inserts when no row is found and updates otherwise, then reloads the list itself.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel.DAL.Tag;
using System.Data.SqlClient;
using Just.CmsKenel;
using Just.Utility;
using Just.DataBase;

namespace RalviRio.IxdeLor
{
    public class Tags : Just.CmsKenel.JcPage
    {
        protected HtmlHead Head1;
        protected HtmlGenericControl JustResultBox;
        protected HtmlForm form1;
        protected HtmlGenericControl divTagInfo;
        protected Just.WebControls.JcSpan spnTagMenu;
        protected Just.WebControls.JcTextBox txtTagValue;
        protected Just.WebControls.JcTextBox txtSortNum;
        protected Just.WebControls.JcButton btnAdd;
        protected Just.WebControls.JcSpan spnAdd;
        protected DataList dlTagList;
        protected Just.WebControls.JcPageButton pbTag;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Postbacks skip this block entirely, so btnAdd_Click must refresh the list on its
            // own.
            if (!IsPostBack)
            {
                if (GetRequestString("type", "").Equals("edit"))
                {
                    InitEditTag();
                }
                if (GetRequestString("type", "").Equals("del"))
                {
                    DelTag();
                }
                InitTagList();
            }
        }

        /// <summary>
        /// 删除标签
        /// </summary>
        private void DelTag()
        {
            try
            {
                // A missing or unparsable TagID falls back to 0.
                JcTagRecord tagRecord = new JcTagRecord(GetRequestInt("TagID", 0));
                // Only a positive count of affected rows is reported as a successful delete.
                if (tagRecord.Delete() > 0)
                {
                    ShowResult("成功删除编号为<span>[" + HttpUtility.HtmlEncode(GetRequestString("TagID", "0")) + "]</span>标签");
                }
                else
                {
                    ShowResult("编号为<span>[" + HttpUtility.HtmlEncode(GetRequestString("TagID", "0")) + "]</span>的标签不存在，删除失败！");
                }
            }
            catch (Exception ex)
            {
                ShowResult("删除<span>[" + JcModuleHelper.GetModuleName(GetRequestInt("ModuleID", 0)) + "类别：" + HttpUtility.HtmlEncode(GetRequestString("TagType", "0")) + "]</span>的ID为<span>" + HttpUtility.HtmlEncode(GetRequestString("TagID", "0")) + "</span>标签时出现异常：" + ex.Message, JcLogLevel.Error);
            }
        }
        /// <summary>
        /// 初始化编辑状态
        /// </summary>
        private void InitEditTag()
        {
            try
            {
                JcTagRecord tagRecord = new JcTagRecord(GetRequestInt("TagID", 0));
                // FillTable loads the row for the ID, and EOF then means no tag has that ID.
                tagRecord.FillTable();
                if (!tagRecord.EOF)
                {
                    txtTagValue.Text = Convert.ToString(tagRecord["TagValue"]);
                    txtSortNum.Text = Convert.ToString(tagRecord["SortNum"]);
                    spnTagMenu.Text = "修改标签";
                    // These lines switch the form labels and button from add mode to edit mode for
                    // the loaded tag.
                    spnAdd.Visible = true;
                    btnAdd.Text = "修改标签";
                }
                else
                {
                    ShowResult("找不到编号为<span>[" + HttpUtility.HtmlEncode(GetRequestString("TagID", "0")) + "]</span>的标签。");
                }
            }
            catch (Exception ex)
            {
                ShowResult("载入<span>[" + JcModuleHelper.GetModuleName(GetRequestInt("ModuleID", 0)) + "类别：" + HttpUtility.HtmlEncode(GetRequestString("TagType", "0")) + "]</span>的ID为<span>" + HttpUtility.HtmlEncode(GetRequestString("TagID", "0")) + "</span>标签信息时出现异常：" + ex.Message, JcLogLevel.Error);
            }
        }
        /// <summary>
        /// 初始化标签列表
        /// </summary>
        private void InitTagList()
        {
            try
            {
                JcTagRSet tagList = new JcTagRSet();
                tagList.AllowPaging = true;
                tagList.PageSize = 20;
                // Unlike the member page, a missing Page parameter here means page 1, not 0.
                tagList.Page = this.GetRequestInt("Page", 1);
                // ModuleID and TagType both default to 0 when absent, and they filter which tags
                // are listed.
                tagList.LoadTags(this.GetRequestInt("ModuleID", 0), this.GetRequestInt("TagType", 0));

                // The pager takes its page and page count from the record set after loading, not
                // directly from the request.
                pbTag.Page = tagList.Page;
                pbTag.PageCount = tagList.PageCount;

                dlTagList.DataSource = tagList.DataSource;
                dlTagList.DataBind();
            }
            catch (Exception ex)
            {
                ShowResult("载入<span>[" + JcModuleHelper.GetModuleName(GetRequestInt("ModuleID", 0)) + "类别：" + HttpUtility.HtmlEncode(GetRequestString("TagType", "0")) + "]</span>的标签列表时出现异常：" + ex.Message, JcLogLevel.Error);
            }
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            try
            {
                // The TagID still in the query string decides between update and insert. With
                // TagID 0 or an ID that has no row, EOF is true and a new tag is inserted.
                JcTagRecord tagRecord = new JcTagRecord(GetRequestInt("TagID", 0));
                tagRecord.FillTable();
                // The field values are set before the EOF check, so the same values apply on both
                // the insert and the update path. ModuleID and TagType come from the query string,
                // not from the form.
                tagRecord["TagValue"] = txtTagValue.Text;
                tagRecord["SortNum"] = txtSortNum.Text;
                tagRecord["ModuleID"] = this.GetRequestInt("ModuleID", 0);
                tagRecord["TagType"] = this.GetRequestInt("TagType", 0);
                if (tagRecord.EOF)
                {
                    // Addtime is set only on insert, so an update keeps the original add time.
                    tagRecord["Addtime"] = DateTime.Now;
                    tagRecord.Insert();
                    ShowResult("添加标签<span>[" + HttpUtility.HtmlEncode(txtTagValue.Text) + "]</span>成功。", JcMessageIcon.Success);
                    // The text boxes are cleared after an insert so another tag can be entered.
                    // After an update they keep the edited values.
                    txtTagValue.Text = "";
                    txtSortNum.Text = "";
                }
                else
                {
                    tagRecord.Update();
                    ShowResult("修改标签<span>[" + HttpUtility.HtmlEncode(txtTagValue.Text) + "]</span>成功。", JcMessageIcon.Success);
                }
                // The list is reloaded because Page_Load does not rebuild it on a postback.
                InitTagList();
            }
            catch (Exception ex)
            {
                ShowResult("保存<span>[" + JcModuleHelper.GetModuleName(GetRequestInt("ModuleID", 0)) + "类别：" + HttpUtility.HtmlEncode(GetRequestString("TagType", "0")) + "]</span>的标签数据时出现异常：" + ex.Message, JcLogLevel.Error);
            }
        }
    }
}
