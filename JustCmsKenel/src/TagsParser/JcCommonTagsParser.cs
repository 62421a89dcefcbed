/*
 * Replaces each tag of the form {prefix:name,param...} in the model's template with a value from
 * its Tags table or from its DeferTags delegates, then formats that value by the number of
 * parameters. An error in one tag becomes inline error text in the output, while an error in the
 * regex replacement is rethrown as JcTagsFormatException.
 */
using System;
using System.Text.RegularExpressions;
using Just.CmsKenel.TagsParser;
using Just;
using Just.Utility;

namespace Just.CmsKenel.TagsParser
{
    /// <summary>
    /// 自定义匹配标签替换规则,涉及到对要替换标签属性值进行格式化转换要进行匹配规则的改变替换
    /// </summary>
    public class JcCommonTagsParser
    {
        /// <summary>
        /// The template, tag prefix and value tables used by every match all come from this model.
        /// </summary>
        private JcTagsModel _tagsModel = null;  //标签替换方案模型
        public JcCommonTagsParser(JcTagsModel tagsModel)
        {
            this._tagsModel = tagsModel;
        }

        /// <summary>
        /// 替换自定义标签
        /// </summary>
        /// <returns></returns>
        public string ParseTag()
        {
            try
            {
				//匹配语法-> {前缀:标签名,属性名,属性1,属性2,属性3,...}
				//类似于 {JalbeDex:CommonTitle,Style}
                string prt = "\\{" + _tagsModel.TagPrevName + ":[^\\,]*?(\\s*,\\s*\\w+)*\\}";
                // FormatTag is called once per match and its return value replaces the matched
                // text.
                MatchEvaluator me = new MatchEvaluator(this.FormatTag);
                // IgnoreCase applies to the whole pattern, so the prefix matches in any letter
                // case.
                return Regex.Replace(_tagsModel.Template, prt, me, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
            catch (Exception ex)
            {
                throw new JcTagsFormatException("[JcCommonTagsParser -> ParseTag]" + ex.Message);
            }
        }

        /// <summary>
        /// 格式化标签
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        protected virtual string FormatTag(Match match)
        {
            string newTag = "";
            string oldTag = "";
            try
            {
                if (match.Success)
                {
                    oldTag = match.Value;
                    // Strips "{prefix:" and the closing "}": with prefix "Just", "{Just:Title,20}"
                    // (15 chars) becomes Substring(6, 8) = "Title,20".
                    oldTag = oldTag.Substring(_tagsModel.TagPrevName.Length + 2, oldTag.Length - _tagsModel.TagPrevName.Length - 3);
                    string[] arrTemp = oldTag.Split(',');
                    if (arrTemp.Length > 0)  //至少1个标签名
                    {	
                        // A name found in neither table leaves newTag empty, so an unknown tag is
                        // removed from the output.
                        if (_tagsModel.Tags.Contains(arrTemp[0]))
                        {
                            newTag = FormatTagParam(arrTemp, Convert.ToString(_tagsModel.Tags[arrTemp[0]]));
                        }

                        // Checked after Tags, so a name in both tables ends up with the deferred
                        // value; the delegate runs only when the tag is found.
                        if (_tagsModel.DeferTags.ContainsKey(arrTemp[0]))
                        {
                            newTag = FormatTagParam(arrTemp, _tagsModel.DeferTags[arrTemp[0]]());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error text replaces the tag inside the page, so one bad tag doesn't stop the
                // others.
                newTag = "[" + match.Value + "]标签替换失败:" + ex.Message;
            }
            return newTag;
        }

        private string FormatTagParam(string[] arr, string sTagValue)
        {
            string newTag = "";
            // Element count picks the format: 2 is {name,N}, which cuts the value to length N; 3
            // is {name,arg,kind}; any other count returns the raw value.
            switch(arr.Length)
            {
                case 2:
                    // A non-numeric N throws here; the exception reaches FormatTag and turns into
                    // its error text.
                    newTag = JcString.LeftWithoutHtml(Convert.ToString(sTagValue), Convert.ToInt32(arr[1]));
                    break;
                case 3:
                    try
                    {
                        switch (Convert.ToString(arr[2]).ToLower())
                        {
                            case "date":
                                newTag = Convert.ToDateTime(sTagValue).ToShortDateString();
                                break;
                            case "time":
                                newTag = Convert.ToDateTime(sTagValue).ToShortTimeString();
                                break;
                            case "userdate":
                                // arr[1] is a custom date format; the pattern allows only word
                                // characters in parameters, so a format like yyyyMMdd works while
                                // one with "-" is not matched.
                                newTag = Convert.ToDateTime(sTagValue).ToString(arr[1]);
                                break;
                            case "form":
                                //修改样式
                                newTag = sTagValue.Replace("{JustForm:Width}", " style=\"width:" + arr[1] + "px\" ");
                                break;
                            default:
                                newTag = sTagValue;
                                break;
                        }
                    }
                    catch
                    {
                        // A failed date conversion in this branch falls back to the unformatted
                        // value instead of error text.
                        newTag = sTagValue;
                    }
                    break;
                default:
                    newTag = sTagValue;
                    break;
            }

            return newTag;
        }
    }
}
