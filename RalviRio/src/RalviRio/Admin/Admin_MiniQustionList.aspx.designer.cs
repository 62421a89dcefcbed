namespace RalviRio.Admin
{
    public partial class Admin_MiniQustionList
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.DataList dlQuestionList;
        protected global::Just.WebControls.JcPageButton PageButton;
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchClass;
        protected global::System.Web.UI.WebControls.TextBox tboxKeyword;
        protected global::System.Web.UI.WebControls.Button btnSearch;
    }
}
