using System;
using System.Data;
using System.Data.Common;
using Just.Data;

namespace Just.DataBase
{
    /// <summary>
    /// JcDbBase 的摘要说明。
    /// </summary>
    public abstract class JcDbBase
    {
        /// <summary>
        /// 连接数据库的串
        /// </summary>
        protected string JConnStr;
        /// <summary>
        /// 要执行的SQL语句
        /// </summary>
        protected string JQuery;
        /// <summary>
        /// 存放查询的结果
        /// </summary>
        protected DataSet JDataSet;
        /// <summary>
        /// 数据适配器
        /// </summary>
        protected DbDataAdapter JDataAdapter;

        /// <summary>
        /// 执行语句
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public abstract int Execute(string query);
        /// <summary>
        /// 统计记录
        /// </summary>
        /// <param name="sQuery"></param>
        /// <returns></returns>
        public abstract int GetCount(string sQuery);
        /// <summary>
        /// 执行查询语句,并用得到的结果集填充DataSet
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public abstract int OpenRset(string query);
        /// <summary>
        /// 重新执行上次的查询
        /// </summary>
        /// <returns></returns>
        public abstract int Reload();

        /// <summary>
        /// 按列名得到记录
        /// </summary>
        public JcDbItemParse this[string index]{
            get{
                //得到当前记录的具体指
                object columnValue;
                try{
                    // Reads row JCurrIndex of the first table only. Other tables in JDataSet are
                    // never reached through this indexer.
                    columnValue = JDataSet.Tables[0].Rows[JCurrIndex][index];
                }
                catch(ArgumentException e){
                    // Failures do not propagate. The error text becomes the value handed to
                    // JcDbItemParse, so callers receive a message string where they expected data.
                    columnValue = "找不到索引["+index+"]对应的内容:"+e.Message;
                }
                catch(Exception ex){
                    // Covers a missing table and a row index past the end, which both fail on the
                    // lookup above.
                    columnValue="记录为空,或:"+ex.Message;
                }
                return new JcDbItemParse(columnValue);
			}
		}
        /// <summary>
        /// 第一个结果表的默认视图
        /// </summary>
        public DataView DataSource{
            // Needs at least one filled table. With none, Tables[0] throws
            // IndexOutOfRangeException.
            get { return JDataSet.Tables[0].DefaultView; }
        }
        /// <summary>
        /// 结果集中是否没有记录
        /// </summary>
        public bool EOF{
            get{
                // True when no table exists or the first table has no rows. It does not depend on
                // JCurrIndex.
                if(JDataSet.Tables.Count>0 && JDataSet.Tables[0].Rows.Count>0)
                    return false;
                else
                    return true;
            }
        }
        /// <summary>
        /// 当前的Result所对应的Table
        /// </summary>
        public DataTable CurrentTable{
            get{return JDataSet.Tables[0];}
        }
        /// <summary>
        /// 得到当前的DataAdapter
        /// </summary>
        public DbDataAdapter DataAdapter{
            get{return JDataAdapter;}
        }
        /// <summary>
        /// 当前的行
        /// </summary>
        public int CurrIndex{
            // Write-only and unchecked. An out-of-range index shows up only as error text from the
            // indexer.
            set { JCurrIndex = value; }
        }
        /// <summary>
        /// 当前行的索引
        /// </summary>
        protected int JCurrIndex = 0;
        /// <summary>
        /// Indicates whether the table is ending.
        /// </summary>
        protected bool eof=true;
        /// <summary>
        /// 开始事务
        /// </summary>
        public abstract void BeginTransaction();
        /// <summary>
        /// 提交事务
        /// </summary>
        public abstract void Commit();
        /// <summary>
        /// 回滚事务
        /// </summary>
        public abstract void Rollback();
        /// <summary>
        /// 关闭连接并释放资源
        /// </summary>
        public abstract void DisposeConn();
    }
}
