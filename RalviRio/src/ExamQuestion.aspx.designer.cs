public partial class Admin_Admin_ExamQuestion
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divList;
    protected global::System.Web.UI.WebControls.DropDownList ddlSearchClass;
    protected global::System.Web.UI.WebControls.TextBox tboxKeyword;
    protected global::System.Web.UI.WebControls.Button btnSearch;
    protected global::System.Web.UI.WebControls.DataList dlQuestionList;
    protected global::Just.WebControls.JcPageButton PageButton;
    protected global::System.Web.UI.WebControls.DropDownList ddlBatchType;
    protected global::System.Web.UI.WebControls.Button btnBatchManage;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInfo;
    protected global::System.Web.UI.WebControls.DropDownList ddlQuestionClass;
    protected global::Just.WebControls.JcTextBox txtTitle;
    protected global::Just.WebControls.JcTextBox txtDefineCent;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSelection;
    protected global::Just.WebControls.JcTextBox txtA;
    protected global::Just.WebControls.JcTextBox txtB;
    protected global::Just.WebControls.JcTextBox txtC;
    protected global::Just.WebControls.JcTextBox txtD;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMoreSelection;
    protected global::Just.WebControls.JcTextBox txtE;
    protected global::Just.WebControls.JcTextBox txtF;
    protected global::Just.WebControls.JcTextBox txtG;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUpfile;
    protected global::System.Web.UI.WebControls.FileUpload fluPicture;
    protected global::Just.WebControls.JcSpan spnUpfileMsg;
    protected global::Just.WebControls.JcTextBox txtAnswer;
    protected global::Just.WebControls.JcButton btnSaveQuestion;
}
