/*
 * Renders a category tree from a DataSet, either as a <select> with indented options or as nested
 * lists of checkboxes. GetNodes flattens the table into a pre-order string array of ID, title and
 * depth triples. OnPreRender also saves that array in view state, so a postback without a new
 * DataSource can still render the tree. Rendering reads the triples and marks the items found in
 * Value as selected or checked, and LoadPostData writes the posted choice back into Value.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Just.WebControls.Tree
{
    /// <summary>
    /// 分类树:数据源为ID/ParentID/Title行的DataSet,按父子关系嵌套呈现。
    /// Select模式为下拉框(按层级缩进),提交值即Value;
    /// checkBox模式为复选框,以 UniqueID + "_NodeValue" 为名提交所选ID(逗号分隔),Value为已选ID列表。
    /// </summary>
    public class JcTree : WebControl, IPostBackDataHandler
    {
        public enum emTreeMode
        {
            Select,
            checkBox
        }

        /// <summary>
        /// Not kept in view state, so it is only available in the request that sets it.
        /// </summary>
        private DataSet dataSource;
        /// <summary>
        /// 数据源,表中有ID、ParentID、Title列;ParentID不在表中的行为顶级
        /// </summary>
        public DataSet DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        /// <summary>
        /// 选中的ID(checkBox模式为逗号分隔的ID列表)
        /// </summary>
        public string Value
        {
            get { return (string)ViewState["Value"] ?? ""; }
            set { ViewState["Value"] = value; }
        }

        /// <summary>
        /// 不显示的ID(连同其子类)
        /// </summary>
        public int ExceptID
        {
            get { return ViewState["ExceptID"] == null ? 0 : (int)ViewState["ExceptID"]; }
            set { ViewState["ExceptID"] = value; }
        }

        public emTreeMode TreeMode
        {
            get { return ViewState["TreeMode"] == null ? emTreeMode.Select : (emTreeMode)ViewState["TreeMode"]; }
            set { ViewState["TreeMode"] = value; }
        }

        /// <summary>
        /// checkBox模式下子类是否展开,默认展开
        /// </summary>
        public bool Expanded
        {
            get { return ViewState["Expanded"] == null || (bool)ViewState["Expanded"]; }
            set { ViewState["Expanded"] = value; }
        }

        /// <summary>
        /// Select模式的第一项文字(如"所有栏目"),为空时没有这一项
        /// </summary>
        public string DefaultText
        {
            get { return (string)ViewState["DefaultText"] ?? ""; }
            set { ViewState["DefaultText"] = value; }
        }

        /// <summary>
        /// Select模式第一项的值(如"-1"、"0")
        /// </summary>
        public string DefaultValue
        {
            get { return (string)ViewState["DefaultValue"] ?? ""; }
            set { ViewState["DefaultValue"] = value; }
        }

        /// <summary>
        /// 按先序排列的节点,每个节点三项:ID、标题、层级
        /// </summary>
        private string[] GetNodes()
        {
            // Without a data source, the triples cached by OnPreRender on an earlier request are
            // used, or an empty array if there are none.
            if (dataSource == null || dataSource.Tables.Count == 0)
                return (string[])ViewState["Nodes"] ?? new string[0];
            DataTable table = dataSource.Tables[0];
            HashSet<string> ids = new HashSet<string>();
            foreach (DataRow row in table.Rows)
                ids.Add(Convert.ToString(row["ID"]));
            List<string> nodes = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                // A row is a root when its ParentID matches no ID in the table. Rows (1,0,A),
                // (2,1,B), (3,0,C) give roots 1 and 3 and the array 1,A,0, 2,B,1, 3,C,0.
                if (!ids.Contains(Convert.ToString(row["ParentID"])))
                    AddNode(table, row, 0, nodes);
            }
            return nodes.ToArray();
        }

        private void AddNode(DataTable table, DataRow row, int iDepth, List<string> nodes)
        {
            string sID = Convert.ToString(row["ID"]);
            // IDs are compared as text with ExceptID, which is 0 by default, and a match skips the
            // row together with its whole subtree.
            if (sID == ExceptID.ToString()) return;
            nodes.Add(sID);
            nodes.Add(Convert.ToString(row["Title"]));
            nodes.Add(iDepth.ToString());
            // Every row is scanned for children of each node, so children appear in table order.
            foreach (DataRow child in table.Rows)
            {
                if (Convert.ToString(child["ParentID"]) == sID)
                    AddNode(table, child, iDepth + 1, nodes);
            }
        }

        /// <summary>
        /// 取得树的HTML
        /// </summary>
        public string GetTreeHtml()
        {
            string[] nodes = GetNodes();
            StringBuilder sb = new StringBuilder();
            string sClass = CssClass.Length > 0 ? " class=\"" + CssClass + "\"" : "";
            if (TreeMode == emTreeMode.Select)
            {
                sb.AppendFormat("<select name=\"{0}\" id=\"{1}\"{2}>", UniqueID, ClientID, sClass);
                if (DefaultText.Length > 0)
                    AppendOption(sb, DefaultValue, HttpUtility.HtmlEncode(DefaultText));
                for (int i = 0; i < nodes.Length; i += 3)
                {
                    int iDepth = int.Parse(nodes[i + 2]);
                    StringBuilder sbIndent = new StringBuilder();
                    // Each level adds three non-breaking spaces, and nested items get a └ mark, so
                    // a title at depth 2 is preceded by six spaces.
                    for (int j = 0; j < iDepth; j++) sbIndent.Append("&nbsp;&nbsp;&nbsp;");
                    AppendOption(sb, nodes[i], sbIndent + (iDepth > 0 ? "└ " : "") + HttpUtility.HtmlEncode(nodes[i + 1]));
                }
                sb.Append("</select>");
                return sb.ToString();
            }

            // Commas around the list and around each ID make the check exact: with Value 1,12, ID
            // 2 is not checked because ,2, does not occur in ,1,12,.
            string sValues = "," + Value + ",";
            sb.AppendFormat("<div id=\"{0}\"{1}><ul>", ClientID, sClass);
            for (int i = 0; i < nodes.Length; i += 3)
            {
                int iDepth = int.Parse(nodes[i + 2]);
                // Nesting is driven by the next node's depth. The last node takes 0 so that every
                // open list is closed.
                int iNextDepth = i + 3 < nodes.Length ? int.Parse(nodes[i + 5]) : 0;
                sb.Append("<li>");
                if (!Expanded && iNextDepth > iDepth)
                    sb.Append("<a href=\"javascript:\" onclick=\"var u=this.parentNode.getElementsByTagName('ul')[0];u.style.display=u.style.display=='none'?'':'none';\">+</a>");
                sb.AppendFormat("<input type=\"checkbox\" name=\"{0}_NodeValue\" id=\"{1}_{2}\" value=\"{2}\"{3} /><label for=\"{1}_{2}\">{4}</label>",
                    UniqueID, ClientID, nodes[i], sValues.Contains("," + nodes[i] + ",") ? " checked=\"checked\"" : "", HttpUtility.HtmlEncode(nodes[i + 1]));
                if (iNextDepth > iDepth)
                    sb.Append(Expanded ? "<ul>" : "<ul style=\"display:none;\">");
                else
                    sb.Append("</li>");
                // Climbing back up closes one list and its parent item per level. For depths
                // 0,1,0, the second node closes its own item and then writes </ul></li> once to
                // close the first.
                for (int j = iNextDepth; j < iDepth; j++)
                    sb.Append("</ul></li>");
            }
            sb.Append("</ul></div>");
            return sb.ToString();
        }

        private void AppendOption(StringBuilder sb, string sValue, string sText)
        {
            // Values are compared as text, so the default item is selected when Value equals
            // DefaultValue.
            sb.AppendFormat("<option value=\"{0}\"{1}>{2}</option>", HttpUtility.HtmlAttributeEncode(sValue), sValue == Value ? " selected=\"selected\"" : "", sText);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (dataSource != null) ViewState["Nodes"] = GetNodes();
            // Registering makes LoadPostData run even when no posted field is named UniqueID, as
            // happens in checkbox mode.
            if (Page != null) Page.RegisterRequiresPostBack(this);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.Write(GetTreeHtml());
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            // Checkboxes that share one name arrive comma-joined, like 1,3, which is the format
            // the checked test reads back. With nothing checked, Value becomes empty.
            Value = postCollection[TreeMode == emTreeMode.Select ? UniqueID : UniqueID + "_NodeValue"] ?? "";
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }
}
