/*
 * Expands <Just:JcName attr="value">template</Just:JcName> tags in HTML into the HTML of the named
 * web control. ParseTag first lets an optional wrapped parser transform the input, then replaces
 * each matching tag through FormatControl. FormatControl creates the control by reflection, copies
 * attributes onto like-named properties, passes in the inner template and sets EnableSubTag. It
 * returns the control's GetRenderHtml output, or an error text in place of the tag.
 */
using System;
using System.Collections.Generic;
using Just.CmsKenel.WebControls;
using System.Reflection;
using System.Text.RegularExpressions;


namespace Just.CmsKenel.TagsParser
{
    /// <summary>
    /// 解析标签 《Just:子控件名称  属性=“值”>模板</Just:子控件名称》，输出子控件生成的HTML
    /// </summary>
    public class JcSubControlsParser : ITagsParser
    {
        /// <summary>
        /// Optional parser applied before this one, so parsers can be chained.
        /// </summary>
        ITagsParser _parser = null;
        public JcSubControlsParser()
        { }
        public JcSubControlsParser(ITagsParser parser)
        {
            _parser = parser;
        }
        private string FormatControl(Match match)
        {
            try
            {
                if (match.Success)
                {
                    ///读取类名并反射类
                    string sClassName = match.Groups["ControlName"].Value;
                    Assembly asm = Assembly.Load(new AssemblyName("JalbeDexKenel"));
                    // An unknown control name makes GetType return null, and CreateInstance then
                    // throws ArgumentNullException, reported below as an unrecognised control.
                    object newClass = Activator.CreateInstance(asm.GetType("Just.CmsKenel.WebControls." + sClassName));
                    ///Dictionary 属性、值对
                    Dictionary<string, string> propertyDic = new Dictionary<string, string>();
                    // Splits the attribute text into name/value pairs; e.g. Top="5" runat="server"
                    // yields {"top": "5"}, since runat is skipped and names are lowercased.
                    MatchCollection collection = Regex.Matches(match.Groups["Properties"].Value,
                        "\\s*(\\w+)\\s*=\\s*\"(.*?)\"\\s*", RegexOptions.Compiled | RegexOptions.IgnoreCase);
                    foreach (Match itemM in collection)
                    {
                        
                        if (!itemM.Groups[1].Value.Equals("runat", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (!propertyDic.ContainsKey(itemM.Groups[1].Value))
                            {
                                propertyDic.Add(itemM.Groups[1].Value.ToLower(), itemM.Groups[2].Value);
                            }
                        }
                    }
                    //添加值属性
                    foreach (PropertyInfo item in newClass.GetType().GetProperties())
                    {
                        // Property names are lowercased too, so attribute matching ignores case.
                        if (propertyDic.ContainsKey(item.Name.ToLower()))
                        {
                            // Text is converted by property type: int and bool through Convert,
                            // enums through Enum.Parse; any other type receives the raw string.
                            if (item.PropertyType.Equals(typeof(int)))
                            {
                                item.SetValue(newClass, Convert.ToInt32(propertyDic[item.Name.ToLower()]), null);
                            }
                            else if (item.PropertyType.BaseType.Equals(typeof(Enum)))
                            {
                                item.SetValue(newClass, Enum.Parse(item.PropertyType, propertyDic[item.Name.ToLower()]), null);
                            }
                            else if (item.PropertyType.Equals(typeof(bool)))
                            {
                                item.SetValue(newClass, Convert.ToBoolean(propertyDic[item.Name.ToLower()]), null);
                            }
                            else
                            {
                                item.SetValue(newClass, propertyDic[item.Name.ToLower()], null);
                            }
                        }
                        // 添加模板
                        if (item.Name.Equals("TemplateHtml", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // A template given here overrides any TemplateHtml attribute set just
                            // above.
                            if (match.Groups["TemplateHTML"].Success)
                            {
                                item.SetValue(newClass, match.Groups["TemplateHTML"].Value, null);
                            }
                        }
                        // EnableSubTag is switched on whenever the control has that property.
                        if (item.Name.Equals("EnableSubTag", StringComparison.CurrentCultureIgnoreCase))
                        {
                            item.SetValue(newClass, true, null);
                        }
                    }
                    return ((JcCmsControlBase)newClass).GetRenderHtml();
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (ArgumentNullException)
            {
                return "《" + match.Value + "》无法识别的控件";
            }
            catch (Exception ee)
            {
                // Any other failure, such as a bad number or enum value, is rendered in place of
                // the tag with the exception message.
                return "《" + match.Value + "》子控件解析失败：" + ee.Message;
            }
        }
        #region ITagsParser 成员

        public string ParseTag(string sOldHtml)
        {
            // The wrapped parser runs first, so this one sees its output.
            if (_parser != null) sOldHtml = _parser.ParseTag(sOldHtml);
            MatchEvaluator matchDel = new MatchEvaluator(this.FormatControl);
            // Needs the Jc name prefix, at least one attribute and a closing tag with the same
            // name; the lazy template stops at the first such close. E.g. <Just:JcMemberFamilyList
            // MemberID="7">x</Just:JcMemberFamilyList> gives ControlName JcMemberFamilyList and
            // TemplateHTML x.
            return Regex.Replace(sOldHtml, "<Just:(?<ControlName>Jc\\w+)\\s+(?<Properties>(\\w+\\s*=\\s*\".*?\")+)>(?<TemplateHTML>[\\s\\S]*?)</Just:\\k<ControlName>\\s*>", matchDel, RegexOptions.IgnoreCase | RegexOptions.Compiled);
        }

        #endregion
    }
}
