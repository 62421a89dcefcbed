using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.IO;
namespace Just.CmsKenel.Upload
{
	/// <summary>
	/// XML操作辅助类
	/// </summary>
	sealed class XmlUtil
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		private XmlUtil(){}

		/// <summary>
		/// 创建一个节点并转换为原对象的最后一个元素节点
		/// </summary>
		/// <param name="node">源对象</param>
		/// <param name="newElementName">要创建的节点名称</param>
		/// <returns></returns>
		public static XmlNode AppendElement(XmlNode node, string newElementName)
		{
			return XmlUtil.AppendElement(node, newElementName, null);
		}

		/// <summary>
		/// 创建一个节点并赋值
		/// </summary>
		/// <param name="node">源对象</param>
		/// <param name="newElementName">要创建的节点名称</param>
		/// <param name="innerValue">新创建节点的内容</param>
		/// <returns></returns>
		public static XmlNode AppendElement(XmlNode node, string newElementName, string innerValue)
		{
			XmlNode xNode;
			//如果是XmlDocument对象，则创建节点不能用ownerDocument
			if (node is XmlDocument) 
				xNode = node.AppendChild(((XmlDocument)node).CreateElement(newElementName));
			else
				xNode = node.AppendChild(node.OwnerDocument.CreateElement(newElementName));
			
			// A null value leaves the element empty, but an empty string still adds an empty text
			// node.
			if (innerValue != null)
				xNode.AppendChild(xNode.OwnerDocument.CreateTextNode(innerValue));

			return xNode;
		}

		/// <summary>
		/// 创建一个属性节点
		/// </summary>
		/// <param name="xmlDocument">XmlDocument对象</param>
		/// <param name="name">属性名称</param>
		/// <param name="value">属性值</param>
		/// <returns></returns>
		public static XmlAttribute CreateAttribute(XmlDocument xmlDocument, string name, string value)
		{
			XmlAttribute xmlAttribute = xmlDocument.CreateAttribute(name);
			xmlAttribute.Value = value;
			return xmlAttribute;
		}

		/// <summary>
		/// 为属性节点赋值，如果不存在则需要重新创建
		/// </summary>
		/// <param name="node">节点</param>
		/// <param name="attributeName">属性名称</param>
		/// <param name="attributeValue">属性值</param>
		public static void SetAttribute(XmlNode node, string attributeName, string attributeValue)
		{
			// An existing attribute is updated in place so it is never duplicated. node must be an
			// element, because Attributes is null for other node types.
			if (node.Attributes[attributeName] != null )
				node.Attributes[attributeName].Value = attributeValue;
			else
				node.Attributes.Append(XmlUtil.CreateAttribute(node.OwnerDocument, attributeName, attributeValue));
				
		}
	}

	/// <summary>
	/// Base class to all the File Browser worker classes (Image, Connector, etc).
	/// </summary>
	public abstract class FileWorkerBase : System.Web.UI.Page
	{
        private string DEFAULT_USER_FILES_PATH = Just.Web.JcWeb.GetAppSetting("RootPath") + "Upfile/";
		private string sUserFilesPath;
		private string sUserFilesDirectory;

		/// <summary>
		/// Gets the user files path for the client.
		/// </summary>
		/// <remarks>
		/// It reads the path from the "FCKeditor:UserFilesPath" Application value, then from the Session value of the same name.
		/// If not present, it builds it from the "RootPath" application setting.
		/// If still not present then it uses the DEFAULT_USER_FILES_PATH of this class.
		/// Last, if still not present, then it uses the "ServerPath" parameter in the URL.
		/// </remarks>
		protected string UserFilesPath
		{
			get
			{
				// Resolved once per page instance and then cached. The order is Application state,
				// Session, the RootPath setting, the class default and finally the ServerPath
				// query value.
				if (sUserFilesPath == null)
				{
					// If the UserFilesRootPath had been passed in Application state then use it as the default
					sUserFilesPath = (string)Application["FCKeditor:UserFilesPath"];
					if (sUserFilesPath == null || sUserFilesPath.Length == 0)
					{
						// If the UserFiles root path had been passed via Session then use it as the default
						sUserFilesPath = (string)Session["FCKeditor:UserFilesPath"];

						if (sUserFilesPath == null || sUserFilesPath.Length == 0)
						{
							// If the Root path had been passed via configuration file then use it as the default
                            sUserFilesPath = Just.Web.JcWeb.GetAppSetting("RootPath") + "Upfile/";

							// If still no User Files path specified, then use the class local setting
							if (sUserFilesPath == null || sUserFilesPath.Length == 0)
								sUserFilesPath = DEFAULT_USER_FILES_PATH;

							// Finally, if still a User Files root path isn't present then see if
							// one has been passed on the URL, and use that...
							if (sUserFilesPath == null || sUserFilesPath.Length == 0)
							{
								sUserFilesPath = Request.QueryString["ServerPath"];
							}
						}
					}

					// Append a slash if needed...
					if (!sUserFilesPath.EndsWith("/"))
						sUserFilesPath += "/";
				}
				// The cached value always ends with "/"; for example, "/site/Upfile" becomes
				// "/site/Upfile/". This lets file names be appended directly.
				return sUserFilesPath;
			}
		}

		/// <summary>
		/// Gets the user files path for the server. 
		/// </summary>
		protected string UserFilesDirectory
		{
			get
			{
				if (sUserFilesDirectory == null)
				{
					// Maps the resolved virtual path to a physical folder once per page instance,
					// so it always follows UserFilesPath.
					sUserFilesDirectory = Server.MapPath(UserFilesPath);
				}
				return sUserFilesDirectory;
			}
		}
	}
}
