/*
 * Gives callers one entry point to the database layer. The constructor reads the DBType app
 * setting, defaulting to Access, and wraps either a JcOleDb or a JcSqlDb in objDB. The instance
 * methods pass SQL straight to that object and add the SQL text to any error message. The static
 * methods skip objDB, re-read DBType on each call and dispatch to static members of the same two
 * classes. The comparison with "Access" is case-sensitive, so any other spelling selects the SQL
 * Server classes. Dispose and DisposeConn release objDB and set it to null, so instance queries
 * must come before either call.
 */
using System;
using System.Data;
using System.Configuration;

namespace Just.DataBase
{
	/// <summary>
	/// 数据库访问操作类
	/// </summary>
	public class JcDbFactory : IDisposable
	{
		/// <summary>
		/// Together with the exact string "Access", this decides which JcDbBase subclass InitDBConn
		/// creates and whose static connection string GetConnStr returns.
		/// </summary>
		private string sDBType = "Access";  //数据库连接类型
		/// <summary>
		/// Every instance method uses this shared object, and GetDbConn and DBConn hand it out, so
		/// callers hold the same object the factory later disposes.
		/// </summary>
		JcDbBase objDB = null;
		/// <summary>
		/// 构造函数
		/// </summary>
		public JcDbFactory()
		{
			try
			{
				// A missing DBType key falls back to Access rather than failing.
				this.sDBType = ConfigurationManager.AppSettings["DBType"] ?? "Access";
				this.InitDBConn();
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// 初始化数据库连接方法
		/// </summary>
		private void InitDBConn()
		{
			try
			{
				if (sDBType.Equals("Access"))
				{//使用OleDb操作类
					// The null checks keep an existing objDB, so calling InitDBConn again never
					// replaces the connection object.
					if (objDB == null) objDB = new JcOleDb() ;
				}
				else
				{//使用Sql操作类
					if (objDB == null) objDB = new JcSqlDb();
				}
			}
			catch(Exception ex)
			{
				throw new Exception("初始数据库连接失败(InitDBConn):" + ex.Message);
			}
		}
        /// <summary>
        /// 获取一个数据库连接
        /// </summary>
        public JcDbBase GetDbConn(string sSql)
        {
            // Returns the shared objDB itself, not a separate connection, so disposing this
            // factory also disposes what the caller received.
            objDB.OpenRset(sSql);
            return objDB;
        }
		/// <summary>
		/// 根据查询条件获取数据源
		/// </summary>
		/// <param name="sSql">数据查询的sql语句</param>
		/// <returns>DataTable</returns>
		public DataTable GetTable(string sSql)
		{
			try
			{
				//打开记录集
				objDB.OpenRset(sSql);
				return objDB.CurrentTable;
			}
			catch(Exception ex)
			{
				throw new Exception("从数据库获取DataTable时失败(SQL:" + sSql + ")" + ex.Message);
			}
		}

		/// <summary>
		/// 执行一个插入，更新的sql语句
		/// </summary>
		public int ExecuteSql(string sQuery)
		{
			try
			{
				return this.objDB.Execute(sQuery);
			}
			catch(Exception ex)
			{
				throw new Exception("JcDbFactory从数据库执行一个查询失败(SQL:" + sQuery + ")" + ex.Message);
			}
		}
		/// <summary>
		/// 执行一个统计查询(Count Max Sum AVG等统计方法)
		/// </summary>
		/// <param name="sQuery">统计查询的SQL语句</param>
		/// <returns>统计查询返回一个数值(WebDbHelper错误返回-10000)</returns>
		public int GetCount(string sQuery)
		{
			try
			{
				return objDB.GetCount(sQuery);
			}
			catch(Exception ex)
			{
				throw new Exception("JcDbFactory执行一个统计查询(SQL:" + sQuery + ")" + ex.Message);
			}
		}

        /// <summary>
        /// 获取连接字符串
        /// </summary>
        public string GetConnStr()
        {            
            try
            {
                if (this.sDBType.Equals("Access"))
                {
                    return JcOleDb.getConnStr();
                }
                else
                {
                    return JcSqlDb.getConnStr();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

		
		/// <summary>
		/// 执行增加/删除/修改的结构性SQL语名(SQL server和Oledb兼容)
		/// </summary>
		/// <param name="sQuery">查询语句</param>
		/// <returns>是否成功执行</returns>
		public static int ExecuteNonQuery(string sQuery)
		{
			try
			{
				if((System.Configuration.ConfigurationManager.AppSettings["DBType"] ?? "Access").Equals("Access"))
				{
					return JcOleDb.ExecuteNonQuery(sQuery);
				}
				else
				{
					return JcSqlDb.ExecuteNonQuery(sQuery);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}			
		}
				
		/// <summary>
		/// 静态方法。执行一个统计查询(Count Max Sum AVG等统计方法)
		/// </summary>
		/// <param name="sQuery">统计查询的SQL语句</param>
		/// <returns>统计查询返回一个数值(出错返回-10000)</returns>
		public static int ExecuteScalar(string sQuery)
		{
			try
			{
				if((System.Configuration.ConfigurationManager.AppSettings["DBType"] ?? "Access").Equals("Access"))
				{					
					return JcOleDb.ExecuteScalar(sQuery);
				}
				else
				{
					return JcSqlDb.ExecuteScalar(sQuery);
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}

        /// <summary>
        /// 【静态】获取服务器格式化日期
        /// </summary>        
        public static string GetDBTime(object oTime)
        {
            DateTime dtTime;
            try
            {
                // Convert.ToDateTime returns DateTime.MinValue for null, while a value it cannot
                // convert falls back to the current local time.
                dtTime = Convert.ToDateTime(oTime);
            }
            catch (Exception)
            {
                dtTime = System.DateTime.Now;
            }

            // Access delimits date literals with #, SQL Server with single quotes. ToString uses
            // the current culture, so the text follows the server's regional date format.
            if ((ConfigurationManager.AppSettings["DBType"] ?? "Access").Equals("Access"))
            {
                return "#" + dtTime.ToString() + "#";
            }
            else
            {
                return "'" + dtTime.ToString() + "'";
            }
        }

        /// <summary>
        /// 断开与数据库的连接
        /// </summary>
        public void DisposeConn()
        {
            if (this.objDB != null)
            {
                this.objDB.DisposeConn();
                this.objDB = null;
            }
        }

        /// <summary>
        /// 获取当前的数据库连接实例
        /// </summary>
        public JcDbBase DBConn
        {
            get
            {
                return this.objDB;
            }
        }

		#region IDisposable 成员
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            if (this.objDB != null)
            {
                this.objDB.DisposeConn();
                this.objDB = null;
            }
        }

        #endregion
    }
}
