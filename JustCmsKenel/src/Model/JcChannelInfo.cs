namespace Just.CmsKenel.Model
{
	/// <summary>
	/// 栏目信息
	/// </summary>
	public class JcChannelInfo
	{
		/// <summary>
		/// Nothing is set here, so strings start as null and numbers as 0 until a caller assigns
		/// them.
		/// </summary>
		public JcChannelInfo() { }

		private string _catalog;//栏目分类
		private int _channelid;//栏目ID
		private string _title;//栏目标题
		private int _moduleid;//对应模型ID
		private int _iscreatehtml;//是否生成静态HTML

		private string _buildruleclasslist;//栏目页生成规则
		private string _buildrulelist;//列表页生成规则
		private string _buildruleview;//浏览页生成规则
		private string _buildruleindexextend;//扩展频道首页生成规则
		/// <summary>
		/// The value is stored as given, with no range check, so zero or a negative number reaches
		/// whatever pages with it.
		/// </summary>
		private int _pagesize;//每页显示信息条数

		private int _classpagesize;//自定义类别显示页数
		private string _itemname;//自定义栏目内容单位名称
		private string _itemunit;//自定义栏目内容计数方式
		

		/// <summary>
		/// These three back IndexTemplate, ListTemplate and ViewTemplate. The different naming
		/// style does not change behaviour.
		/// </summary>
		private string sIndexTemplate;//首页显示模板
		private string sListTemplate;//分页列表模板
		private string sViewTemplate;//内容浏览模板

		#region ========== 属性 ==========
		/// <summary>
		/// 栏目分类
		/// </summary>
		public string Catalog
		{
			// Every setter stores the value as is, without validation or trimming.
			set{ _catalog=value;}
			get{return _catalog;}
		}

		/// <summary>
		/// 栏目ID
		/// </summary>
		public int ChannelID
		{
			set{ _channelid=value;}
			get{return _channelid;}
		}

		/// <summary>
		/// 栏目标题
		/// </summary>
		public string Title
		{
			set{ _title=value;}
			get{return _title;}
		}

		/// <summary>
		/// 对应模型ID
		/// </summary>
		public int ModuleID
		{
			set{ _moduleid=value;}
			get{return _moduleid;}
		}

		/// <summary>
		/// 是否生成静态HTML
		/// </summary>
		public int IsCreateHtml
		{
			// This is an int rather than a bool, so any integer is accepted. Its meaning is left
			// to the code that reads it.
			set{ _iscreatehtml=value;}
			get{return _iscreatehtml;}
		}

		/// <summary>
		/// 栏目页生成规则
		/// </summary>
		public string BuildRuleClassList
		{
			set{ _buildruleclasslist=value;}
			get{return _buildruleclasslist;}
		}

		/// <summary>
		/// 列表页生成规则
		/// </summary>
		public string BuildRuleList
		{
			set{ _buildrulelist=value;}
			get{return _buildrulelist;}
		}

		/// <summary>
		/// 浏览页生成规则
		/// </summary>
		public string BuildRuleView
		{
			set{ _buildruleview=value;}
			get{return _buildruleview;}
		}

		/// <summary>
		/// 扩展频道首页生成规则
		/// </summary>
		public string BuildRuleIndexExtend
		{
			set{ _buildruleindexextend=value;}
			get{return _buildruleindexextend;}
		}

		/// <summary>
		/// 每页显示信息条数
		/// </summary>
		public int PageSize
		{
			set{ _pagesize=value;}
			get{return _pagesize;}
		}


		/// <summary>
		/// 自定义类别显示页数
		/// </summary>
		public int ClassPageSize
		{
			set{ _classpagesize=value;}
			get{return _classpagesize;}
		}


		/// <summary>
		/// 自定义栏目内容单位名称
		/// </summary>
		public string ItemName
		{
			set{ _itemname=value;}
			get{return _itemname;}
		}


		/// <summary>
		/// 自定义栏目内容计数方式
		/// </summary>
		public string ItemUnit
		{
			set{ _itemunit=value;}
			get{return _itemunit;}
		}


		/// <summary>
		/// 首页显示模板
		/// </summary>
		public string IndexTemplate
		{
			set{ sIndexTemplate=value;}
			get{return sIndexTemplate;}
		}

		/// <summary>
		/// 分页列表模板
		/// </summary>
		public string ListTemplate
		{
			set{ sListTemplate=value;}
			get{return sListTemplate;}
		}

		/// <summary>
		/// 内容浏览模板
		/// </summary>
		public string ViewTemplate
		{
			set{ sViewTemplate=value;}
			get{return sViewTemplate;}
		}
		#endregion ========== 属性 ==========
	}

}
