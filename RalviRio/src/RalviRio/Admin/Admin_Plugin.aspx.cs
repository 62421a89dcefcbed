/*
 * Lists the plugin folders and, on request, installs or uninstalls one of them. Page_Load checks
 * admin access and, on the first load, reads the "type" query value to choose install, uninstall
 * or plain listing; both actions rebuild the list afterwards so the updated IsInstalled flags
 * show. Installing reads the plugin's PluginConfig.config, runs its SQL, merges its menu entries
 * into Config/menu.config, copies its files and marks it installed. Uninstalling uses the
 * Uninstall SQL but the same Install menu and file lists, so it reverses what installing declared.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Xml;
using System.Xml.XPath;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Just.CmsKenel;
using Just.DataBase;
using Just.Web;

namespace RalviRio.Admin
{
	/// <summary>
	/// Admin_Plugin 的摘要说明。
	/// </summary>
	public class Admin_Plugin : JcPage
	{
		/// <summary>
		/// 管理页的页头。
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlHead Head1;
		/// <summary>
		/// 显示操作结果的文本框。
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlGenericControl JustResultBox;
		/// <summary>
		/// 管理页的表单。
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		/// <summary>
		/// 插件列表。
		/// </summary>
		protected System.Web.UI.WebControls.DataList dlPluginList;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Called before any branch, so listing, installing and uninstalling all come after
			// this check.
			CheckAdminPage("");
			// 在此处放置用户代码以初始化页面
			if (!(IsPostBack))
			{
				// A plain visit has no "type" value, so Type is null and the default branch lists
				// the plugins.
				string Type = Request.QueryString["type"];
				switch (Type)
				{
					case  "install":    //安装插件
						// The list is rebuilt after the action so the row for this plugin shows
						// its new installed state.
						InstallPlugin(GetRequestString("PluginPath", ""));
						InitPluginList();
						break;
					case  "uninstall":  //卸载插件
						UninstallPlugin(GetRequestString("PluginPath", ""));
						InitPluginList();
						break;
					default:    //插件列表
						InitPluginList();
						break;
				}
			}
		}

		/// <summary>
		/// 安装插件
		/// </summary>
		/// <param name="sPluginPath">要安装的插件路径</param>
		private void InstallPlugin(string sPluginPath)
		{
			// Declared outside the try so the finally block can close the connection if the SQL
			// loop throws.
			JcDbFactory db = null;
			try
			{
				db = new JcDbFactory();
				//安装数据库
				XmlDocument doc = new XmlDocument();
				// With no resolver, external DTDs and entities referenced by the config are not
				// fetched.
				doc.XmlResolver = null;
				doc.Load(sPluginPath + "/PluginConfig.config");
				XPathNavigator nav = doc.CreateNavigator();
				// Each Query node's text runs in document order. If one throws, the later queries,
				// the menu merge and the file copy are skipped, but the queries already run stay
				// applied.
				XPathNodeIterator iterator = nav.Select("Plugin/Install/SQLQuery/Query");
				while(iterator.MoveNext())
				{
					db.ExecuteSql(iterator.Current.Value);
				}
				// Closes the connection as soon as the SQL is done and sets db to null so the
				// finally block does not close it a second time.
				if(db != null)
				{
					db.DisposeConn();
					db = null;
				}
                //加入到菜单
				XmlDocument menuDoc = new XmlDocument();
				menuDoc.XmlResolver = null;
				menuDoc.Load(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));
				XPathNavigator menuNav = menuDoc.CreateNavigator();
				// IsBigMenu="true" adds a whole new Module; any other value attaches the menus to
				// an existing module. If the Menus node is missing, SelectSingleNode returns null
				// and the resulting exception goes to the catch block.
				if (nav.SelectSingleNode("Plugin/Install/Menus").GetAttribute("IsBigMenu","").Equals("true"))
				{
					System.Text.StringBuilder xml= new System.Text.StringBuilder();
					// The new module gets KeyID -1 and Enable true, and its name, space name and
					// sort number come from the plugin config.
					xml.Append(String.Format("<Module Name=\"{0}\"  IsAssembly=\"false\" SpaceName=\"{1}\" KeyID=\"-1\" Enable=\"true\" SortNum=\"{2}\" IsHaveClass=\"false\">", nav.SelectSingleNode("Plugin/PluginName").Value, nav.SelectSingleNode("Plugin/SpaceName").Value, nav.SelectSingleNode("Plugin/SortNum").Value));
					xml.Append(String.Format("<MemberPower>{0}</MemberPower>", nav.SelectSingleNode("Plugin/MemberPower").Value));
					xml.Append(String.Format("<AdminPower>{0}</AdminPower>", nav.SelectSingleNode("Plugin/AdminPower").Value));
					xml.Append(String.Format("<AdminMenus Title=\"{0}\" Active=\"false\">", nav.SelectSingleNode("Plugin/Install/Menus/AdminMenus").GetAttribute("Title","")));
					iterator = nav.Select("Plugin/Install/Menus/AdminMenus/Menu");
					while(iterator.MoveNext())
					{
						xml.Append(String.Format("<Menu Title=\"{0}\" Link=\"{1}\" Target=\"{2}\" />",iterator.Current.GetAttribute("Title",""),iterator.Current.GetAttribute("Link",""),iterator.Current.GetAttribute("Target","")));
					}
					xml.Append("</AdminMenus>");
					xml.Append(String.Format("<MemberMenus Title=\"{0}\" Active=\"false\">", nav.SelectSingleNode("Plugin/Install/Menus/MemberMenus").GetAttribute("Title","")));
					iterator = nav.Select("Plugin/Install/Menus/MemberMenus/Menu");
					while(iterator.MoveNext())
					{
						xml.Append(String.Format("<Menu Title=\"{0}\" Link=\"{1}\" Target=\"{2}\" />",iterator.Current.GetAttribute("Title",""),iterator.Current.GetAttribute("Link",""),iterator.Current.GetAttribute("Target","")));
					}
					xml.Append("</MemberMenus>");
					xml.Append("</Module>");
					// AppendChild parses the built string as XML and adds the module under the
					// Modules root.
					menuNav.SelectSingleNode("Modules").AppendChild(xml.ToString());
				}
				else
				{
					// Every module whose KeyID equals ParentMenuID receives the entries. If none
					// matches, nothing is added and no error is raised.
					XPathNodeIterator iterator2 = menuNav.Select("Modules/Module");
					while(iterator2.MoveNext())
					{
						if(iterator2.Current.GetAttribute("KeyID","").Equals(nav.SelectSingleNode("Plugin/Install/Menus").GetAttribute("ParentMenuID","")))
						{
							//加入后台菜单
							iterator = nav.Select("Plugin/Install/Menus/AdminMenus/Menu");
							while(iterator.MoveNext())
							{
								iterator2.Current.SelectSingleNode("AdminMenus").AppendChild(String.Format("<Menu Title=\"{0}\" Link=\"{1}\" Target=\"{2}\" />",iterator.Current.GetAttribute("Title",""),iterator.Current.GetAttribute("Link",""),iterator.Current.GetAttribute("Target","")));
							}
							//加入会员菜单
							iterator = nav.Select("Plugin/Install/Menus/MemberMenus/Menu");
							while(iterator.MoveNext())
							{
								iterator2.Current.SelectSingleNode("MemberMenus").AppendChild(String.Format("<Menu Title=\"{0}\" Link=\"{1}\" Target=\"{2}\" />",iterator.Current.GetAttribute("Title",""),iterator.Current.GetAttribute("Link",""),iterator.Current.GetAttribute("Target","")));
							}
						}
					}
				}
				// The menu file is saved before the files are copied. A failed copy therefore
				// leaves the SQL and menu changes in place without setting IsInstalled.
				menuDoc.Save(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));

				//复制文件
				XPathNodeIterator files = nav.Select("Plugin/Install/Files/File");
				while(files.MoveNext())
				{
					string fromFile = sPluginPath + "/" + files.Current.GetAttribute("FromPath","");
					string toFile = files.Current.GetAttribute("ToPath","");
					// For example, a ToPath of "{$AdminPath}Plugin/a.aspx" with AdminPath "Admin/"
					// becomes "Admin/Plugin/a.aspx" before MapPath turns it into a physical path.
					toFile = toFile.Replace("{$AdminPath}", JcWeb.GetAppSetting("AdminPath")).Replace("{$RootPath}", JcGlobalMessage.GetMessage().RootPath);
					toFile = Server.MapPath(toFile);
					// Passing true overwrites an existing target file.
					System.IO.File.Copy(fromFile, toFile, true);
				}
				//更新配置文件状态
				nav.SelectSingleNode("Plugin/IsInstalled").SetValue("true");
				// The time is written with the server's current culture format.
				nav.SelectSingleNode("Plugin/InstallTime").SetValue(System.DateTime.Now.ToString());
				doc.Save(sPluginPath + "/PluginConfig.config");

				//提示
				this.WriteScript("parent.fraLeft.document.location.reload(true);");
				// The script sent just before this reloads the left frame so the changed menu
				// appears.
				this.ShowResult("安装插件<span>[" + nav.SelectSingleNode("Plugin/PluginName").Value + "]成功</span>", RmType.MsgRight);
			}
			catch(Exception ex)
			{
				// Both the path and the exception message are HTML-encoded before they go into the
				// result box.
				this.ShowResult("安装插件<span>[" + HttpUtility.HtmlEncode(sPluginPath) + "]</span>时出现异常：" + HttpUtility.HtmlEncode(ex.Message), RmType.MsgErr);
			}
			finally
			{
				// Reached with db still set only when an exception came before the early close.
				if(db != null) 
				{
					db.DisposeConn();
					db = null;
				} 
			}
		}

		/// <summary>
		/// 卸载插件
		/// </summary>
		/// <param name="sPluginPath">要卸载的插件路径</param>
		private void UninstallPlugin(string sPluginPath)
		{
			JcDbFactory db = null;
			try
			{
				db = new JcDbFactory();
				//运行卸载SQL
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				// The menu and file lists are read from the Install section, so uninstalling
				// removes what installing added.
				doc.Load(sPluginPath + "/PluginConfig.config");
				XPathNavigator nav = doc.CreateNavigator();
				XPathNodeIterator iterator = nav.Select("Plugin/Uninstall/SQLQuery/Query");
				while(iterator.MoveNext())
				{
					db.ExecuteSql(iterator.Current.Value);
				}
				if(db != null)
				{
					db.DisposeConn();
					db = null;
				} 

				//从菜单中删除
				XmlDocument menuDoc = new XmlDocument();
				menuDoc.XmlResolver = null;
				menuDoc.Load(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));
				XPathNavigator menuNav = menuDoc.CreateNavigator();
                // The same IsBigMenu flag used during install chooses how the entries are removed.
                if (nav.SelectSingleNode("Plugin/Install/Menus").GetAttribute("IsBigMenu","").Equals("true"))
				{
					XPathNodeIterator moduleIterator = menuNav.Select("Modules/Module");
					while(moduleIterator.MoveNext())
					{
						// Plugin modules are matched by Name against PluginName, because install
						// gives every such module KeyID -1.
						if(moduleIterator.Current.GetAttribute("Name","").Equals(nav.SelectSingleNode("Plugin/PluginName").Value))
						{
							moduleIterator.Current.DeleteSelf();
						}
					}
				}
				else
				{
					XPathNodeIterator moduleIterator = menuNav.Select("Modules/Module");
					while(moduleIterator.MoveNext())
					{
						// Only the parent module named by ParentMenuID is searched for the
						// plugin's entries.
						if(moduleIterator.Current.GetAttribute("KeyID","").Equals(nav.SelectSingleNode("Plugin/Install/Menus").GetAttribute("ParentMenuID","")))
						{
							System.Collections.Generic.List<XPathNavigator> found = new System.Collections.Generic.List<XPathNavigator>(); //先找出插件的菜单再删除,边找边删会跳过下一项
							XPathNodeIterator adminIterator = moduleIterator.Current.Select("AdminMenus/Menu");
							while(adminIterator.MoveNext())
							{
								XPathNodeIterator iterator5 = nav.Select("Plugin/Install/Menus/AdminMenus/Menu");
								while(iterator5.MoveNext())
								{
									// Entries are matched by Title alone, so any menu in that
									// module with the same title as a plugin menu is also
									// collected.
									if(adminIterator.Current.GetAttribute("Title", "").Equals(iterator5.Current.GetAttribute("Title", "")))
									{
										// Clone keeps a navigator at this node that does not move
										// when the iterator advances.
										found.Add(adminIterator.Current.Clone());
									}
								}
							}
							XPathNodeIterator memberIterator = moduleIterator.Current.Select("MemberMenus/Menu");
							while(memberIterator.MoveNext())
							{
								XPathNodeIterator iterator6 = nav.Select("Plugin/Install/Menus/MemberMenus/Menu");
								while(iterator6.MoveNext())
								{
									if(memberIterator.Current.GetAttribute("Title", "").Equals(iterator6.Current.GetAttribute("Title", "")))
									{
										found.Add(memberIterator.Current.Clone());
									}
								}
							}
							foreach (XPathNavigator menu in found) menu.DeleteSelf();
						}
					}
				}
				menuDoc.Save(HttpContext.Current.Server.MapPath(JcWeb.GetAppSetting("RootPath") + "Config/menu.config"));

				//删除文件
				XPathNodeIterator files = nav.Select("Plugin/Install/Files/File");
				while(files.MoveNext())
				{
					// Uses the same placeholder substitution as install, so it resolves to the
					// copied target.
					string toFile = files.Current.GetAttribute("ToPath","");
					toFile = toFile.Replace("{$AdminPath}", JcWeb.GetAppSetting("AdminPath")).Replace("{$RootPath}", JcGlobalMessage.GetMessage().RootPath);
					toFile = Server.MapPath(toFile);
					// File.Delete does not throw when the file is already absent.
					System.IO.File.Delete(toFile);
				}
				//更新配置文件状态
				nav.SelectSingleNode("Plugin/IsInstalled").SetValue("false");
				doc.Save(sPluginPath + "/PluginConfig.config");

				//提示
				this.WriteScript("parent.fraLeft.document.location.reload(true);");
				this.ShowResult("卸载插件<span>[" + nav.SelectSingleNode("Plugin/PluginName").Value + "]成功</span>", RmType.MsgRight);
			}
			catch(Exception ex)
			{
				this.ShowResult("卸载插件<span>[" + HttpUtility.HtmlEncode(sPluginPath) + "]</span>时出现异常：" + HttpUtility.HtmlEncode(ex.Message), RmType.MsgErr);
			}
			finally
			{
				if(db != null) 
				{
					db.DisposeConn();
					db = null;
				}
			}
		}

		/// <summary>
		/// 载入插件列表
		/// </summary>
		private void InitPluginList()
		{
			try
			{
				// IsInstalled and ReleaseTime are typed columns, so their text values are
				// converted before the rows are stored.
				DataTable pluginDT = new DataTable();
				pluginDT.Columns.Add("PluginPath" , typeof(string));
				pluginDT.Columns.Add("PluginName" , typeof(string));
				pluginDT.Columns.Add("IsInstalled" , typeof(bool));
				pluginDT.Columns.Add("CurrVersion" , typeof(string));
				pluginDT.Columns.Add("PluginImage" , typeof(string));
				pluginDT.Columns.Add("Description" , typeof(string));
				pluginDT.Columns.Add("ReleaseTime" , typeof(DateTime));
				pluginDT.Columns.Add("Author" , typeof(string));
				pluginDT.Columns.Add("AuthorMail" , typeof(string));
				pluginDT.Columns.Add("AuthorUrl" , typeof(string));
				
				// Every subfolder of Plugin/ is treated as a plugin. A folder without a readable
				// PluginConfig.config makes the whole listing fail in the catch block, and the
				// list is not bound.
				string[] allDir = System.IO.Directory.GetDirectories(Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Plugin/"));
				for(int i = 0; i < allDir.Length; i++)
				{
					DataRow NewRow = pluginDT.NewRow();
					XmlReaderSettings settings = new XmlReaderSettings();
					settings.XmlResolver = null;
					XPathDocument doc;
					using (XmlReader reader = XmlReader.Create(allDir[i] + "/PluginConfig.config", settings))
					{
						doc = new XPathDocument(reader);
					}
					XPathNavigator nav = doc.CreateNavigator();

					NewRow["PluginPath"] = allDir[i];
					NewRow["PluginName"] = nav.SelectSingleNode("Plugin/PluginName");
					// Convert.ToBoolean accepts only "true" or "false", ignoring case; any other
					// text throws a FormatException.
					NewRow["IsInstalled"] = Convert.ToBoolean(nav.SelectSingleNode("Plugin/IsInstalled").Value);
					NewRow["CurrVersion"] = nav.SelectSingleNode("Plugin/CurrVersion").Value;
					NewRow["PluginImage"] = nav.SelectSingleNode("Plugin/PluginImage").Value;
					NewRow["Description"] = nav.SelectSingleNode("Plugin/Description").Value;
					// Parsed with the current culture. Text that does not parse ends the listing
					// in the catch block.
					NewRow["ReleaseTime"] = Convert.ToDateTime(nav.SelectSingleNode("Plugin/ReleaseTime").Value);
					NewRow["Author"] = nav.SelectSingleNode("Plugin/Author").Value;
					NewRow["AuthorMail"] = nav.SelectSingleNode("Plugin/AuthorMail").Value;
					NewRow["AuthorUrl"] = nav.SelectSingleNode("Plugin/AuthorUrl").Value;

					pluginDT.Rows.Add(NewRow);
				}
				this.dlPluginList.DataSource = pluginDT;
				this.dlPluginList.DataBind();
			}
			catch(Exception ex)
			{
				this.ShowResult("载入插件列时出现异常:" + ex.Message, RmType.MsgErr);
			}
		}

	}
}
