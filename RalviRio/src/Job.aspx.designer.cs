public partial class Admin_Admin_Job
{
    protected global::Just.WebControls.JcSpan spnCurrMenu;
    protected global::System.Web.UI.WebControls.Panel pnlManage;
    protected global::Just.WebControls.Tree.JcTree treeSearchClass;
    protected global::System.Web.UI.WebControls.TextBox tboxKeyword;
    protected global::System.Web.UI.WebControls.Button btnSearch;
    protected global::System.Web.UI.WebControls.DataList dlJobList;
    protected global::Just.WebControls.JcPageButton PageButton;
    protected global::System.Web.UI.WebControls.DropDownList ddlBatchType;
    protected global::System.Web.UI.WebControls.Button btnBatchManage;
    protected global::System.Web.UI.WebControls.Panel pnlInfo;
    protected global::System.Web.UI.HtmlControls.HtmlInputHidden txtJobID;
    protected global::Just.WebControls.Tree.JcTree treeJobClass;
    protected global::Just.WebControls.JcTextBox txtJobName;
    protected global::Just.WebControls.JcTextBox txtJobDescription;
    protected global::Just.WebControls.JcTextBox txtJobRequire;
    protected global::Just.WebControls.JcTextBox txtWorkPlace;
    protected global::Just.WebControls.JcTextBox txtEmolument;
    protected global::Just.WebControls.JcDateSelector jdsBeginTime;
    protected global::Just.WebControls.JcDateSelector jdsEndTime;
    protected global::Just.WebControls.JcButton btnSave;
}
