namespace RalviRio.Member
{
    public partial class Member_Article
    {
        protected global::System.Web.UI.WebControls.Panel pnlArticleManage;
        protected global::System.Web.UI.WebControls.RadioButton rdoAll;
        protected global::System.Web.UI.WebControls.RadioButton rdoNotChecked;
        protected global::System.Web.UI.WebControls.RadioButton rdoChecked;
        protected global::System.Web.UI.WebControls.DataList dlArticleList;
        protected global::Just.WebControls.JcPageButton pbArticle;
        protected global::System.Web.UI.WebControls.Panel pnlArticleInfo;
        protected global::Just.WebControls.Tree.JcTree ddlArticleClass;
        protected global::System.Web.UI.WebControls.DropDownList ddlShortType;
        protected global::Just.WebControls.JcTextBox txtShortTitle;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddlTitleColor;
        protected global::System.Web.UI.HtmlControls.HtmlSelect ddlTitleFontFace;
        protected global::Just.WebControls.JcTextBox txtTitle;
        protected global::Just.WebControls.JcTextBox txtSecondTitle;
        protected global::Just.WebControls.JcTextBox txtAuthor;
        protected global::Just.WebControls.JcTextBox txtComefrom;
        protected global::Just.WebControls.JcTextBox txtKeyword;
        protected global::Just.WebControls.JcTextBox txtMiniPicture;
        protected global::Just.WebControls.JcTextBox txtHtmlPath;
        protected global::System.Web.UI.WebControls.CheckBox ckbIsExternal;
        protected global::Just.WebControls.JcTextBox txtDescription;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trContent;
        protected global::Just.WebControls.FCKeditor.FCKeditor txtContent;
        protected global::System.Web.UI.WebControls.DropDownList ddlPageSplitType;
        protected global::Just.WebControls.JcTextBox txtPageSize;
        protected global::Just.WebControls.JcButton btnSaveArticle;
    }
}
