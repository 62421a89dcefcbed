namespace RalviRio.IxdeLor
{
    public partial class VoteResult
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
