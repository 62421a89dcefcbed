/*
 * Queries and updates picture records. Instances read from a derived table that left-joins each
 * picture to its category for ClassName and ClassTree. The SearchPicture overloads fill in -1 or
 * empty defaults and all lead to the ten-argument version, which builds a where clause and an
 * order and passes them to the inherited LoadWith. Static methods delete pictures or set a status
 * column in bulk, and count rows by period through JcDbFactory. Enum member names become SQL
 * column names through ToString, so renaming a member changes the generated SQL.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using Ajax;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Picture
{
	/// <summary>
	/// JcPictureRSet 的摘要说明。
	/// </summary>
	public class JcPictureRSet : JcRSet
	{
		public JcPictureRSet()
		{
			// The left join keeps pictures whose ClassID has no category, with ClassName and
			// ClassTree null; the alias JVPicture lets the subquery stand where a table name is
			// expected.
			this.JTableName = "(select a.*,b.title as ClassName,b.tree as ClassTree from JT_Picture a left join JT_Class b on a.ClassID=b.ID) JVPicture";
		}

		#region 搜索与排序选项
		/// <summary>
		/// 检索图片
		/// </summary>
		/// <param name="sAdder"></param>
		public void SearchPicture(string sAdder)
		{
			// Searches the Adder column for the given text with no other filter, newest first;
			// throughout these overloads -1 means no filter on that field.
			SearchPicture(sAdder, SearchOptions.Adder, "", -1, -1, -1, -1, -1, OrderOptions.AddTimeDesc);
		}

		/// <summary>
		/// 检索图片
		/// </summary>
		/// <param name="sAdder"></param>
		/// <param name="sClassIDList"></param>
		public void SearchPicture(string sAdder, string sClassIDList)
		{
			SearchPicture(sAdder, SearchOptions.Adder, sClassIDList, -1, -1, -1, -1, -1, OrderOptions.AddTimeDesc);
		}

		/// <summary>
		/// 根据条件筛选图片
		/// </summary>
		/// <param name="sKeyword">关键词</param>
		/// <param name="option">选项</param>
		/// <param name="sClassIDList">栏目ID列表</param>
		/// <param name="iClassID">栏目ID</param>
		/// <param name="isChecked">是否审核</param>
		/// <param name="isTop">是否固顶</param>
		/// <param name="isHot">是否热点</param>
		/// <param name="isCommend">是否推荐</param>
		/// <param name="order"> 排序</param>
		public void SearchPicture(string sKeyword, SearchOptions option, string sClassIDList, int iClassID, int isChecked, int isTop, int isHot, int isCommend, OrderOptions order)
		{
			SearchPicture(-1, sKeyword, option, sClassIDList, iClassID, isChecked, isTop, isHot, isCommend, order);
		}

		/// <summary>
		/// 根据条件筛选图片
		/// </summary>
		/// <param name="iChannelID">频道ID</param>
		/// <param name="sKeyword">关键词</param>
		/// <param name="option">选项</param>
		/// <param name="sClassIDList">栏目ID列表</param>
		/// <param name="iClassID">栏目ID</param>
		/// <param name="isChecked">是否审核</param>
		/// <param name="isTop">是否固顶</param>
		/// <param name="isHot">是否热点</param>
		/// <param name="isCommend">是否推荐</param>
		/// <param name="order"> 排序</param>
		public void SearchPicture(int iChannelID, string sKeyword, SearchOptions option, string sClassIDList, int iClassID, int isChecked, int isTop, int isHot, int isCommend, OrderOptions order)
		{
			// Starting from 1=1 lets every condition below append itself with a leading and,
			// whichever of them apply.
			string swhere = "1=1";
			string sorder = "";

			if (iChannelID > -1)
			{
				swhere += " and ChannelID=" + iChannelID.ToString();
			}
			if (sKeyword != null && sKeyword.Length > 0)
			{
				// option.ToString() supplies the column name and single quotes are doubled, e.g.
				// Author with O'Neil gives Author like '%O''Neil%'.
				swhere += " and " + option.ToString() + " like '%" + sKeyword.Replace("'", "''") + "%'";
			}
			// A null or empty list, or one holding anything but digits and commas, adds no class
			// filter.
			if (sClassIDList != null && Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
			{
				swhere += " and ClassID in (" + sClassIDList + ")";
			}
			if (iClassID != -1)
			{
				// Matches any picture whose category tree text contains the ID between pipes.
				swhere += " and ClassTree like '%|" + iClassID.ToString() + "|%'";
			}
			if (isChecked != -1)
			{
				swhere += " and isChecked=" + isChecked.ToString();
			}
			if (isTop != -1)
			{
				swhere += " and isTop=" + isTop.ToString();
			}
			if (isHot != -1)
			{
				swhere += " and isHot=" + isHot.ToString();
			}
			if (isCommend != -1)
			{
				swhere += " and isCommend=" + isCommend.ToString();
			}
			#region 排序方式
			// Each order ends with id desc as a tie-breaker, and AddTime shares AddTimeDesc's
			// value, so it lands in that case. Example: channel 2, keyword sun on Title, isChecked
			// 1, all other filters -1 and AddTimeDesc give 1=1 and ChannelID=2 and Title like
			// '%sun%' and isChecked=1, ordered by AddTime desc,id desc.
			switch (order)
			{
				case OrderOptions.AddTimeAsc:
					sorder = " AddTime asc,id desc";
					break;
				case OrderOptions.AddTimeDesc:
					sorder = " AddTime desc,id desc";
					break;
				case OrderOptions.HitsAsc:
					sorder = " hits asc,id desc";
					break;
				case OrderOptions.HitsDesc:
					sorder = " hits desc,id desc";
					break;
			}
			#endregion
			LoadWith(swhere, sorder);
		}

		/// <summary>
		/// 取得搜索项
		/// </summary>
		/// <param name="sSearchType"></param>
		/// <returns></returns>
		public static SearchOptions GetSearchType(string sSearchType)
		{
			// Matching ignores case; an unrecognised name falls back to Adder, and a null argument
			// throws at ToLower.
			sSearchType = sSearchType.ToLower();
			SearchOptions option = SearchOptions.Adder;
			switch (sSearchType)
			{
				case "title":
					option = SearchOptions.Title;
					break;
				case "content":
					option = SearchOptions.Content;
					break;
				case "adder":
					option = SearchOptions.Adder;
					break;
				case "author":
					option = SearchOptions.Author;
					break;
			}
			return option;
		}
		#endregion

		#region 搜索选项
		/// <summary>
		/// Member names are used verbatim as column names in the like filter.
		/// </summary>
		public enum SearchOptions
		{
			Title,
			Content,
			Author,
			Adder,
		}
		#endregion

		#region 排序选项
		public enum OrderOptions
		{
			AddTimeDesc,
			AddTimeAsc,
			HitsDesc,
			HitsAsc,
			AddTime = AddTimeDesc,
		}
		#endregion

		#region 对图片管理的方法
		/// <summary>
		/// 批量删除图片记录
		/// </summary>
		/// <param name="sIDList">IDList</param>
		/// <returns>影响行数</returns>
		public static int DeleteArtilce(string sIDList)
		{
			// An empty member ID and an empty class list place no restriction on Adder or ClassID.
			return DeleteArtilce(sIDList, "", "");
		}

		/// <summary>
		/// 批量删除图片记录
		/// </summary>
		/// <param name="sIDList">IDList</param>
		/// <param name="sMemberID">MemberID</param>
		/// <returns>影响行数</returns>
		public static int DeleteArtilce(string sIDList, string sMemberID)
		{
			return DeleteArtilce(sIDList, sMemberID, "");
		}

		/// <summary>
		/// 批量删除图片记录
		/// </summary>
		/// <param name="sIDList">IDList</param>
		/// <param name="sMemberID">MemberID</param>
		/// <param name="sClassIDList">栏目IDList</param>
		/// <returns>影响行数</returns>
		public static int DeleteArtilce(string sIDList, string sMemberID, string sClassIDList)
		{
			string sSql = "";
			int iRet = 0;
			try
			{
				// IDs must be digits and commas, e.g. 4,9; otherwise nothing runs and 0 is
				// returned. Null arguments throw inside the try and are rewrapped like database
				// errors.
				if (Regex.IsMatch(sIDList, @"^[\d\,]+$"))
				{
					sSql = "delete from JT_Picture Where ID in (" + sIDList + ")";
					if (sMemberID.Length > 0)
						sSql = sSql + " and Adder='" + sMemberID.Replace("'", "''") + "'";
					// An empty class list fails this pattern, so it adds no filter.
					if (Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
						sSql = sSql + " and ClassID in(" + sClassIDList + ")";
					iRet = JcDbFactory.ExecuteNonQuery(sSql);
				}
			}
			catch (Exception e)
			{
				// Any failure becomes a plain Exception whose message carries the SQL built so far
				// and the original message; the original exception is not attached as the inner
				// exception.
				throw new Exception("批量删除[" + sSql + "]图片时出错：" + e.Message);
			}
			return iRet;
		}

		/// <summary>
		/// 批量管理图片状态信息
		/// </summary>
		/// <param name="sIDList">IDList</param>
		/// <param name="status">要管理的图片状态</param>
		/// <param name="iValue">状态值</param>
		/// <param name="sMemberID">会员ID</param>
		/// <param name="sClassIDList">栏目IDList</param>
		/// <returns>影响行数</returns>
		public static int SetPictureStatus(string sIDList, PictureStatus status, int iValue, string sMemberID, string sClassIDList)
		{
			string sSql = "";
			int iRet = 0;
			try
			{
				if (Regex.IsMatch(sIDList, @"^[\d\,]+$"))
				{
					// The status name is the column that gets set, e.g. isHot with value 1, IDs
					// 4,9, no member and no classes gives Update JT_Picture Set isHot=1 Where ID
					// in (4,9).
					sSql = "Update JT_Picture Set " + status.ToString() + "=" + iValue.ToString() + " Where ID in (" + sIDList + ")";
					if (sMemberID.Length > 0)
						sSql = sSql + " and Adder='" + sMemberID.Replace("'", "''") + "'";
					if (Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
						sSql = sSql + " and ClassID in(" + sClassIDList + ")";
					iRet = JcDbFactory.ExecuteNonQuery(sSql);
				}
			}
			catch (Exception e)
			{
				throw new Exception("批量管理图片状态[" + sSql + "]图片时出错：" + e.Message);
			}
			return iRet;
		}
		#endregion

		#region 取得图片信息数
		/// <summary>
		/// 图片状态
		/// </summary>
		public enum PictureStatus
		{
			isTop,
			isHot,
			isCommend,
			isChecked,
			/// <summary>
			/// The capitalised names are aliases with the same values, so either spelling can be
			/// passed as an argument.
			/// </summary>
			IsTop = isTop, IsHot = isHot, IsCommend = isCommend, IsChecked = isChecked,
		}

		/// <summary>
		/// 读取图片数
		/// </summary>
		/// <param name="option">时间段</param>
		/// <returns>图片数量</returns>
		public static int GetPictureCount(TimeSpanOptions option)
		{
			try
			{
				string sSql = "";
				switch (option)
				{
					case TimeSpanOptions.CurrentMonth:
						// Year and month are joined without padding, so month M of year Y gives
						// the prefix Y-M, which matches only AddTime text written in that form.
						sSql = "select count(*) from JT_Picture Where AddTime Like '" + DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month.ToString() + "%'";
						break;
					case TimeSpanOptions.LastMonth:
						sSql = "select count(*) from JT_Picture Where AddTime Like '" + DateTime.Now.AddMonths(-1).Year.ToString() + "-" + DateTime.Now.AddMonths(-1).Month.ToString() + "%'";
						break;
					case TimeSpanOptions.CurrentDay:
						// ToShortDateString follows the current culture, so the prefix matches
						// only when the stored text uses the same date format.
						sSql = "select count(*) from JT_Picture Where AddTime Like '" + DateTime.Now.ToShortDateString() + "%'";
						break;
					case TimeSpanOptions.LastDay:
						sSql = "select count(*) from JT_Picture Where AddTime Like '" + DateTime.Now.AddDays(-1).ToShortDateString() + "%'";
						break;
					default:
						// All, and any option not listed above, counts every row.
						sSql = "select count(*) from JT_Picture";
						break;
				}
				// Adds one to the current login's Queries tally before the query runs.
				Just.CmsKenel.DAL.Member.JcMemberRecord.GetLoginInfo().Queries += 1;
				return JcDbFactory.ExecuteScalar(sSql);
			}
			catch (Exception e)
			{
				// Errors are rethrown with the class and method name as a prefix.
				throw new Exception("[JcPictureRSet -> GetPictureCount]:" + e.Message);
			}
		}

		/// <summary>
		/// 当月图片数
		/// </summary>
		/// <returns>图片数量</returns>
		public static string GetCurrentMonthCount()
		{
			return GetPictureCount(TimeSpanOptions.CurrentMonth).ToString();
		}

		/// <summary>
		/// 上月图片数
		/// </summary>
		/// <returns>图片数量</returns>
		public static string GetLastMonthCount()
		{
			return GetPictureCount(TimeSpanOptions.LastMonth).ToString();
		}

		/// <summary>
		/// 昨日图片数
		/// </summary>
		/// <returns>图片数量</returns>
		public static string GetLastDayCount()
		{
			return GetPictureCount(TimeSpanOptions.LastDay).ToString();
		}

		/// <summary>
		/// 今日图片数
		/// </summary>
		/// <returns>图片数量</returns>
		public static string GetCurrentDayCount()
		{
			return GetPictureCount(TimeSpanOptions.CurrentDay).ToString();
		}

		/// <summary>
		/// 所有图片记录
		/// </summary>
		/// <returns>图片数量</returns>
		public static string GetAllCount()
		{
			return GetPictureCount(TimeSpanOptions.All).ToString();
		}
		#endregion
	}
}
