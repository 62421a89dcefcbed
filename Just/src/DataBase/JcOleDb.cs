/*
 * Implements JcDbBase over OLE DB. Each instance opens one connection when it is constructed and
 * keeps a single command and adapter for its whole life. Execute, OpenRset, GetCount and Reload
 * all reuse that command by changing its CommandText. OpenRset and Reload clear the DataSet and
 * refill it, so Tables[0] always holds the latest result, which the base indexer, EOF and
 * DataSource read. The static methods open and close their own connection per call. The instance
 * connection stays open until DisposeConn is called.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Configuration;

namespace Just.DataBase
{
    /// <summary>
    /// JcOleDb 的摘要说明。
    /// </summary>
    public class JcOleDb:JcDbBase
    {

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public JcOleDb(){
            JConnStr = getConnStr();
            InitDbConn("");
        }
        /// <summary>
        /// 使用查询语句构造并填充结果集
        /// </summary>
        public JcOleDb(string query){
            JConnStr = getConnStr();
            JQuery = query;
            InitDbConn(query);
        }
        #endregion

        #region Init相关
        /// <summary>
        /// 初始化连接
        /// </summary>
        /// <param name="query"></param>
        void InitDbConn(string query){
            JDbConnection =new OleDbConnection(getConnStr());
            JDbConnection.Open();
            // The adapter's select command is this same object, so setting JDbCommand.CommandText
            // also changes what JDataAdapter.Fill runs. OpenRset and Reload depend on this.
            JDbCommand = new OleDbCommand(query,JDbConnection);
            JDataAdapter=new OleDbDataAdapter(JDbCommand);
            JDataSet = new System.Data.DataSet();
            // Fill runs only for a non-empty query, so the parameterless constructor leaves the
            // DataSet with no tables.
            if(query.Length>0)
                JDataAdapter.Fill(JDataSet);
        }

        private OleDbConnection JDbConnection;
        private OleDbCommand JDbCommand;
        #endregion

        #region 查询相关方法（Execute,OpenRset,Reload）
        /// <summary>
        /// 执行Insert,Delete或Update等Sql语句
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <returns>返回整数</returns>
        public override int Execute(string query){
            try{
                JQuery = query;
                JDbCommand.CommandText = query;
                // Returns the number of rows affected reported by the provider.
                return JDbCommand.ExecuteNonQuery();
            }
            catch(Exception ex){
                // The rethrown message carries the method tag, the SQL text and the original
                // message.
                throw new Exception("[JcOleDb.Execute]执行SQL:["+query+"]出错;"+ex.Message);
            }
        }

        /// <summary>
        /// 打开Recordset集合，查询表格
        /// </summary>
        /// <param name="query">SQL语句</param>
        /// <returns>返回整数</returns>
        public override int OpenRset(string query){
            try{
                JQuery = query;
                JDbCommand.CommandText = query;
                // Clearing first makes Fill create a fresh Tables[0] instead of merging new rows
                // into the previous result. Fill returns the number of rows added.
                JDataSet.Tables.Clear();
                return JDataAdapter.Fill(JDataSet);
            }
            catch(Exception e){
                throw new Exception("[JcOleDb.OpenRset]执行["+query+"]中出错"+e.Message);
            }
        }

        /// <summary>
        /// 刷新开始调用本构造函数的查询
        /// </summary>
        /// <returns></returns>
        public override int Reload(){
            // JQuery holds whichever statement Execute, OpenRset or GetCount set last, so after an
            // Execute call Reload sends that statement to Fill.
            JDbCommand.CommandText = JQuery;
            JDataSet.Tables.Clear();
            return JDataAdapter.Fill(JDataSet);
        }
        #endregion

        #region Static方法(getConnStr,ExecuteNonQuery,ExecuteScalar)
        /// <summary>
        /// 得到系统所使用的连接
        /// </summary>
        /// <returns></returns>
        public static string getConnStr(){
            // The database file path comes from the ConnStr app setting, mapped through
            // Server.MapPath. This requires HttpContext.Current, so it works only while handling a
            // web request.
            return "Provider=Microsoft.Jet.OLEDB.4.0;"+"Data Source="+HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["ConnStr"]);
        }
        /// <summary>
        /// 在没有数据填充的情况下执行一条SQL语句
        /// </summary>
        /// <param name="query">任何合法的SQL语句</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string query){
            OleDbConnection MyDbConn = null;
            OleDbCommand MyCmd = null;
            try{
                MyDbConn = new OleDbConnection(getConnStr());
                MyDbConn.Open();
                MyCmd = new OleDbCommand(query,MyDbConn);
                int ret = MyCmd.ExecuteNonQuery();
                return ret;
            }
            catch(Exception ex){
                throw new Exception("执行一个查询：SQL("+query+")"+ex.Message);
            }
            finally {
                // Runs whether the statement succeeded or threw, so the per-call connection never
                // outlives the call.
                if(null!=MyCmd)
                    MyCmd.Dispose();
                if(null!=MyDbConn){
                    MyDbConn.Close();
                    MyDbConn.Dispose();
                }
            }
        }

        /// <summary>
        /// 执行一条统计语句并返回整数结果
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static int ExecuteScalar(string query){
            OleDbConnection MyDbConn = null;
            OleDbCommand MyCmd = null;
            try{
                MyDbConn = new OleDbConnection(getConnStr());
                MyDbConn.Open();
                MyCmd = new OleDbCommand(query,MyDbConn);
                // Reads the first column of the first row. No rows gives null, which
                // Convert.ToInt32 turns into 0. A DBNull result throws InvalidCastException and is
                // rewrapped below.
                int ret = Convert.ToInt32(MyCmd.ExecuteScalar());
                return ret;
            }
            catch(Exception ex){
                throw new Exception("执行一个统计时出错：SQL("+query+")"+ex.Message);
            }
            finally {
                if(null!=MyCmd)
                    MyCmd.Dispose();
                if(null!=MyDbConn){
                    MyDbConn.Close();
                    MyDbConn.Dispose();
                }
            }
        }
        #endregion

        #region 清除相关对象
        /// <summary>
        /// 关闭数据库连接传,释放内存
        /// </summary>
        public override void DisposeConn(){
            // Releases in the order dataset, adapter, command, connection. After this call the
            // instance cannot run further queries.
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
        #endregion

        #region 统计记录
        /// <summary>
        /// 统计记录
        /// </summary>
        /// <returns></returns>
        public override int GetCount(string sQuery){
            // This also overwrites JQuery, so a later Reload runs this count statement.
            JQuery = sQuery;
            JDbCommand.CommandText = sQuery;
            return Convert.ToInt32(JDbCommand.ExecuteScalar());
        }
        #endregion

        #region 事务处理

        public override void BeginTransaction(){
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Commit(){
            throw new Exception("The method or operation is not implemented.");
        }

        public override void Rollback(){
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
