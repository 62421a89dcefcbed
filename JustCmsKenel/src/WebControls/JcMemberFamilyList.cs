/*
 * List control that renders a member's family members through the MemberFamilyList template, one
 * row per family record.
 */
using Just.CmsKenel.DAL.Member;
using System.Text;
using System.Web.UI;

namespace Just.CmsKenel.WebControls
{
    /// <summary>
    /// 用途：获取该会员对应的家庭成员信息
    /// </summary>
    [ToolboxData("<{0}:JcMemberFamilyList runat=server></{0}:JcMemberFamilyList>")]
    public class JcMemberFamilyList : JcCmsListBase
    {
        private string sMemberID = "";

        /// <summary>
        /// 设置或获取会员id
        /// </summary>
        [System.ComponentModel.Description("设置或获取会员id")]
        [System.ComponentModel.Category("Appearance")]
        public string MemberID
        {
            // The getter returns GetRequestString's result for "MemberID", with the assigned value
            // as the fallback argument.
            get { return GetRequestString("MemberID", sMemberID); }
            set { sMemberID = value; }
        }

        public JcMemberFamilyList()
        {
            TemplateName = "MemberFamilyList";
        }
        protected override void InitRecordSet()
        {
            StringBuilder sbSql = new StringBuilder();

            //载入模板对象
            this.sTemplate = JcTemplate.GetTemplate(this.TemplateName, this.SkinName);
            
            
            //载入数据集并至数据页面
            JcMemberFamilyRSet orderRecordSet = new JcMemberFamilyRSet();

            // Family records are loaded for the current MemberID, and their table becomes the
            // list's data source.
            orderRecordSet.LoadByMemberID(this.MemberID);

            this._dtDataSource = orderRecordSet.DataTable;
        }
        protected override void InitTagList(System.Data.DataRow row)
        {
            // Cleared per row so each row's tags hold only its own values; each Chinese tag name
            // maps to one column of the row.
            this.htCommonTags.Clear();
            this.htCommonTags.Add("成员关系", row["MemberType"]);
            this.htCommonTags.Add("成员名称", row["MemberName"]);
            this.htCommonTags.Add("户口所在", row["Residence"]);
            this.htCommonTags.Add("现在所居地", row["Locus"]);
            this.htCommonTags.Add("单位及职务", row["WorkPlace"]);
            this.htCommonTags.Add("联系电话", row["Telphone"]);
        }

        public override string GetRenderHtml()
        {
            // Rendering goes through GetCacheHtml with GetListHtml as the renderer and MemberID as
            // the only extra argument.
            return base.GetCacheHtml(new JcCmsControlBase.OnRenderHtml(GetListHtml), new string[] { this.MemberID });
        }
    }
}
