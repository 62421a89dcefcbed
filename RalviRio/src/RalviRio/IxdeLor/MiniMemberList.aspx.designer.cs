namespace RalviRio.IxdeLor
{
    public partial class MiniMemberList
    {
        /// <summary>
        /// Head1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        /// <summary>
        /// form1 control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// dlMemberList control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DataList dlMemberList;

        /// <summary>
        /// PageButton control.
        /// </summary>
        protected global::Just.WebControls.JcPageButton PageButton;

        /// <summary>
        /// ddlSearchMemberGroup control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchMemberGroup;

        /// <summary>
        /// jdsSearchBeginTime control.
        /// </summary>
        protected global::Just.WebControls.JcDateSelector jdsSearchBeginTime;

        /// <summary>
        /// jdsSearchEndTime control.
        /// </summary>
        protected global::Just.WebControls.JcDateSelector jdsSearchEndTime;

        /// <summary>
        /// tboxSearchMemberID control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox tboxSearchMemberID;

        /// <summary>
        /// tboxSearchRealName control.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox tboxSearchRealName;

        /// <summary>
        /// ddlSearchIsLocked control.
        /// </summary>
        protected global::System.Web.UI.WebControls.DropDownList ddlSearchIsLocked;

        /// <summary>
        /// btnSearch control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Button btnSearch;
    }
}
