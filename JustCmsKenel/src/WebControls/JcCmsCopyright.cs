using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.CmsKenel.Task;

[assembly: WebResource("Just.CmsKenel.Resources.Powered.gif", "image/gif")]

namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// 版权信息
	/// </summary>
	[ToolboxData("<{0}:JcCmsCopyright runat=server></{0}:JcCmsCopyright>")]
	public class JcCmsCopyright : JcCmsControlBase
	{
		public JcCmsCopyright()
		{
			sTemplateName = "Copyright";
			// NoCache because the count and timing tags change on every request.
			_CacheStatus = CacheStatusOptions.NoCache;
		}

		#region 标签解析
		protected override void InitTagList()
		{
			sTemplate = TemplateHtml;
			base.InitTagList();
			JcMemberLoginInfo loginInfo = JcMemberRecord.GetLoginInfo();
			htCommonTags.Add("读库次数",loginInfo.Queries);
			// Seconds since BeginCurrentPageTime, rounded to three places; e.g. 1.23456 s shows as
			// 1.235.
			TimeSpan ts = DateTime.Now - loginInfo.BeginCurrentPageTime;
			htCommonTags.Add("执行时间",Math.Round(ts.TotalSeconds,3));
			htCommonTags.Add("版本内核","<a href=\"http://www.cms-vendor.example\" target=\"_blank\">RalviRio v"+JcGlobalMessage.GetMessage().KenelVersion+"</a>");
			htCommonTags.Add("内核", String.Format("<a href=\"http://www.cms-vendor.example\" target=\"_blank\" title=\"程序内核：RalviRio v{1}\"><img src=\"{0}\" alt=\"程序内核：RalviRio v{1}\" style=\"border:none;\" /></a>", this.Page.ClientScript.GetWebResourceUrl(typeof(JcCmsCopyright), "Just.CmsKenel.Resources.Powered.gif"), JcGlobalMessage.GetMessage().KenelVersion));
			htCommonTags.Add("网站备案号", "<a href=\"http://www.miibeian.gov.cn/\" target=\"_blank\">" + JcGlobalMessage.GetMessage().SiteCert + "</a>");
			if(JcGlobalMessage.GetMessage().IsCountOnline)
			{
				JcOnlineRecord.UpdateOnline();
			}
			JcTaskControl.PerformTask();
			// Reset after the tags are added, so this page's values are shown and the next page
			// counts from zero.
			loginInfo.Queries=0;//读库次数初始化
			loginInfo.BeginCurrentPageTime=DateTime.Now;
		}
		#endregion

		public override string GetRenderHtml()
		{
			return GetCacheHtml(new OnRenderHtml(GetSingleHtml));
		}
	}
}
