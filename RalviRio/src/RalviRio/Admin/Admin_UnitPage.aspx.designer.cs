namespace RalviRio.Admin
{
    public partial class Admin_UnitPage
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divList;
        protected global::System.Web.UI.WebControls.DataList dlAnnounceList;
        protected global::Just.WebControls.JcPageButton PageButton;
        protected global::System.Web.UI.WebControls.DropDownList ddlBatchType;
        protected global::System.Web.UI.WebControls.Button btnBatchManage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInfo;
        protected global::Just.WebControls.JcTextBox txtTitle;
        protected global::Just.WebControls.FCKeditor.FCKeditor txtContent;
        protected global::Just.WebControls.JcButton btnSave;
    }
}
