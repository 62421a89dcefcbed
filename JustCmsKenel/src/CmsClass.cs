/*
 * Renders one channel's categories into an ASP.NET TreeView and loads category rows for that
 * purpose. BuildTree loads every row of the channel through JcClassRSet, links rows to their
 * parents with a DataRelation, then walks down from each root through BuildSubTree, while
 * CreateNode builds each node's markup in the style chosen by TreeStatus. The setters only store
 * fields that CreateNode and the walk read, so they must be set before BuildTree runs. JcClassRSet
 * also loads by ID list or by tree ancestry, and lets client script fetch the children of one
 * parent.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using Ajax;
using Just.DataBase;
using Just.Web;

namespace Just.CmsKenel
{
	/// <summary>
	/// 类目树生成类
	/// </summary>
	public class JcClassTree
	{
		public JcClassTree(TreeView tree, int _iModuleID)
		{
			tvClass = tree;
			iModuleID = _iModuleID;
		}

		private TreeView tvClass = null;
		private int iTreeStatus = 0;
		private int iModuleID = 0;
		private int iExceptClassID = 0;
		private bool isExpanded = true;
		private int iSelectedID = 0;
		private bool isShowSortNum = false;

		#region 属性
		/// <summary>
		/// 状态
		/// </summary>
		public int TreeStatus
		{
			set { iTreeStatus = value; }
		}

		/// <summary>
		/// 排除某个类目
		/// </summary>
		public int ExceptClassID
		{
			set { iExceptClassID = value; }
		}

		/// <summary>
		/// 是否展开
		/// </summary>
		public bool Expanded
		{
			set { isExpanded = value; }
		}

		/// <summary>
		/// SelectedID
		/// </summary>
		private int SelectedID
		{
			set { iSelectedID = value; }
		}

		/// <summary>
		/// 是否显示类目排序
		/// </summary>
		private bool IsShowSortNum
		{
			set { isShowSortNum = value; }
		}
		#endregion

		public void BuildTree()
		{
			// Clearing first makes a repeated call rebuild the tree rather than append to it.
			tvClass.Nodes.Clear();
			JcClassRSet rs = new JcClassRSet();
			rs.LoadByChannelID(iModuleID);
			DataSet ClassSet = rs.DataTable.DataSet;

			//把父编号为0的节点上移级
			foreach (DataRow dbRow in ClassSet.Tables[0].Rows)
			{
				// Roots are stored with ParentID 0. The relation added below creates a foreign key
				// constraint by default, and a ParentID of 0 would need a row with ID 0, so roots
				// get DBNull, which the constraint accepts. Any other ParentID must match an ID
				// among the loaded rows or Add throws.
				if (Convert.ToInt32(dbRow["ParentID"]) == 0)
				{
					dbRow["ParentID"] = System.DBNull.Value;
				}
			}
			//添加关联关系
			ClassSet.Relations.Add("NodeRelation", ClassSet.Tables[0].Columns["ID"], ClassSet.Tables[0].Columns["ParentID"]);

			//添加树节点
			foreach (DataRow dbRow in ClassSet.Tables[0].Rows)
			{
				// Only rows turned into DBNull are roots; a row whose ID equals ExceptClassID is
				// skipped together with all its descendants, because BuildSubTree is never called
				// for it.
				if (dbRow.IsNull("ParentID") && Convert.ToInt32(dbRow["ID"]) != iExceptClassID)
				{
					TreeNode node = CreateNode(Convert.ToString(dbRow["ID"]), Convert.ToString(dbRow["Title"]), Convert.ToString(dbRow["SortNum"]));
					tvClass.Nodes.Add(node);

					BuildSubTree(dbRow, node);
				}
			}
		}

		private void BuildSubTree(DataRow dbRow, TreeNode node)
		{
			// GetChildRows follows the NodeRelation added in BuildTree, returning rows whose
			// ParentID equals this row's ID; recursion goes as deep as the category nesting.
			foreach (DataRow row in dbRow.GetChildRows("NodeRelation"))
			{
				if (Convert.ToInt32(row["ID"]) != iExceptClassID)
				{
					TreeNode newNode = CreateNode(Convert.ToString(row["ID"]), Convert.ToString(row["Title"]), Convert.ToString(row["SortNum"]));
					node.ChildNodes.Add(newNode);
					BuildSubTree(row, newNode);
				}
			}
		}

		private TreeNode CreateNode(string sID, string sTitle, string sSortNum)
		{
			TreeNode node = new TreeNode();
			// Prefixes the icon image paths in the management markup.
			string sRootPath = JcWeb.GetAppSetting("RootPath");
			// Any status other than 0 or 1 returns a node with no text and no link.
			switch (iTreeStatus)
			{
				case 0://CmsClass管理
					// Placeholders: {0} is the class ID, {1} the title, {2} the module ID used as
					// the channelid query value, {3} RootPath for the icons, {4} the optional grey
					// sort label. The delete link asks for confirmation before it is followed.
					node.Text = string.Format("{1}&nbsp;&nbsp;{4}&nbsp;&nbsp;<span class=\"btn\"><a href=\"Admin_Class.aspx?channelid={2}&type=edit&ClassID={0}\"><img src=\"{3}skin/just/icon/edit.gif\" border=\"0\" alt=\"edit\" style=\"margin-bottom:-2px;\"></a>&nbsp;&nbsp;<a href=\"Admin_Class.aspx?channelid={2}&type=del&ClassID={0}\" onclick=\"return confirm('是否确定删除该分类及其所有子类？')\"><img src=\"{3}skin/just/icon/del.gif\" border=\"0\" alt=\"del\" style=\"margin-bottom:-2px;\"></a></span>"
						, sID, sTitle, iModuleID.ToString(), sRootPath, isShowSortNum == true ? "&nbsp;&nbsp;<span class=\"greyText\">(排序:" + sSortNum + ")</span>" : "");
					// A javascript: URL makes the node render as a link that does nothing, instead
					// of the TreeView's default select postback.
					node.NavigateUrl = "javascript:";
					node.Expanded = true;
					break;
				case 1://【选择CmsClass的JS控件】
					// The span id joins the tree's UniqueID and the class ID, so two trees on one
					// page yield distinct ids; a click calls the client function SelectClass with
					// the ID and the span.
					node.Text = string.Format("<span id=\"_ClassSpan{2}\" onclick=\"SelectClass({0}, this)\">{1}&nbsp;&nbsp;{3}</span>"
						, sID, sTitle, tvClass.UniqueID + "_" + sID, isShowSortNum == true ? "&nbsp;&nbsp;<span class=\"greyText\">(排序:" + sSortNum + ")</span>" : "");
					// Packs ID, title and sort number with |JUST| separators, e.g. ID 12, title
					// News and sort 3 give 12|JUST|News|JUST|3.
					node.Value = sID + "|JUST|" + sTitle + "|JUST|" + sSortNum;
					node.NavigateUrl = "javascript:";
					node.Expanded = isExpanded;
					break;
			}
			return node;
		}
	}

	/// <summary>
	/// 栏目记录集
	/// </summary>
	public class JcClassRSet : JcRSet
	{
		public JcClassRSet()
		{
			this.JTableName = "JT_Class";
		}

		/// <summary>
		/// 根据频道ID查询栏目
		/// </summary>
		/// <param name="iChannelID"></param>
		public void LoadByChannelID(int iChannelID)
		{
			this.LoadWith(" ChannelID=" + iChannelID.ToString(), "sortNum desc");
		}

		/// <summary>
		/// 根据频道ID和栏目ID列表查询栏目
		/// </summary>
		/// <param name="iChannelID"></param>
		/// <param name="sClassIDList"></param>
		public void LoadByChannelID(int iChannelID, string sClassIDList)
		{
			// Accepts only digits and commas, e.g. 3,5,8. Any other text, including an empty
			// string, falls back to the filter ChannelID=-1 with no sort; a null list throws in
			// Regex.IsMatch.
			if (Regex.IsMatch(sClassIDList, @"^[\d\,]+$"))
				LoadWith(" ChannelID=" + iChannelID.ToString() + " and ID in (" + sClassIDList + ")", "sortNum desc");
			else
				LoadWith(" ChannelID=-1", "");
		}

		/// <summary>
		/// 根据频道ID和栏目ID查询栏目
		/// </summary>
		/// <param name="iChannelID"></param>
		/// <param name="iClassID"></param>
		public void LoadByChannelID(int iChannelID, int iClassID)
		{
			// Matches rows whose Tree text holds the ID between pipes, e.g. ID 5 matches |1|5|9|
			// but not |15|.
			this.LoadWith(" ChannelID=" + iChannelID.ToString() + " and Tree Like '%|" + iClassID.ToString() + "|%'", "sortNum desc");
		}

		#region 与AJAX相关的方法
		/// <summary>
		/// 根据父ID获取栏目
		/// </summary>
		/// <param name="iChannelID">频道ID</param>
		/// <param name="iParentID">父栏目ID</param>
		/// <returns>子栏目相关信息</returns>
		[AjaxMethod()]
		public static DataTable GetClassByParentID(int iChannelID, int iParentID)
		{
			// Marked AjaxMethod so client script can call it; it returns only the direct children
			// of iParentID, and 0 returns the roots as stored.
			JcClassRSet rs = new JcClassRSet();
			rs.LoadWith(" ChannelID=" + iChannelID.ToString() + " and ParentID=" + iParentID.ToString(), "sortNum desc");
			return rs.DataTable;
		}
		#endregion
	}
}
