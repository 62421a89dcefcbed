/*
 * Holds one member group's settings, read from a shared group table cached in JcGlobalMessage
 * rather than queried directly. The constructor only sets the key and table name, so every field
 * keeps its default until LoadGroupMsg runs; GetGroupInfo does both steps. ReLoadGroupTable
 * refills that shared cache, and LockMemberGroup writes the lock flag to the database after an
 * admin check.
 */
using System;
using System.Data;
using Ajax;
using Just.DataBase;
using System.Collections.Generic;
using Just.CmsKenel.Model;

namespace Just.CmsKenel.DAL.Member
{
	/// <summary>
    /// 用户组信息
	/// </summary>
	public class JcMemberGroupRecord : JcRecord
	{
		#region 变量声明
        private DataTable dtGroupList = null;
        int iLevel = 0;//用户级别
        string sGroupName = "未知用户组";//用户组名
        string sIconPath = "";//用户组小图标
        string sDescription = "";//用户组描述信息
        string sAdminPower = "";//管理员权限组
        string sMemberPower = "";//会员权限组
        string sGroupMaster = "";//组长姓名
        bool isHaveMaster = false;//是否存在组长
        /// <summary>
        /// Defaults hold when no row matches the ID, so an unknown group reads as locked, with the
        /// default name and no admin rights.
        /// </summary>
        bool isLocked = true;//是否被锁定
        bool isAdminGroup = false;//是否设为管理员组
        bool isReg = false;
        /// <summary>
        /// Stays null unless LoadGroupMsg finds a matching row; GetPowerInfo then returns null for
        /// every channel.
        /// </summary>
        List<JcChannelPowerInfo> lstChannelPower = null;
	    #endregion 变量声明

		public JcMemberGroupRecord(int _id)
		{
            // JKeyValue and JTableName come from the JcRecord base.
            JKeyValue = _id;
            JTableName = "JT_MemberGroup";
		}
		
        /// <summary>
        ///根据用户组ID获取用户组
        /// </summary>
        /// <param name="_id">ID</param>
        /// <returns>用户组信息</returns>
        public static JcMemberGroupRecord GetGroupInfo(int _id)
        {
            JcMemberGroupRecord group = new JcMemberGroupRecord(_id);
            group.LoadGroupMsg();
            return group;
        }
		#region 加载信息
		/// <summary>
		/// 加载用户组信息
		/// </summary>
		public void LoadGroupMsg()
		{
			try
			{
				// If the cache was never filled and GroupTable is null, nothing loads and no
				// exception is raised.
				dtGroupList	= JcGlobalMessage.GetMessage().GroupTable;

				if(dtGroupList != null)
				{
					// For ID 5 the filter is "ID=5"; only the first matching row is read.
					DataRow[] rows = dtGroupList.Select("ID=" + JKeyValue);
					if(rows.Length > 0)
					{
                        iLevel              = Convert.ToInt32(rows[0]["PowerLevel"]);
                        sGroupName          = Convert.ToString(rows[0]["GroupName"]);
                        sIconPath           = Convert.ToString(rows[0]["IconPath"]);
                        sDescription        = Convert.ToString(rows[0]["Description"]);
                        sAdminPower         = Convert.ToString(rows[0]["AdminPower"]);
                        sMemberPower        = Convert.ToString(rows[0]["MemberPower"]);
                        isLocked            = Convert.ToBoolean(rows[0]["IsLocked"]);
                        isAdminGroup = Convert.ToBoolean(rows[0]["isAdminGroup"]);
                        isReg               = Convert.ToBoolean(rows[0]["isReg"]);
                        sGroupMaster        = Convert.ToString(rows[0]["GroupMaster"]);
                        isHaveMaster        = Convert.ToBoolean(rows[0]["IsHaveMaster"]);
                        // Channel powers are fetched for this group only when a row was found.
                        lstChannelPower = DAL.Channel.JcChannelPowerRSet.GetPowerInfoList(JKeyValue);
					}
				}
			}
			catch(Exception e)
			{
                throw new Exception("获取指定用户组信息时失败" + e.Message);
			}
		}
        /// <summary>
        /// 获取权限信息
        /// </summary>
        public JcChannelPowerInfo GetPowerInfo(int iChannelID)
        {
            if (lstChannelPower == null) return null;
            // Returns the first entry whose ChannelID matches, or the default value when none
            // does.
            return lstChannelPower.Find(delegate(JcChannelPowerInfo power) { return power.ChannelID == iChannelID; });
        }
		#endregion 加载信息
		#region 修改信息
		/// <summary>
		/// 重新加载用户组表
		/// </summary>
		public static void ReLoadGroupTable()
		{
			try
			{
				JcMemberGroupRSet rset = new JcMemberGroupRSet();
                // An empty filter takes all rows, sorted by PowerLevel from highest down. Later
                // LoadGroupMsg calls see the new table, but instances that are already loaded keep
                // their old values.
                rset.LoadWith("", "PowerLevel desc");
                JcGlobalMessage.GetMessage().GroupTable = rset.DataTable;
			}
			catch(Exception e)
			{
				throw new Exception("重加把用户组表加载入缓存时失败" + e.Message);
			}
		}
        /// <summary>
        /// Exposed as an Ajax method with read-only session access.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public static void LockMemberGroup(int iID, int iFlag)
        {
            // Without a Success result the method returns silently, and the caller gets no signal.
            if (JcMemberRecord.CheckAdminPower("部门管理") != JcMemberLoginInfo.LoginStatus.Success) return;
            // Only the database row changes. The cached GroupTable stays stale until
            // ReLoadGroupTable runs, so IsLocked shows the old value until then.
            JcDbFactory.ExecuteNonQuery("update JT_MemberGroup Set isLocked=" + iFlag + " where id=" + iID);
        }
	    #endregion 修改信息
		#region 属性
		/// <summary>
		/// 用户组ID
		/// </summary>
        public int ID
        {
            get
            {
                // Returns the constructor's key even when no matching row was found.
                return JKeyValue;
            }
        }

		/// <summary>
		/// 是否被锁定
		/// </summary>
        public bool IsLocked
        {
            get { return isLocked; }
        }
        public bool IsAdminGroup
        {
            get { return isAdminGroup; }
        }
        public bool IsReg
        {
            get { return isReg; }
        }


		/// <summary>
		/// 获取用户组名
		/// </summary>
        public string GroupName
        {
            get
            {
                return sGroupName;
            }
        }

		/// <summary>
		/// 用户组级别
		/// </summary>
		public int Level
		{
			get
			{
				return iLevel;
			}
		}
		/// <summary>
		/// 获取用户组小图标
		/// </summary>
		public string IconPath
		{
			get
			{
				return sIconPath;
			}
		}
		/// <summary>
		/// 用户组描述
		/// </summary>
		public string Description
		{
			get
			{
				return sDescription;
			}
		}

		/// <summary>
		/// 获取管理员权限组
		/// </summary>
		public string AdminPower
		{
			get
			{
				return sAdminPower;
			}
		}

		/// <summary>
		/// 获取会员权限组
		/// </summary>
		public string MemberPower
		{
			get
			{
				return sMemberPower;
			}
		}
		/// <summary>
		/// 是否存在用户组长
		/// </summary>
		public bool IsHaveMaster
		{
			get
			{
				return isHaveMaster;
			}
		}
		/// <summary>
		/// 用户组长名
		/// </summary>
		public string GroupMaster
		{
			get
			{
				return sGroupMaster;
			}
		}
		#endregion 属性
	}
}
