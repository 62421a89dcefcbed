using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml;
using Just.Web;
using Just.CmsKenel.Model;

namespace Just.CmsKenel
{
	/// <summary>
	/// 频道页面布局配置:每个频道一个文件 Config/AdminLayout/LayFull/{类型}Setting_{频道ID}.config,
	/// 由 LayTemplate/{类型}SettingTemplate.config 复制而来,格式为
	/// &lt;Layout&gt;&lt;List&gt;或&lt;Detail&gt;&lt;Element TagName="" Optional="true" Visible="true" Description="" /&gt;...
	/// </summary>
	public class JcLayoutConfig
	{
		/// <summary>
		/// 按JcLayoutOption的顺序:每种类型先是列表(_List)再是表单(_Detail)
		/// </summary>
		private static readonly string[] FilePrefixes = { "ArticleSetting", "SoftWareSetting", "PictrueSetting", "MemberSetting" };

		/// <summary>
		/// 获取频道某页面的布局元素
		/// </summary>
		public static List<JcLayoutElement> Get(JcLayoutOption option, int iChannelID)
		{
			// Reads the file on every call; nothing is cached.
			return LoadElements(option, iChannelID);
		}

		/// <summary>
		/// 从布局文件读取频道某页面的布局元素,文件不存在时为空列表
		/// </summary>
		public static List<JcLayoutElement> LoadElements(JcLayoutOption option, int iChannelID)
		{
			List<JcLayoutElement> elements = new List<JcLayoutElement>();
			string sFile = GetFilePath(option, iChannelID);
			// A missing file gives an empty list. Update has no such check and throws on a missing
			// file.
			if (File.Exists(sFile))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(sFile);
				foreach (XmlElement node in doc.SelectNodes(GetElementsPath(option)))
				{
					JcLayoutElement element = new JcLayoutElement();
					element.TagName = node.GetAttribute("TagName");
					// Only "true", in any case, counts. A missing attribute reads as false.
					element.Optional = node.GetAttribute("Optional").Equals("true", StringComparison.OrdinalIgnoreCase);
					element.Visible = node.GetAttribute("Visible").Equals("true", StringComparison.OrdinalIgnoreCase);
					element.Description = node.GetAttribute("Description");
					elements.Add(element);
				}
			}
			return elements;
		}

		/// <summary>
		/// 修改布局元素是否显示
		/// </summary>
		/// <param name="dicVisible">元素TagName与是否显示</param>
		public static void Update(JcLayoutOption option, Dictionary<string, bool> dicVisible, int iChannelID)
		{
			string sFile = GetFilePath(option, iChannelID);
			XmlDocument doc = new XmlDocument();
			doc.Load(sFile);
			foreach (XmlElement node in doc.SelectNodes(GetElementsPath(option)))
			{
				bool bVisible;
				// Elements whose TagName is not in the dictionary keep their value. Keys with no
				// matching element are ignored.
				if (dicVisible.TryGetValue(node.GetAttribute("TagName"), out bVisible))
				{
					node.SetAttribute("Visible", bVisible ? "true" : "false");
				}
			}
			doc.Save(sFile);
		}

		private static string GetFilePath(JcLayoutOption option, int iChannelID)
		{
			// option / 2 picks the prefix, so FilePrefixes must follow JcLayoutOption's order.
			// Option 5 gives "PictrueSetting", and that spelling must match the files on disk.
			// RootPath is joined without a separator, so it needs a trailing slash.
			return HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/AdminLayout/LayFull/"
				+ FilePrefixes[(int)option / 2] + "_" + iChannelID.ToString() + ".config");
		}

		private static string GetElementsPath(JcLayoutOption option)
		{
			// Even options read the List section and odd ones the Detail section.
			return ((int)option % 2 == 0 ? "Layout/List" : "Layout/Detail") + "/Element";
		}
	}
}
