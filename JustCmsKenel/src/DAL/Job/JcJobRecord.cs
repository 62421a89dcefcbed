/*
 * Maps one row of table JT_JobInfo, chosen by the given ID, onto the JcRecord base, which does the
 * loading.
 */
using System.Data.SqlClient;
using System.Web.UI;
using Just.DataBase;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Member;
using Just.Utility;

namespace Just.CmsKenel.DAL.Job
{
	/// <summary>
	/// 从JT_JobInfo表的单行记录(1条记录)
	/// </summary>
	public class JcJobRecord : JcRecord
	{
		/// <summary>
		/// 构造方法
		/// </summary>
		public JcJobRecord(int iID)
		{
			// Table name and key value are the only settings; the base class builds the row lookup
			// from these two fields.
			JTableName = "JT_JobInfo";
			JKeyValue = iID;
		}
	}   
}
