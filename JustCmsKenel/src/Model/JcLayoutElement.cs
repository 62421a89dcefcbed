/*
 * Holds one layout element as plain data: a tag name, a description and two flags, each exposed by
 * a property with no checks.
 */
namespace Just.CmsKenel.Model
{
	/// <summary>
	/// JcLayoutElement
	/// </summary>
	public class JcLayoutElement
	{
		/// <summary>
		/// Both flags start false and both strings null until they are set.
		/// </summary>
		public JcLayoutElement()
		{
		}

		#region Model
		private string _tagname;
		private bool _optional;
		private bool _visible;
		private string _description;
		public string TagName
		{
			set{ _tagname=value;}
			get{return _tagname;}
		}
		public bool Optional
		{
			set{ _optional=value;}
			get{return _optional;}
		}
		public bool Visible
		{
			set{ _visible=value;}
			get{return _visible;}
		}
		public string Description
		{
			set{ _description=value;}
			get{return _description;}
		}
		#endregion Model
	}
}
