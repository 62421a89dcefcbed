/*
 * Lists the education records of one member through the "MemberEducationList" template. The member
 * comes from the "MemberID" query value or the property, and all of that member's rows are loaded,
 * with no paging. Output is cached per member ID.
 */
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Just;
using Just.DataBase;
using Just.CmsKenel.DAL.Member;
using System.Text;

namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// 会员教育经历列表控件
	/// </summary>
	[ToolboxData("<{0}:JcMemberEducationList runat=server></{0}:JcMemberEducationList>")]
    public class JcMemberEducationList : JcCmsListBase
	{
        private string sMemberID = "";

		public JcMemberEducationList()
		{
            TemplateName = "MemberEducationList";                  //默认模板名
        }

        /// <summary>
        /// 数据初始化
        /// </summary>
        protected override void InitRecordSet()
        {
            StringBuilder sb = new StringBuilder();

            // The template is read by name and skin.
            sTemplate = JcTemplate.GetTemplate(TemplateName , SkinName);
            JcMemberEducationRSet rs = new JcMemberEducationRSet();
            // Loads every row of that member; no page or row limit is applied.
            rs.LoadByMemberID(MemberID);
            _dtDataSource = rs.DataTable;
        }

        /// <summary>
        /// 初始化字段Tag值
        /// </summary>
        protected override void InitTagList(System.Data.DataRow row)
        {
            // Cleared for each row so that only this row's values remain when its tags are filled.
            htCommonTags.Clear();
            htCommonTags.Add("机构名称", row["Organization"]);
            htCommonTags.Add("所属院系", row["Part"]);
            htCommonTags.Add("所属专业", row["Speciality"]);
            htCommonTags.Add("开始时间", row["BeginTime"]);
            htCommonTags.Add("结束时间", row["EndTime"]);
            htCommonTags.Add("学习形式", row["StudyForm"]);
            htCommonTags.Add("证明人", row["Attestor"]);
        }

        #region 属性

        /// <summary>
        /// 设置或获取搜索的会员ID
        /// </summary>
        public string MemberID
        {
            set { sMemberID = value; }
            // A non-empty "MemberID" query value wins, returned with single quotes doubled;
            // otherwise the set value is used.
            get { return GetRequestString("MemberID", sMemberID); }
        }

        #endregion

        /// <summary>
        /// 获取HTML代码
        /// </summary>
        /// <returns></returns>
        public override string GetRenderHtml()
        {
            // The member ID alone is the cache key, so each member's list is cached on its own.
            return GetCacheHtml(new OnRenderHtml(GetListHtml), new string[] { MemberID });
        }

	}
}
