/*
 * Admin page for listing, creating, editing, deleting and reinstalling page-setting records. On
 * first load, Page_Load acts on the query "type": it fills the form, deletes a record, re-runs
 * InstallPage from a stored record, or just loads the list. Saving reads PageID from the query and
 * checks the file path through GetPageFilePath. It then inserts or updates the record and installs
 * the page. The two panels, pnlPageList and pnlPageInfo, switch the view between the grid and the
 * form.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Utility;
using Just.DataBase;

namespace RalviRio.Admin
{
	public partial class Admin_PageSetting : Just.CmsKenel.JcPage
	{
		protected void Page_Load(object sender, EventArgs e)
		{
			CheckAdminPage("");
			// Query actions run only on first load, so posting the form back does not repeat a
			// delete or install.
			if (!IsPostBack)
			{
				switch (Request.QueryString["type"])
				{
					case "edit":
						// A missing PageID falls back to 0.
						InitPageInfo(GetRequestInt("PageID", 0));
						pnlPageInfo.Visible = true;
						pnlPageList.Visible = false;
						break;
					case "del":
						var oDelRecord=new JcPageSettingRecord(GetRequestInt("PageID", 0));
						oDelRecord.Delete();
						ShowResult("删除页面[ID:" + GetRequestInt("PageID", 0) + "]成功", ResultType.Info);
						pnlPageList.Visible = true;
						LoadList();
						break;
					case "install":
						var jcPageSettingRecord = new JcPageSettingRecord(GetRequestInt("PageID", 0));
						jcPageSettingRecord.FillTable();
						// GetPageFilePath runs before InstallPage, so a stored file name outside
						// the site root throws before anything is installed.
						JcPageSettingRecord.InstallPage(jcPageSettingRecord["TemplatePath"].ToString(),
														GetPageFilePath(jcPageSettingRecord["FileName"].ToString()),
														Convert.ToInt32(jcPageSettingRecord["CacheTimeSpan"]));
						ShowResult("重新安装页面<span>[" + jcPageSettingRecord["Title"] + "]</span>成功", ResultType.Success);
						LoadList();
						pnlPageList.Visible = true;
						break;
					default:
						LoadList();
						break;
				}
				txtTemplatePath.Attributes["readonly"] = "readonly";
			}
		}

		private static string GetPageFilePath(string fileName)
		{
			string rootPath = JcGlobalMessage.GetMessage().RootPath;
			// A name without "/", such as "index.aspx" with skin S, becomes root +
			// "www/S/aspx/index.aspx"; a name with "/" is taken from the root as it stands.
			string filePath = rootPath + (fileName.Contains("/") ? "" : "www/" + JcGlobalMessage.GetMessage().SkinName + "/aspx/") + fileName;
			// Both paths are compared as the files they map to in the site folder.
			string fullRoot = Path.GetFullPath(HttpContext.Current.Server.MapPath(string.IsNullOrEmpty(rootPath) ? "~/" : rootPath));
			// The trailing separator stops a sibling folder such as "siteX" from passing as inside
			// a root named "site".
			if (!fullRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
				fullRoot += Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(HttpContext.Current.Server.MapPath(string.IsNullOrEmpty(filePath) ? "~/" : filePath));
			// A name whose ".." segments climb above the root resolves outside it and is refused;
			// case is ignored.
			if (!fullPath.StartsWith(fullRoot, StringComparison.OrdinalIgnoreCase))
				throw new ArgumentException("页面文件路径必须位于站点根目录内", "fileName");
			// The caller gets the unresolved site path, not the mapped disk path.
			return filePath;
		}

		private void InitPageInfo(int iPageID)
		{
			var oRecord = new JcPageSettingRecord(iPageID);
			oRecord.FillTable();
			txtTitle.Text = oRecord["Title"].ToString();
			txtDescription.Text = oRecord["Description"].ToString();
			txtFileName.Text = oRecord["FileName"].ToString();
			txtTemplatePath.Text = oRecord["TemplatePath"].ToString();
			txtCacheTimeSpan.Text = oRecord["CacheTimeSpan"].ToString();
		}

		private void LoadList()
		{
			var oRSet = new JcPageSettingRSet();
			oRSet.Load();
			gvPageList.DataSource = oRSet.DataSource;
			gvPageList.DataBind();
		}

		protected void btnNewPage_Click(object sender, EventArgs e)
		{
			pnlPageList.Visible = false;
			pnlPageInfo.Visible = true;
		}

		protected void btnSave_Click(object sender, EventArgs e)
		{
			int iPageID = GetRequestInt("PageID", 0);
			// The path is checked first, so a bad file name throws before the record is touched.
			string pageFilePath = GetPageFilePath(txtFileName.Text);

			var oRecord = new JcPageSettingRecord(iPageID);
			oRecord.FillTable();
			oRecord["Description"] = txtDescription.Text;
			oRecord["FileName"] = txtFileName.Text;
			oRecord["TemplatePath"] = txtTemplatePath.Text;
			oRecord["Title"] = txtTitle.Text;
			oRecord["CacheTimeSpan"] = txtCacheTimeSpan.Text;

			// PageID 0 marks a new record, and only new records get GroupID 1 and IsSystem 0.
			if (iPageID == 0)
			{
				oRecord["GroupID"] = 1;
				oRecord["IsSystem"] = 0;
				oRecord.Insert();
				// If the cache text is not an integer, Convert.ToInt32 throws here, after Insert
				// has already run.
				JcPageSettingRecord.InstallPage(txtTemplatePath.Text,pageFilePath,Convert.ToInt32(txtCacheTimeSpan.Text));
				ShowResult("添加页面<span>[" + txtTitle.Text + "]页面</span>成功", ResultType.Success);
				LoadList();
				pnlPageInfo.Visible = false;
				pnlPageList.Visible = true;
			}
			else
			{
				oRecord.Update();
				JcPageSettingRecord.InstallPage(txtTemplatePath.Text, pageFilePath, Convert.ToInt32(txtCacheTimeSpan.Text));
				ShowResult("修改页面<span>[" + txtTitle.Text + "]页面</span>成功", ResultType.Success);
			}
		}
	}
}
