/*
 * Runs SQL Server statements with the connection string from AppSettings["ConnStr"], in two ways.
 * An instance opens one connection in its constructor and keeps it open. It reuses a single
 * command and data adapter for Execute, OpenRset, Reload and GetCount, each of which replaces the
 * command text and JQuery, and DisposeConn must be called to close it. The static ExecuteNonQuery
 * and ExecuteScalar open and dispose their own connection on each call.
 */
using System;
using System.Data.SqlClient;
using System.Configuration;

namespace Just.DataBase
{
    /// <summary>
    /// JcSqlDb: JcOleDb对应的SQL Server操作类,连接串取自AppSettings["ConnStr"]
    /// </summary>
    public class JcSqlDb:JcDbBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcSqlDb(){
            JConnStr = getConnStr();
            InitDbConn("");
        }
        /// <summary>
        /// 使用查询语句构造并填充结果集
        /// </summary>
        public JcSqlDb(string query){
            JConnStr = getConnStr();
            JQuery = query;
            // With a query, the constructor fills JDataSet at once, so the results are ready
            // without calling OpenRset.
            InitDbConn(query);
        }

        void InitDbConn(string query){
            JDbConnection = new SqlConnection(JConnStr);
            JDbConnection.Open();
            JDbCommand = new SqlCommand(query,JDbConnection);
            // The adapter wraps this same command, so any later change to CommandText also changes
            // what Fill runs.
            JDataAdapter = new SqlDataAdapter(JDbCommand);
            JDataSet = new System.Data.DataSet();
            if(query.Length>0)
                JDataAdapter.Fill(JDataSet);
        }

        private SqlConnection JDbConnection;
        private SqlCommand JDbCommand;

        /// <summary>
        /// 执行Insert,Delete或Update等Sql语句
        /// </summary>
        public override int Execute(string query){
            try{
                JQuery = query;
                JDbCommand.CommandText = query;
                return JDbCommand.ExecuteNonQuery();
            }
            catch(Exception ex){
                // Failures are rethrown as a plain Exception whose message carries the SQL and the
                // original message. The original exception is not attached.
                throw new Exception("[JcSqlDb.Execute]执行SQL:["+query+"]出错;"+ex.Message);
            }
        }

        /// <summary>
        /// 打开Recordset集合，查询表格
        /// </summary>
        public override int OpenRset(string query){
            try{
                JQuery = query;
                JDbCommand.CommandText = query;
                // Tables are cleared first so that each call leaves only this query's results.
                // Fill returns the number of rows added.
                JDataSet.Tables.Clear();
                return JDataAdapter.Fill(JDataSet);
            }
            catch(Exception e){
                throw new Exception("[JcSqlDb.OpenRset]执行["+query+"]中出错"+e.Message);
            }
        }

        /// <summary>
        /// 刷新开始调用本构造函数的查询
        /// </summary>
        public override int Reload(){
            // JQuery holds the last SQL run by any instance method, not only the constructor's, so
            // this repeats whatever ran last.
            JDbCommand.CommandText = JQuery;
            JDataSet.Tables.Clear();
            return JDataAdapter.Fill(JDataSet);
        }

        /// <summary>
        /// 得到系统所使用的连接
        /// </summary>
        public static string getConnStr(){
            return ConfigurationManager.AppSettings["ConnStr"];
        }

        /// <summary>
        /// 在没有数据填充的情况下执行一条SQL语句
        /// </summary>
        public static int ExecuteNonQuery(string query){
            try{
                using(SqlConnection conn = new SqlConnection(getConnStr()))
                using(SqlCommand cmd = new SqlCommand(query,conn)){
                    conn.Open();
                    return cmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex){
                throw new Exception("执行一个查询：SQL("+query+")"+ex.Message);
            }
        }

        /// <summary>
        /// 执行一条统计语句并返回整数结果
        /// </summary>
        public static int ExecuteScalar(string query){
            try{
                using(SqlConnection conn = new SqlConnection(getConnStr()))
                using(SqlCommand cmd = new SqlCommand(query,conn)){
                    conn.Open();
                    // A query that returns no rows gives null, which Convert.ToInt32 turns into 0.
                    // A NULL column value gives DBNull, which throws.
                    return Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch(Exception ex){
                throw new Exception("执行一个统计时出错：SQL("+query+")"+ex.Message);
            }
        }

        /// <summary>
        /// 关闭数据库连接传,释放内存
        /// </summary>
        public override void DisposeConn(){
            // Members are disposed in the reverse order of their creation, and the connection is
            // closed before it is disposed.
            if (JDataSet!=null)
                JDataSet.Dispose();
            if (JDataAdapter!=null)
                JDataAdapter.Dispose();
            if (JDbCommand!=null)
                JDbCommand.Dispose();
            if(JDbConnection!=null){
                JDbConnection.Close();
                JDbConnection.Dispose();
            }
        }

        /// <summary>
        /// 统计记录
        /// </summary>
        public override int GetCount(string sQuery){
            JQuery = sQuery;
            JDbCommand.CommandText = sQuery;
            // Runs on the open instance connection, and its errors propagate without being
            // rewrapped.
            return Convert.ToInt32(JDbCommand.ExecuteScalar());
        }

        public override void BeginTransaction(){
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Commit(){
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Rollback(){
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
