/*
 * Represents one JT_SiteLink row and exposes a session-aware Ajax method that sets a link's
 * isChecked value.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI;
using Ajax;
using Just.DataBase;
using Just.CmsKenel.DAL.Member;

namespace Just.CmsKenel.DAL.SiteLink
{
	/// <summary>
	/// 友情链接记录类
	/// </summary>
	public class JcSiteLinkRecord : JcRecord
	{
		public JcSiteLinkRecord(int iID)
		{
			this.JTableName = "JT_SiteLink";
			// The key selects which JT_SiteLink row this record addresses.
			this.JKeyValue = iID;
		}

		/// <summary>
		/// 审核友情链接
		/// </summary>
		/// <param name="iID">ID</param>
		/// <param name="iStatus">状态值</param>
		/// <returns>返回影响记录条数</returns>
		[AjaxMethod(HttpSessionStateRequirement.Read)]
		public static int CheckSiteLink(int iID, int iStatus)
		{
			try
			{
				// Without link-management admin rights, nothing is updated and 0 is returned.
				if (JcMemberRecord.CheckAdminPower("友情链接管理") != JcMemberLoginInfo.LoginStatus.Success) return 0;
				// iStatus is written as given, with no range check.
				return JcDbFactory.ExecuteNonQuery("Update JT_SiteLink Set isChecked=" + iStatus + " Where ID=" + iID.ToString());
			}
			catch (Exception e)
			{
				throw new Exception("审核友情链接出现异常：" + e.Message);
			}
		}
	}
}
