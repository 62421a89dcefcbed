namespace RalviRio.IxdeLor
{
    public partial class FormLayout
    {
        protected global::System.Web.UI.WebControls.Label lblCount;
        protected global::System.Web.UI.WebControls.DataList dlLayout;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hidLayout;
        protected global::System.Web.UI.WebControls.Button btnMore;
    }
}
