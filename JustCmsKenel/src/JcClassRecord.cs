/*
 * Maintains the JT_Class category hierarchy, where each row's Tree column holds the pipe-delimited
 * ID path from the root down to that row. For example, class 12 under 5 under 1 has the path
 * "|1|5|12|". AddNewClass inserts a class and builds its path from the parent's path. UpdateClass
 * rewrites a class, then RepairClassByID rebuilds the paths of that class and its descendants
 * through RepairSubTree and UpdateTree. DelClass removes a whole subtree by matching the path.
 */
namespace Just.CmsKenel
{
    #region 命名空间引用

    using System.Data;
    using System;

    using Just.DataBase;
    using Just.Utility;

    #endregion

    /// <summary>
    /// 类说明：分类信息操作类
    /// </summary>
    public class JcClassRecord : JcRecord 
    {
        #region 公开方法

        /// <summary>
        /// 功能说明：构造函数
        /// </summary>
        public JcClassRecord(int iID)
        {
            this.JTableName = "JT_Class";
            this.JKeyValue = iID;
        }

        /// <summary>
        /// 功能说明：根据ID获取类别名称
        /// </summary>
        /// <returns></returns>
        public string GetClassName()
        {
            this.FillTable();
            // A missing row yields a fixed fallback title instead of an exception.
            if (this.EOF) return "未知分类";
            else return Convert.ToString(this["Title"]);
        }

        /// <summary>
        /// 功能说明：组合新建类别的SQL语句
        /// </summary>
        public void AddNewClass(int iChannelID, int iParentID, string sClassName, int iSortNum)
        {
            try
            {
                JcClassRecord rec = new JcClassRecord(0);
                rec.FillTable();
			    rec["ParentID"]=iParentID;
			    rec["Title"]=sClassName;
			    rec["SortNum"]=iSortNum;
                rec["ChannelID"] = iChannelID;
			    rec.Insert();

                // The new class's ID is taken as the last record ID of JT_Class, read after the
                // insert.
                int iMaxID = JcRecord.GetLastRecordID("JT_Class");
                string sTree="";

                JcClassRecord recItem = new JcClassRecord(iParentID); 
                recItem.FillTable();
                // With parent Tree "|1|5|" and new ID 12, the path becomes "|1|5|12|". If the
                // parent is not found, for example ParentID 0, the result is the root path "|12|".
                if (!recItem.EOF)  
                {
                    sTree=recItem["Tree"].ToString()+iMaxID.ToString()+"|";
                }
                else 
                {
                    sTree="|"+iMaxID.ToString()+"|";	
                }
                UpdateTree(iMaxID, sTree);
            }
            catch (Exception err)
            {
                throw new Exception("添加新类别时出错："+err.Message);
            }
        }

        /// <summary>
        /// 功能说明：组合修改类别的SQL语句
        /// </summary>
        public void UpdateClass(int iClassID,int iParentID,string sClassName,int iSortNum)
        {
            try
            {
                JcClassRecord rec = new JcClassRecord(iClassID);
			    rec.FillTable();
			    rec["ParentID"]=iParentID;
			    rec["Title"]=sClassName;
			    rec["SortNum"]=iSortNum;
			    rec.Update();

                // ParentID may have changed, so the paths of this class and everything below it
                // are rebuilt.
                RepairClassByID(iClassID);
            }
            catch (Exception err)
            {
                throw new Exception("修改类别时出错："+err.Message);
            }
        }

        /// <summary>
        /// 功能说明：组合删除类别的SQL语句
        /// </summary>
        public static void DelClass(int iClassID) 
        {
	        // Every row whose path contains |id| is deleted, which covers the class and all its
	        // descendants. The pipes keep ID 5 from matching "|1|15|".
	        JcDbFactory.ExecuteNonQuery("Delete from JT_Class Where Tree Like '%|" + iClassID.ToString() + "|%'");
        }

        /// <summary>
        /// 功能说明：修复指定类别 [不修复该类所对应的文章信息中所采用的类别字段;该类的孩子等等一系列]
        /// </summary>
        /// <param name="iClassID">类别ID</param>
        public void RepairClassByID(int iClassID)
        {
            try
            {
                string sTree="|"+iClassID.ToString()+"|";

                JcClassRSet rs = new JcClassRSet();
                // The old paths still contain |id|, so this loads the class and its current
                // descendants even after its parent has changed.
                rs.LoadWith(" Tree Like '%|" + iClassID.ToString() + "|%'", "");
                if(!rs.EOF){
                    DataSet ds = rs.DataTable.DataSet;
                    foreach (DataRow childrow in ds.Tables[0].Rows)
                    {
                        // A root class (ParentID 0) keeps the path "|id|" that was set above.
                        if (Convert.ToInt32(childrow["ParentID"]) == 0)
                        {
                            childrow["ParentID"] = System.DBNull.Value;
                        }
                        else if (Convert.ToInt32(childrow["ID"]) == iClassID)
                        {
                            // For a target that is not a root, the new path extends its parent's
                            // path; a missing parent leaves "|id|".
                            JcClassRecord recParent = new JcClassRecord(Convert.ToInt32(childrow["ParentID"]));
						    recParent.FillTable();
						    if(!recParent.EOF)
						    {
							    sTree=recParent["Tree"].ToString()+iClassID.ToString()+"|";
						    }
                            // The target's ParentID is nulled only in the loaded DataSet, which
                            // makes it the starting row for the walk. The database ParentID is not
                            // written here.
                            childrow["ParentID"] = System.DBNull.Value;
                        }
                    }
                    // The relation links each row to its children by ParentID, so RepairSubTree
                    // can walk down from the target.
                    ds.Relations.Add("ClassRelation",ds.Tables[0].Columns["ID"],ds.Tables[0].Columns["ParentID"]);
                    foreach (DataRow childrow in ds.Tables[0].Rows)
                    {
                        if (childrow.IsNull("ParentID"))
                        {
                            this.UpdateTree(iClassID, sTree);
                            this.RepairSubTree(childrow, sTree);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception("修复指定类别的目录树时出错：" + err.Message);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 功能说明：修复子目录树
        /// </summary>
        /// <param name="rowParent">父节点对应的行</param>
        /// <param name="sTree">父节点对应的树</param>
        private void RepairSubTree(DataRow rowParent,string sTree)
        {
            try
            {
                DataRow childrow;
			    string tree;
                foreach (DataRow rowChild in rowParent.GetChildRows("ClassRelation"))
                {
                    childrow = rowChild;
                    tree = sTree + childrow["id"].ToString() + "|";
                    // Each child's path is its parent's path plus its own ID, and it is written
                    // before recursing, so the depth-first walk updates the whole subtree.
                    this.UpdateTree(Convert.ToInt32(childrow["id"]), tree);
                    this.RepairSubTree(childrow, tree);
                }
            }
            catch (Exception err)
            {
                throw new Exception("修复子目录树时出错：" + err.Message);
            }
        }

        /// <summary>
        /// 功能说明：执行修复类目录树的操作
        /// </summary>
        private void UpdateTree(int iClassID,string sTree) 
        {
            try
            {
                JcClassRecord rec = new JcClassRecord(iClassID);
			    rec.FillTable();
			    // An ID with no row is skipped silently, and only the Tree column is written.
			    if (!rec.EOF)
			    {
				    rec["Tree"]=sTree;
				    rec.Update();
			    }
            }
            catch (Exception err)
            {
                throw new Exception("刷新指定类别的树时出错："+err.Message);
            }
        }

        #endregion
    }
}
