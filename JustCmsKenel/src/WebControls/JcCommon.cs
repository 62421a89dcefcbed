/*
 * Template control: the constructor sets its cache status to NoCache, InitTagList loads
 * TemplateHtml before the base setup, and GetRenderHtml passes GetSingleHtml to GetCacheHtml.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.Web;

namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// JcCommon 的摘要说明。
	/// </summary>
	[ToolboxData("<{0}:JcCommon runat=server></{0}:JcCommon>")]
	public class JcCommon : JcCmsControlBase
	{
		public JcCommon()
		{
			_CacheStatus = CacheStatusOptions.NoCache;
		}

		protected override void InitTagList()
		{
			sTemplate = TemplateHtml;
			base.InitTagList();
		}

		public override string GetRenderHtml()
		{
			return GetCacheHtml(new OnRenderHtml(GetSingleHtml));
		}
	}
}
