/*
 * Produces a resized copy of an image file with GDI+, using one of four sizing rules. The instance
 * path keeps the source path, target path, size, mode and output format in fields, which the
 * constructor and write-only properties set; the parameterless CreateMiniature then reads them,
 * and the three-argument overload sets size and mode before calling it. The static CreateMiniature
 * repeats the same size and crop arithmetic from its own arguments and always writes JPEG. Both
 * compute a destination size and a source rectangle, draw that rectangle scaled onto a new bitmap,
 * and save the bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace Just.Drawing
{
    public class JcMiniature
    {
        /// <summary>
        /// Selects how the target size and the source rectangle are derived; the instance default
        /// is ByCut.
        /// </summary>
        public enum MiniatureMode
        {
            ///<summary>
            ///指定高宽缩放（可能变形）
            ///</summary>
            ByHeightWidth,

            ///<summary>
            ///指定宽，高按比例
            ///</summary>   
            ByWidth,

            ///<summary>
            ///指定高，宽按比例
            ///</summary>
            ByHeight,

            ///<summary>
            ///指定高宽裁减（不变形）
            ///</summary>
            ByCut
        }

        //原文件路径
        private string imgPath;
        //新文件路径
        private string newImgPath;
        //新文件宽度
        private int newWidth;
        //新文件高度
        private int newHeight;
        //生成缩小图的方式
        private MiniatureMode mode = MiniatureMode.ByCut;
        //要生成的新图片类型
        private System.Drawing.Imaging.ImageFormat imageType = System.Drawing.Imaging.ImageFormat.Jpeg;

        
        //错误信息
        private string lastErrMsg;


        public JcMiniature(string imgPath)
        {
            this.imgPath = imgPath;
            //默认文件保存在原文件相同目录下
            newImgPath = imgPath.Replace(Just.IO.JcFile.GetFileName(imgPath), Just.IO.JcFile.GetFileName(imgPath) + "_M");
        }


        /// <summary>
        /// Stores the arguments in the same fields the properties set, so they stay in effect for
        /// later parameterless calls.
        /// </summary>
        public void CreateMiniature(int newWidth, int newHeight, MiniatureMode mode)
        {
            this.newHeight = newHeight;
            this.newWidth = newWidth;
            this.mode = mode;
            CreateMiniature();
        }

        /// <summary>
        /// Reads imgPath, newImgPath, newWidth, newHeight, mode and imageType, so width and height
        /// must be set first because both start at zero. Any exception, from loading through
        /// saving, is caught and only its message is kept.
        /// </summary>
        public void CreateMiniature()
        {
            try
            {
                //原始图片
                System.Drawing.Image sourceImage = System.Drawing.Image.FromFile(imgPath);
                //待生成新图初始尺寸
                int initNewWidth = newWidth;
                int initNewHeight = newHeight;
                //初始X坐标和y坐标
                int x = 0;
                int y = 0;
                //原始图宽
                int oldWidth = sourceImage.Width;
                //原始图高
                int oldHeight = sourceImage.Height;

                switch (mode)
                {
                    case MiniatureMode.ByHeightWidth:
                        break;
                    case MiniatureMode.ByWidth:
                        // Width stays as given and height keeps the source aspect ratio; for
                        // example, 800x600 with width 200 gives 600*200/800 = 150.
                        initNewHeight = sourceImage.Height * newWidth / sourceImage.Width;
                        break;
                    case MiniatureMode.ByHeight:
                        initNewWidth = sourceImage.Width * newHeight / sourceImage.Height;
                        break;
                    // The output keeps the requested size, and a centred source region with the
                    // target's aspect ratio is cropped out so nothing is stretched.
                    case MiniatureMode.ByCut:
                        if ((double)sourceImage.Width / (double)sourceImage.Height > (double)initNewWidth / (double)initNewHeight)     //原始图片比较宽，将图片以缩略图的高度为准，进行等比缩放，然后剧中裁剪
                        {
                            oldHeight = sourceImage.Height;
                            // The source is wider than the target ratio, so the full height is
                            // kept and the width is trimmed; for example, 800x600 into 100x100
                            // gives a 600x600 region at x = (800-600)/2 = 100.
                            oldWidth = sourceImage.Height * initNewWidth / initNewHeight;
                            y = 0;
                            x = (sourceImage.Width - oldWidth) / 2;
                        }
                        else   //原始图片比较高，将图片以缩略图的宽度为准，进行等比缩放，然后剧中裁剪
                        {
                            oldWidth = sourceImage.Width;
                            // The source is taller, so the full width is kept and the height is
                            // trimmed; for example, 600x900 into 200x100 gives a 600x300 region at
                            // y = (900-300)/2 = 300. Integer division truncates, so an odd
                            // remainder leaves the region off-centre by under a pixel.
                            oldHeight = sourceImage.Width * newHeight / initNewWidth;
                            x = 0;
                            y = (sourceImage.Height - oldHeight) / 2;
                        }
                        break;
                }

                //新建一个bmp图片
                System.Drawing.Image newImage = new System.Drawing.Bitmap(initNewWidth, initNewHeight);

                //新建一个画板
                System.Drawing.Graphics newG = System.Drawing.Graphics.FromImage(newImage);

                //设置质量
                newG.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
                // These settings apply to the draw call below, which maps the source rectangle (x,
                // y, oldWidth, oldHeight) onto the whole new bitmap, so scaling and cropping
                // happen in that one call.
                newG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                //置背景色
                newG.Clear(Color.Transparent);
                //画图
                newG.DrawImage(sourceImage, new System.Drawing.Rectangle(0, 0, initNewWidth, initNewHeight), new System.Drawing.Rectangle(x, y, oldWidth, oldHeight), System.Drawing.GraphicsUnit.Pixel);

                //保存图片
                newImage.Save(newImgPath, this.imageType);

                //释放资源
                sourceImage.Dispose();
                // Disposing the source also releases the file that Image.FromFile keeps open.
                newImage.Dispose();
                newG.Dispose();

            }
            catch (System.Exception e)
            {
                // Failures are not rethrown, so callers must read LastErrMsg, which no shown code
                // clears on a later success.
                lastErrMsg = e.Message;
            }
        }

        /// <summary>
        /// Does the same computation as the instance method, but from its arguments only and
        /// without touching any field. The output is always JPEG, whatever the extension of
        /// thumbnailPath.
        /// </summary>
        public static void CreateMiniature(string originalImagePath, string thumbnailPath, int width, int height, MiniatureMode mode)
        {

            //标准源
            System.Drawing.Image originalImage = System.Drawing.Image.FromFile(originalImagePath);

            int towidth = width;
            int toheight = height;

            //初始X坐标和y坐标
            int x = 0;
            int y = 0;
            //原始图宽
            int ow = originalImage.Width;
            int oh = originalImage.Height;

            switch (mode)
            {
                case MiniatureMode.ByHeightWidth:
                    break;
                case MiniatureMode.ByWidth:
                    toheight = originalImage.Height * width / originalImage.Width;
                    break;
                case MiniatureMode.ByHeight:
                    towidth = originalImage.Width * height / originalImage.Height;
                    break;
                case MiniatureMode.ByCut:
                    if ((double)originalImage.Width / (double)originalImage.Height > (double)towidth / (double)toheight)     //原始图片比较宽，将图片以缩略图的高度为准，进行等比缩放，然后剧中裁剪
                    {
                        oh = originalImage.Height;
                        ow = originalImage.Height * towidth / toheight;
                        y = 0;
                        x = (originalImage.Width - ow) / 2;
                    }
                    else   //原始图片比较高，将图片以缩略图的宽度为准，进行等比缩放，然后剧中裁剪
                    {
                        ow = originalImage.Width;
                        oh = originalImage.Width * height / towidth;
                        x = 0;
                        y = (originalImage.Height - oh) / 2;
                    }
                    break;
            }

            //新建一个bmp图片
            System.Drawing.Image thumbnailImage = new System.Drawing.Bitmap(towidth, toheight);

            //新建一个画板
            System.Drawing.Graphics newG = System.Drawing.Graphics.FromImage(thumbnailImage);

            //设置质量
            newG.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            newG.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

            //置背景色
            newG.Clear(Color.Transparent);
            //画图
            newG.DrawImage(originalImage, new System.Drawing.Rectangle(0, 0, towidth, toheight), new System.Drawing.Rectangle(x, y, ow, oh), System.Drawing.GraphicsUnit.Pixel);

            // Only saving sits in the try; the finally releases the source image, bitmap and
            // graphics whether or not Save succeeds.
            try
            {
                //保存缩略图
                thumbnailImage.Save(thumbnailPath, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            catch (System.Exception e)
            {
                // The exception reaches the caller after the finally block runs; exceptions from
                // loading or drawing above are not caught here and also propagate.
                throw e;
            }
            finally
            {
                //释放资源
                originalImage.Dispose();
                thumbnailImage.Dispose();
                newG.Dispose();
            }
        }


               

        //设置新文件路径
        public string NewImgPath
        {
            // Write-only; replaces the "_M" path chosen in the constructor.
            set
            {
                newImgPath = value;
            }
        }

        //设置新文件宽度
        public int NewWidth
        {
            set
            {
                newWidth = value;
            }
        }

        //设置新文件高度
        public int NewHeight
        {
            set
            {
                newHeight = value;
            }
        }

        //新图的格式 jpeg,bmp,png,gif,icon
        public System.Drawing.Imaging.ImageFormat ImageType
        {
            // Used only by the instance method; the static overload ignores it.
            set
            {
                imageType = value;
            }
        }

        //返回最后一次失败信息
        public string LastErrMsg
        {
            // Holds the message of the most recent caught failure, or null if none has happened.
            get
            {
                return lastErrMsg;
            }
        }
    }
}
