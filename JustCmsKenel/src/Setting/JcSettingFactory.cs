/*
 * Loads setting objects from per-setting XML files and keeps one instance per setting type.
 * AddSetting fills the object's public properties from {RootPath}Config/{SettingName}.config under
 * the JustSettings root, converting each text value to int, enum, bool or string, and only then
 * stores it; GetSetting looks it up by the same type key.
 */
namespace Just.CmsKenel.Setting
{
	using System;
	using System.Reflection;
	using System.Xml;
	using System.Xml.XPath;
	using System.Collections.Generic;
	using System.Web;
	using System.IO;

    public class JcSettingFactory
    {
		/// <summary>
		/// Keyed by the generic argument T, not the object's runtime type, so AddSetting and
		/// GetSetting must be called with the same T.
		/// </summary>
		private Dictionary<Type, ISetting> dicSettings = new Dictionary<Type, ISetting>();

        /// <summary>
        /// 创建一个配置工厂
        /// </summary>
        public JcSettingFactory()
        {
        }

		/// <summary>
		/// 启用一个配置
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="setting"></param>
		/// <returns></returns>
		public bool AddSetting<T>(T setting) where T:ISetting
		{
			// A second add for the same T returns false and neither reloads nor replaces the
			// stored object.
			if (!dicSettings.ContainsKey(typeof(T)))
			{
				// Loading runs before the add, so if it throws the setting is not registered.
				InitType<T>(setting);
				dicSettings.Add(typeof(T),setting);
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// 获取一个配置
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public T GetSetting<T>() where T:ISetting
		{
			// An unregistered type yields default(T), which is null for reference types.
			if (dicSettings.ContainsKey(typeof(T)))
			{
				return (T)dicSettings[typeof(T)];
			}
			else
				return default(T);
		}

		private void InitType<T>(T setting) where T:ISetting
		{
			try
			{
				string sFilePath = HttpContext.Current.Server.MapPath(string.Format("{0}Config/{1}.config",JcGlobalMessage.GetMessage().RootPath, setting.SettingName));
                // A missing file is not an error: the object keeps the values it already had.
                if (File.Exists(sFilePath))
                {
                    XPathDocument xDoc = new System.Xml.XPath.XPathDocument(sFilePath);
                    XPathNavigator xNav = xDoc.CreateNavigator().SelectSingleNode("JustSettings");
                    foreach (PropertyInfo p in setting.GetType().GetProperties())
                    {
                        // Properties with no matching child element are left unchanged.
                        if (xNav.SelectSingleNode(p.Name) != null)
                        {
                            this.SetPropertyValue(setting, p, xNav.SelectSingleNode(p.Name).Value);
                        }
                    }
                }
			}
			catch (Exception ex)
			{
				// Any failure, including a file without a JustSettings root, surfaces as a new
				// exception carrying the setting name and only the original message.
				throw new Exception("载入[" + setting.SettingName + "]配置时出现异常:" + ex.Message);
			}
		}

		private void SetPropertyValue(object obj,PropertyInfo p,string sValue)
		{
			// Enum.Parse accepts a member name or its numeric text, bool expects text such as true
			// or false, and any other property type receives the raw string.
			if (p.PropertyType.Equals(typeof(int))) 
				p.SetValue(obj,Convert.ToInt32(sValue),null);
			else if ( p.PropertyType.BaseType.Equals(typeof(Enum)) )
				p.SetValue(obj,Enum.Parse(p.PropertyType,sValue),null);
			else if ( p.PropertyType.Equals(typeof(bool)) )
				p.SetValue(obj,Convert.ToBoolean(sValue),null);
			else
				p.SetValue(obj,sValue,null);
		}
	}
}
