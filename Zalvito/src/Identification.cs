/*
 * Builds identifiers and check codes. CreateID joins the current local time, formatted with the
 * text from beamYaPgPG(718), to len - 17 characters from Cryptography.GetRandomNumCode.
 * CreateCheckCode draws each character from RNGCryptoServiceProvider. CreateCheckCodeImage draws a
 * given code onto a small bitmap with noise, and returns null instead of throwing when drawing
 * fails.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Security.Cryptography;

namespace Zalvito
{
    /// <summary>
    /// 标识符
    /// </summary>
    public static class Identification
    {
        /// <summary>
        /// 创建标识符
        /// </summary>
        /// <param name="len">字符总数(最小20)</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateID(int len = 24)
        {
            // Lengths below 20 are refused by throwing; with the default 24 the random part is 24
            // - 17 = 7 characters long.
            if (len < 20)
            {
                throw new Exception(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(694));
            }
            return DateTime.Now.ToString(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(718)) + Cryptography.GetRandomNumCode(len - 17);
        }
        /// <summary>
        /// 创建验证码
        /// </summary>
        /// <param name="count">位数</param>		
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CreateCheckCode(int count = 4)
        {
            int iNum;
            char ch;
            string strValue = string.Empty;
            byte[] buffer = new byte[4];
            using (RNGCryptoServiceProvider rnd = new RNGCryptoServiceProvider())
            {
                for (int i = 0; i < count; i++)
                {
                    rnd.GetBytes(buffer);
                    // Masking with int.MaxValue clears the sign bit, so iNum is never negative and
                    // the remainders below stay within 0-9 and 0-25.
                    iNum = BitConverter.ToInt32(buffer, 0) & int.MaxValue;
                    // Even values give a digit character and odd values give an upper-case letter;
                    // the rest of the value, without that bit, picks which one.
                    if ((iNum % 2) == 0)
                    {
                        // Example: iNum 24 is even, and 24 / 2 % 10 = 2 gives '2'; iNum 7 is odd,
                        // and 7 / 2 % 26 = 3 gives 'D' on the other branch.
                        ch = (char)('0' + iNum / 2 % 10);
                    }
                    else
                    {
                        ch = (char)('A' + iNum / 2 % 26);
                    }
                    strValue = strValue + ch.ToString();
                }
            }
            // A count of zero or less skips the loop and returns an empty string.
            return strValue;
        }
        /// <summary>
        /// 利用随机数生成验证码Gif图片的验证字符串
        /// </summary>
        /// <param name="checkCode">使用CreateCheckCode的随机验证码字符串</param>		
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bitmap CreateCheckCodeImage(string checkCode)
        {
            // Null, empty or whitespace-only input returns null without creating a bitmap.
            if (checkCode == null || checkCode.Trim() == string.Empty)
            {
                return null;
            }
            // Width allows 12.5 pixels per character, rounded up: 4 characters give 50 pixels and
            // 3 give ceil(37.5) = 38. Height is fixed at 22.
            Bitmap image = new Bitmap((int)Math.Ceiling(checkCode.Length * 12.5), 22);
            Graphics g = Graphics.FromImage(image);
            try
            {
                Random random = new Random();
                g.Clear(Color.White);
                // Twenty-five random silver lines are drawn under the text as background noise.
                for (int i = 0; i < 25; i++)
                {
                    int x1 = random.Next(image.Width);
                    int x2 = random.Next(image.Width);
                    int y1 = random.Next(image.Height);
                    int y2 = random.Next(image.Height);
                    using (Pen pen = new Pen(Color.Silver))
                    {
                        g.DrawLine(pen, x1, y1, x2, y2);
                    }
                }
                using (Font font = new Font(nXYdefqsw8Am6uFlil.UuC3Dekl6GON997Zri.beamYaPgPG(756), 12f, (FontStyle.Bold | FontStyle.Italic)))
                using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, image.Width, image.Height), Color.Blue, Color.DarkRed, 1.2f, true))
                {
                    g.DrawString(checkCode, font, brush, 2f, 2f);
                }
                for (int i = 0; i < 100; i++)
                {
                    int x = random.Next(image.Width);
                    int y = random.Next(image.Height);
                    // random.Next() is never negative, so the top bit of the packed ARGB value is
                    // clear and each noise pixel gets an alpha of at most 127.
                    image.SetPixel(x, y, Color.FromArgb(random.Next()));
                }
                using (Pen pen = new Pen(Color.Silver))
                {
                    // Width - 1 and Height - 1 keep the one-pixel border inside the bitmap's last
                    // column and row.
                    g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);
                }
                // The Graphics is released here, but the bitmap is returned undisposed and the
                // caller owns it.
                g.Dispose();
                return image;
            }
            catch
            {
                // On any exception both the Graphics and the bitmap are disposed and null is
                // returned, so callers must handle a null result.
                g.Dispose();
                image.Dispose();
                return null;
            }
        }
    }
}
