namespace Just.CmsKenel.Model
{
	/// <summary>
	/// JcTemplateFileType 的摘要说明
	/// </summary>
    public class JcTemplateFileType
	{
        public JcTemplateFileType()
		{}
		#region Model
		/// <summary>
		/// Every field is a string, including ChannelID, so an unset value is null rather than 0.
		/// </summary>
		private string _remark;//模板方案名称
		private string _templatetype;//模板类型
		private string _targetfile;//模板目标文件
		private string _defaulttemplate;//默认模板页面
        /// <summary>
        /// Module, ParentRemark and ChannelID are set to null explicitly. That is the same as the
        /// implicit default of the other string fields.
        /// </summary>
        private string _module = null;//模块标签
        private string _parentremark = null;//所属方案
        /// <summary>
        /// Channel numbers are held as text here, so callers must convert them before any numeric
        /// comparison.
        /// </summary>
        private string _channelid = null;//所属频道
        private string _ChannelIDir;//频道目录

		/// <summary>
		/// 模板方案名称
		/// </summary>
		public string Remark
		{
			set{ _remark=value;}
			get{return _remark;}
		}
		/// <summary>
		/// 模板类型
		/// </summary>
		public string TemplateType
		{
			set{ _templatetype=value;}
			get{return _templatetype;}
		}
		/// <summary>
		/// 模板目标文件
		/// </summary>
		public string TargetFile
		{
			set{ _targetfile=value;}
			get{return _targetfile;}
		}
		/// <summary>
		/// 默认模板页面
		/// </summary>
		public string DefaultTemplate
		{
			set{ _defaulttemplate=value;}
			get{return _defaulttemplate;}
		}
		
		/// <summary>
		/// 模板标签
		/// </summary>
		public string Module
		{
			set{ _module=value;}
			get{return _module;}
		}
		/// <summary>
		/// 所属方案
		/// </summary>
		public string ParentRemark
		{
			set{ _parentremark=value;}
			get{return _parentremark;}
		}
		/// <summary>
		/// 所属频道
		/// </summary>
		public string ChannelID
		{
			set{ _channelid=value;}
			get{return _channelid;}
		}
        /// <summary>
        /// 频道目录
        /// </summary>
        public string ChannelIDir
        {
            set { _ChannelIDir = value; }
            get { return _ChannelIDir; }
        }
		#endregion Model

    }
}
