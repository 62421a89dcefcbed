/*
 * Lists one member's work-history rows: InitRecordSet loads the template and that member's
 * experience records, and InitTagList maps each row's columns to tag names for the shared list
 * renderer in the base class.
 */
using System.Data;
using System.Web.UI;
using System.Web;
using System.ComponentModel;
using Just.Web;
using Just.DataBase;
using Just.CmsKenel.Model;
using Just.CmsKenel.DAL.Member;
namespace Just.CmsKenel.WebControls
{
	/// <summary>
	/// 成员职业经历列表控件
	/// </summary>
	[ToolboxData("<{0}:JcMemberExperienceList runat=server></{0}:JcMemberExperienceList>")]
	public class JcMemberExperienceList : JcCmsListBase
	{
		private string sMemberID = "";
		/// <summary>
		/// 成员职业经历列表控件的构造函数
		/// </summary>
		public JcMemberExperienceList()
		{
			TemplateName = "MemberExperienceList";
		}

		protected override void InitRecordSet()
		{
			sTemplate = JcTemplate.GetTemplate(this.TemplateName, this.SkinName);
			
			JcMemberExperienceRSet pExperienceRSet = new JcMemberExperienceRSet();
			pExperienceRSet.LoadByMemberID(this.MemberID);
			this._dtDataSource = pExperienceRSet.DataTable;

		}
		protected override void InitTagList(DataRow row)
		{
			// Clearing first drops any entries already in htCommonTags, so each row starts with
			// only these seven tags plus whatever the caller adds afterwards.
			htCommonTags.Clear();
			htCommonTags.Add("单位名称", row["CompanyName"]);
			htCommonTags.Add("所任职位", row["PositionName"]);
			htCommonTags.Add("每月薪水", row["Emolument"]);
			htCommonTags.Add("开始时间", row["BeginTime"]);
			htCommonTags.Add("结束时间", row["EndTime"]);
			htCommonTags.Add("离职原因", row["DimissionCause"]);
			htCommonTags.Add("证明人", row["Attestor"]);
		}
		[Category("Appearance"),Description("设置或获取会员id")]
		public string MemberID
		{
			set
			{
				sMemberID = value;
			}
			get
			{
				// The getter passes the assigned value to GetRequestString as its fallback.
				return GetRequestString("MemberID", sMemberID);
			}
		}
		public override string GetRenderHtml()
		{
			return GetCacheHtml(GetListHtml, MemberID);
		}
	}
}
