/*
 * Supplies cryptographically random byte arrays, plus extension methods that convert between
 * float, double, decimal and Int32 through System.Convert.
 */
using System;
using System.Security.Cryptography;

namespace Zalvito
{
    /// <summary>
    /// 数字帮助
    /// </summary>
    public static class NumberHelper
    {
        /// <summary>
        /// 获取指定长度的随机字节数组
        /// </summary>
        /// <param name="len">要获取的字节长度</param>
        /// <returns></returns>
        public static byte[] GetRandomBytes(int len)
        {
            // Non-positive lengths return null rather than an empty array, so callers must check
            // for null.
            if (len <= 0)
            {
                return null;
            }
            byte[] bytes = new byte[len];
            // A provider is created for each call and disposed as soon as the buffer is filled.
            using (RNGCryptoServiceProvider rm = new RNGCryptoServiceProvider())
            {
                rm.GetBytes(bytes);
            }
            return bytes;
        }

        /// <summary>
        /// 转换为Decimal
        /// </summary>
        public static decimal SafeToDecimal(this float number)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinity or values beyond the
            // decimal range; a float converts with at most 7 significant digits.
            return Convert.ToDecimal(number);
        }

        /// <summary>
        /// 转换为Decimal
        /// </summary>
        public static decimal SafeToDecimal(this double number)
        {
            return Convert.ToDecimal(number);
        }

        /// <summary>
        /// 转换为float
        /// </summary>
        public static float SafeToFloat(this decimal number)
        {
            return Convert.ToSingle(number);
        }

        /// <summary>
        /// 转换为float
        /// </summary>
        public static float SafeToFloat(this double number)
        {
            return Convert.ToSingle(number);
        }

        /// <summary>
        /// 转换为Int32
        /// </summary>
        public static Int32 SafeToInt32(this float number)
        {
            // Convert.ToInt32 rounds halves to even, so 2.5f gives 2 and 3.5f gives 4, and it
            // throws OverflowException outside the Int32 range.
            return Convert.ToInt32(number);
        }

        /// <summary>
        /// 转换为Int32
        /// </summary>
        public static Int32 SafeToInt32(this double number)
        {
            return Convert.ToInt32(number);
        }

        /// <summary>
        /// 转换为Int32
        /// </summary>
        public static Int32 SafeToInt32(this decimal number)
        {
            // Decimal input also rounds halves to even, so 2.5m gives 2.
            return Convert.ToInt32(number);
        }
    }
}
