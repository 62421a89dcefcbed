/*
 * Saves one posted file into the web application after validating it. Upload rejects a missing or
 * empty file, a file above MaxFileSize kilobytes, and a file whose extension fails the allow or
 * deny list. It then maps the chosen virtual path with Server.MapPath and saves the file.
 * GetNewFileName picks the target name from the naming option and SavePath, and GetCoverName
 * appends a counter when overwriting is off. The final name is kept in SaveFileName for reading
 * after Upload, so the properties must be set before calling it.
 */
using System;
using System.IO;
using System.Web;

namespace Just.Web
{
    public class JcFileUpload
    {
        private bool _isCover = true;
        private HttpPostedFile _postedFile = null;
        private string _sSavePath = "";
        private string _sSaveFileName = "";
        private string _sAllowedFileExt = "";
        private string _sUnallowedFileExt = "";
        /// <summary>
        /// Measured in kilobytes; 1024 means 1 MB.
        /// </summary>
        private int _iMaxFileSize = 1024;
        private FileNamingOption _NamingType = FileNamingOption.DateTime;
        
        public enum FileNamingOption { DateTime, Original, Designate, AutoGuid };

        public JcFileUpload(HttpPostedFile postedFile)
        {
            _postedFile = postedFile;
        }

        /// <summary>
        /// 执行上传
        /// </summary>
        public void Upload()
        {
            try
            {
                //没有选择文件，或此文件为空文件时抛出异常
                if (_postedFile == null)
                {
                    throw new JcFileUploadException("还未选择文件。");
                }
                if (_postedFile.ContentLength <= 0)
                {
                    throw new JcFileUploadException("上传文件为空文件。");
                }
                //文件超过上传限制
                if (_postedFile.ContentLength / 1024 > _iMaxFileSize)
                {
                    // The size test divides bytes by 1024 with integer division, so 1,049,599
                    // bytes counts as 1024 KB and passes, while 1,049,600 counts as 1025 and
                    // fails.
                    throw new JcFileUploadException("上传的文件大小超过" + _iMaxFileSize.ToString() + "（K）。");
                }
                //上传文件类型不允许
                if (!this.CheckFileExt(Path.GetExtension(_postedFile.FileName.TrimEnd('.', ' '))))
                {
                    // Trailing dots and spaces are trimmed from the posted name first, so "a.exe.
                    // " is checked as ".exe".
                    throw new JcFileUploadException("不允许上传的文件类型。");
                }

                //保存文件
                _postedFile.SaveAs(HttpContext.Current.Server.MapPath(this.GetNewFileName(_postedFile.FileName)));
            }
            catch (JcFileUploadException e)
            {
                // Validation failures are rethrown with the posted file name attached when there
                // is one; other exceptions are wrapped in a plain Exception.
                if (_postedFile != null)
                {
                    throw new JcFileUploadException(e.Message, _postedFile.FileName);
                }
                else
                {
                    throw new JcFileUploadException(e.Message);
                }
            }
            catch (Exception e)
            {
                throw new Exception("[ALFileUpload -> Upload]" + e.Message);
            }
        }

        /// <summary>
        /// 获取新的文件路径(含文件名)
        /// </summary>
        /// <param name="sOriginalPath">上传文件的原始路径</param>        
        private string GetNewFileName(string sOriginalPath)
        {
            switch (_NamingType)
            {
                case FileNamingOption.Designate:
                    // A designated name is used as given, without SavePath in front.
                    _sSaveFileName = GetCoverName(_sSaveFileName);
                    break;
                case FileNamingOption.Original:
                    _sSaveFileName = GetCoverName(_sSavePath + Path.GetFileName(sOriginalPath));
                    break;
                case FileNamingOption.DateTime:
                    DateTime now = System.DateTime.Now;
                    // Names have one-second resolution, so two uploads in the same second get the
                    // same name unless overwriting is off.
                    _sSaveFileName = GetCoverName(_sSavePath + now.ToString("yyyyMMddHHmmss") + Path.GetExtension(sOriginalPath));
                    break;
                case FileNamingOption.AutoGuid:
                    // GUID names skip the overwrite check.
                    _sSaveFileName = _sSavePath + Guid.NewGuid().ToString() + Path.GetExtension(sOriginalPath);
                    break;
            }

            // Stored in _sSaveFileName so that SaveFileName reports the name actually used.
            return _sSaveFileName;
        }

        private string GetCoverName(string sSaveFileName)
        {
            //不允许覆盖，则重命名
            if (!_isCover)
            {
                int i = 1;
                string oldFileName = sSaveFileName;
                while (File.Exists(HttpContext.Current.Server.MapPath(sSaveFileName)))
                {
                    // Each attempt starts from the original name, so "a.jpg" tries "a(1).jpg",
                    // then "a(2).jpg", until no file exists at the mapped path.
                    sSaveFileName = oldFileName.Substring(0, oldFileName.Length - Path.GetExtension(oldFileName).Length) + "(" + i.ToString() + ")" + Path.GetExtension(oldFileName);
                    i++;
                }
            }
            return sSaveFileName;
        }

        private bool CheckFileExt(string sExt)
        {
            bool blnResult = false;
            // Only a leading dot is removed, turning ".JPG" into "JPG".
            if (sExt.IndexOf(".") == 0)
            {
                sExt = sExt.Substring(1, sExt.Length - 1);
            }
            if (_sUnallowedFileExt.Length > 0)
            {
                // A non-empty deny list wins and the allow list is ignored. Wrapping both sides in
                // commas matches whole entries: with "exe,bat" the extension "EXE" is found in
                // ",exe,bat," and rejected, while "ex" is not matched.
                if (Convert.ToString("," + _sUnallowedFileExt + ",").IndexOf("," + sExt + ",", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    blnResult = true;
                }
            }
            else
            {
                // With no deny list the extension must appear in the allow list, so an empty allow
                // list rejects any file that has an extension.
                if (Convert.ToString("," + _sAllowedFileExt + ",").IndexOf("," + sExt + ",", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    blnResult = true;
                }
            }
            return blnResult;
        }

        #region 属性声明
        /// <summary>
        /// 文件命名规则
        /// 默认为按上传时间重命名
        /// </summary>        
        public FileNamingOption NamingType
        {
            set { _NamingType = value; }
        }

        /// <summary>
        /// 允许上传的文件最大KB数
        /// 默认值为 1MB
        /// </summary>
        public int MaxFileSize
        {
            get { return _iMaxFileSize; }
            set { _iMaxFileSize = value; }
        }

        /// <summary>
        /// 允许上传文件的扩展名
        /// </summary>
        public string AllowedFileExt
        {
            get { return _sAllowedFileExt; }
            set { _sAllowedFileExt = value; }
        }

        /// <summary>
        /// 不允许上传的文件的扩展名
        /// </summary>
        public string UnallowedFileExt
        {
            get { return _sUnallowedFileExt; }
            set { _sUnallowedFileExt = value; }
        }

        /// <summary>
        /// 文件上传的目录
        /// </summary>
        public string SavePath
        {
            // Appends a backslash unless the path already ends in / or \, so "~/upload" becomes
            // "~/upload\".
            set { _sSavePath = value; if (!_sSavePath.EndsWith("/") && !_sSavePath.EndsWith("\\")) { _sSavePath += "\\"; } }
        }

        /// <summary>
        /// 文件上传成功后保存的文件名
        /// </summary>
        public string SaveFileName
        {
            get { return _sSaveFileName; }
            set { _sSaveFileName = value; }
        }

        /// <summary>
        /// 是否覆盖已有文件
        /// </summary>
        public bool IsConver
        {
            set { _isCover = value; }
        }
        #endregion
    }
}
