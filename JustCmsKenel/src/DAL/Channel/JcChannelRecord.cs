/*
 * Record bound to the JT_Channel table, with the constructor's ID stored as the key value for
 * JcRecord.
 */
using System.Data.SqlClient;
using System.Web.UI;
using Just.CmsKenel;
using Just.Web;
using Just.DataBase;

namespace Just.CmsKenel.DAL.Channel
{
	/// <summary>
	/// 频道记录类
	/// </summary>
	public class JcChannelRecord : JcRecord
	{
		public JcChannelRecord(int iID)
		{
			this.JTableName = "JT_Channel";
			this.JKeyValue = iID;
		}
	}
}
