/*
 * Reads and edits the template registry of one skin, an XML file at
 * Template/<skin>/SkinConfig.config under the site root, resolved through the current HTTP
 * request. Each Template element under Skin/Templates carries FileName, Remark, ModuleType,
 * TemplateType and Sorted attributes. The readers parse the file with XPath and return
 * Model.JcTemplateFile objects, giving an empty list when the file is absent. The writers load it
 * into an XmlDocument, change the matching elements and save the whole file back. The Sorted
 * attribute links the two sides: SetUnsorted writes "0", which hides an entry from
 * GetTemplateFileList, and UpdateTemplateByFileName writes "1", which makes it visible again.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Just.CmsKenel
{
    /// <summary>
    /// JalbeDex配置获取函数
    /// </summary>
    public class JcSkinConfig
    {
        public string SkinSpaceName
        {
            get { return skinspacename; }
            set { skinspacename = value; }
        }
        /// <summary>
        /// Defaults to "default", so the parameterless constructor points at
        /// Template/default/SkinConfig.config; the name is put into the path unchanged.
        /// </summary>
        private string skinspacename = "default";

        public JcSkinConfig()
        {

        }

        /// <summary>
        /// Selects the skin folder whose SkinConfig.config every method of this instance reads and
        /// writes.
        /// </summary>
        public JcSkinConfig(string sSkinSpaceName)
        {
            skinspacename = sSkinSpaceName;
        }

        /// <summary>
        /// 取模板文件列表
        /// </summary>
        public List<Model.JcTemplateFile> GetTemplateFileList()
        {
            List<Model.JcTemplateFile> templateFileList = new List<Model.JcTemplateFile>();
            // Needs HttpContext.Current, so it works only inside a request; with RootPath "/" and
            // skin "blue" the virtual path is /Template/blue/SkinConfig.config.
            string xmlpath = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"+skinspacename+"/SkinConfig.config");
            if (System.IO.File.Exists(xmlpath))
            {
                string nodepath = "Skin/Templates/Template";
                System.Xml.XPath.XPathDocument document = new System.Xml.XPath.XPathDocument(xmlpath);
                System.Xml.XPath.XPathNavigator nav = document.CreateNavigator();
                System.Xml.XPath.XPathExpression exp = nav.Compile(nodepath);
                System.Xml.XPath.XPathNodeIterator node = nav.Select(exp);
                while (node.MoveNext())
                {
                    // A missing Sorted attribute gives "" rather than null, so such an entry
                    // passes the test below and counts as sorted; only an explicit "0" is skipped.
                    string Sorted = node.Current.GetAttribute("Sorted", "");
                    //只取已经取分类过的模板配置信息
                    if (Sorted != "0")
                    {
                        Model.JcTemplateFile model = new Model.JcTemplateFile();
                        // FileName and ModuleType are lower-cased on read while Remark and
                        // TemplateType keep their stored case, which the filtering overload
                        // depends on.
                        model.FileName = node.Current.GetAttribute("FileName", "").ToLower();
                        model.Remark = node.Current.GetAttribute("Remark", "");
                        model.ModuleType = node.Current.GetAttribute("ModuleType", "").ToLower();
                        model.TemplateType = node.Current.GetAttribute("TemplateType", "");
                        model.Sorted = Sorted;
                        templateFileList.Add(model);
                    }
                }
            }
            return templateFileList;
        }

        /// <summary>
        /// 取模板文件列表
        /// </summary>
        public List<Model.JcTemplateFile> GetTemplateFileList(string sModuleType, string sTemplateType)
        {
            // Re-reads the file on each call and compares exactly: since ModuleType was
            // lower-cased, a caller passing "News" finds nothing where "news" matches, while
            // TemplateType must match in its stored case.
            return GetTemplateFileList().FindAll(element => element.ModuleType == sModuleType && element.TemplateType == sTemplateType);
        }

        /// <summary>
        /// 取所有模板文件列表(包括未分类的)
        /// </summary>
        public List<Model.JcTemplateFile> GetAllTemplateFileList()
        {
            List<Model.JcTemplateFile> templateFileList = new List<Model.JcTemplateFile>();
            string xmlpath = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"+skinspacename+"/SkinConfig.config");
            if (System.IO.File.Exists(xmlpath))
            {
                string nodepath = "Skin/Templates/Template";
                System.Xml.XPath.XPathDocument document = new System.Xml.XPath.XPathDocument(xmlpath);
                System.Xml.XPath.XPathNavigator nav = document.CreateNavigator();
                System.Xml.XPath.XPathExpression exp = nav.Compile(nodepath);
                System.Xml.XPath.XPathNodeIterator node = nav.Select(exp);
                while (node.MoveNext())
                {
                    // Same read as GetTemplateFileList but without the Sorted filter, so entries
                    // marked "0" are returned too, with their Sorted value left for the caller to
                    // inspect.
                    string Sorted = node.Current.GetAttribute("Sorted", "");
                    Model.JcTemplateFile model = new Model.JcTemplateFile();
                    model.FileName = node.Current.GetAttribute("FileName", "").ToLower();
                    model.Remark = node.Current.GetAttribute("Remark", "");
                    model.ModuleType = node.Current.GetAttribute("ModuleType", "").ToLower();
                    model.TemplateType = node.Current.GetAttribute("TemplateType", "");
                    model.Sorted = Sorted;
                    templateFileList.Add(model);
                }
            }
            return templateFileList;
        }

        /// <summary>
        /// 创建新模板设置成Unset
        /// </summary>
        public void SetUnsorted(string sFileName)
        {
            string nodepath = "Skin/Templates";
            System.Xml.XmlDocument xMDoc = new System.Xml.XmlDocument();
            string xMLfilename = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"+skinspacename+"/SkinConfig.config");
            // Unlike the readers, the writers do not check that the file exists; Load throws when
            // it is missing, and SelectSingleNode returns null, failing on ChildNodes, when
            // Skin/Templates is absent.
            xMDoc.Load(xMLfilename);
            //取得子节点
            System.Xml.XmlNodeList childNodes = xMDoc.SelectSingleNode(nodepath).ChildNodes;
            System.Xml.XmlElement xe1;
            string filename;
            foreach (System.Xml.XmlNode xn in childNodes)
            {
                // Every child of Templates must be an element for this cast to succeed.
                xe1 = (System.Xml.XmlElement)xn; //将子节点类型转换为XmlElement类型   
                filename = xe1.GetAttribute("FileName");
                // Compared ignoring case, and every matching entry is changed, not only the first;
                // the file is saved even when nothing matched.
                if (sFileName.ToLower() == filename.ToLower())
                {
                    xe1.SetAttribute("Sorted", "0");
                }
            }
            xMDoc.Save(xMLfilename);
        }

        /// <summary>
        /// 更改模板文件名
        /// </summary>
        public void UpdateTemplateName(string sFileName, string sRemark)
        {
            string nodepath = "Skin/Templates";
            System.Xml.XmlDocument xMDoc = new System.Xml.XmlDocument();
            string xMLfilename = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"+skinspacename+"/SkinConfig.config");
            xMDoc.Load(xMLfilename);
            //取得子节点
            System.Xml.XmlNodeList childNodes = xMDoc.SelectSingleNode(nodepath).ChildNodes;
            System.Xml.XmlElement xe1;
            string filename;
            foreach (System.Xml.XmlNode xn in childNodes)
            {
                xe1 = (System.Xml.XmlElement)xn; //将子节点类型转换为XmlElement类型   
                filename = xe1.GetAttribute("FileName");
                if (sFileName.ToLower() == filename.ToLower())
                {
                    // Only Remark changes; FileName, which is the lookup key, stays as stored.
                    xe1.SetAttribute("Remark", sRemark);
                }
            }
            xMDoc.Save(xMLfilename);
        }


        /// <summary>
        /// 增加新模板记录节点
        /// </summary>
        public void AddNewTemplateNode(string sFileName, string sRemark, string sModuleType, string sTemplateType, string sSorted)
        {
            string nodepath = "Skin/Templates";
            System.Xml.XmlDocument xMDoc = new System.Xml.XmlDocument();
            string xMLfilename = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"+skinspacename+"/SkinConfig.config");
            xMDoc.Load(xMLfilename);
            System.Xml.XmlNode node = xMDoc.SelectSingleNode(nodepath);
            // Creating the Templates element here lets the first entry be added to a skin file
            // that has only a Skin root; if Skin itself is missing, the append fails.
            if (node == null)
                node = xMDoc.SelectSingleNode("Skin").AppendChild(xMDoc.CreateElement("Templates"));
            System.Xml.XmlElement newNode = xMDoc.CreateElement("Template");
            // There is no check for an entry with the same name, so calling twice leaves
            // duplicates, which the update methods all change and RemoveTemplateNode removes one
            // at a time. FileName is stored in its given case; the readers lower-case it.
            newNode.SetAttribute("FileName", sFileName);
            newNode.SetAttribute("Remark", sRemark);
            newNode.SetAttribute("ModuleType", sModuleType);
            newNode.SetAttribute("TemplateType", sTemplateType);
            newNode.SetAttribute("Sorted", sSorted);
            node.AppendChild(newNode);
            xMDoc.Save(xMLfilename);
        }

        /// <summary>
        /// 按模板名修改，已知信息为该文件名
        /// </summary>
        public void UpdateTemplateByFileName(string sFileName, string sModuleType, string sTemplateType)
        {
            string nodepath = "Skin/Templates";
            System.Xml.XmlDocument xMDoc = new System.Xml.XmlDocument();
            string xMLfilename = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"+skinspacename+"/SkinConfig.config");
            xMDoc.Load(xMLfilename);
            //取得子节点
            System.Xml.XmlNodeList childNodes = xMDoc.SelectSingleNode(nodepath).ChildNodes;
            System.Xml.XmlElement xe1;
            string filename;
            foreach (System.Xml.XmlNode xn in childNodes)
            {
                xe1 = (System.Xml.XmlElement)xn; //将子节点类型转换为XmlElement类型   
                filename = xe1.GetAttribute("FileName");
                if (sFileName.ToLower() == filename.ToLower())
                {
                    xe1.SetAttribute("ModuleType", sModuleType);
                    xe1.SetAttribute("TemplateType", sTemplateType);
                    // Setting Sorted to "1" is what brings an entry hidden by SetUnsorted back
                    // into GetTemplateFileList.
                    xe1.SetAttribute("Sorted", "1");
                }
            }
            xMDoc.Save(xMLfilename);
        }

        /// <summary>
        /// 删除某条记录
        /// </summary>
        /// <param name="sFileName">模板名称</param>
        public void RemoveTemplateNode(string sFileName)
        {
            System.Xml.XmlDocument xMDoc = new System.Xml.XmlDocument();
            string fileName = System.Web.HttpContext.Current.Server.MapPath(JcGlobalMessage.GetMessage().RootPath + "Template/"+skinspacename+"/SkinConfig.config");
            xMDoc.Load(fileName);
            string strSql;
            strSql = "Skin/Templates";
            System.Xml.XmlNodeList xNodeList = xMDoc.SelectSingleNode(strSql).ChildNodes;
            System.Xml.XmlElement xe;
            string filename;
            foreach (System.Xml.XmlNode xn in xNodeList)//遍历所有子节点   
            {
                xe = (System.Xml.XmlElement)xn;//将子节点类型转换为XmlElement类型   
                filename = xe.GetAttribute("FileName");
                // This match ignores case, like the other update methods. Only the first
                // matching entry is removed.
                if (filename.ToLower() == sFileName.ToLower())
                {
                    // Leaving the loop right after removal keeps the live child list from being
                    // enumerated further once it has changed.
                    xn.ParentNode.RemoveChild(xn);
                    break;
                }
            }
            xMDoc.Save(fileName);
        }
    }
}
