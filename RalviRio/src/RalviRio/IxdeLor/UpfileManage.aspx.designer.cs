namespace RalviRio.IxdeLor
{
    public partial class UpfileManage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Just.WebControls.JcSpan spnFileManageTitle;
        protected global::Just.WebControls.JcSpan spnParent;
        protected global::System.Web.UI.WebControls.DataList dlFileList;
        protected global::System.Web.UI.WebControls.DataList dlFileList2;
        protected global::System.Web.UI.HtmlControls.HtmlTableCell divViewMode;
        protected global::System.Web.UI.WebControls.FileUpload FileUpload1;
        protected global::System.Web.UI.WebControls.Button btnUploadNew;
        protected global::System.Web.UI.WebControls.TextBox txtNewFolderName;
        protected global::System.Web.UI.WebControls.Button btnCreateNewFolder;
    }
}
