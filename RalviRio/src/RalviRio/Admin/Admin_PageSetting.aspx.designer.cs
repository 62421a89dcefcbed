namespace RalviRio.Admin
{
	public partial class Admin_PageSetting
	{
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;

		protected global::System.Web.UI.HtmlControls.HtmlForm form1;

		protected global::System.Web.UI.WebControls.Panel pnlPageList;

		protected global::System.Web.UI.WebControls.Button btnNewPage;

		protected global::System.Web.UI.WebControls.GridView gvPageList;

		protected global::System.Web.UI.WebControls.Panel pnlPageInfo;

		protected global::Just.WebControls.JcTextBox txtTitle;

		protected global::Just.WebControls.JcTextBox txtFileName;

		protected global::Just.WebControls.JcTextBox txtTemplatePath;

		protected global::Just.WebControls.JcTextBox txtCacheTimeSpan;

		protected global::Just.WebControls.JcTextBox txtDescription;

		protected global::Just.WebControls.JcButton btnSave;
	}
}
