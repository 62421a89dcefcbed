/*
 * Collects column-name and value pairs in a Hashtable and turns them into SQL fragments checked
 * against a DataTable's schema. Only keys that are also columns of that table reach the output.
 * Int columns are written bare, and other columns are written as single-quoted text with inner
 * quotes doubled. Callers build the pairs with AddNew and Remove, then call JoinUpdateQuery or
 * JoinInsertQuery.
 */
using System;
using System.Data;
using Just.Utility;
using System.Collections;

namespace Just.Data
{
    /// <summary>
    /// 动态拼音所设置的数据列，目的是防止修改数据时提交了未设置的表单列
    /// </summary>
    public class JcDataColumn
    {
        /// <summary>
        /// Maps key to value. No value is ever null, because AddNew replaces null with an empty
        /// string before storing it.
        /// </summary>
        private Hashtable hashCols;
        private DataTable dataTable;

        /// <summary>
        /// 构造一个JcDataColumn实例
        /// </summary>
        /// <param name="table">所对应的数据表</param>
        public JcDataColumn(DataTable table){
            hashCols=new Hashtable();
            dataTable = table;
        }

        /// <summary>
        /// 向Hashtable添加键和值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public void AddNew(string key, object value){
            //防止对空值操作时产生异常
            if(value == null)
                value="";
            // A repeated key overwrites the earlier value instead of throwing.
            if(hashCols.Contains(key))
                hashCols[key]=value;
            else
                hashCols.Add(key,value);
        }

        /// <summary>
        /// 向Hashtable移除某个键
        /// </summary>
        /// <param name="key"></param>
        public void Remove(string key){
            if(hashCols.Contains(key))
                hashCols.Remove(key);
        }

        /// <summary>
        /// 为update操作生成子句
        /// </summary>
        /// <returns></returns>
        public string JoinUpdateQuery(){
            string upQuery="";
            DataColumnCollection Cols=dataTable.Columns;
            try {
                foreach(string key in hashCols.Keys) {
                    // Keys that are not columns of dataTable are skipped. Example: {Name: O'Neil}
                    // on a string column gives Name='O''Neil',.
                    if(Cols.Contains(key) && hashCols.Contains(key)) {
                        if(Cols[key].DataType == typeof(int))
                            upQuery += key.ToString()+"="+JcString.GetNum(hashCols[key].ToString(),"0") +",";
                        else
                            upQuery += key.ToString()+"='"+hashCols[key].ToString().Replace("'","''") +"',";
                    }
                }
                // Drops the trailing comma. If no key matched a column, upQuery is empty and
                // Substring(0,-1) throws ArgumentOutOfRangeException.
                return upQuery.Substring(0,upQuery.Length-1);
            }
            catch(Exception e) {
                throw e;
            }
        }

        /// <summary>
        /// 为insert操作生成
        /// </summary>
        /// <returns></returns>
        public string[] JoinInsertQuery(){
            string[] insQuery=new string[2];//0-列名，1-相对应的值
            DataColumnCollection Cols=dataTable.Columns;
            try {
                foreach(string key in hashCols.Keys) {
                    if(Cols.Contains(key) && hashCols.Contains(key)) {
                        // Empty values, including nulls stored as "" by AddNew, are left out of
                        // both lists.
                        if(hashCols[key].ToString().Length >0) {
                            if(Cols[key].DataType == typeof(int))
                                insQuery[1] += Convert.ToInt32(hashCols[key]).ToString()+",";
                            else
                                insQuery[1] += "'"+hashCols[key].ToString().Replace("'","''")+"',";
                            // The name and its value are appended in the same iteration, so
                            // elements 0 and 1 stay aligned even though Hashtable order is
                            // unspecified. Example: {Id:5, Name:A} yields Id,Name and 5,'A'.
                            insQuery[0] +=key+",";
                        }
                    }
                }
                // If nothing was appended, insQuery[0] is still null and this line throws
                // NullReferenceException.
                insQuery[0] = insQuery[0].Substring(0,insQuery[0].Length -1);
                insQuery[1] = insQuery[1].Substring(0,insQuery[1].Length -1);
            }
            catch(Exception e) {
                throw e;
            }
            return insQuery;
        }
    }
}
