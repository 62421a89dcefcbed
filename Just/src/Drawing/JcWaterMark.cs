/*
 * Loads an image from disk when constructed and draws one red text string onto it. The text, font
 * name, size and position come from settable fields that have defaults. The result is then written
 * to SavePath in the chosen format. Failures are caught, their messages are appended to
 * LastErrMessage, and false is returned.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Just.Drawing
{
	/// <summary>
	/// 水印处理类
	/// </summary>
	public class JcWaterMark
	{
		public JcWaterMark(string imgPath){
            currImage = Image.FromFile(imgPath);
		}

        #region 变量声明
        private string imgPath;
        /// <summary>
        /// 原始图片路径
        /// </summary>
        public string ImgPath{
            set{imgPath = value;}
        }

        private string savePath;
        /// <summary>
        /// 保存文件名称
        /// </summary>
        public string SavePath{
            set{savePath = value;}
        }

        private Image currImage;

        private string _Font = "宋体";
        /// <summary>
        /// 使用的字体
        /// </summary>
        public string Font{
            set{_Font = value;}
        }

        private int fontsize = 12;
        /// <summary>
        /// 字体大小
        /// </summary>
        public int FontSize{
            set{fontsize = value;}
        }

        private int left = 100;
        /// <summary>
        /// 水印文字左超始位置
        /// </summary>
        public int Left{
            set{left = value;}
        }

        private string text = "青禾图文";
        /// <summary>
        /// 加入的水印文字
        /// </summary>
        public string Text{
            set{text = value;}
        }

        private int top = 100;
        /// <summary>
        /// 水印文字起始位上位置
        /// </summary>
        public int Top{
            set{top = value;}
        }

        private ImageFormat imageType = ImageFormat.Jpeg;
        /// <summary>
        /// 输出文件格式
        /// </summary>
        public ImageFormat ImgType{
            set{imageType = value;}
        }

        /// <summary>
        /// Messages are appended and never reset, so errors from several calls accumulate.
        /// </summary>
        private string errMsg = "";
        /// <summary>
        /// 上个操作过程中所发生的异常信息
        /// </summary>
        public string LastErrMessage{
            get {return errMsg;}
        }
        #endregion

        #region 各种水印函数定义
        /// <summary>
        /// 制作文字水印
        /// </summary>
        /// <returns></returns>
        public bool WaterMark(string text,int top,int left){
            // Overwrites the stored fields, so later parameterless calls reuse these values.
            this.text = text;
            this.top  = top;
            this.left = left;
            return WaterMark();
        }

        /// <summary>
        /// 制作文字水印
        /// </summary>
        /// <returns></returns>
        public bool WaterMark(){
            try{
                Graphics g = Graphics.FromImage(currImage);
                g.DrawImage(currImage,0,0,currImage.Width,currImage.Height);
                // The size is in points, using the Font constructor's default unit.
                Font drawFont = new Font(_Font,fontsize);
                SolidBrush drawBrush = new SolidBrush(Color.Red);
                string img_text = text;
                // The text is drawn with its top-left corner at (left, top) in image pixels.
                g.DrawString(img_text,drawFont,drawBrush,left,top);
                g.Dispose();
                return SaveImage();
            }
            catch(Exception ex){
                errMsg+=ex.Message;
                return false;
            }
        }
        #endregion

        #region 保存图片
        /// <summary>
        /// 保存图片
        /// </summary>
        private bool SaveImage(){
            try{
                // savePath must be set beforehand. If it is null, Save throws and the catch
                // returns false.
                currImage.Save(savePath,imageType);
                // The image is disposed after saving, so each instance can produce only one
                // watermarked file. A second WaterMark call fails into the catch.
                currImage.Dispose();
                return true;
            }
            catch(Exception e){
                errMsg+=e.Message;
                return false;
            }
        }
        #endregion
	}
}
