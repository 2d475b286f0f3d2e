/*
 * Encodes an image as PNG bytes in memory, whatever format it came from, so BytesHelper.ToImage
 * can decode the result back.
 */
using System.Linq;

namespace FenbeLix
{
    /// <summary>
    /// 图像帮助类
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// 转换为字节集
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static byte[] ToBytes(this System.Drawing.Image img)
		{
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
        }


    }
}
