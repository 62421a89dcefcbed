namespace RalviRio.Admin
{
    public partial class Admin_Channel1
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::Just.WebControls.JcSpan spnMenu;
        protected global::System.Web.UI.WebControls.LinkButton lbtnRepair;
        protected global::Just.WebControls.JcDiv divList;
        protected global::System.Web.UI.WebControls.Panel pnlNote;
        protected global::System.Web.UI.WebControls.Panel pnlChannelList;
        protected global::System.Web.UI.WebControls.DataList dlChannel;
        protected global::System.Web.UI.WebControls.Panel pnlChannelInfo;
        protected global::Just.WebControls.JcTextBox txtTitle;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidTitle;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl DTag_ShortType;
        protected global::Just.WebControls.JcTextBox txtCatalog;
        protected global::System.Web.UI.HtmlControls.HtmlInputCheckBox chkRoot;
        protected global::System.Web.UI.WebControls.DropDownList ddlModule;
        protected global::System.Web.UI.WebControls.TextBox txtItemName;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidItemName;
        protected global::System.Web.UI.WebControls.TextBox txtItemUnit;
        protected global::Just.WebControls.JcTextBox txtDesc;
        protected global::Just.WebControls.JcTextBox txtIndexTemplate;
        protected global::Just.WebControls.JcTextBox txtListTemplate;
        protected global::Just.WebControls.JcTextBox txtViewTemplate;
        protected global::System.Web.UI.WebControls.RadioButtonList raHTML;
        protected global::System.Web.UI.WebControls.RadioButtonList raListStruct;
        protected global::System.Web.UI.WebControls.RadioButtonList raListRule;
        protected global::System.Web.UI.WebControls.TextBox txtPageSize;
        protected global::System.Web.UI.WebControls.RadioButtonList raClassListRule;
        protected global::System.Web.UI.WebControls.TextBox txtClassPageSize;
        protected global::System.Web.UI.WebControls.RadioButtonList raViewStrcut;
        protected global::System.Web.UI.WebControls.RadioButtonList raViewRule;
        protected global::System.Web.UI.WebControls.RadioButtonList raExIndex;
        protected global::System.Web.UI.WebControls.RadioButtonList raExList;
        protected global::System.Web.UI.WebControls.RadioButtonList raExView;
        protected global::System.Web.UI.WebControls.Button btnSaveChannel;
    }
}
