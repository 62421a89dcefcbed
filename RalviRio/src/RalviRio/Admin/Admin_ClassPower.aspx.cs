/*
 * Binds a tree control to the class records of the channel given by the ModuleID query value. When
 * that value is absent, the tree gets no data source.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just.CmsKenel;
using Just.CmsKenel.DAL.Member;
using Just.DataBase;
using Just.WebControls.Tree;
namespace RalviRio.Admin
{
    public class Admin_ClassPower : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected JcTree treeClassPower;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (Request.QueryString["ModuleID"] != null)
            {
                JcClassRSet set = new JcClassRSet();
                set.LoadByChannelID(Convert.ToInt32(Request.QueryString["ModuleID"]));
                // The tree receives the DataSet that owns the loaded table rather than the table
                // itself, and no DataBind call is made here.
                treeClassPower.DataSource = set.DataTable.DataSet;
            }
        }
    }
}
