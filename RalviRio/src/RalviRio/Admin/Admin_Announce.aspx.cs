/*
 * Admin page that lists, adds, edits and deletes site announcements stored with ClassID 0. On
 * first load, Page_Load reads the "type" query value and shows either the edit panel (divInfo) or
 * the paged list (divList); for "del" it deletes a single record first. btnSave_Click updates the
 * record named by AnnounceID in the query string, or inserts a new one when that value is absent.
 * btnBatchManage_Click deletes records whose IDs come from the posted IDList field. Errors in each
 * step are caught and passed to WriteLog rather than rethrown.
 */
using System;
using System.Collections;

using Just;
using Just.Data;
using Just.DataBase;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Announce;
using Just.CmsKenel.DAL.Member;

using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.SessionState;

using Just.WebControls.FCKeditor;

namespace RalviRio.Admin
{
	/// <summary>
	/// Admin_Announce 的摘要说明。
	/// </summary>
	public class Admin_Announce : JcPage
	{
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		protected System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Just.WebControls.JcSpan spnMenu;
		protected Just.WebControls.JcDiv divList;
		protected System.Web.UI.WebControls.DataList dlAnnounceList;
		protected Just.WebControls.JcPageButton PageButton;
		protected System.Web.UI.WebControls.DropDownList ddlBatchType;
		protected System.Web.UI.WebControls.Button btnBatchManage;
		protected Just.WebControls.JcDiv divInfo;
		protected Just.WebControls.JcTextBox txtTitle;
		protected System.Web.UI.HtmlControls.HtmlSelect ddlTitleColor;
		protected Just.WebControls.FCKeditor.FCKeditor txtContent;
		protected Just.WebControls.JcButton btnSave;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// CheckAdminPage is called on every request, postbacks included, before any panel
			// setup.
			this.CheckAdminPage("网站公告管理");
			if(!IsPostBack)
			{
				// Any type other than add, edit or del, including a missing one, falls to the
				// default list view.
				switch(Request.QueryString["type"])
				{
					case "add":
						this.divInfo.Visible = true;
						this.divList.Visible = false;
						break;
					case "edit":
						InitEditForm();
						this.divInfo.Visible = true;
						this.divList.Visible = false;
						break;
					case "del":
						try
						{
							// Convert.ToInt32 turns a missing AnnounceID into 0, while a
							// non-numeric one throws; the exception is logged and the panel
							// visibility below is not set.
							JcAnnounceRecord record = new JcAnnounceRecord(Convert.ToInt32(Request.QueryString["AnnounceID"]));
							record.Delete();
							LoadAnnounceList();
							this.ShowResult("成功删除ID号为<span>["+Request.QueryString["AnnounceID"]+"]</span>的公告",1);
							this.divInfo.Visible = false;
							this.divList.Visible = true;
						}
						catch(Exception ex)
						{
							this.WriteLog("删除公告过程中出现错误：<span>"+ex.Message+"</span>",3);
						}
						break;
					default:
						LoadAnnounceList();
						this.divInfo.Visible = false;
						this.divList.Visible = true;
						break;
				}
			}
		}

		private void InitEditForm()
		{
			try
			{
				JcAnnounceRecord record = new JcAnnounceRecord(Convert.ToInt32(Request.QueryString["AnnounceID"]));
				record.FillTable();
				// Fields are copied only when a row was found; otherwise the form stays empty.
				if(!record.EOF)
				{
					this.txtTitle.Text = Convert.ToString(record["Title"]);
					this.ddlTitleColor.Value = Convert.ToString(record["TitleColor"]);
					txtContent.Value = Convert.ToString(record["Content"]);
				}
			}
			catch(Exception ex)
			{
				this.WriteLog("初始化公告编辑窗体过程中出现错误：<span>"+ex.Message+"</span>",3);
			}
		}

		private void LoadAnnounceList()
		{
			try
			{
				JcAnnounceRSet record = new JcAnnounceRSet();
				record.AllowPaging = true;
				record.PageSize = 20;
				// A missing Page value converts to 0; PageButton afterwards takes its page number
				// from the record set, not from the query.
				record.Page = Convert.ToInt32(Request.QueryString["Page"]);
				// Only ClassID 0 announcements are listed, newest addtime first, with ties ordered
				// by id descending.
				record.LoadWith("ClassID=0"," addtime desc,id desc");
				this.PageButton.PageCount = record.PageCount;
				this.PageButton.Page = record.Page;
				this.dlAnnounceList.DataSource = record.DataSource;
				this.dlAnnounceList.DataBind();
			}
			catch(Exception ex)
			{
				this.WriteLog("载入公告列表过程中出现错误：<span>"+ex.Message+"</span>",3);
			}
		}

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			try
			{
				JcAnnounceRecord record = null;
				// The query string, not the form, decides between update and insert, so a page
				// opened with AnnounceID updates and a plain add page inserts.
				if(Request.QueryString["AnnounceID"] != null)
				{
					record = new JcAnnounceRecord(Convert.ToInt32(Request.QueryString["AnnounceID"]));
					record.FillTable();
				}
				else
				{
					// Record 0 with FillTable gives a row to fill; adder and addtime are set only
					// on insert, so edits keep the original author and time.
					record = new JcAnnounceRecord(0);
					record.FillTable();
					record["adder"] = JcMemberRecord.GetLoginInfo().MemberID;
					record["addtime"] = DateTime.Now;
				}
				record["TitleColor"] = this.ddlTitleColor.Value;
				// ClassID is forced to 0 so saved records appear in the list filtered by
				// LoadAnnounceList.
				record["ClassID"] = 0;
				record["title"] = txtTitle.Text;
				record["Content"] = this.txtContent.Value;
				if(Request.QueryString["AnnounceID"] != null)
				{
					record.Update();
					this.ShowResult("成功修改编号为<span>["+Request.QueryString["AnnounceID"]+"]</span>的公告",0);
				}
				else
				{
					record.Insert();
					this.ShowResult("成功添加公告：<span>["+this.txtTitle.Text+"]</span>",0);
				}
			}
			catch(Exception ex)
			{
				this.WriteLog("添加公告过程中出现错误：<span>"+ex.Message+"</span>",3);
			}
		}

		protected void btnBatchManage_Click(object sender, System.EventArgs e)
		{
			// idlist starts as "0" so the IN clause is never empty. Each part must parse as an
			// integer, so "3, x,5" becomes "3,5", and input with no valid numbers leaves "0".
			string idlist = "0";
			if(Request.Form["IDList"] != null && Request.Form["IDList"].Length > 0)
			{
				ArrayList ids = new ArrayList();
				foreach(string part in Request.Form["IDList"].Split(','))
				{
					int id;
					if(int.TryParse(part.Trim(), out id))
					{
						ids.Add(id.ToString());
					}
				}
				if(ids.Count > 0)
				{
					idlist = string.Join(",", (string[])ids.ToArray(typeof(string)));
				}
			}
			try
			{
				switch(this.ddlBatchType.SelectedValue)
				{
					case "批量删除":
						JcDbFactory.ExecuteNonQuery("delete from JT_Announce where id in(" + idlist + ")");
						this.ShowResult("成功删除ID为<span>["+idlist+"]</span>的公告",1);
						break;
					default:
						break;
				}
				// The list is reloaded whatever batch type was chosen, so the page always returns
				// to the list view.
				LoadAnnounceList();
				this.divInfo.Visible = false;
				this.divList.Visible = true;
			}
			catch(Exception ex)
			{
				this.WriteLog("执行公告批量管理过程中出现错误：<span>"+ex.Message+"</span>",3);
			}
		}
	}
}
