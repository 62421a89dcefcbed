/*
 * Names time ranges. All, being first, is 0 and the default value.
 */
using System.Data.SqlClient;

namespace Just.CmsKenel.DAL
{
	/// <summary>
	/// 时间范围
	/// </summary>
	public enum TimeSpanOptions
	{
		 All,
		CurrentMonth,
		LastMonth,
		LastDay,
		CurrentDay
		
	}
}
