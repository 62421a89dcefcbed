/*
 * Holds site-wide settings in one cached instance. GetMessage returns the object stored under the
 * cache key GlobalMessage and builds it when nothing is cached there. Building reads application
 * settings, the kernel assembly version and Config/CmsSetting.config, then loads member groups,
 * the optional agent file and the module list. The root path is set first because every later
 * config path is built from _RootPath. Afterwards most values are read-only; online counts, member
 * totals and some timings have setters that change the shared cached object.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Web;

using Just;
using Just.Web;
using Just.Security;
using Just.DataBase;

using Just.CmsKenel.DAL.Member;
using Just.CmsKenel.Setting;
using Just.CmsKenel.Model;

namespace Just.CmsKenel
{
	/// <summary>
	/// 系统全局变量
	/// </summary>
	public class JcGlobalMessage
	{
		private string _SiteTitle;//站点标题
		private string _SiteUrl;//站点固定网址
		private string _SiteCert;//站点安全证书代码
		/// <summary>
		/// Never loaded by this class; it stays 0 until a caller sets SiteMemberSum.
		/// </summary>
		private int _SiteMemberSum;//站点当前会员总数
		private string _LastRegMember;//站点最后一个注册的会员用户名
		private DateTime _SiteLastUpdateTime;//系统参数最后一次更新时间
		/// <summary>
		/// These four timing values come from CmsSetting.config on every load and can be
		/// overwritten through their properties.
		/// </summary>
		private double _OnlineTimeSpan;
		private double _PostTimeSpan;
		private double _RefreshTimeSpan;
		private double _CacheRefreshTime;

		private string _Keywords = "";
		private string _Description = "";
		private string _SMTP = "";
		private string _MailUserID = "";
		private string _MailPassword = "";
		private string _ContactMail = "";
		private string _sKenelVersion = "";
        private string _sCmsUserVersion = "";//前台模板版本
		private string _RootPath = "";//站点虚拟路径
		private string _AdminPath = "";//后台管理物理路径
		/// <summary>
		/// The gb2312 default is replaced by whatever JcWeb.GetAppSetting returns for
		/// DefaultEncoding whenever LoadSiteSetting runs.
		/// </summary>
		private string _DefaultEncoding = "gb2312";//CMS系统的gb2312编码常量
		private string _SkinName = "";
		private string _PageType = "";
		private string _EncryptKey = "";//Cookie加密密钥
		private string _NonePicture = "";//草图地址
		private double _MemberArticleMoney = 0;//会员发表篇号获得的J币数
        private double _MemberSoftMoney = 0;//会员发表软件获得的J币数
        private double _MemberPictureMoney = 0;//会员发表图片获得的J币数
		private bool _IsOpenSafeUrl = false;//记录链接页是否使用安全连接检验
		private string _MoneyName = "J币";//货币通称
		private int _MaxCartProductNum = 10;//购物车最大容量
		private int _MemberJobLimitNum = -1;//会员每日操作限额
        private int _NewMemberGroup = 0;//新成立会员所属组ID
        private int _NewMemberRank = 0;//新成立会员所具有的会员等级ID
        private int _NewMemberCent = 0;//新成立会员默认所具有的积分
        private int _NewMemberJMoney = 0;//新成立会员默认所具有J币数
        private int _NewMemberIsLock = 0;//新成立会员默认是否锁定权限
        private bool _isOpenCache = true;//是否开启前台静态缓存
		
		/// <summary>
		/// Admin is kept only when CmsSetting.config has no SuperAdmin node.
		/// </summary>
		private string _sSuperAdmin = "Admin";//最高管理员账户

		// 服务器信息
        private int _MaxOnlineSum = 1;																			//服务器最大并发人数
		private DateTime _MaxOnlineTime = System.DateTime.Now;													//服务器达到历史最大并发人数的当前时间
        /// <summary>
        /// The two online counters are read from no file; they start at 1 and 0 and change only
        /// through their setters.
        /// </summary>
        private int _OnlineGuestSum = 1; //游客
        private int _OnlineMemberSum = 0;//在线会员数

        #region 站点状态
        private bool _IsAllowUpImg = false;//是否允许上传图片
        private string _AllowImgExt = "";//允许上传的图片类型
        private int _AllowImgSize = 0;//允许上传的图片大小
        private bool _IsAllowUpFile = false;//是否允许上传文件
        private string _AllowFileExt = "";//允许上传的文件类型
        private int _AllowFileSize = 0;//允许上传的文件大小
        private double _AdminLogDelTimeSpan = 7;//上次删除管理员日志的时间间隔基数，单位为天(站点综合设置中的参数)
        #endregion
        
        #region 站点结构构件
		/// <summary>
		/// Not loaded here; it stays null until a caller assigns Templates.
		/// </summary>
		private JcTemplate               template;//模板结构对象
        private DataTable                dtModule;//模块结构对象
        /// <summary>
        /// Refilled from JcMemberGroupRSet, sorted by PowerLevel descending, each time an instance
        /// is built.
        /// </summary>
        private DataTable                groupTable;//会员组结构划
        /// <summary>
        /// Memory is kept only when the CacheProvider node is absent.
        /// </summary>
        private string _sCacheProvider = "Memory";//缓冲器提供者
        #endregion

		#region 站点参数配置
        private bool _IsCountOnline = true;//是否统计当前在线并发数
        /// <summary>
        /// Created at declaration, so AgentInfo is non-null even when AgentSetting.config is
        /// missing; in that case this class fills none of its fields.
        /// </summary>
        private JcAgentInfo _AgentInfo = new JcAgentInfo();//站点经营者信息配置载体类
		private JcSettingFactory _Settings = new JcSettingFactory();//配置控制器
        /// <summary>
        /// LoadModuleTable clears and refills this same list, so the object returned by ModuleList
        /// is the one that gets reloaded.
        /// </summary>
        private List<JcModule> _lstModules = new List<JcModule>();//系统各模块配置
        #endregion
		
		#region 构造器
		/// <summary>
		/// Private, so instances come only from LoadSiteMessage, which also puts them in the cache.
		/// </summary>
		private JcGlobalMessage()
		{
			LoadMessage();
		}

		/// <summary>
		/// Same as the parameterless constructor, but the caller supplies the root path instead of
		/// the RootPath app setting.
		/// </summary>
		private JcGlobalMessage(string sRootPath)
		{
			LoadMessage(sRootPath);
		}

        /// <summary>
        /// 配置各参数变量
        /// </summary>
		private void LoadMessage()
		{
            // LoadSiteSetting must run first because it sets _RootPath, which LoadAgentInfo and
            // LoadModuleTable use to locate their files. Member groups are loaded between these
            // steps.
            LoadSiteSetting();
            JcMemberGroupRSet rs = new JcMemberGroupRSet();
            rs.LoadWith("", "PowerLevel desc");
            this.groupTable = rs.DataTable;
			LoadAgentInfo();
			LoadModuleTable();

            // Set only after every loader has returned. An exception earlier propagates out of the
            // constructor, so no instance reaches the cache.
            this._SiteLastUpdateTime = System.DateTime.Now;
		}

		/// <summary>
		/// Same order as LoadMessage(), so the same dependency on _RootPath being set first
		/// applies.
		/// </summary>
		private void LoadMessage(string sRootPath)
		{
            LoadSiteSetting(sRootPath);
            JcMemberGroupRSet rs = new JcMemberGroupRSet();
            rs.LoadWith("", "PowerLevel desc");
            this.groupTable = rs.DataTable;
			LoadAgentInfo();
			LoadModuleTable();

            this._SiteLastUpdateTime = DateTime.Now;
		}
		#endregion
		
		#region 系统变量配置
		/// <summary>
		/// 将配置文件各参数配置到系统参数变量中
		/// </summary>
		public void LoadSiteSetting()
		{
			// Reads RootPath from the application settings and passes it on, so both overloads
			// parse the same way.
			_RootPath = JcWeb.GetAppSetting("RootPath");
			LoadSiteSetting(_RootPath);
		}

		/// <summary>
		/// 将配置文件各参数配置到系统参数变量中
		/// </summary>
		public void LoadSiteSetting(string sRootPath)
		{
			_RootPath = sRootPath;
			_AdminPath = JcWeb.GetAppSetting("AdminPath");
			_DefaultEncoding = JcWeb.GetAppSetting("DefaultEncoding");

            //从程序集获取CMS内核版本号
            Assembly ass = Assembly.Load(new AssemblyName("JalbeDexKenel"));
            string[] strBase = ass.FullName.Split(',');
            string temp = strBase[1].Trim();
            temp = temp.Substring(0, temp.LastIndexOf('.'));//去掉内部自动增长的版本号
            temp = temp.Substring(0, temp.LastIndexOf('.')).Replace("Version=", "");//去掉内部自动增长的版本号
            _sKenelVersion = temp;

			//从站点设置文件CmsSetting.config中读取CMS系统设置
			System.Xml.XPath.XPathDocument objDoc = new System.Xml.XPath.XPathDocument(HttpContext.Current.Server.MapPath(_RootPath + "Config/CmsSetting.config"));
			System.Xml.XPath.XPathNavigator objNav = objDoc.CreateNavigator().SelectSingleNode("CmsSetting");
			// Required nodes are read with .Value directly, so a missing node throws
			// NullReferenceException and stops the load part-way. Only SuperAdmin, CmsUserVersion
			// and CacheProvider are checked first and may be absent.
			_SiteTitle = objNav.SelectSingleNode("SiteTitle").Value;
			_Keywords = objNav.SelectSingleNode("Keywords").Value;
			_Description = objNav.SelectSingleNode("Description").Value;
			_SiteUrl = objNav.SelectSingleNode("SiteUrl").Value;
			_SiteCert = objNav.SelectSingleNode("SiteCert").Value;
            if (objNav.SelectSingleNode("SuperAdmin") != null)
            { 
                _sSuperAdmin = objNav.SelectSingleNode("SuperAdmin").Value;
            }
            if (objNav.SelectSingleNode("CmsUserVersion") != null)
            {
                _sCmsUserVersion = objNav.SelectSingleNode("CmsUserVersion").Value;
            }

			_SMTP = objNav.SelectSingleNode("SMTP").Value;
			_MailUserID = objNav.SelectSingleNode("MailUserID").Value;
			_MailPassword = objNav.SelectSingleNode("MailPassword").Value;
			_ContactMail = objNav.SelectSingleNode("ContactMail").Value;
			_EncryptKey = objNav.SelectSingleNode("EncryptKey").Value;
			_SkinName = objNav.SelectSingleNode("SkinName").Value;
			_PageType = objNav.SelectSingleNode("PageType").Value;
			_NonePicture = objNav.SelectSingleNode("NonePicture").Value;
            // Convert.ToBoolean needs text such as True or false, ignoring case; a value like 1
            // throws FormatException.
            _isOpenCache = Convert.ToBoolean(objNav.SelectSingleNode("IsOpenCache").Value);
            _IsCountOnline = Convert.ToBoolean(objNav.SelectSingleNode("IsCountOnline").Value);
            if (objNav.SelectSingleNode("CacheProvider") != null)
            { 
                _sCacheProvider = objNav.SelectSingleNode("CacheProvider").Value;
            }

			_MemberArticleMoney = Convert.ToDouble(objNav.SelectSingleNode("MemberArticleMoney").Value);
            _MemberSoftMoney = Convert.ToDouble(objNav.SelectSingleNode("MemberSoftMoney").Value);
            _MemberPictureMoney = Convert.ToDouble(objNav.SelectSingleNode("MemberPictureMoney").Value);
			_IsOpenSafeUrl = Convert.ToBoolean(objNav.SelectSingleNode("IsOpenSafeUrl").Value);
			_MaxCartProductNum = Convert.ToInt32(objNav.SelectSingleNode("MaxCartProductNum").Value);
			_MoneyName = objNav.SelectSingleNode("MoneyName").Value;
			_MemberJobLimitNum = Convert.ToInt32(objNav.SelectSingleNode("MemberJobLimitNum").Value);

			_OnlineTimeSpan = Convert.ToDouble(objNav.SelectSingleNode("OnlineTimeSpan").Value);
			_PostTimeSpan = Convert.ToDouble(objNav.SelectSingleNode("PostTimeSpan").Value);
			_RefreshTimeSpan = Convert.ToDouble(objNav.SelectSingleNode("RefreshTimeSpan").Value);
            _CacheRefreshTime = Convert.ToDouble(objNav.SelectSingleNode("CacheRefreshTimeSpan").Value);

            _NewMemberGroup = Convert.ToInt32(objNav.SelectSingleNode("NewMemberGroup").Value);
            _NewMemberRank = Convert.ToInt32(objNav.SelectSingleNode("NewMemberRank").Value);
            _NewMemberCent = Convert.ToInt32(objNav.SelectSingleNode("NewMemberCent").Value);
            _NewMemberJMoney = Convert.ToInt32(objNav.SelectSingleNode("NewMemberJMoney").Value);
            _NewMemberIsLock = Convert.ToInt32(objNav.SelectSingleNode("NewMemberIsLock").Value);

            // Upload switches use integers: exactly 1 gives true and any other number gives false,
            // unlike the True/False text used by IsOpenCache.
            _IsAllowUpImg = Convert.ToInt32(objNav.SelectSingleNode("IsAllowUpImg").Value) == 1 ? true : false;
            _AllowImgExt = objNav.SelectSingleNode("AllowImgExt").Value;
            _AllowImgSize = Convert.ToInt32(objNav.SelectSingleNode("AllowImgSize").Value);
            _IsAllowUpFile = Convert.ToInt32(objNav.SelectSingleNode("IsAllowUpFile").Value) == 1 ? true : false;
            _AllowFileExt = objNav.SelectSingleNode("AllowFileExt").Value;
            _AllowFileSize = Convert.ToInt32(objNav.SelectSingleNode("AllowFileSize").Value);

            _AdminLogDelTimeSpan = Convert.ToDouble(objNav.SelectSingleNode("AdminLogDelTimeSpan").Value);
            _MaxOnlineSum = Convert.ToInt32(objNav.SelectSingleNode("MaxOnlineSum").Value);
            // Convert.ToDateTime parses with the current culture, so the stored text must be in a
            // format that culture accepts.
            _MaxOnlineTime = Convert.ToDateTime(objNav.SelectSingleNode("MaxOnlineTime").Value);
		}
		
		/// <summary>
		/// 从 AgentSetting 中取得站点经营者信息（用数据载体类保存成员对象）
		/// </summary>
		private void LoadAgentInfo()
		{
			// The agent file is optional; without it, _AgentInfo keeps whatever it already holds.
			if (File.Exists(HttpContext.Current.Server.MapPath(_RootPath + "Config/AgentSetting.config")))
			{
				System.Xml.XPath.XPathDocument objDoc = new System.Xml.XPath.XPathDocument(HttpContext.Current.Server.MapPath(_RootPath + "Config/AgentSetting.config"));
				System.Xml.XPath.XPathNavigator objNav = objDoc.CreateNavigator().SelectSingleNode("Agent");

                if (_AgentInfo == null) _AgentInfo = new JcAgentInfo();
				_AgentInfo.AdminSkin   = objNav.SelectSingleNode("AdminSkin").Value;
				_AgentInfo.Mail        = objNav.SelectSingleNode("Mail").Value;
				// Name and Site are stored Base64-encoded and decoded here; the other agent fields
				// are taken as plain text.
				_AgentInfo.Name        = JcStringEncode.DecodeBase64(objNav.SelectSingleNode("Name").Value);
				_AgentInfo.Site        = JcStringEncode.DecodeBase64(objNav.SelectSingleNode("Site").Value);
				_AgentInfo.SiteInfo    = objNav.SelectSingleNode("SiteInfo").Value;
				_AgentInfo.SiteLogo    = objNav.SelectSingleNode("SiteLogo").Value;
                _AgentInfo.HelpUrl     = objNav.SelectSingleNode("HelpUrl").Value;
			}
		}

		/// <summary>
		/// 从模块配置文件中载入当前所有模块信息列表
		/// </summary>
		public void LoadModuleTable()
		{
			try
			{
                // Clearing first makes a reload replace the list instead of appending duplicates.
                // A failure part-way leaves the modules read so far in the list.
                _lstModules.Clear();

				System.Xml.XPath.XPathDocument objDoc = new System.Xml.XPath.XPathDocument(HttpContext.Current.Server.MapPath(_RootPath + "Config/Module.config"));
				System.Xml.XPath.XPathNavigator objNav = objDoc.CreateNavigator();
				// Each Modules/Module element becomes one JcModule. A missing attribute comes back
				// as an empty string, which Convert.ToInt32 and Convert.ToBoolean reject with
				// FormatException.
				System.Xml.XPath.XPathNodeIterator objNI = objNav.Select("Modules/Module");

                while (objNI.MoveNext())
                {
                    JcModule oModule = new JcModule();
                    oModule.SpaceName = objNI.Current.GetAttribute("SpaceName", "");
                    oModule.RequestKey = objNI.Current.GetAttribute("RequestKey", "");
                    oModule.ModuleName   = objNI.Current.GetAttribute("Name", "");
                    oModule.ModuleID     = Convert.ToInt32(objNI.Current.GetAttribute("ModuleID", ""));
                    oModule.IsHaveClass     = Convert.ToBoolean(objNI.Current.GetAttribute("IsHaveClass", ""));
                    oModule.Enable       = Convert.ToBoolean(objNI.Current.GetAttribute("Enable", ""));
                    _lstModules.Add(oModule);
                }
			}
			catch (Exception e)
			{
				// Any failure, including a missing Module.config, is rethrown as a plain Exception
				// with the original message appended.
				throw new Exception("载入模列表时失败" + e.Message);
			}
		}
        #endregion

        #region 公共静态方法
		/// <summary>
		/// 初始化该实例
		/// </summary>
		public static void LoadSiteMessage()
		{
			// Always builds a fresh instance that rereads every file and replaces what is cached
			// under GlobalMessage, so this is also how changed config files are picked up.
			JcGlobalMessage objSiteMessage = new JcGlobalMessage();
			JcWeb.SetCache("GlobalMessage", objSiteMessage);
		}

		/// <summary>
		/// 初始化该实例
		/// </summary>
		public static void LoadSiteMessage(string sRootPath)
		{
			JcGlobalMessage objSiteMessage = new JcGlobalMessage(sRootPath);
			JcWeb.SetCache("GlobalMessage", objSiteMessage);
		}

		/// <summary>
		/// 读取全局参数实例
		/// </summary>
		/// <returns>全局参数实例</returns>
		public static JcGlobalMessage GetMessage()
		{
			// Loads only when the cache has no entry, so later calls share one object and see
			// changes made through its setters. If the entry is gone, the next call rebuilds from
			// the files and those in-memory changes are lost.
			if (null == JcWeb.GetCache("GlobalMessage")) LoadSiteMessage();
			return (JcGlobalMessage)JcWeb.GetCache("GlobalMessage");
		}
		
		/// <summary>
		/// 读取全局参数实例
		/// </summary>
		/// <returns>全局参数实例</returns>
		public static JcGlobalMessage GetMessage(string sRootPath)
		{
			// sRootPath is used only when nothing is cached; an existing instance is returned with
			// its own RootPath.
			if (null == JcWeb.GetCache("GlobalMessage")) LoadSiteMessage(sRootPath);
			return (JcGlobalMessage)JcWeb.GetCache("GlobalMessage");
		}
        #endregion

		#region 站点静态参数
        //获取CMS内核版本号
        public string KenelVersion
        {
            // Holds the major.minor text trimmed from the assembly version in LoadSiteSetting.
            get { return _sKenelVersion; }
        }

        //获取CMS用户端模板版本号
        public string CmsUserVersion
        {
            get { return _sCmsUserVersion; }
            set { _sCmsUserVersion = value; }
        }

        /// <summary>
        /// 获取拥有至高无上的权限的管理员账户
        /// </summary>
        public string SuperAdmin
        {
            get { return _sSuperAdmin; }
        }
		/// <summary>
		/// 站点虚拟路径
		/// </summary>
		public string RootPath
		{
			get { return _RootPath; }
            // A new value here is the path LoadModuleTable uses the next time it is called on this
            // instance.
            set { _RootPath = value; }
		}

		/// <summary>
		/// Admin管理程序虚拟路径
		/// </summary>
		public string AdminPath
		{
			get { return _AdminPath; }
		}

		/// <summary>
		/// CMS系统的gb2312编码常量
		/// </summary>
		public string DefaultEncoding
		{
			get { return _DefaultEncoding; }
		}
        #endregion

		#region 站点SEO参数
		/// <summary>
		/// 站点标题
		/// </summary>
		public string SiteTitle
		{
			get { return _SiteTitle; }
		}
		
		/// <summary>
		/// 站点关键词
		/// </summary>
		public string Keywords
		{
			get { return _Keywords; }
		}
		
		/// <summary>
		/// 站点描述
		/// </summary>
		public string Description
		{
			get { return _Description; }
		}

		/// <summary>
		/// 站点固定网址
		/// </summary>
		public string SiteUrl
		{
			get { return _SiteUrl; }
            set { _SiteUrl = value; }
		}
        #endregion

		#region 站点安全参数
		/// <summary>
		/// 站点安全证书代码
		/// </summary>
		public string SiteCert
		{
			get { return _SiteCert; }
		}
		
        /// <summary>
        /// 发邮局的SMTP服务器
        /// </summary>
        public string SMTP
        {
            get { return _SMTP; }
        }
        
        /// <summary>
        /// 发邮件需要的邮箱用户名
        /// </summary>
        public string MailUserID
        {
            get { return _MailUserID; }
        }
        
        /// <summary>
        /// 发邮件需要的密码
        /// </summary>
        public string MailPassword
        {
            get { return _MailPassword; }
        }

		/// <summary>
		/// 站点联系邮箱
		/// </summary>
		public string ContactMail
		{
			get { return _ContactMail; }
		}

        /// <summary>
        /// 在线统计的时间间隔
        /// </summary>
        public double OnlineTimeSpan
        {
            get { return _OnlineTimeSpan; }
            set { _OnlineTimeSpan = value; }
        }

        /// <summary>
        /// 页面刷新的时间间隔
        /// </summary>
        public double RefreshTimeSpan
        {
            get { return _RefreshTimeSpan; }
            set { _RefreshTimeSpan = value; }
        }

        /// <summary>
        /// 发表内容的时间间隔
        /// </summary>
        public double PostTimeSpan
        {
            get { return _PostTimeSpan; }
            set { _PostTimeSpan = value; }
        }

        /// <summary>
        /// 缓存刷新的时间间隔
        /// </summary>
        public double CacheRefreshTimeSpan
        {
            get { return _CacheRefreshTime; }
            set { _CacheRefreshTime = value; }
        }

        /// <summary>
        /// 缓冲器提供者
        /// </summary>
        public string CacheProvider
        {
            get { return _sCacheProvider; }
        }

		/// <summary>
		/// Cookie加密密钥
		/// </summary>
		public string EncryptKey
		{
			get { return _EncryptKey; }
		}
        #endregion
  
        #region 安装站点参数
		/// <summary>
		/// 站点默认的皮肤名字
		/// </summary>
		public string SkinName
		{
			get { return _SkinName; }
            set { _SkinName = value; }
        }

		/// <summary>
		/// 页面模式，分为管理员模式、测试模式和用户模式
		/// </summary>
		public string PageType
		{
			get { return _PageType; }
            set { _PageType = value; }
		}

		/// <summary>
		/// 草图片地址
		/// </summary>
		public string NonePicture
		{
			// Prefixes the RootPath app setting read at call time, not _RootPath. With "/" and a
			// stored "images/none.gif" the result is "/images/none.gif".
			get { return JcWeb.GetAppSetting("RootPath") + _NonePicture; }
		}
		
        #endregion

		#region 站点状态
        /// <summary>
        /// 站点当前会员总数
        /// </summary>
        public int SiteMemberSum
        {
            // Set from outside only; nothing in this class fills or persists it.
            get { return _SiteMemberSum; }
            set { _SiteMemberSum = value; }
        }

        /// <summary>
        /// 站点最后一个注册的会员用户名
        /// </summary>
        public string LastRegMember
        {
            get { return _LastRegMember; }
            set { _LastRegMember = value; }
        }

        /// <summary>
        /// 系统参数最后一次更新时间
        /// </summary>
        public DateTime SiteLastUpdateTime
        {
            get { return _SiteLastUpdateTime; }
            set { _SiteLastUpdateTime = value; }
        }
        #endregion

        #region 服务器信息
        /// <summary>
        /// The online counters live only on the cached instance, and nothing here stores them
        /// anywhere.
        /// </summary>
        public int OnlineGuestSum
        {
            get { return _OnlineGuestSum; }
            set { _OnlineGuestSum = value; }
        }

        public int OnlineMemberSum
        {
            get { return _OnlineMemberSum; }
            set { _OnlineMemberSum = value; }
        }
		    
		/// <summary>
		/// 服务器历史最大并发人数
		/// </summary>
		public int MaxOnlineSum
		{
			// Loaded from CmsSetting.config, but the setter changes only the in-memory copy; this
			// class writes nothing back.
			get { return _MaxOnlineSum; }
			set { _MaxOnlineSum = value; }
		}
		
		/// <summary>
		/// 服务器达到历史最大并发人数的时间
		/// </summary>
		public DateTime MaxOnlineTime
		{
			get { return _MaxOnlineTime; }
			set { _MaxOnlineTime = value; }
		}
        #endregion

        #region 服务器上传设置
        /// <summary>
        /// 是否允许上传图片
        /// </summary>
        public bool IsAllowUpImg
        {
            get { return _IsAllowUpImg; }
        }

        /// <summary>
        /// 允许上传的图片类型
        /// </summary>
        public string AllowImgExt
        {
            get { return _AllowImgExt; }
        }

        /// <summary>
        /// 允许上传的图片大小
        /// </summary>
        public int AllowImgSize
        {
            get { return _AllowImgSize; }
        }

        /// <summary>
        /// 是否允许上传文件
        /// </summary>
        public bool IsAllowUpFile
        {
            get { return _IsAllowUpFile; }
        }

        /// <summary>
        /// 允许上传的文件类型
        /// </summary>
        public string AllowFileExt
        {
            get { return _AllowFileExt; }
        }

        /// <summary>
        /// 允许上传的文件大小
        /// </summary>
        public int AllowFileSize
        {
            get { return _AllowFileSize; }
        }
        #endregion
		
		#region 站点会员参数设置
        /// <summary>
        /// 站点新注册会员默认所拥有的用户组ID
        /// </summary>
        public int NewMemberGroup
        {
            get { return _NewMemberGroup; }
        }

        /// <summary>
        /// 站点新注册会员默认所拥有的会员等级ID
        /// </summary>
        public int NewMemberRank
        {
            get { return _NewMemberRank; }
        }

        /// <summary>
        /// 站点新注册会员默认所拥有的积分
        /// </summary>
        public int NewMemberCent
        {
            get { return _NewMemberCent; }
        }

        /// <summary>
        /// 站点新注册会员默认所拥有的J币
        /// </summary>
        public int NewMemberJMoney
        {
            get { return _NewMemberJMoney; }
        }

        /// <summary>
        /// 站点新注册会员是否默认锁定权限
        /// </summary>
        public bool IsLockNewMember
        {
            // Stored as an integer: exactly 1 means locked, and 0 or any other value means not
            // locked.
            get { return _NewMemberIsLock == 1 ? true : false; }
        }

        /// <summary>
        /// 发表一篇文章增加的J币
        /// </summary>
        public double MemberArticleMoney
        {
            get { return _MemberArticleMoney; }
        }

        /// <summary>
        /// 发表一篇软件增加的J币
        /// </summary>
        public double MemberSoftMoney
        {
            get { return _MemberSoftMoney; }
        }

        /// <summary>
        /// 发表一篇图片增加的J币
        /// </summary>
        public double MemberPictureMoney
        {
            get { return _MemberPictureMoney; }
        }
        #endregion
		
		#region 站点状态
        /// <summary>
        /// 上次删除管理员日志的时间间隔基数，单位为天(站点综合设置中的参数)
        /// </summary>
        public double AdminLogDelTimeSpan
        {
            get { return _AdminLogDelTimeSpan; }
        }
        #endregion

		#region 站点结构构件
		/// <summary>
		/// 站点的模板结构对象
		/// </summary>
		public JcTemplate Templates
		{
			// Whatever is assigned here is shared by every caller of GetMessage until the instance
			// is rebuilt.
			get { return template; }
			set { template = value; }
		}

        /// <summary>
        /// 是否开启前台静态缓存
        /// </summary>
        public bool IsOpenCache
        {
            get { return _isOpenCache; }
        }

        /// <summary>
        /// 是否统计当前在线数
        /// </summary>
        public bool IsCountOnline
        {
            get { return _IsCountOnline; }
        }

        /// <summary>
        /// 会员组结构划
        /// </summary>
        public DataTable GroupTable
        {
            // Rows are in descending PowerLevel order as loaded; a replaced table keeps whatever
            // order the caller gives it.
            get { return groupTable; }
            set { groupTable = value; }
        }

		/// <summary>
		/// 模块列表
		/// </summary>
		public List<JcModule> ModuleList
		{
            // Returns the live list, so callers see reloads, and any edit they make affects every
            // user of the cached instance.
            get { return _lstModules; }
		}
        #endregion
		
		#region 站点配置类
        /// <summary>
        /// 记录链接页是否使用安全连接检验
        /// </summary>
        public bool IsOpenSafeUrl
        {
            get { return _IsOpenSafeUrl; }
        }

        /// <summary>
        /// 会员每日操作限额
        /// </summary>
        public int MemberJobLimitNum
        {
			get { return _MemberJobLimitNum; }
        }

        /// <summary>
        /// 购物车的最大容积
        /// </summary>
        public int MaxCartProductNum
        {
            get { return _MaxCartProductNum; }
        }

        /// <summary>
        /// 货币通称的名字
        /// </summary>
        public string MoneyName
        {
            get { return _MoneyName; }
        }

		/// <summary>
		/// 获取站点经营者的配置管理对象实例（包含经营站点者的各类详细信息）
		/// </summary>
		public JcAgentInfo AgentInfo
		{
			// Never null, but its fields are filled only when AgentSetting.config existed at load
			// time.
			get { return _AgentInfo; }
		}

		/// <summary>
		/// 获取CMS系统参数配置的管理对象实例
		/// </summary>
		public JcSettingFactory Settings
		{
			// Created together with the instance; nothing in this class configures it.
			get { return _Settings; }
		}
        #endregion
	}
}
