using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Vote
{
	/// <summary>
	/// 投票主题记录类,选项在JT_VoteOption(ThemeID)中,当前投票由JT_VoteTheme.IsCurrent=1标出
	/// </summary>
	public class JcVoteThemeRecord : JcRecord
	{
		public JcVoteThemeRecord(int iID)
		{
			JTableName = "JT_VoteTheme";
			JKeyValue = iID;
		}

		/// <summary>
		/// 获取本主题的投票选项(ID, ThemeID, Title, VoteCount)
		/// </summary>
		public DataTable GetOptions()
		{
			// Options come back ordered by ID, so they are listed in the order they were added.
			return JcDbOperator.GetDataSet(GetConnStr(), "select * from JT_VoteOption where ThemeID=@p0 order by ID", CommandType.Text, JcDbOperator.GetParams(JKeyValue)).Tables[0];
		}

		/// <summary>
		/// 为本主题添加一个选项
		/// </summary>
		public void AddNewOption(string sTitle)
		{
			JcDbOperator.ExecuteNonQuery(GetConnStr(), "insert into JT_VoteOption (ThemeID, Title, VoteCount) values (@p0, @p1, 0)", CommandType.Text, JcDbOperator.GetParams(JKeyValue, sTitle));
		}

		/// <summary>
		/// 修改本主题的一个选项的标题
		/// </summary>
		public void UpdateOption(int iOptionID, string sTitle)
		{
			JcDbOperator.ExecuteNonQuery(GetConnStr(), "update JT_VoteOption set Title=@p0 where ID=@p1 and ThemeID=@p2", CommandType.Text, JcDbOperator.GetParams(sTitle, iOptionID, JKeyValue));
		}

		/// <summary>
		/// 本主题的总票数
		/// </summary>
		public string GetVoteCount()
		{
			int iSum = 0;
			foreach (DataRow row in GetOptions().Rows)
			{
				iSum += Convert.ToInt32(row["VoteCount"]);
			}
			return iSum.ToString();
		}

		/// <summary>
		/// 当前投票的主题ID:设为当前的主题,没有时为最新的主题,没有主题时为-1
		/// </summary>
		public static int GetCurrentThemeID()
		{
			JcVoteThemeRSet rs = new JcVoteThemeRSet();
			rs.LoadWith(1, "", "IsCurrent desc, ID desc");
			return rs.MoveNext() ? rs["ID"].ToInt() : -1;
		}

		/// <summary>
		/// 把某主题设为当前投票
		/// </summary>
		public static void SetCurrentVote(int iThemeID)
		{
			// One statement sets the target and clears every other theme, so at most one theme has
			// IsCurrent=1. An unknown ID clears them all.
			JcDbOperator.ExecuteNonQuery(GetConnStr(), "update JT_VoteTheme set IsCurrent=case when ID=@p0 then 1 else 0 end", CommandType.Text, JcDbOperator.GetParams(iThemeID));
		}

		/// <summary>
		/// 投票:sOptions为以逗号分隔的选项ID,返回给投票者的提示
		/// </summary>
		public static string Vote(string sOptions, int iThemeID)
		{
			JcVoteThemeRecord theme = new JcVoteThemeRecord(iThemeID);
			theme.FillTable();
			if (theme.EOF)
			{
				return "该投票不存在";
			}
			if (theme["EndTime"] != DBNull.Value && Convert.ToDateTime(theme["EndTime"]) < DateTime.Now)
			{
				return "该投票已经结束";
			}
			// Spaces around commas are allowed, and Convert.ToInt32 accepts them. A number beyond
			// Int32 throws OverflowException below.
			if (sOptions == null || !Regex.IsMatch(sOptions, @"^\d+(\s*,\s*\d+)*$"))
			{
				return "请选择投票选项";
			}
			string[] arrOptions = sOptions.Split(',');
			// Only VoteType 1 allows several options.
			if (Convert.ToInt32(theme["VoteType"]) != 1 && arrOptions.Length > 1)
			{
				return "该投票只能选择一项";
			}
			//限制投票时,每个访问者只能投一次(以Cookie记录)
			string sCookieName = "JustVote" + iThemeID.ToString();
			bool bLimit = Convert.ToInt32(theme["LimitType"]) != 0;
			// The cookie is checked only when LimitType is non-zero.
			if (bLimit && HttpContext.Current.Request.Cookies[sCookieName] != null)
			{
				return "您已经投过票了";
			}
			int iCount = 0;
			foreach (string sOptionID in arrOptions)
			{
				// The ThemeID condition makes option IDs from another theme count nothing. A
				// repeated ID such as "3,3" is counted twice.
				iCount += JcDbOperator.ExecuteNonQuery(GetConnStr(), "update JT_VoteOption set VoteCount=VoteCount+1 where ID=@p0 and ThemeID=@p1", CommandType.Text, JcDbOperator.GetParams(Convert.ToInt32(sOptionID), iThemeID));
			}
			if (iCount == 0)
			{
				// When no option matched, the same message as an empty choice is returned and no
				// cookie is set.
				return "请选择投票选项";
			}
			if (bLimit)
			{
				HttpCookie cookie = new HttpCookie(sCookieName, "1");
				// The cookie lasts one year, so the limit holds only while the visitor keeps it.
				cookie.Expires = DateTime.Now.AddYears(1);
				HttpContext.Current.Response.Cookies.Add(cookie);
			}
			return "投票成功,谢谢您的参与";
		}

		/// <summary>
		/// 当前数据库类型的连接字符串
		/// </summary>
		private static string GetConnStr()
		{
			using (JcDbFactory dbf = new JcDbFactory())
			{
				return dbf.GetConnStr();
			}
		}
	}
}
