public partial class Admin_MemberJob
{
    protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Panel pnlMailSend;
    protected global::Just.WebControls.JcTextBox txtMailReceivers;
    protected global::Just.WebControls.JcTextBox txtMailTitle;
    protected global::Just.WebControls.JcTextBox txtMailContent;
    protected global::Just.WebControls.JcButton btnSendMail;
    protected global::System.Web.UI.WebControls.Panel pnlManage;
    protected global::System.Web.UI.WebControls.RadioButton rdoAll;
    protected global::System.Web.UI.WebControls.RadioButton rdoNotChecked;
    protected global::System.Web.UI.WebControls.RadioButton rdoChecked;
    protected global::System.Web.UI.WebControls.DropDownList ddlMemberGroup;
    protected global::System.Web.UI.WebControls.DataList dlMemberJobList;
    protected global::Just.WebControls.JcPageButton PageButton;
    protected global::System.Web.UI.WebControls.DropDownList ddlBatchType;
    protected global::System.Web.UI.WebControls.Button btnBatchManage;
    protected global::Just.WebControls.JcTextBox txtJobName;
    protected global::Just.WebControls.JcTextBox txtMemberID;
    protected global::System.Web.UI.WebControls.DropDownList ddlSex;
    protected global::Just.WebControls.JcTextBox txtBeginAge;
    protected global::Just.WebControls.JcTextBox txtEndAge;
    protected global::Just.WebControls.JcTextBox txtDiploma;
    protected global::Just.WebControls.JcTextBox txtProfessionalTitle;
    protected global::Just.WebControls.JcTextBox txtBeginAnticipantEmolument;
    protected global::Just.WebControls.JcTextBox txtEndAnticipantEmolument;
    protected global::Just.WebControls.JcButton btnSearch;
}
