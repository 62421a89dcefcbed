/*
 * Code-behind for managing the item tree of one channel. Page_Load checks channel admin power and
 * loads the channel's title, item name and module space name. On a first load, the "type" query
 * value picks one of three panels: the add form, the edit form for one item, or the plain list. A
 * "del" value deletes an item and then shows the list. btnAdd_Click and btnEdit_Click write the
 * posted form fields through JcClassRecord. Only add reloads the list afterwards.
 */
using System;
using System.Data;
using Just.DataBase;
using Just.CmsKenel;
using Just.WebControls.Tree;


public class _Admin_Class : JcPage
{
    protected System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
    protected System.Web.UI.HtmlControls.HtmlForm frmClass;



    protected System.Web.UI.WebControls.Panel pnlClassManage;
    protected JcTree treeClassList;

    protected System.Web.UI.WebControls.Panel pnlClassEdit;
    protected JcTree treeEditClass;
    protected Just.WebControls.JcSpan spnCurrClass;
    protected System.Web.UI.WebControls.HiddenField tboxEditClassID;
    protected System.Web.UI.WebControls.TextBox tboxEditClassName;
    protected System.Web.UI.WebControls.TextBox tboxEditSortNum;
    protected System.Web.UI.WebControls.Button btnEdit;

    protected System.Web.UI.WebControls.Panel pnlClassAdd;
    protected JcTree treeAddClass;
    protected System.Web.UI.WebControls.TextBox tboxNewClassName;
    protected System.Web.UI.WebControls.TextBox tboxNewSortNum;
    protected System.Web.UI.WebControls.Button btnAdd;
    /// <summary>
    /// These three fields are filled in Page_Load from the channel record on every request. They
    /// are protected, so the page markup can read them.
    /// </summary>
    protected string sChannelName = "";
    protected string sChannelItemName = "";
    protected string sModuleSpaceName = "";

    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            // Only the power to manage all items under the channel passes without the alert.
            if (!(base.ChannelClassAdminPower.ChannelAdminPower == Just.CmsKenel.Model.JcChannelPowerInfo.ChannelAdminPowerOption.能对频道下的所有栏目管理))
            {
                base.Alert("您不是该[" + base.ChannelName + "]频道管理员,无法对该频道下的栏目进行管理.");
            }

            Just.CmsKenel.Model.JcChannelInfo jcChannel = JcChannelProvider.Current.GetChannelInfo(ChannelID);
            this.sChannelName = jcChannel.Title;
            this.sChannelItemName = jcChannel.ItemName;
            // The module space name comes from the channel's ModuleID.
            this.sModuleSpaceName = Just.CmsKenel.JcModuleHelper.GetModuleSpaceName(jcChannel.ModuleID);

            if (!(this.IsPostBack))
            {
                // This set is loaded before any branch runs, so add, edit and the default list all
                // share it.
                JcClassRSet classRSet = new JcClassRSet();
                classRSet.LoadByChannelID(ChannelID);

                switch (Request.QueryString["type"])
                {
                    case "add":
                        {
                            this.treeAddClass.DataSource = classRSet.DataTable.DataSet;
                            this.pnlClassAdd.Visible = true;
                            // Each branch returns early, so the default list binding at the end is
                            // skipped.
                            return;
                        }
                    case "del":
                        {
                            JcClassRecord.DelClass(Convert.ToInt32(Request.QueryString["ClassID"]));
                            this.ShowResult("成功删除ID为<span>[" + Request.QueryString["ClassID"] + "]</span>的栏目及其子类", ResultType.Successful);
                            // A new set is loaded because classRSet was read before the delete and
                            // would still contain the removed item.
                            JcClassRSet newClassRSet = new JcClassRSet();
                            newClassRSet.LoadByChannelID(ChannelID);
                            this.treeClassList.DataSource = newClassRSet.DataTable.DataSet;
                            this.pnlClassManage.Visible = true;
                            return;
                        }
                    case "edit":
                        {
                            JcClassRecord jcClass = new JcClassRecord(Convert.ToInt32(Request.QueryString["ClassID"]));
                            jcClass.FillTable();
                            // Execution continues past this message, and the field reads below run
                            // either way.
                            if (jcClass.EOF)
                            {
                                this.ShowResult("您选择的栏目不存在");
                            }
                            this.treeEditClass.DataSource = classRSet.DataTable.DataSet;
                            // The item's own ID is passed as ExceptID to the edit tree.
                            this.treeEditClass.ExceptID = Convert.ToInt32(jcClass["ID"]);
                            // The tree starts with the item's current parent preselected.
                            this.treeEditClass.Value = Convert.ToString(jcClass["ParentID"]);
                            // The hidden field carries the ID to btnEdit_Click on postback,
                            // because the query string is not read there.
                            this.tboxEditClassID.Value = Convert.ToString(jcClass["ID"]);
                            this.tboxEditClassName.Text = Convert.ToString(jcClass["Title"]);
                            this.spnCurrClass.Text = Convert.ToString(jcClass["Title"]);
                            this.tboxEditSortNum.Text = Convert.ToString(jcClass["SortNum"]);
                            this.pnlClassEdit.Visible = true;
                            return;
                        }
                }

                this.treeClassList.DataSource = classRSet.DataTable.DataSet;
                this.pnlClassManage.Visible = true;

            }
        }
        catch (System.Threading.ThreadAbortException)//忽略异常
        {
        }
        catch (Exception err)
        {
            this.ShowResult("在初始化栏目管理中出现异常：<span>" + err.Message + "</span>", ResultType.Failed);
        }
    }


    protected void btnEdit_Click(object sender, System.EventArgs e)
    {
        try
        {
            // The record built with ID 0 only provides UpdateClass; the real ID is passed in as an
            // argument.
            JcClassRecord jcClass = new JcClassRecord(0);
            int iParentID = 0;
            // An empty tree selection gives a parent ID of 0.
            if (treeEditClass.Value.Length > 0)
            {
                iParentID = Convert.ToInt32(treeEditClass.Value);
            }
            // Non-numeric sort text throws FormatException, which is shown as a failed result.
            jcClass.UpdateClass(Convert.ToInt32(tboxEditClassID.Value), iParentID, tboxEditClassName.Text, Convert.ToInt32(tboxEditSortNum.Text));
            this.ShowResult("修改<span>[" + tboxEditClassName.Text + "]</span>栏目成功", ResultType.Normal);
        }
        catch (Exception err)
        {
            this.ShowResult("在修改栏目时出现异常：<span>" + err.Message + "</span>", ResultType.Failed);
        }
    }

    protected void btnAdd_Click(object sender, System.EventArgs e)
    {
        try
        {

            JcClassRecord jcClass = new JcClassRecord(0);
            int iParentID = 0;
            if (treeAddClass.Value.Length > 0)
            {
                iParentID = Convert.ToInt32(treeAddClass.Value);
            }
            // The new item is added to the current ChannelID, and its parent is 0 when nothing is
            // chosen in the tree.
            jcClass.AddNewClass(ChannelID, iParentID, tboxNewClassName.Text, Convert.ToInt32(tboxNewSortNum.Text));
            // The add panel is swapped for a freshly loaded list so the new item appears.
            this.pnlClassAdd.Visible = false;
            JcClassRSet classRSet = new JcClassRSet();
            classRSet.LoadByChannelID(ChannelID);
            this.treeClassList.DataSource = classRSet.DataTable.DataSet;
            this.pnlClassManage.Visible = true;
            this.ShowResult("添加<span>[" + tboxNewClassName.Text + "]</span>栏目成功", ResultType.Normal);
        }
        catch (Exception err)
        {
            this.ShowResult("在添加栏目时出现异常：<span>" + err.Message + "</span>", ResultType.Failed);
        }
    }
}
