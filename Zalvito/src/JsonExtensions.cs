/*
 * Extension methods that read a named child of a Newtonsoft JToken and convert it, returning the
 * caller's default (null when omitted) when the key is absent. Each scalar getter except
 * GetDoubleValue first checks whether the token already has the matching JSON type and, if so,
 * casts it directly. Otherwise the getters convert the token's text with System.Convert, which
 * throws on text invalid for the target type. The list getters split the token's text on one
 * character and convert each piece. They return null for an absent key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace Zalvito
{
    /// <summary>
    /// Json类型扩展
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// 获取值
        /// </summary>
        /// <param name="key">键</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetValue(this JToken target, string key, string defaultValue = null)
        {
            // The indexer gives a C# null only when the key is absent. A JSON null value is a
            // token whose ToString() is empty, so it returns an empty string, not defaultValue.
            if (target[key] != null)
            {
                return target[key].ToString();
            }
            return defaultValue;
        }
        /// <summary>
        /// 获取布尔值
        /// </summary>
        /// <param name="key">名称</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool? GetBoolValue(this JToken target, string key, bool? defaultValue = null)
        {
            JToken jtoken = target[key];
            if (jtoken != null)
            {
                // A JSON true or false is cast directly. Any other non-blank value goes through
                // Convert.ToBoolean, which accepts "True" or "False" in any letter case and throws
                // FormatException for anything else, such as "1".
                if (jtoken.Type == JTokenType.Boolean)
                {
                    return (bool)jtoken;
                }
                else if (!string.IsNullOrWhiteSpace(jtoken.ToString()))
                {
                    return Convert.ToBoolean(jtoken.ToString());
                }
            }
            // Reached for an absent key and for a value whose text is blank, which includes a JSON
            // null.
            return defaultValue;
        }
        /// <summary>
        /// 获取整型值
        /// </summary>
        /// <param name="key">名称</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int? GetIntValue(this JToken target, string key, int? defaultValue = null)
        {
            JToken jtoken = target[key];
            if (jtoken != null)
            {
                // An integer token outside int's range makes the cast throw OverflowException. A
                // float token such as 3.5 is not Integer, so its text reaches Convert.ToInt32 and
                // throws FormatException. A string such as "42" converts to 42.
                if (jtoken.Type == JTokenType.Integer)
                {
                    return (int)jtoken;
                }
                else if (!string.IsNullOrWhiteSpace(jtoken.ToString()))
                {
                    return Convert.ToInt32(jtoken.ToString());
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// 获取长整型值
        /// </summary>
        /// <param name="key">名称</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long? GetInt64Value(this JToken target, string key, int? defaultValue = null)
        {
            // defaultValue is declared int? and widened to long? on return, so a default beyond
            // int's range cannot be passed in.
            JToken jtoken = target[key];
            if (jtoken != null)
            {
                if (jtoken.Type == JTokenType.Integer)
                {
                    return (long)jtoken;
                }
                else if (!string.IsNullOrWhiteSpace(jtoken.ToString()))
                {
                    return Convert.ToInt64(jtoken.ToString());
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// 获取浮点型值
        /// </summary>
        /// <param name="key">名称</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float? GetFloatValue(this JToken target, string key, float? defaultValue = null)
        {
            JToken jtoken = target[key];
            if (jtoken != null)
            {
                // Only a Float token takes the cast; an Integer token such as 5 is read as the
                // text "5" and converted by Convert.ToSingle to 5.
                if (jtoken.Type == JTokenType.Float)
                {
                    return (float)jtoken;
                }
                else if (!string.IsNullOrWhiteSpace(jtoken.ToString()))
                {
                    return Convert.ToSingle(jtoken.ToString());
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// 获取双精度型值
        /// </summary>
        /// <param name="key">名称</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double? GetDoubleValue(this JToken target, string key, double? defaultValue = null)
        {
            JToken jtoken = target[key];
            // Unlike the other scalar getters there is no typed cast here. Every value, including
            // a JSON number, is converted from its text, and blank text returns defaultValue.
            if (jtoken != null && !string.IsNullOrWhiteSpace(jtoken.ToString()))
            {
                return Convert.ToDouble(jtoken.ToString());
            }
            return defaultValue;
        }
        /// <summary>
        /// 获取时间值
        /// </summary>
        /// <param name="key">名称</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime? GetDateTimeValue(this JToken target, string key, DateTime? defaultValue = null)
        {
            JToken jtoken = target[key];
            if (jtoken != null)
            {
                // Json.NET's default parsing turns date-like strings into Date tokens, and these
                // are cast directly. Other text is parsed by Convert.ToDateTime, which throws
                // FormatException when the text is not a date.
                if (jtoken.Type == JTokenType.Date)
                {
                    return (DateTime)jtoken;
                }
                else if (!string.IsNullOrWhiteSpace(jtoken.ToString()))
                {
                    return Convert.ToDateTime(jtoken.ToString());
                }
            }
            return defaultValue;
        }
        /// <summary>
        /// 获取整型链表
        /// </summary>
        /// <param name="key">名称</param>  
        /// <param name="splitChar">分割字符</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<int> GetIntListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                // Expects delimited text: "1,,2" gives [1, 2] because empty pieces are dropped. A
                // piece that is not an integer throws FormatException. An empty string or a JSON
                // null gives an empty list.
                return target[key].ToString().Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt32(x)).ToList();
            }
            return null;
        }
        /// <summary>
        /// 获取长整型链表
        /// </summary>
        /// <param name="key">名称</param>  
        /// <param name="splitChar">分割字符</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<long> GetInt64ListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                // Same splitting as GetIntListValue, with each piece converted by Convert.ToInt64.
                return target[key].ToString().Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToInt64(x)).ToList();
            }
            return null;
        }
        /// <summary>
        /// 获取浮点型链表
        /// </summary>
        /// <param name="key">名称</param>  
        /// <param name="splitChar">分割字符</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<float> GetFloatListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                // Pieces are parsed with the current culture. With the default ',' splitChar, a
                // value written with a comma decimal separator is cut into two pieces.
                return target[key].ToString().Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToSingle(x)).ToList();
            }
            return null;
        }
        /// <summary>
        /// 获取双精度类型链表
        /// </summary>
        /// <param name="key">名称</param>  
        /// <param name="splitChar">分割字符</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<double> GetDoubleListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                return target[key].ToString().Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries).Select(x => Convert.ToDouble(x)).ToList();
            }
            return null;
        }
        /// <summary>
        /// 获取字符串链表
        /// </summary>
        /// <param name="key">名称</param>  
        /// <param name="splitChar">分割字符</param>  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetStringListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                // Pieces are kept as text with their spaces intact: "a, b" gives "a" and " b".
                return target[key].ToString().Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            // Null, not an empty list, marks an absent key, as in the other list getters.
            return null;
        }
    }
}
