/*
 * Lists, with paging, the comments attached to one record of one module. InitRecordSet loads a
 * page of comments through JcCommentRSet. It builds the query string that paging links reuse and
 * hands the page count and DataTable to the base list. InitTagList fills the tags for each row.
 * GetListHtml then merges the base output into the CommentList sub-template and replaces the theme
 * and link tags. GetCommentByMatch lets a regex match set the row count and template before
 * rendering.
 */
using System;
using System.ComponentModel;
using System.Web.UI;
using Just.CmsKenel.TagsParser;

namespace Just.CmsKenel.WebControls
{
    [ToolboxData("<{0}:JcCommentList runat=server></{0}:JcCommentList>")]
	public class JcCommentList:JcCmsListBase
	{
		private int iModuleID = 0;
		private int iRecordID = 0;
	
		public JcCommentList()
		{
			TemplateName = "CommentList";
			sNoneRecordMessage = "<div style=\"padding:5px;\">没有相关评论.</div>";
		}

		/// <summary>
		/// 获取评论生成HTML源码(非缓存)
		/// </summary>
		/// <returns></returns>
		public override string GetListHtml()
		{
			string sListHtml = base.GetListHtml();
			// The rendered rows are placed back into the CommentList section of the full template,
			// so the surrounding markup outside that section is kept.
			sListHtml = ReplaceSubTemplate(TemplateHtml,sListHtml,"CommentList");
			// The theme comes from the request string, so it is HTML-encoded before insertion.
			sListHtml = sListHtml.Replace("{JustTag:评论主题}",System.Web.HttpUtility.HtmlEncode(CommentTheme));
			// If GetModuleSpaceName returns Xyz and RecordID is 5, this gives RootPath +
			// "XyzInfo.aspx?XyzID=5".
			sListHtml = sListHtml.Replace("{JustTag:评论对象链接}",
				string.Format("{2}{0}Info.aspx?{0}ID={1}",JcModuleHelper.GetModuleSpaceName(ModuleID),RecordID,JcGlobalMessage.GetMessage().RootPath)
				);

			sListHtml = sListHtml.Replace("{JustTag:查看评论链接}",GetModuleCommentViewPath());
			return sListHtml;
		}


		/// <summary>
		/// 初始化记录集(可重载)
		/// </summary>
		protected override void InitRecordSet()
		{
			sTemplate = GetSubTemplate(TemplateHtml,"CommentList");

			Just.CmsKenel.DAL.Comment.JcCommentRSet recordSet = new Just.CmsKenel.DAL.Comment.JcCommentRSet();
			recordSet.Page = CurrPage;
			// One page holds Rows*Cols comments, e.g. 5 rows by 2 columns gives 10, and TopSum
			// uses the same count.
			recordSet.PageSize = Rows*Cols;
			recordSet.TopSum = Rows*Cols;
			recordSet.AllowPaging = AllowPaging;
			recordSet.LoadComment(ModuleID,RecordID);
			AddQuery();

			// Each parameter present is appended with a leading "&" so the paging links carry the
			// same filter.
			if(RecordID > -1)
			{
				sLinkPath  = sLinkPath + "&RecordID=" + RecordID.ToString();
			}
			if(ModuleID > -1)
			{
				sLinkPath  = sLinkPath + "&ModuleID=" + ModuleID.ToString();
			}
			if(CommentTheme.Length > 0)
			{
				sLinkPath = sLinkPath + "&CommentTheme=" + System.Web.HttpUtility.UrlEncode(CommentTheme);
			}
			if(sLinkPath.Length > 0)
			{
				// The first character is dropped and "?" prefixed, e.g. "&RecordID=5&ModuleID=3"
				// becomes "?RecordID=5&ModuleID=3"; with nothing appended the result is just "?".
				sLinkPath = "?" + sLinkPath.Substring(1,sLinkPath.Length-1);
			}
			else
			{
				sLinkPath = "?";
			}

			iPageCount = recordSet.PageCount;
			_dtDataSource = recordSet.DataTable;
		}


		/// <summary>
		/// 初始化标签解析实体(重写)
		/// </summary>
		/// <param name="row"></param>
		protected override void InitTagList(System.Data.DataRow row)
		{
			htCommonTags.Add("评论ID",row["ID"]);
			htCommonTags.Add("模块ID",row["ModuleID"]);
			htCommonTags.Add("模块记录ID",row["RecordID"]);
			htCommonTags.Add("评论对象链接",string.Format("{2}{0}Info.aspx?{0}ID={1}",JcModuleHelper.GetModuleSpaceName(Convert.ToInt32(row["ModuleID"])),Convert.ToInt32(row["RecordID"]),JcGlobalMessage.GetMessage().RootPath));
		
			htCommonTags.Add("评论内容",row["Content"]);
			htCommonTags.Add("评论时间",row["Addtime"]);
			// When IsHideName is 1, 匿名 is shown in place of the Adder value.
			htCommonTags.Add("评论人",(Convert.ToInt32(row["IsHideName"])==1)?"匿名":Convert.ToString(row["Adder"]));
			// The poster IP goes through GetHideIP before being shown.
			htCommonTags.Add("评论人IP",Just.Web.JcWeb.GetHideIP(Convert.ToString(row["PosterIP"])));

			htDeferTags.Add("查看评论链接",new JcTagsModel.GetTagValue(GetModuleCommentViewPath));
		}


		/// <summary>
		/// 获取模型显示的所有链接
		/// </summary>
		/// <returns></returns>
		private string GetModuleCommentViewPath()
		{
			string sLinkHtml = "";

			Just.DataBase.JcDbFactory dbFactory = null;
			try
			{
				dbFactory = new Just.DataBase.JcDbFactory();

				// The title is read from the table named JT_ plus the module's space name, at the
				// row whose ID is RecordID.
				System.Data.DataTable dt = dbFactory.GetTable("Select Title From JT_" + JcModuleHelper.GetModuleSpaceName(ModuleID) + " Where ID=" + RecordID.ToString());

				if(dt != null && dt.Rows.Count>0 )
				{
					sLinkHtml = Convert.ToString(dt.Rows[0][0]);
				}
			}
			catch(Exception ex)
			{
				// On failure, the error text takes the title's place and ends up URL-encoded in
				// the CommentTheme parameter.
				sLinkHtml = "[JcCommentPost -> GetModuleCommentViewPath:]" + ex.Message ;
			}
			finally
			{
				if(dbFactory != null)
				{
					dbFactory.DisposeConn();
					dbFactory = null;
				}
			}
			// If no row is found, sLinkHtml stays empty and the link carries an empty
			// CommentTheme.
			return string.Format("{0}CommentList.aspx?ModuleID={1}&RecordID={2}&CommentTheme={3}",JcGlobalMessage.GetMessage().RootPath,ModuleID,RecordID,System.Web.HttpUtility.UrlEncode(sLinkHtml));
		}

		/// <summary>
		/// 根据捕获结果生成HTML内容
		/// </summary>
		/// <param name="match"></param>
		/// <returns></returns>
		public string GetCommentByMatch(System.Text.RegularExpressions.Match match)
		{
			string sHtmlSource;
			try
			{
				if(match.Success)
				{
					//列表参数
					if(match.Groups["ListParam"].Success)
					{
						string[] sList = match.Groups["ListParam"].Value.Split(',');
						// Only the second comma-separated value is used, as Rows with Cols forced
						// to 1, e.g. "x,8" gives one column of 8 rows; a single value changes
						// nothing.
						if(sList.Length>1)
						{
							Cols = 1;
							Rows = Convert.ToInt32(sList[1]);
						}
					}
					//显示模板
					if(match.Groups["ListHtml"].Success)
					{
						TemplateHtml = match.Groups["ListHtml"].Value;
					}
				}

				sHtmlSource = GetListHtml();
			}
			catch(Exception ex)
			{
				// Any failure, including bad Rows input to Convert.ToInt32, is rethrown as a new
				// Exception with a prefixed message.
				throw new Exception("根据捕获的评论模板生成评论HTML时出现异常:" + ex.Message);
			}

			return sHtmlSource;
		}


		#region 属性

		/// <summary>
		/// 设置评论所属模块ID
		/// </summary>
		[Category("Data"),Description("设置评论所属模块ID")]
		public int ModuleID
		{
			get{return GetRequestInt("ModuleID",iModuleID);}
			set{iModuleID = value;}
		}

		/// <summary>
		/// 设置对应模块对应记录的ID
		/// </summary>
		[Category("Data"),Description("设置对应模块对应记录的ID")]
		public int RecordID
		{
			// The key "RecordID" is tried first, then the key made of the module space name plus
			// "ID", then the field; this depends on ModuleID, which is resolved first.
			get{return GetRequestInt("RecordID",GetRequestInt((Just.CmsKenel.JcModuleHelper.GetModuleSpaceName(ModuleID)+"ID"),iRecordID));}
			set{iRecordID = value;}
		}

		public string CommentTheme
		{
			get{return GetRequestString("CommentTheme","");}
		}
		#endregion

		public override string GetRenderHtml()
		{
			// The current page is part of the cache key, so each page of a record's comments is
			// cached separately.
			return GetCacheHtml(new OnRenderHtml(GetListHtml),new string[]{ModuleID.ToString(),RecordID.ToString(),CurrPage.ToString()});
		}

	}
}
