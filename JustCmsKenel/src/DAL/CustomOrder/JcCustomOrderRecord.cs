/*
 * Gives single-row access to the JT_CustomOrder table. The key is set either straight from an int
 * ID or from a string that is first looked up in the table.
 */
using System;
using System.Text.RegularExpressions;

using Just;
using Just.Web;
using Just.DataBase;


namespace Just.CmsKenel.DAL.CustomOrder
{
	/// <summary>
	/// 定制产品订单操作类
	/// </summary>
	public class JcCustomOrderRecord : JcRecord
	{
		/// <summary>
		/// 根据订单ID实例化一个定制产品订单表
		/// </summary>
		public JcCustomOrderRecord(int iID)
		{
			JTableName = "JT_CustomOrder";
			JKeyValue = iID;
		}
		
		public JcCustomOrderRecord(string sOrderID)
		{
			JcDbFactory objDbf = null;

			JTableName = "JT_CustomOrder";
			// The key starts at 0 and changes only when the digits-only string matches an existing
			// row. Null, non-numeric or unknown IDs leave it at 0.
			JKeyValue = 0;

			try
			{
				if (null != sOrderID && Regex.IsMatch(sOrderID, @"^\d+$"))
				{
					objDbf = new JcDbFactory();
					JcDbBase objDb = objDbf.GetDbConn("select top 1 id from JT_CustomOrder where ID=" + sOrderID + "");

					if (!objDb.EOF)
					{
						JKeyValue = objDb["id"].ToInt();
					}
				}
            }
			catch (Exception e)
			{
				throw new Exception("根据订单id实例化订单表时出错:" + e.Message);
            }
			finally
			{
				if (null != objDbf)
				{
					// The connection is released whether the lookup found a row, found nothing or
					// threw.
					objDbf.DisposeConn();
					objDbf = null;
				}
            }
		}
	}
}
