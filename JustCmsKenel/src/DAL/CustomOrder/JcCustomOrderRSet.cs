/*
 * Record set over custom orders, each read with the title of its linked article, plus a static
 * count of all orders.
 */
using System;
using Just.DataBase;


namespace Just.CmsKenel.DAL.CustomOrder
{
	/// <summary>
	/// JcCustomOrderRSet 定制订阅类。
	/// </summary>
    public class JcCustomOrderRSet : JcRSet
	{
		public JcCustomOrderRSet()
			: base()
		{
			// The left join keeps orders whose RecordID matches no article, and their OrderProduct
			// is null.
			this.JTableName = "(select a.*,b.Title as OrderProduct from JT_CustomOrder a left join JT_Article b on a.RecordID = b.ID) JVCoustomOrder";
		}

		/// <summary>
		/// 获取所有定制订阅纪录数量
		/// </summary>
		/// <returns>定制订阅数量</returns>
		public static String GetCustomOrderCount()
		{
			DAL.Member.JcMemberRecord.GetLoginInfo().Queries += 1;
			return JcDbFactory.ExecuteScalar("Select Count(*) from JT_CustomOrder").ToString();
		}
	}
}
