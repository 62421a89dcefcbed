/*
 * Holds one visitor's login details. Each constructor gets a JcMemberRecord, either building and
 * filling it or taking one from the caller, and Init copies its columns into fields, falling back
 * to guest values when no row matched. The post and refresh checks compare stored timestamps with
 * intervals from JcGlobalMessage. Per-page values such as the query count and page start time are
 * kept here for callers to read and reset. ReLoad refills the same record and runs Init again to
 * pick up changed data.
 */
using System;
using Just.Security;
using Just;
using Just.Web;

namespace Just.CmsKenel.DAL.Member
{
    /// <summary>
    /// 会员验证
    /// </summary>
    public class JcMemberLoginInfo  //会员的登陆信息。由于会员登陆信息比较多。特别创建该类。用来组织和提取这些信息。
    {
        private string memberID;
        private string memberPass;
        private int cent;
        private int money;
        private int loginSum;
        private string lastLoginIP;
        private DateTime lastLoginTime;
        private int id;
        /// <summary>
        /// Init never sets this or lastRefreshTime, so both start at DateTime.MinValue and keep
        /// their values across ReLoad.
        /// </summary>
        private DateTime lastPostTime;
        private DateTime lastRefreshTime;
        private JcMemberRecord memberRecord; //登录的用户记录对象
        private int iMemberGroup = 0;  //会员所属
        private bool isHaveResume = false; //是否拥有简历
        private bool isAdminLogin = false; //是否为管理员登录
        private bool isCustomeView = false;//是否处于自定义显示模式

        /// <summary>
        /// Members get the site title from Init in place of this default; guests keep the default.
        /// </summary>
        private string sCurrentAreaTitle = "网站首页"; //会员当前操作的区域
        private int iQueries = 0;//当前页面查询次数
        private DateTime beginCurrentPageTime = DateTime.Now; //当前页面显示时间

        public enum LoginStatus
        {
            Success,
            Timeout,
            NoPower,
            NoAdminStatus,
            Error,
            /// <summary>
            /// These aliases share the values of Success and NoPower, so a value compared with
            /// Administrator also equals Success and Succeed.
            /// </summary>
            Succeed = Success,
            Administrator = Success,
            Member = NoPower
        }


        public JcMemberLoginInfo(int ID) //用会员记录的ID构建会员登陆信息
        {
            memberRecord = new JcMemberRecord(ID);
            // The record has to be filled before Init reads its EOF flag and columns.
            memberRecord.FillTable();
            Init();
        }

        public JcMemberLoginInfo(string memberID)
        {
            memberRecord = new JcMemberRecord(memberID);
            memberRecord.FillTable();
            Init();
        }

        public JcMemberLoginInfo(string memberID, string memberPass)//由会员ID和密码构建会员登陆信息。
        {
            // The stored password column is matched against the JcStringEncode.MD5 result, not the
            // plain text, so MemberPass later returns that encoded value.
            memberRecord = new JcMemberRecord(memberID, JcStringEncode.MD5(memberPass), false);
            memberRecord.FillTable();
            Init();
        }




        public JcMemberLoginInfo(JcMemberRecord memberRecord)//由会员的记录对象构造会员登陆信息对象
        {
            // No FillTable call here, so the caller must pass a record that is already filled, or
            // Init sees no current row.
            this.memberRecord = memberRecord;
            Init();
        }

        private void Init()//根据记录对象来填充会员登陆信息对象中的各个属性值
        {
            try
            {
                // When no row matched (bad ID, name or password), the else branch turns this
                // object into a guest with ID 0.
                if (!memberRecord.EOF)
                {
                    id = Convert.ToInt32(memberRecord["ID"]);
                    memberID = memberRecord["MemberID"].ToString();
                    memberPass = memberRecord["MemberPass"].ToString();
                    cent = Convert.ToInt32(memberRecord["Cent"]);
                    money = Convert.ToInt32(memberRecord["JMoney"]);
                    loginSum = Convert.ToInt32(memberRecord["LoginTimes"]);
                    lastLoginIP = memberRecord["LastLoginIP"].ToString();
                    sCurrentAreaTitle = JcGlobalMessage.GetMessage().SiteTitle;

                    // Only the value 1 sets the flag; any other number leaves it at its default of
                    // false.
                    if (Convert.ToInt32(memberRecord["IsHaveResume"]) == 1)
                    {
                        isHaveResume = true;
                    }

                    // A null value gives the current time instead, so LastLoginTime is never left
                    // at DateTime.MinValue by this branch.
                    if (memberRecord["LastLoginTime"] != null)
                    {
                        lastLoginTime = Convert.ToDateTime(memberRecord["LastLoginTime"]);
                    }
                    else
                    {
                        lastLoginTime = DateTime.Now;
                    }

                    iMemberGroup = Convert.ToInt32(memberRecord["MemberGroup"]);
                }
                else//游客状态
                {
                    id = 0;
                    memberID = "游客";
                    memberPass = "";
                    cent = 0;
                    money = 0;
                    loginSum = 0;
                    lastLoginIP = JcWeb.GetIP();
                    lastLoginTime = DateTime.Now;
                    iMemberGroup = 0;
                    // The guest's record is replaced with one built from ID 0, which later ReLoad
                    // calls will refill.
                    memberRecord = new JcMemberRecord(0);
                }
            }
            catch (Exception e)
            {
                // Any conversion or lookup failure above ends up here, with the inner message
                // appended to the new text.
                throw new Exception("JcMemberLoginInfo初始化登录信息失败" + e.Message);
            }

        }

        //重新装入初始状态。
        public void ReLoad()
        {
            // This refills whichever record the object holds, which for a guest is the ID-0 record
            // from Init.
            memberRecord.FillTable();
            Init();
        }

        public bool CheckPostTime() //检查发布时间
        {
            bool result = true;
            // For example, with PostTimeSpan 30 and a last post at 12:00:00, a check at 12:00:20
            // gives 12:00:30 > now and returns false. This method does not move lastPostTime;
            // callers must call ResetPostTime after a successful post.
            if (lastPostTime.AddSeconds(JcGlobalMessage.GetMessage().PostTimeSpan) > DateTime.Now)
            {
                result = false;
            }
            return result;
        }

        public void ResetPostTime() //重置发布时间
        {
            lastPostTime = DateTime.Now;
        }

        public bool CheckRefreshSpan()
        {
            bool result = true;

            // Unlike CheckPostTime, a passing check sets lastRefreshTime to now, so two checks in
            // quick succession give true and then false.
            if (lastRefreshTime.AddSeconds(JcGlobalMessage.GetMessage().RefreshTimeSpan) > DateTime.Now)
            {
                result = false;
            }

            if (result)
                lastRefreshTime = DateTime.Now;
            return result;
        }
        #region 获得或设置属性
        public bool IsHaveResume
        {
            get { return isHaveResume; }
            set { isHaveResume = value; }
        }

        public int ID
        {
            get
            {
                return id;
            }
        }

        public string MemberID
        {
            get
            {
                return memberID;
            }
        }

        public string MemberPass
        {
            get
            {
                return memberPass;
            }
        }

        public int Cent
        {
            get
            {
                return cent;
            }
            set
            {
                cent = value;
            }
        }

        public int Money
        {
            get
            {
                return money;
            }
            set
            {
                money = value;
            }
        }

        public int LoginSum
        {
            get
            {
                return loginSum;
            }
        }

        public string LastLoginIP
        {
            get
            {
                return lastLoginIP;
            }
        }

        public DateTime LastLoginTime
        {
            get
            {
                return lastLoginTime;
            }
        }

        public int MemberGroup
        {
            get
            {
                return iMemberGroup;
            }
        }

        public JcMemberGroupRecord MemberGroupInfo
        {
            get
            {
                // Runs the group lookup on every read; the result is not cached.
                return JcMemberGroupRecord.GetGroupInfo(MemberGroup);
            }
        }
        public bool IsAdminLogin
        {
            get
            {
                return isAdminLogin;
            }
            set
            {
                isAdminLogin = value;
            }
        }

        /// <summary>
        /// 获得最后刷新时间
        /// </summary>
        public DateTime LastRefershTime
        {
            get
            {
                return lastRefreshTime;
            }
            set
            {
                lastRefreshTime = value;
            }
        }

        /// <summary>
        /// 获得下次发布信息还需等待的时间(单位秒)
        /// </summary>
        public int NextPostNeedTime
        {
            get
            {
                TimeSpan timeSpan = DateTime.Now - lastPostTime;
                if (JcGlobalMessage.GetMessage().PostTimeSpan > timeSpan.TotalSeconds)
                {
                    // The elapsed seconds are truncated. For example, PostTimeSpan 30 and 12.7
                    // seconds elapsed gives 30 - 12 = 18.
                    return (Convert.ToInt32(JcGlobalMessage.GetMessage().PostTimeSpan) - (int)timeSpan.TotalSeconds);
                }
                else return 0;
            }

        }
        /// <summary>
        /// 获得会员当前操作的区域
        /// </summary>
        public string CurrentAreaTitle
        {
            get
            {
                return sCurrentAreaTitle;
            }
            set
            {
                sCurrentAreaTitle = value;
            }
        }

        /// <summary>
        /// 页面开始处理时间
        /// </summary>
        public DateTime BeginCurrentPageTime
        {
            get
            {
                return beginCurrentPageTime;
            }
            set
            {
                // This field starts at the time the object was built; callers set it again to time
                // later pages.
                beginCurrentPageTime = value;
            }
        }

        /// <summary>
        /// 当前页面查询次数
        /// </summary>
        public int Queries
        {
            get
            {
                return iQueries;
            }
            set
            {
                // Only a plain counter here; nothing in this class increments or resets it.
                iQueries = value;
            }
        }
        /// <summary>
        /// 是否处于自定义显示模式
        /// </summary>
        public bool CustomView
        {
            get
            {
                return isCustomeView;
            }
            set
            {
                isCustomeView = value;
            }
        }



        #endregion

    }




}
