/*
 * Runs SQL against Access through OleDb or against SQL Server through SqlClient, choosing the
 * provider from a DBType string compared with "Access" ignoring case. Each instance owns one
 * connection, one command object that every call reconfigures, and at most one transaction.
 * InitDBConnection lazily creates the connection and command and reopens the connection when it is
 * closed, and every query method calls it first. Parameters are cleared and re-attached on each
 * call, so earlier parameters never reach the next statement. Once BeginTransaction binds a
 * transaction to the shared command, every later call on the instance runs inside it until Commit
 * or Rollback. The static overloads build a short-lived instance and dispose it, except the reader
 * overload, which leaves closing to the returned reader.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace Just.DataBase
{
    /// <summary>
    /// 轻量级数据操作
    /// C：2010-03-09 13:40
    /// U：2010-03-09 16:50
    /// </summary>
    public class JcDbOperator : IDisposable
    {
        /// <summary>
        /// 事务句柄
        /// </summary>
        private DbTransaction _transaction;

        /// <summary>
        /// 数据库连接
        /// </summary>
        private DbConnection _Connection = null;

        /// <summary>
        /// 数据库命令
        /// </summary>
        private DbCommand    _Command = null;

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        private string       _sConnStr = "";

        /// <summary>
        /// 数据库类型
        /// </summary>
        private string       _sDBType = "";

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        public JcDbOperator(string sConnStr)
        {
                        // A malformed config file makes the AppSettings read throw
                        // ConfigurationException, which falls back to Access, and a missing DBType
                        // key also means Access. The connection is opened before the constructor
                        // returns, so a bad connection string throws here.
                        try
            {
                _sConnStr = sConnStr;
                _sDBType = ConfigurationManager.AppSettings["DBType"] ?? "Access";
            }
            catch (ConfigurationException)
            {
                _sDBType = "Access";
            }
            //初始化数据库连接
            InitDBConnection();
        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        /// <param name="sDBType">数据库类型：Access 或 SqlServer</param>
        public JcDbOperator(string sConnStr, string sDBType)
        {
            // Unlike the one-argument constructor, this one takes the type as given. Any value
            // other than "Access", in any letter case, selects SqlClient, and InitDBConnection
            // opens the connection immediately.
            _sConnStr = sConnStr;
            _sDBType = sDBType;
            //初始化数据库连接
            InitDBConnection();
        }

        #region 更新、插入、删除操作
        /// <summary>
        /// 执行更新、插入、删除 SQL 语句。
		/// 影响行数。
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        public int ExecuteNonQuery(string sSql)
        {
            return this.ExecuteNonQuery(sSql, CommandType.Text, null);
        }

        /// <summary>
        /// 执行更新、插入、删除 SQL 语句。
		/// 影响行数。
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public int ExecuteNonQuery(string sSql, CommandType commandType, DbParameter[] parameters)
        {
                        try
            {
                // Reuses the instance's connection and command. If a transaction is active the
                // command still carries it, so this statement joins that transaction.
                InitDBConnection();
                //设置连接
                _Command.Connection = _Connection;
                //设置 SQL 语句
                _Command.CommandText = sSql;
                //設置型態
                _Command.CommandType = commandType;
                //增加參數
                _Command.Parameters.Clear();
                // Runs after Parameters.Clear on the shared command, so only this call's
                // parameters are sent.
                AttachParameters(_Command, parameters);
                //執行
                return _Command.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                // The provider exception is replaced by a plain Exception carrying only its
                // message, so callers cannot catch SqlException or OleDbException by type.
                throw new Exception("[ALDbOperator -> ExecuteNonQuery]：" + e.Message);
            }
        }

        /// <summary>
        /// 执行更新、插入、删除 SQL 语句。
		/// 影响行数。
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        /// <param name="sSql">执行的 SQL 语句</param>
        public static int ExecuteNonQuery(string sConnStr, string sSql)
        {
            // Opens a fresh connection for one statement and closes it when the using block ends,
            // so it cannot take part in a transaction started on another instance.
            using (JcDbOperator db = new JcDbOperator(sConnStr))
            {
                return db.ExecuteNonQuery(sSql);
            }
        }

        /// <summary>
        /// 执行更新、插入、删除 SQL 语句。
		/// 影响行数。
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public static int ExecuteNonQuery(string sConnStr, string sSql, CommandType commandType, DbParameter[] parameters)
        {
            using (JcDbOperator db = new JcDbOperator(sConnStr))
            {
                return db.ExecuteNonQuery(sSql, commandType, parameters);
            }
        }
        #endregion

        #region 统计操作
        /// <summary>
        /// 执行一个统计语句，如 Count、Sum、Max、Min、Avg之类。
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        public int ExecuteScalar(string sSql)
        {
            try
            {
                // Convert.ToInt32 turns a null result (no rows) into 0 and rounds fractional
                // results to even, so an Avg of 2.5 gives 2 and 3.5 gives 4. A DBNull result, such
                // as Sum over no rows, raises InvalidCastException, which this catch does not
                // handle.
                return Convert.ToInt32(ExecuteScalar(sSql, CommandType.Text, null));
            }
            catch (FormatException e)
            {
                // Only text that cannot be parsed as a number lands here; values beyond the Int32
                // range raise OverflowException instead.
                throw new FormatException("[ALDbOperator -> ExecuteScalar]统计结果无法转换为数值：" + e.Message);
            }
        }

        /// <summary>
        /// 执行一个统计语句，如 Count、Sum、Max、Min、Avg之类。
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public object ExecuteScalar(string sSql, CommandType commandType, DbParameter[] parameters)
        {
            try
            {
                InitDBConnection();
                //设置连接
                _Command.Connection = _Connection;
                //设置 SQL 语句
                _Command.CommandText = sSql;
                //設置型態
                _Command.CommandType = commandType;
                //增加參數
                _Command.Parameters.Clear();
                AttachParameters(_Command, parameters);
                //執行
                return _Command.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw new Exception("[ALDbOperator -> ExecuteScalar]：" + e.Message);
            }
        }

        /// <summary>
        /// 数据库统计查询（Count、Sum、Max、Min、Avg之类）
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        /// <param name="sSql">执行的 SQL 语句</param>
        public static int ExecuteScalar(string sConnStr, string sSql)
        {
            // Returns the same int conversion as the instance ExecuteScalar, on a connection that
            // is closed when the call ends.
            using (JcDbOperator db = new JcDbOperator(sConnStr))
            {
                return db.ExecuteScalar(sSql);
            }
        }

        /// <summary>
        /// 数据库统计查询（Count、Sum、Max、Min、Avg之类）
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public object ExecuteScalar(string sConnStr, string sSql, CommandType commandType, DbParameter[] parameters)
        {
            // Runs on a new instance built from sConnStr, not on this instance's connection or
            // transaction, and disposes that instance after the call.
            using (JcDbOperator db = new JcDbOperator(sConnStr))
            {
                return db.ExecuteScalar(sSql, commandType, parameters);
            }
        }
        #endregion

        #region 数据只读操作
        /// <summary>
        /// 执行一个查询语句，返回 DbDataReader 对象（只读数据集）。
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        public DbDataReader ExecuteReader(string sSql)
        {
            return ExecuteReader(sSql, CommandType.Text, null);
        }

        /// <summary>
        /// 执行一个查询语句，返回 DbDataReader 对象（只读数据集）。
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        /// <param name="behavior">CloseConnection:关闭 DbDataReader 时同时关闭连接</param>
        public DbDataReader ExecuteReader(string sSql, CommandType commandType, DbParameter[] parameters, CommandBehavior behavior = CommandBehavior.Default)
        {
            try
            {
                // The behavior passed in applies to the reader. With the default, the connection
                // stays open after the reader closes and belongs to this instance until Dispose.
                InitDBConnection();
                //设置连接
                _Command.Connection = _Connection;
                //设置 SQL 语句
                _Command.CommandText = sSql;
                //設置型態
                _Command.CommandType = commandType;
                //增加參數
                _Command.Parameters.Clear();
                AttachParameters(_Command, parameters);
                //執行
                return _Command.ExecuteReader(behavior);
            }
            catch (Exception e)
            {
                throw new Exception("[ALDbOperator -> ExecuteNonQuery]：" + e.Message);
            }
        }

        /// <summary>
        /// 执行一个查询语句，返回 DbDataReader 对象（只读数据集）。
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        /// <param name="sSql">执行的 SQL 语句</param>
        public DbDataReader ExecuteReader(string sConnStr, string sSql)
        {
            // Forwards to the static overload, so the reader gets its own connection, which closes
            // with the reader rather than with this instance.
            return ExecuteReader(sConnStr, sSql, CommandType.Text, null);
        }

        /// <summary>
        /// 执行一个查询语句，返回 DbDataReader 对象（只读数据集）。
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public static DbDataReader ExecuteReader(string sConnStr, string sSql, CommandType commandType, DbParameter[] parameters)
        {
            // Not disposed on success, because disposing would close the connection the returned
            // reader still reads from. CommandBehavior.CloseConnection closes that connection when
            // the caller closes the reader.
            JcDbOperator db = new JcDbOperator(sConnStr);
            try
            {
                return db.ExecuteReader(sSql, commandType, parameters, CommandBehavior.CloseConnection);
            }
            catch
            {
                // On failure no reader exists to own the connection, so the instance is disposed
                // here before the exception is rethrown.
                db.Dispose();
                throw;
            }
        }
        #endregion

        #region 读取表、数据集
        /// <summary>
        /// 返回指定的SQL语句对应的数据表 [DataTable]
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        public DataTable GetTable(string sSql)
        {
            return GetTable(sSql, CommandType.Text, null);
        }

        /// <summary>
        /// 返回指定的SQL语句对应的数据表 [DataTable]
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public DataTable GetTable(string sSql, CommandType commandType, DbParameter[] parameters)
        {
            // Returns null, not an empty table, when the query yields no result set; with several
            // result sets only the first is returned.
            DataTable table = null;
            DataSet dataset = GetDataSet(sSql, commandType, parameters);
            if (dataset != null)
            {
                if (dataset.Tables.Count > 0)
                {
                    table = dataset.Tables[0];
                }
            }
            return table;
        }

        /// <summary>
        /// 返回指定的SQL语句对应的数据集 [DataSet]
        /// </summary>
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public DataSet GetDataSet(string sSql, CommandType commandType, DbParameter[] parameters)
        {
            try
            {
                InitDBConnection();
                //增加參數
                _Command.Parameters.Clear();
                // Parameters are attached before the connection and command text are set; the
                // order does not matter, since nothing runs until Fill.
                AttachParameters(_Command, parameters);
                _Command.Connection = _Connection;
                //设置 SQL 语句
                _Command.CommandText = sSql;
                //設置型態
                _Command.CommandType = commandType;

                //申请记录集空间
                using (DbDataAdapter da = GetNewDataAdapter())
                {
                    // The adapter uses the shared command, so a transaction bound by
                    // BeginTransaction also covers this query.
                    da.SelectCommand = _Command;
                    //取得 DataSet
                    using (DataSet ds = new DataSet())
                    {
                        // Fill leaves an already open connection open, so the instance's
                        // connection stays usable afterwards.
                        da.Fill(ds);
                        return ds;
                    }
                }
            }
            catch (Exception e)
            {
                throw new Exception("[ALDbOperator -> GetDataSet]：" + e.Message);
            }
        }
        #endregion

        #region 静态方法
        /// <summary>
        /// 返回指定的SQL语句对应的数据表 [DataTable]
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>		
        /// <param name="sSql">执行的 SQL 语句</param>
        public static DataTable GetTable(string sConnStr, string sSql)
        {
            using (JcDbOperator db = new JcDbOperator(sConnStr))
            {
                return db.GetTable(sSql);
            }
        }

        /// <summary>
        /// 返回指定的SQL语句对应的数据表 [DataTable]
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>        
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public DataTable GetTable(string sConnStr, string sSql, CommandType commandType, DbParameter[] parameters)
        {
            using (JcDbOperator db = new JcDbOperator(sConnStr))
            {
                return db.GetTable(sSql, commandType, parameters);
            }
        }


        /// <summary>
        /// 返回指定的SQL语句对应的数据集 [DataSet]
        /// </summary>
        /// <param name="sConnStr">数据库连接字符串</param>        
        /// <param name="sSql">执行的 SQL 语句</param>
        /// <param name="commandType">命令类型</param>
        /// <param name="parameters">执行语句中的参数</param>
        public static DataSet GetDataSet(string sConnStr, string sSql, CommandType commandType, DbParameter[] parameters)
        {
            using (JcDbOperator db = new JcDbOperator(sConnStr))
            {
                return db.GetDataSet(sSql, commandType, parameters);
            }
        }
        #endregion

        #region 事务支持
        /// <summary>
        /// 开始事務
        /// </summary>
        public void BeginTransaction()
        {
            // Opens the connection if needed, since a transaction can only be started on an open
            // connection.
            InitDBConnection();
            //初始化 transaction 和 connection
            if (_transaction == null)
                 _transaction = _Connection.BeginTransaction();
            // A second call while a transaction is active reuses it instead of nesting, so one
            // Commit or Rollback ends the work of both calls.
            _Command.Connection = _Connection;
            _Command.Transaction = _transaction;
        }
		
        /// <summary>
        /// 確認事務
        /// </summary>
        public void Commit()
        {
            // Commit and Rollback both require an active transaction from BeginTransaction and
            // throw otherwise.
            if (_transaction == null)
            {
                throw new Exception("[ALDbOperator -> Commit]还未开启事务。");
            }
            _transaction.Commit();
            _transaction.Dispose();
            _transaction = null;
            // Clearing the command's transaction means later statements are no longer tied to the
            // finished transaction.
            if (_Command != null)
                _Command.Transaction = null;
        }

        /// <summary>
        /// 取消事務
        /// </summary>
        public void Rollback()
        {
            if (_transaction == null)
            {
                throw new Exception("[ALDbOperator -> Rollback]事务回滚。");
            }
            _transaction.Rollback();
            _transaction.Dispose();
            _transaction = null;
            if (_Command != null)
                _Command.Transaction = null;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// 附加参数到Command
        /// </summary>
        /// <param name="command">需要附加参数的Command对象</param>
        /// <param name="commandParameters">所要附加的参数</param>
        private static void AttachParameters(DbCommand command, DbParameter[] commandParameters)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (commandParameters != null)
            {
                foreach (DbParameter p in commandParameters)
                {
                    // Null entries in the array are skipped rather than added.
                    if (p != null)
                    {
                        // Check for derived output value with no value assigned
                        if ((p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input) && p.Value == null)
                        {
                            // An Input or InputOutput parameter left with a null Value is sent as
                            // DBNull.Value so the database receives SQL NULL; providers treat a
                            // null Value as if no value were supplied.
                            p.Value = DBNull.Value;
                        }
                        // The collection is cleared at the start of every call, so the same array
                        // can be passed again to later calls on this instance.
                        command.Parameters.Add(p);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化数据库连接
        /// </summary>
        private void InitDBConnection()
        {
            // The comparison ignores case, so "access" and "ACCESS" also select OleDb; every other
            // value selects SqlClient.
            bool blnAccess = _sDBType.Equals("Access", StringComparison.CurrentCultureIgnoreCase);
            //如果还没创建连接，创建之
            if (_Connection == null)
            {
                if (blnAccess)
                {
                    _Connection = new OleDbConnection(_sConnStr);
                }
                else
                {
                    _Connection = new SqlConnection(_sConnStr);
                }
            }
            //如果连接未打开，打开之
            if (_Connection.State == ConnectionState.Closed)
            {
                // Only a Closed connection is reopened; a connection in any other state is left as
                // it is.
                _Connection.Open();
            }
            //如果还没创建 SQL 命令，创建之
            if (_Command == null)
            {
                // The command is created with no connection; each execute method assigns
                // _Connection to it before running.
                if (blnAccess)
                {
                    _Command = new OleDbCommand();
                }
                else
                {
                    _Command = new SqlCommand();
                }
            }
        }

        /// <summary>
        /// 获取新的Adapter对象
        /// </summary>        
        private DbDataAdapter GetNewDataAdapter()
        {
            // Must pick the same provider family as InitDBConnection, since the adapter's
            // SelectCommand is the shared command that method created.
            if (_sDBType.Equals("Access", StringComparison.CurrentCultureIgnoreCase))
            {
                return new OleDbDataAdapter();
            }
            else
            {
                return new SqlDataAdapter();
            }
        }

        /// <summary>
        /// 【静态】按顺序命名为@p0,@p1...的SQL参数,类型随DBType(与连接相同)
        /// </summary>
        public static DbParameter[] GetParams(params object[] values)
        {
            // Reads DBType from the config file, not from any instance, so with the two-argument
            // constructor and a different type the parameter class may not match the connection.
            bool blnAccess = (ConfigurationManager.AppSettings["DBType"] ?? "Access").Equals("Access", StringComparison.CurrentCultureIgnoreCase);
            DbParameter[] parameters = new DbParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // GetParams("a", 5) yields @p0 = "a" and @p1 = 5. OleDb binds parameters by
                // position rather than by name, so for Access the values must follow the order of
                // the placeholders in the SQL.
                parameters[i] = blnAccess ? (DbParameter)new OleDbParameter("@p" + i, values[i]) : new SqlParameter("@p" + i, values[i]);
            }
            return parameters;
        }

        /// <summary>
        /// 【静态】获取服务器格式化日期
        /// </summary>        
        public static string GetDBTime(object oTime)
        {
            DateTime dtTime;
            try
            {
                // Convert.ToDateTime returns DateTime.MinValue for null; any value it cannot
                // convert falls back to the current local time.
                dtTime = Convert.ToDateTime(oTime);
            }
            catch (Exception)
            {
                dtTime = System.DateTime.Now;
            }

            if ((ConfigurationManager.AppSettings["DBType"] ?? "Access").Equals("Access", StringComparison.CurrentCultureIgnoreCase))
            {
                // Access date literals are wrapped in #, SQL Server literals in single quotes, and
                // the date text follows the current culture's format. Unlike
                // JcDbFactory.GetDBTime, this method compares the type name ignoring case.
                return "#" + dtTime.ToString() + "#";
            }
            else
            {
                return "'" + dtTime.ToString() + "'";
            }
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            // The connection is closed before the command and transaction are disposed; an
            // uncommitted transaction is never committed here.
            if (_Connection != null)
            {
                _Connection.Close();
                _Connection.Dispose();
                _Connection = null;
            }
            if (_Command != null)
            {
                _Command.Dispose();
                _Command = null;
            }
            if (_transaction != null)
            {
                _transaction.Dispose();
                _transaction = null;
            }
        }
        #endregion
    }
}
