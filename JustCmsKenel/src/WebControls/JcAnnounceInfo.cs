/*
 * Renders one announcement through the tag-template mechanism. InitTagList loads the record for
 * AnnounceID and fills the common tags with its fields. It also registers deferred tags for the
 * previous and next announcement links. If no record matches, it replaces the template with a
 * not-found message instead. GetRenderHtml passes GetSingleHtml to GetCacheHtml, keyed by the
 * announcement ID.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using Just.CmsKenel.TagsParser;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.WebControls
{
    [ToolboxData("<{0}:JcAnnounceInfo runat=server></{0}:JcAnnounceInfo>")]
	public class JcAnnounceInfo:JcCmsControlBase
	{
		private int iAnnounceID = 0;
		/// <summary>
		/// The {0} placeholder is filled by string.Format with a neighbouring announcement's ID,
		/// e.g. ID 42 gives RootPath + "AnnounceView/42.aspx"; AnnounceViewPath can only replace
		/// this pattern, not read it.
		/// </summary>
		private string _sAnnounceViewPath = JcGlobalMessage.GetMessage().RootPath+"AnnounceView/{0}.aspx";

		public JcAnnounceInfo()
		{
			TemplateName = "AnnounceInfo";
		}

		#region 属性

		/// <summary>
		/// 设置或获取公告ID
		/// </summary>
		[Category("Appearance"),Description("设置或获取公告ID")]
		public int AnnounceID
		{
			// The assigned field value is only the fallback passed to GetRequestInt under the key
			// "AnnounceID".
			get{return GetRequestInt("AnnounceID",iAnnounceID);}
			set{iAnnounceID = value;}
		}

		[Category("Appearance"),Description("设置或获取公告浏览页地址.{0}表示公告ID")]
		public string AnnounceViewPath
		{
			set{_sAnnounceViewPath = value;}
		}
		#endregion

		

		/// <summary>
		/// 初始化标签解析实体
		/// </summary>
		protected override void InitTagList()
		{
			this.sTemplate = TemplateHtml;

			Just.CmsKenel.DAL.Announce.JcAnnounceRecord recordObj = new Just.CmsKenel.DAL.Announce.JcAnnounceRecord(AnnounceID);
			
			recordObj.FillTable();
			AddQuery();
			// EOF means no row came back for AnnounceID, so the else branch swaps the whole
			// template for a plain message and no tags are added.
			if(!recordObj.EOF)
			{
				base.InitTagList();//初始化常规标签数据

				htCommonTags.Add("公告ID",recordObj["ID"]);
				htCommonTags.Add("标题色",recordObj["TitleColor"]);
				// The title is wrapped in a span coloured with the record's TitleColor, while 栏目标题
				// below carries the bare Title.
				htCommonTags.Add("公告标题","<span style=\"color:"+Convert.ToString(recordObj["TitleColor"])+";\">"+Convert.ToString(recordObj["Title"])+"</span>");
				htCommonTags.Add("公告内容",recordObj["Content"]);
				htCommonTags.Add("栏目标题",recordObj["Title"]);
				htCommonTags.Add("栏目内容",recordObj["Content"]);


				htCommonTags.Add("添加时间",recordObj["Addtime"]);
				htCommonTags.Add("添加人",recordObj["Adder"]);

				// These are stored as delegates rather than values, so the neighbour queries run
				// only when the tag value is requested.
				htDeferTags.Add("上一篇公告",new JcTagsModel.GetTagValue(GetPrevAnnounceLink));
				htDeferTags.Add("下一篇公告",new JcTagsModel.GetTagValue(GetNextAnnounceLink));
				SetPageTitle(Convert.ToString(recordObj["Title"]));
			}
			else
			{
				sTemplate = "<div class=\"NoneInfo\">您访问的公告已不存在,请从正常链接点击进入</div>";
			}

		}

		private string GetNextAnnounceLink()
		{
			using(Just.DataBase.JcDbFactory dalObj = new Just.DataBase.JcDbFactory())
			{
				// The next announcement is the smallest ID above the current one, e.g. current 10
				// with rows 12 and 15 picks 12.
				System.Data.DataTable dt = dalObj.GetTable("Select Top 1 ID,Title From JT_Announce Where ID>" + AnnounceID.ToString() + " Order by ID asc");
				AddQuery();

				if(dt != null && dt.Rows.Count>0)
				{
					// Column 1 is Title, the second field in the select list.
					return string.Format("<a href=\"{0}\">{1}</a>",string.Format(_sAnnounceViewPath,dt.Rows[0]["ID"]),dt.Rows[0][1]);
				}
				else
				{
					return "没有下一条公告";
				}
			}
		}


		private string GetPrevAnnounceLink()
		{
			using(Just.DataBase.JcDbFactory dalObj = new Just.DataBase.JcDbFactory())
			{
				// The previous announcement is the largest ID below the current one, e.g. current
				// 10 with rows 3 and 7 picks 7.
				System.Data.DataTable dt = dalObj.GetTable("Select Top 1 ID,Title From JT_Announce Where ID<" + AnnounceID.ToString() + " Order by ID desc");
				AddQuery();

				if(dt != null && dt.Rows.Count>0)
				{
					return string.Format("<a href=\"{0}\">{1}</a>",string.Format(_sAnnounceViewPath,dt.Rows[0]["ID"]),dt.Rows[0][1]);
				}
				else
				{
					return "没有上一条公告";
				}
			}
		}

		/// <summary>
		/// 获取生成HTML文本(重写)
		/// </summary>
		/// <returns></returns>
		public override string GetRenderHtml()
		{
			// The cache key is the announcement ID, so each announcement is cached separately.
			return GetCacheHtml(new OnRenderHtml(GetSingleHtml),new string[]{AnnounceID.ToString()});
		}
	}
}
