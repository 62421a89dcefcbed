namespace RalviRio.member
{
    public partial class Member_PM
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
        protected global::System.Web.UI.HtmlControls.HtmlForm frmPM;
        protected global::System.Web.UI.WebControls.Panel pnlAdd;
        protected global::Just.WebControls.JcTextBox txtTitle;
        protected global::Just.WebControls.JcTextBox txtReceiver;
        protected global::Just.WebControls.JcUBB JcUBB1;
        protected global::Just.WebControls.JcTextBox txtContent;
        protected global::Just.WebControls.JcButton btnAdd;
        protected global::System.Web.UI.WebControls.Panel pnlList;
        protected global::System.Web.UI.WebControls.DataList dlPMList;
        protected global::Just.WebControls.JcPageButton pbPM;
        protected global::System.Web.UI.WebControls.Panel pnlPMInfo;
        protected global::Just.WebControls.JcSpan spnTitle;
        protected global::Just.WebControls.JcSpan spnControl;
        protected global::Just.WebControls.JcSpan spnIsRead;
        protected global::Just.WebControls.JcSpan spnReceiver;
        protected global::Just.WebControls.JcSpan spnSender;
        protected global::Just.WebControls.JcSpan spnAddTime;
        protected global::Just.WebControls.JcSpan spnContent;
    }
}
