/*
 * Validates and saves a file posted through an ASP.NET FileUpload control. The constructor splits
 * the client file name into name and extension and sets defaults: gif, jpg, png and bmp allowed,
 * date-time naming and a size cap. Upload then checks the posted size and extension, builds the
 * stored name according to CreatedNameType, and saves to UpFileSavePath plus that name and
 * extension. Outcomes are reported as message strings rather than exceptions, and FileName and
 * UpFileInfo describe the saved file only after Upload has built the name.
 */
using System;
using System.Web.UI.WebControls;
using System.Web;
using System.IO;


namespace Just.IO
{
    /// <summary>
    ///   实现文件类型过滤、选择保存路径、重命名文件
    /// </summary>
    public class JcUpFile
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_fileUpload">服务器端的FileUpload控件</param>
        public JcUpFile(FileUpload _fileUpload)
        {
            this.fileUpload = _fileUpload;

            this.fileEx = JcFile.GetFileEx(this.fileUpload.FileName);

            this.fileName = JcFile.GetFileName(this.fileUpload.FileName);

            // Types are separated by | and listed without their dot, for example "gif|jpg", and
            // they are compared case-insensitively.
            this.allowUpFileType = "gif|jpg|png|bmp";

            this.createdNameType = NamedType.DateTime;

        }
        #endregion

        #region 公有方法

        /// <summary>
        /// 上载文件
        /// </summary>
        /// <returns></returns>
        public string Upload()
        {
            string resultStr = "";

            // 检查文件大小是否超出限制
            if (this.fileUpload.PostedFile.ContentLength > allowUpFileSize)
            {
                resultStr = "上传文件不能超过:" + Convert.ToString(allowUpFileSize / 1024) + "K";
                return resultStr;
            }


            // 检查文件后缀名是否为允许类型
            if (this.isAllowUp() == false)
            {
                resultStr = "非法的文件格式.允许上传的类型为:" + allowUpFileType;
                return resultStr;

            }


            // 执行文件保存
            try
            {
                // 取得上载文件的真实文件名
                this.MakeUpFileName();

                // The path is joined by plain concatenation, so UpFileSavePath must end with a
                // directory separator.
                this.fileUpload.SaveAs(upFileSavePath + this.createdFileName + this.fileEx);
                resultStr = "文件上传成功！";
            }
            catch (Exception ex)
            {
                // Exceptions from naming or saving become a message string, so callers must
                // inspect the returned text to learn the outcome.
                resultStr = " 文件上传失败！" + ex.Message;
            }

            return resultStr;
        }



        #endregion

        #region 私有方法
        /// <summary>
        /// 创建文件名
        /// </summary>
        private void MakeUpFileName()
        {
            switch (createdNameType)
            {
                case NamedType.NoChange:
                    //取其不变的文件名
                    this.createdFileName = JcFile.GetFileName(this.fileName);

                    break;

                case NamedType.DateTime:
                    //用日期作文件名:
                    DateTime tTime = System.DateTime.Now;
                    // Seventeen digits down to milliseconds, so two uploads in the same
                    // millisecond get the same name.
                    this.createdFileName = tTime.ToString("yyyyMMddHHmmssfff");


                    break;

                case NamedType.GUID:
                    //用新的GUID作文件名
                    this.createdFileName = Guid.NewGuid().ToString();
                    break;
            }
        }

        /// <summary>
        /// 是否允许上传
        /// </summary>
        /// <returns></returns>
        private bool isAllowUp()
        {
            bool isAllow = false;

            string[] typeArray = allowUpFileType.Split('|');

            for (int i = 0; i < typeArray.Length; i++)
            {
                // fileEx carries its leading dot, so each listed type is compared as "." + type.
                // Both sides are upper-cased, so ".JPG" matches "jpg".
                if (this.fileEx.ToUpper().Equals("." + typeArray[i].ToUpper()))//不区分大小写
                {
                    return isAllow = true;
                }
            }
            return isAllow;
        }
        #endregion

        #region 属性
        /// <summary>
        /// 构建上传的文件名方式
        /// </summary>
        public NamedType CreatedNameType
        {
            set { createdNameType = value; }
        }

        /// <summary>
        /// 设置允许上传的文件类型,以“|”竖线相隔
        /// </summary>
        public string AllowUpFileType
        {
            set { allowUpFileType = value; }
        }

        /// <summary>
        /// 设置允许上传的文件大小,KB为单位
        /// </summary>
        public int AllowUpFileSize
        {
            // The value is in KB times 1000, for example 500 gives 500000 bytes.
            set { allowUpFileSize = value * 1000; }
        }

        /// <summary>
        /// 设置文件保存路径
        /// </summary>
        public string UpFileSavePath
        {
            set { upFileSavePath = value; }
        }
        /// <summary>
        /// 上传文件大小
        /// </summary>
        public int UpFileSize
        {
            get { return this.fileUpload.PostedFile.ContentLength; }
        }

        /// <summary>
        /// 获取上载文件名
        /// </summary>
        public string FileName
        {
            // Before Upload, createdFileName is null and this returns just the extension.
            get { return this.createdFileName + this.fileEx; }
        }

        /// <summary>
        /// 获取上传文件扩展名
        /// </summary>
        public string FileEx
        {
            get { return this.fileEx; }
        }

        /// <summary>
        /// 返回上传文件的数据(System.IO.FileInfo)
        /// </summary>
        public FileInfo UpFileInfo
        {
            get
            {
                // Points at the saved file only after a successful Upload.
                return new System.IO.FileInfo(this.upFileSavePath + this.createdFileName + this.fileEx);

            }
        }
        #endregion

        #region 枚举
        /// <summary>
        /// 构造上传文件名的方式
        /// </summary>
        public enum NamedType
        {
            NoChange = 0,
            DateTime = 1,
            GUID = 2

        }
        #endregion

        #region 变量定义
        /// <summary>
        /// 控件保存路径
        /// </summary>
        private string upFileSavePath;

        /// <summary>
        /// 文件名
        /// </summary>
        private string fileName;

        /// <summary>
        /// 上传文件的扩展名
        /// </summary>
        private string fileEx;

        /// <summary>
        /// 构建将保存的文件名
        /// </summary>
        private string createdFileName;

        /// <summary>
        /// 表单控件－“FileUpload”
        /// </summary>
        private FileUpload fileUpload;

        /// <summary>
        /// 允许上传的格式,“|”隔开
        /// </summary>
        private string allowUpFileType;

        /// <summary>
        /// 将要创建的文件名类型
        /// </summary>
        private NamedType createdNameType;

        /// <summary>
        /// 允许上传文件的最大尺寸
        /// </summary>
        private int allowUpFileSize = 10000000;

        #endregion
    }
}
