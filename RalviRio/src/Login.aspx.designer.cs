public partial class Admin_Admin_Login
{
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_result;
}
