namespace Just.CmsKenel.Model
{
    /// <summary>
    /// 模板文件信息
    /// </summary>
    public class JcTemplateFile
    {
		/// <summary>
		/// Plain data holder; every field stays null until it is set.
		/// </summary>
		private string _filename;
		private string _remark;
		private string _moduletype;
		private string _templatetype;
		/// <summary>
		/// Sort order is kept as a string like the other fields, not as a number.
		/// </summary>
		private string _sorted;

		public JcTemplateFile()
		{}

		/// <summary>
		/// 文件名
		/// </summary>
		public string FileName{
			set{_filename=value;}
			get{return _filename;}
		}

		/// <summary>
		/// 备注
		/// </summary>
		public string Remark{
			set{_remark=value;}
			get{return _remark;}
		}

		/// <summary>
		/// 模块类型
		/// </summary>
		public string ModuleType{
			set{_moduletype=value;}
			get{return _moduletype;}
		}

		/// <summary>
		/// 模板类型
		/// </summary>
		public string TemplateType{
			set{_templatetype=value;}
			get{return _templatetype;}
		}

		/// <summary>
		/// 排序
		/// </summary>
		public string Sorted{
			set{_sorted=value;}
			get{return _sorted;}
		}
    }
}
