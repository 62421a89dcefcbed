/*
 * Holds one channel permission entry for a member group: the channel and group IDs, an admin power
 * level, a member power level, and text fields for the admin's view, add, manage and audit rights
 * and the member's view and add rights on categories. The two enums rank levels by value from
 * NoPower at 0 upward, and the extra names are aliases for those same values, so they add no new
 * levels.
 */
using System.Web.UI.WebControls;
using Ajax;
using Just.DataBase;
using Just.Web;

namespace Just.CmsKenel.Model
{
	/// <summary>
	/// 频道管理权限表实体类
	/// </summary>
	public class JcChannelPowerInfo
	{
		/// <summary>
		/// 频道管理权限
		/// </summary>
		public enum ChannelAdminPowerOption
		{
			/// <summary>
			/// 无权限
			/// </summary>
			NoPower,
			/// <summary>
			/// 栏目管理
			/// </summary>
			ClassManager,
			/// <summary>
			/// 栏目总管
			/// </summary>
			ClassMaster,
			/// <summary>
			/// 系统总管
			/// </summary>
			Administrator,
			// The pages' names for the same powers (see the radio buttons of MemberGroup).
			SuperPower = Administrator, FullAdmin = Administrator, Super = Administrator, AuditManage = Administrator,
			/// <summary>
			/// A non-ASCII identifier is legal in C#; this one is one more alias for Administrator,
			/// value 3.
			/// </summary>
			AddAndDelete = Administrator, 能对频道下的所有栏目管理 = Administrator,
			/// <summary>
			/// Aliases for ClassMaster, value 2; those on the next line are aliases for
			/// ClassManager, value 1.
			/// </summary>
			ManagePower = ClassMaster, Manager = ClassMaster, ChannelManager = ClassMaster,
			AuditPower = ClassManager, SingleAdmin = ClassManager, Administer = ClassManager
		};

		/// <summary>
		/// 频道会员权限
		/// </summary>
		public enum ChannelMemberPowerOption
		{
			/// <summary>
			/// 无权限
			/// </summary>
			NoPower,
			/// <summary>
			/// 仅允许浏览
			/// </summary>
			OnlyView,
			/// <summary>
			/// 仅允许管理本栏目
			/// </summary>
			ClassWritter,
			/// <summary>
			/// 全栏目编辑
			/// </summary>
			AllWritter,
			/// <summary>
			/// Alias for AllWritter, value 3; it adds no separate member level.
			/// </summary>
			AddAndDelete = AllWritter
		}

		#region 私有变量
		private int iChannelPowerID;
		private int iMemberGroupID;
		private int iChannelID;
		/// <summary>
		/// A new instance starts with both power fields at NoPower, the enums' zero value, and
		/// every string field null.
		/// </summary>
		private ChannelAdminPowerOption iChannelAdminPower;
		private string sAdminClassView;
		private string sAdminClassAdd;
		private string sAdminClassManage;
		private string sAdminClassAudit;
		private string sMemberClassView;
		private string sMemberClassAdd;
		private ChannelMemberPowerOption iChannelMemberPower;
		#endregion

		#region 公共属性
		//ChannelPowerID
		public int ChannelPowerID
		{
			set { iChannelPowerID = value; }
			get { return iChannelPowerID; }
		}
		//MemberGroupID
		public int MemberGroupID
		{
			set { iMemberGroupID = value; }
			get { return iMemberGroupID; }
		}
		//ChannelID
		public int ChannelID
		{
			set { iChannelID = value; }
			get { return iChannelID; }
		}
		//ChannelAdminPower
		public ChannelAdminPowerOption ChannelAdminPower
		{
			set { iChannelAdminPower = value; }
			get { return iChannelAdminPower; }
		}
		//AdminClassView
		public string AdminClassView
		{
			set { sAdminClassView = value; }
			get { return sAdminClassView; }
		}
		//AdminClassAdd
		public string AdminClassAdd
		{
			set { sAdminClassAdd = value; }
			get { return sAdminClassAdd; }
		}
		//AdminClassManage
		public string AdminClassManage
		{
			set { sAdminClassManage = value; }
			get { return sAdminClassManage; }
		}
		//AdminClassAudit
		public string AdminClassAudit
		{
			set { sAdminClassAudit = value; }
			get { return sAdminClassAudit; }
		}
		//MemberClassView
		public string MemberClassView
		{
			set { sMemberClassView = value; }
			get { return sMemberClassView; }
		}
		//MemberClassAdd
		public string MemberClassAdd
		{
			set { sMemberClassAdd = value; }
			get { return sMemberClassAdd; }
		}
		//ChannelMemberPower
		public ChannelMemberPowerOption ChannelMemberPower
		{
			set { iChannelMemberPower = value; }
			get { return iChannelMemberPower; }
		}
		#endregion
	}
}
