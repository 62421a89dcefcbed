/*
 * Provides two abstract base classes for table access, both built on concatenated SQL text. JcRSet
 * assembles a SELECT from its table name, field list, filter, sort and top count, or a paging
 * query instead. It runs the query through a JcDbBase connection from JcDbFactory, caches the
 * resulting DataTable and adapter, and then closes the connection; callers walk the cached rows
 * with a cursor that starts before the first row. JcRecord addresses one row by its ID column and
 * loads it with FillTable. It stages field changes through a JcDataColumn and writes them back
 * with Insert or Update, while Delete and the static helpers issue single statements through
 * JcDbFactory.
 */
using System;
using System.Linq;
using System.Data;
using System.Configuration;
using System.Text.RegularExpressions;

namespace Just.DataBase
{
	#region ########### JcRSet --工作于DB基类
	/// <summary>
	/// JcRSet 工作于DB基类的统一数据访问接口模型JcDbBase的表示数据集合
	/// </summary>
	public abstract class JcRSet
	{
		#region -*-成员变量
		/// <summary>
		/// Only GetPageSql assigns this, so it stays 0 until a paged Load has run.
		/// </summary>
		private int pageCount = 0;
		/// <summary>
		/// 数据表名
		/// </summary>
		protected string JTableName;
		/// <summary>
		/// SQL查询表达
		/// </summary>
		protected string JSqlWhere = "";
		/// <summary>
		/// SQL排序表达
		/// </summary>

		protected string JSqlOrderBy = "";

		/// <summary>
		/// 查询字段
		/// </summary>
		private string JSqlField = "*";

		/// <summary>
		/// 查询关键字
		/// </summary>
		protected int JKeyValue;
		/// <summary>
		/// 查询的头顶数量
		/// </summary>
		protected int JTopSum = 0;

		/// <summary>
		/// 内部使用的数据库访问对象
		/// </summary>
		private JcDbBase JInnerDb;

		/// <summary>
		/// 内部数据库访问对象是否已关闭
		/// </summary>
		private bool innerDbDisposed = false;

		/// <summary>
		/// 获取数据缓存
		/// </summary>
		private DataTable dataTable;

		/// <summary>
		/// 返回的dataAdapter
		/// </summary>
		private System.Data.Common.DbDataAdapter dataAdapter;
		#endregion

		#region -*- 构造函数
		/// <summary>
		/// 构造函数一
		/// </summary>
		public JcRSet()
		{
			// Each instance takes its own connection object from JcDbFactory at construction. Load
			// closes that connection after every query and fetches a fresh one on the next call.
			InitDbConn();
		}

		/// <summary>
		/// 构造函数二
		/// </summary>
		/// <param name="tableName"></param>
		public JcRSet(string tableName)
		{
			InitDbConn();
			JTableName = tableName;
		}
		#endregion

		#region -*- 数据库初始化
		/// <summary>
		///  初始化一个JcDbBase类的实例
		/// </summary>
		private void InitDbConn()
		{
			try
			{
				JcDbFactory dbf = new JcDbFactory();
				JInnerDb = dbf.DBConn;

			}
			catch (Exception error)
			{
				// The factory failure is rethrown as a plain Exception whose text carries only the
				// original message, so the inner exception type and stack are not kept.
				throw new Exception("[JcRSet.InitDbConn]初始化数据库链接出错:" + error.Message);
			}

		}
		#endregion

		#region -*-加载数据 公共方法
		/// <summary>
		/// 加载数据
		/// </summary>
		public virtual void Load()
		{
			string sqlText = "";
			//如果是分页则按分页取datatable
			if (allowPaging)
			{
				// In paging mode SqlField and TopSum are ignored, because GetPageSql always
				// selects * and limits by PageSize.
				sqlText = GetPageSql();
			}
			else
			{

				//不是分页则按常规取datatable

				//组织SQLString($table,$field,$order,$where)
				if (JTopSum == 0)
					sqlText = "Select " + JSqlField + " from " + JTableName;
				else
					sqlText = "select top " + JTopSum + " " + JSqlField + " from " + JTableName;

				//加入查询条件
				if (JSqlWhere.Length > 0)
					sqlText += " where " + JSqlWhere;

				//加入order by
				if (JSqlOrderBy.Length > 0)
					sqlText += " Order by " + JSqlOrderBy;
			}

			//获取数据集缓存
			if (innerDbDisposed)
			{
				// Load closes the connection at its end, so a second Load on the same object must
				// first take a new connection from the factory.
				InitDbConn();
				innerDbDisposed = false;
			}
			JInnerDb.OpenRset(sqlText);
			// Only the table and adapter are kept, so after DisposeConn the rows stay readable
			// from the cached DataTable.
			dataTable = JInnerDb.CurrentTable; ;
			dataAdapter = JInnerDb.DataAdapter;
			//关闭连接
			JInnerDb.DisposeConn();
			innerDbDisposed = true;
		}
		#endregion


		#region -*- 访问属性
		/// <summary>
		/// 是否分页
		/// </summary>
		private bool allowPaging = false;
		public bool AllowPaging
		{
			get { return allowPaging; }
			set { allowPaging = value; }
		}

		/// <summary>
		///  每页显示数量
		/// </summary>
		private int pageSize = 5;
		public int PageSize
		{
			get { return pageSize; }
			// PageSize and TopSum write through to each other, so whichever was set last decides
			// both the page size and the top limit.
			set { pageSize = value; JTopSum = value; }
		}

		/// <summary>
		///  总页数
		/// </summary>
		public int PageCount
		{
			get { return pageCount; }
		}

		/// <summary>
		///  当前页数
		/// </summary>
		private int page = 1;
		public int Page
		{
			get { return page; }
			set { page = value; }
		}

		/// <summary>
		/// 需要查询的字段
		/// </summary>
		public string SqlField
		{
			get { return JSqlField; }
			set { JSqlField = value; }
		}
		/// <summary>
		/// SQL查询表达
		/// </summary>
		public string SqlWhere
		{
			get { return JSqlWhere; }
			set { JSqlWhere = value; }
		}
		/// <summary>
		/// SQL排序表达式
		/// </summary>
		public string SqlOrderBy
		{
			get { return JSqlOrderBy; }
			set { JSqlOrderBy = value; }
		}

		/// <summary>
		/// 查询的头顶数量
		/// </summary>
		public int TopSum
		{
			get { return JTopSum; }
			set { JTopSum = value; pageSize = value; }
		}
		#endregion

		#region -*- 返回的Record集合的方法和属性

		/// <summary>
		/// 已经取得数据的数据视图
		/// </summary>
		public DataView DataSource
		{
			// Like DataTable and EOF, this needs a prior Load; before that dataTable is null and
			// the access throws.
			get { return dataTable.DefaultView; }
		}
		/// <summary>
		/// 已经取得数据的数据表
		/// </summary>
		/// <returns></returns>
		public DataTable DataTable
		{
			get { return dataTable; }
		}
		/// <summary>
		/// 此 RecordSet 的数据表适配对象
		/// </summary>
		public System.Data.Common.DbDataAdapter DataAdapter
		{
			get
			{
				return dataAdapter;
			}
		}

		/// <summary>
		/// 当前行是否为空
		/// </summary>
		public bool EOF
		{
			// Reports whether the loaded table has any rows at all, not whether the cursor has
			// passed the last row; the end of iteration comes from MoveNext's result.
			get { return dataTable.Rows.Count <= 0; }
		}


		/// <summary>
		/// 指针指到下一条记录
		/// </summary>
		/// <returns>指针是否成功指向下一个要素</returns>
		public bool MoveNext()
		{
			// Because currIndex starts at -1, the first call moves to row 0. On a 3-row table the
			// calls return true, true, true and then false, leaving the cursor on row 2.
			if (currIndex < dataTable.Rows.Count - 1)
			{
				currIndex++;
				return true;
			}
			else
				return false;

		}
		/// <summary>
		/// 读取指定列名的值
		/// </summary>
		public Just.Data.JcDbItemParse this[string index]
		{
			get
			{
				// Reads the column of the row under the cursor, so MoveNext or CurrIndex must have
				// placed it on a row first; at -1 the row lookup throws.
				return new Just.Data.JcDbItemParse(dataTable.Rows[currIndex][index]);
			}
		}


		/// <summary>
		/// 设置指针记录
		/// </summary>
		private int currIndex = -1;
		/// <summary>
		/// Lets a caller reposition the cursor directly, without a range check. Load does not reset
		/// the cursor, so after a reload set CurrIndex to -1 before looping with MoveNext again.
		/// </summary>
		public int CurrIndex
		{
			set { currIndex = value; }
		}

		/// <summary>
		/// 获取指定页的SQL语句
		/// </summary>
		/// <returns></returns>
		public string GetPageSql()
		{
			string sql = "";
			string sCondition = "";
			string sOrderString = JSqlOrderBy;

			//生成分段语句
			string strSql = "Select Count(ID) From " + JTableName;
			if (JSqlWhere.Length > 0)
			{
				strSql += " Where " + JSqlWhere;
			}

			// The count query assumes the table has an ID column. It applies the same filter, so
			// the count matches the rows the page query can return.
			int intSum = JcDbFactory.ExecuteScalar(strSql);
			// This is ceiling division. With 23 rows and pageSize 5, 23 % 5 = 3, so the result is
			// 23 / 5 + 1 = 5 pages; 20 rows gives exactly 4.
			pageCount = (intSum % pageSize == 0) ? intSum / pageSize : (intSum / pageSize) + 1;
			// Out-of-range pages are clamped, so page 9 of 5 becomes 5. With 0 rows pageCount is 0
			// and page becomes 0, which still takes the first-page branch below.
			if (page > pageCount) page = pageCount;
			else if (page < 1) page = 1;

			if (sOrderString.Length > 0)
			{
				sOrderString = " Order by " + JSqlOrderBy;
			}

			if (JSqlWhere.Length > 0)
			{
				sCondition = " Where " + JSqlWhere;
			}

			// Later pages use a left join: B holds the first page*pageSize rows in sort order, A
			// holds the IDs of the first (page-1)*pageSize, and B rows with no match in A form the
			// page. For page 3 with size 5, top 15 is joined against top 10, leaving 5 rows.
			if (page > 1)
			{
				// The outer ORDER BY must name B's id, because both joined sides expose one. The
				// lookbehind regex turns "ID desc" into "b.id desc" but leaves qualified names
				// such as x.id and words such as myid unchanged.
				string tempStr = "Select a.id as a_id,* from (select top {0} * from {1} ) B LEFT JOIN (select top {2} id from {1} ) A ON A.ID=B.ID Where {3} {4}";
				// The DBType app setting selects the null test. When it is missing or equals
				// "Access" the one-argument isnull(a.id) is used; any other value uses
				// isnull(a.id, -1) = -1.
				sql = string.Format(tempStr,
					(page * pageSize),
					JTableName + sCondition + sOrderString,
					((page - 1) * pageSize),
					((System.Configuration.ConfigurationManager.AppSettings["DBType"] ?? "Access").Equals("Access", StringComparison.CurrentCultureIgnoreCase)) ? "isnull(a.id) " : "isnull(a.id, -1) = -1 ",
					Regex.Replace(sOrderString, @"(?<![\w.])id\b", "b.id", RegexOptions.IgnoreCase)
				);
			}
			else
			{
				// The first page needs no join, only top pageSize over the filtered, sorted table.
				sql = "Select top " + pageSize + " * from " + JTableName + sCondition + sOrderString;
			}
			return sql;

		}
		#endregion

		#region -*- 快捷操作
		/// <summary>
		/// 根据条件加载记录
		/// </summary>
		public void LoadWith(int topSum)
		{
			// This writes the field directly rather than going through TopSum, so unlike the
			// property it leaves PageSize untouched.
			JTopSum = topSum;

			this.Load();

		}
		/// <summary>
		/// 根据条件加载记录
		/// </summary>
		public void LoadWith(string sqlWhere, string sqlOrderBy)
		{
			// Criteria set by the LoadWith overloads stay on the object, so later Load calls reuse
			// them until they are changed.
			JSqlWhere = sqlWhere;
			JSqlOrderBy = sqlOrderBy;
			this.Load();
		}

		/// <summary>
		/// 根据条件加载记录
		/// </summary>
		public void LoadWith(int topSum, string sqlWhere, string sqlOrderBy)
		{
			JTopSum = topSum;
			JSqlWhere = sqlWhere;
			JSqlOrderBy = sqlOrderBy;
			this.Load();
		}
		#endregion
	}
	#endregion

	#region ######## JcRecord --工作于Db的记录类
	/// <summary>
	///  JcRecord 用于返回一个记录
	/// </summary>
	public abstract class JcRecord
	{

		public JcRecord()
		{

		}

		/// <summary>
		/// keyValue is matched against the table's ID column by every statement the record issues.
		/// Nothing is read until FillTable runs.
		/// </summary>
		public JcRecord(string tableName, int keyValue)
		{
			JKeyValue = keyValue;
			JTableName = tableName;

		}


		#region -*-成员变量
		/// <summary>
		/// 关键字的值
		/// </summary>
		protected int JKeyValue;
		/// <summary>
		/// 记录所在数据表的表名
		/// </summary>
		protected string JTableName;
		/// <summary>
		/// 记录所在的数据表,此集合只包含集合中的第一条记录
		/// </summary>
		private DataTable JTable;
		/// <summary>
		/// When non-empty, GetSelectString reads from this source instead of JTableName, while
		/// Insert, Update and Delete still target JTableName.
		/// </summary>
		protected string JVirtualTable = "";
		#endregion

		public void ChangeID(int newID)
		{
			// Only later statements use the new ID; the row already loaded stays in JTable until
			// FillTable runs again.
			JKeyValue = newID;
		}

		/// <summary>
		/// 删除本记录
		/// </summary>
		public virtual int Delete()
		{
			return JcDbFactory.ExecuteNonQuery("delete from " + JTableName + " where ID=" + JKeyValue);

		}

		/// <summary>
		/// 根据指定的表名和ID 删除对象
		/// </summary>
		/// <param name="sTableName">指定的表名</param>
		/// <param name="iID">指定的ID</param>
		/// <returns>受影响的记录数</returns>
		public static int DeleteByID(string sTableName, int iID)
		{
			try
			{
				return JcDbFactory.ExecuteNonQuery("delete from " + sTableName + " where ID=" + iID);
			}
			catch (Exception error)
			{
				throw new Exception("JcRecord -> DeleteByID(" + sTableName + ", " + iID.ToString() + ")出现异常:" + error.Message);
			}
		}
		#region -*- 增加、修改

		/// <summary>
		///  增加记录
		/// </summary>
		/// <param name="fields"></param>
		/// <param name="exSql"></param>
		public void Insert(string fields, string exSql)
		{
			try
			{
				// Both lists are spliced in as written, so exSql must already hold quoted literals
				// in the same order as fields. For example, fields "Name,Age" pairs with exSql
				// "'Tom',3".
				JcDbFactory.ExecuteNonQuery("Insert Into " + JTableName + "(" + fields + ") values(" + exSql + ")");
			}
			catch (Exception error)
			{
				throw new Exception("JcRecord.Insert[Insert Into " + JTableName
												+ "(" + fields + ") values(" + exSql + ")]插入数据时出错" + error.Message);
			}
		}

		/// <summary>
		/// FillTable creates this over the loaded table, and it stages the values set through the
		/// indexer. The indexer setter and the parameterless Insert and Update therefore need
		/// FillTable to have run first.
		/// </summary>
		private Just.Data.JcDataColumn tmpDataColumn;
		/// <summary>
		/// 增加记录[使用JcDataColumn增加数据]
		/// </summary>
		public void Insert()
		{
			string[] returnStr;
			// JoinInsertQuery gives the column list at index 0 and the matching value list at
			// index 1, which feed the two-argument Insert.
			returnStr = this.tmpDataColumn.JoinInsertQuery();
			Insert(returnStr[0], returnStr[1]);
		}
		/// <summary>
		///  更新记录
		/// </summary>
		/// <param name="exSql">更新字段及查询条件,如Colums1=123perg,Colums2='field'</param>
		public void Update(string exSql)
		{
			// exSql supplies the SET list verbatim, and the row is chosen by ID = JKeyValue.
			JcDbFactory.ExecuteNonQuery("Update " + JTableName + " Set " + exSql + " where ID=" + JKeyValue + "");
		}

		/// <summary>
		///  更新记录[使用JcDataColumn更新数据]
		/// </summary>
		public void Update()
		{
			Update(tmpDataColumn.JoinUpdateQuery());
		}
		#endregion


		#region -*- 取得数据属性
		/// <summary>
		/// 根据GetSelect函数的值，重取Db的值。
		/// </summary>
		protected virtual string GetSelectString()
		{
			// Top 1 keeps at most one row, which matches the indexer's read of Rows[0].
			if (JVirtualTable.Length > 0)
				return "select Top 1 * from " + JVirtualTable + " where ID=" + JKeyValue;
			else
				return "select Top 1 * from " + JTableName + " where ID=" + JKeyValue;
		}

		/// <summary>
		/// 查找记录
		/// </summary>
		public void FillTable()
		{
			JcDbBase db = null;
			try
			{
				JcDbFactory jdbf = new JcDbFactory();
				db = jdbf.GetDbConn(GetSelectString());
				// The table is taken before the finally block closes the connection, so JTable
				// holds the data after DisposeConn. A new JcDataColumn replaces any values staged
				// before this call.
				JTable = db.CurrentTable; ;
				tmpDataColumn = new Just.Data.JcDataColumn(JTable);
			}
			catch (Exception error)
			{
				throw new Exception("[JcRecord.FillTable]执行[" + GetSelectString() + "]填充出错:" + error.Message);
			}
			finally
			{
				if (db != null)
				{
					db.DisposeConn();
					db = null;
				}
			}

		}



		/// <summary>
		/// 重载索引器,取出当前记录的字段值
		/// </summary>
		public object this[string index]
		{
			get
			{
				try
				{
					// This always reads the first row, so FillTable must have run.
					return JTable.Rows[0][index];
				}
				catch (ArgumentException error)
				{
					// An unknown column surfaces as an ArgumentException and comes back as a
					// message string, so the caller receives that text in place of the field
					// value.
					return "找不到索引[" + index + "]对应的内容:" + error.Message;
				}
				catch (Exception error)
				{
					// Any other failure, such as an empty table or FillTable not yet run, also
					// returns a message string instead of throwing.
					return "记录为空,或:" + error.Message;
				}
			}
			set
			{
				try
				{
					// Setting a value leaves JTable unchanged; the value is only staged until
					// Insert() or Update() writes it.
					tmpDataColumn.AddNew(index, value);
				}
				catch (Exception error)
				{
					throw new Exception("设置[JcRecord]类索引器的值时出错" + error.Message);
				}
			}
		}
		/// <summary>
		/// 判断记录是否为空
		/// </summary>
		public bool EOF
		{
			// Needs FillTable first, and is true when no row matched the ID.
			get { return JTable.Rows.Count < 1; }
		}
		/// <summary>
		/// 获取主键的键值
		/// </summary>
		public int KeyValue
		{
			get
			{
				return JKeyValue;
			}
		}


		/// <summary>
		/// 获取最后插入记录的ID号
		/// </summary>
		/// <param name="table">指定查找的数据表名</param>
		/// <returns>最后插入记录的ID</returns>
		public static int GetLastRecordID(string table)
		{
			// Takes the largest ID in the table as the last inserted record.
			return JcDbFactory.ExecuteScalar("Select Max(ID) From " + table);
		}
		#endregion
	}
	#endregion
}
