/*
 * Record bound to the JT_GuestBook table; the constructor stores the given ID as the key value
 * used by JcRecord.
 */
using System.Data.SqlClient;
using System.Web.UI;
using Just.CmsKenel;
using Just.Web;
using Just.DataBase;

namespace Just.CmsKenel.DAL.GuestBook
{
	/// <summary>
	/// 留言板记录类
	/// </summary>
	public class JcGuestBookRecord : JcRecord
	{
		public JcGuestBookRecord(int iID)
		{
			this.JTableName = "JT_GuestBook";
			this.JKeyValue = iID;
		}
	}
}
