/*
 * Holds standalone string helpers with no shared state: a folder path normalizer, per-character
 * content checks, reversible hex byte-string and Base64 conversions, href rewriting into anchors
 * with a target, and blacklist word replacement. Each encoder has a matching decoder, and both
 * default to UTF-8, so a pair only round-trips when it is given the same encoding. The second href
 * rewriter builds on the URL-safe Base64 encoder to put the original link into a query string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Zalvito
{
    /// <summary>
    /// 字符串格式化
    /// </summary>
    public static class StringFormat
    {
        /// <summary>
        /// 格式化文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetFolderPath(string path)
        {
            // Null, empty and whitespace-only paths throw; anything else has all trailing
            // backslashes cut and exactly one added, so C:\a\\ and C:\a both give C:\a\.
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new Exception("未检测到路径");
            }
            return path.TrimEnd('\\') + @"\";
        }

        /// <summary>
        /// 匹配中文
        /// </summary> 
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchZh(this string str)
        {
            // Each character is tested alone against a CJK range, so one character outside it
            // gives false, and an empty string gives true because the loop never runs.
            foreach (char c in str)
            {
                Regex r = new Regex(@"[\u4e00-\u9fbb]");
                if (!r.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 匹配数字
        /// </summary> 
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchNumber(this string str)
        {
            // Works character by character, so "123" gives true, "12a" gives false, and the empty
            // string gives true.
            Regex r = new Regex(@"[0-9]");
            foreach (char c in str)
            {
                if (!r.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 匹配数字或者字母
        /// </summary> 
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchNumberOrLetter(this string str)
        {
            // The ^ anchor changes nothing because each test sees a one-character string; the
            // result is true only when every character is an ASCII letter or digit.
            Regex r = new Regex(@"^[A-Za-z0-9]");
            foreach (char c in str)
            {
                if (!r.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 匹配常用字符
        /// </summary> 
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchCommonReg(this string str)
        {
            // The class allows ASCII letters and digits, CJK characters, and listed ASCII and
            // full-width punctuation; a space is not in it, so any string containing a space gives
            // false.
            Regex r = new Regex(@"^[`=+~!@#$%^&*()_|\;':,./<>?+—·！，。？、￥…“”‘’\{\}【】（）《》A-Za-z0-9\u4e00-\u9fa5]");
            foreach (char c in str)
            {
                if (!r.IsMatch(c.ToString()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 匹配手机号
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchMobile(this string str)
        {
            return Regex.IsMatch(str, @"1\d{10}");
        }

        /// <summary>
        /// 匹配邮箱
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool MatchEmail(this string str)
        {
            return Regex.IsMatch(str, @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
        }

        /// <summary>
        /// 获取字符串的ByteString
        /// </summary>
        /// <param name="source"></param>
        /// <param name="encode">编码方式</param>
        /// <returns></returns>
        public static string GetByteString(this string source, Encoding encode = null)
        {
            var encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // BitConverter writes each byte as two upper-case hex digits joined by hyphens, so
            // "AB" in UTF-8 becomes "41-42".
            return BitConverter.ToString(encoding.GetBytes(source));
        }

        /// <summary>
        /// 获取ByteString的字符串
        /// </summary>
        /// <param name="byteString"></param>
        /// <param name="encode">编码方式</param>
        /// <returns></returns>
        public static string GetByteStringSource(this string byteString, Encoding encode = null)
        {
            var encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Splitting on '-' and dropping empty parts accepts "41-42" and also "41--42"; each
            // part is parsed as base 16, so a part that is not hex or is above FF throws.
            var bytes = byteString
                .Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => Convert.ToByte(x, 16)).ToArray();
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// 获取字符串的Base64String
        /// </summary>
        /// <param name="source"></param>
        /// <param name="encode">编码方式</param>
        /// <returns></returns>
        public static string GetBase64String(this string source, Encoding encode = null)
        {
            var encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // For example "abc" in UTF-8 becomes "YWJj".
            return Convert.ToBase64String(encoding.GetBytes(source));
        }

        /// <summary>
        /// 获取Base64String的字符串
        /// </summary>
        /// <param name="base64String"></param>
        /// <param name="encode">编码方式</param>
        /// <returns></returns>
        public static string GetBase64StringSource(this string base64String, Encoding encode = null)
        {
            var encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            return encoding.GetString(Convert.FromBase64String(base64String));
        }

        /// <summary>
        /// 获取字符串的UrlBase64String
        /// </summary>
        /// <param name="source"></param>
        /// <param name="encode">编码方式</param>
        /// <returns></returns>
        public static string GetUrlBase64String(this string source, Encoding encode = null)
        {
            var encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Only '+' and '/' are swapped for '-' and '_' while '=' padding stays, so the bytes
            // FB FF give "+/8=" and then "-_8=".
            return Convert.ToBase64String(encoding.GetBytes(source)).Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// 获取UrlBase64String的字符串
        /// </summary>
        /// <param name="base64String"></param>
        /// <param name="encode">编码方式</param>
        /// <returns></returns>
        public static string GetUrlBase64StringSource(this string base64String, Encoding encode = null)
        {
            var encoding = Encoding.UTF8;
            if (encode != null)
            {
                encoding = encode;
            }
            // Turning '-' and '_' back into '+' and '/' restores standard Base64 before decoding,
            // the reverse of GetUrlBase64String.
            return encoding.GetString(Convert.FromBase64String(base64String.Replace('-', '+').Replace('_', '/')));
        }

        /// <summary>
        /// 替换链接
        /// </summary>
        /// <param name="sourceString"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static string ReplaceLinkForHtml(this string sourceString, string target)
        {
            var sString = @"(http://)? [a-zA-Z0-9_-]+(\. [a-zA-Z0-9_-]+)+ ([-\u4E00-\u9FA5A-Za-z0-9+&@#/%?=~_|!:,. ;])*";
            string tempString = sourceString;
            int count = 0;
            // The search goes backwards from the last href, and each pass removes the href and its
            // url up to the closing quote from sourceString, so the positions in tempString stay
            // valid while edits are made further right. The loop ends when no href is left.
            while (count != -1)
            {
                count = sourceString.LastIndexOf(@"href=""");
                if (count != -1)
                {
                    // Six is the length of href=" so the scan starts at the first character of the
                    // URL; for <a href="u"> count is 3, the scan stops at the quote at 10, and
                    // urlStr is "u".
                    int index = count + 6;
                    for (; index < sourceString.Length; index++)
                    {
                        // The class stops at a double quote, a single quote or a vertical bar;
                        // when none follows, the URL runs to the end of the string.
                        if (Regex.IsMatch(sourceString[index].ToString(), @"[\""|']"))
                        {
                            break;
                        }
                    }
                    string urlStr = sourceString.Substring(count + 6, index - count - 6);
                    // Only href=" and the URL are cut from the working copy, which shrinks it so
                    // the next LastIndexOf finds the href to the left.
                    sourceString = sourceString.Remove(count, index - count);
                    if (Regex.IsMatch(urlStr, sString, RegexOptions.IgnoreCase))
                    {
                        // The pattern test ignores case and need not match the whole URL; when it
                        // holds, the same span in the result becomes href="URL" target="..."
                        // >URL</a>.
                        tempString = tempString.Remove(count, index - count);
                        tempString = tempString.Insert(count, @"href=""" + urlStr + @""" target=""" + target + @""">" + urlStr + "</a>");
                    }
                }
            }
            return tempString;
        }

        /// <summary>
        /// 替换链接
        /// </summary>
        /// <param name="sourceString"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        public static string ReplaceLinkForHtml(this string sourceString, string target, string transferUrl, string idValue = null, string idKey = "k", string uriKey = "u")
        {
            // Runs the same scan as the overload above; only the new href differs, pointing at
            // transferUrl with the original URL carried in its query.
            var sString = @"(http://)? [a-zA-Z0-9_-]+(\. [a-zA-Z0-9_-]+)+ ([-\u4E00-\u9FA5A-Za-z0-9+&@#/%?=~_|!:,. ;])*";
            string tempString = sourceString;
            int count = 0;
            while (count != -1)
            {
                count = sourceString.LastIndexOf(@"href=""");
                if (count != -1)
                {
                    int index = count + 6;
                    for (; index < sourceString.Length; index++)
                    {
                        if (Regex.IsMatch(sourceString[index].ToString(), @"[\""|']"))
                        {
                            break;
                        }
                    }
                    string urlStr = sourceString.Substring(count + 6, index - count - 6);
                    sourceString = sourceString.Remove(count, index - count);
                    if (Regex.IsMatch(urlStr, sString, RegexOptions.IgnoreCase))
                    {
                        // For transferUrl "/go", idValue "7" and URL "abc" with the default keys
                        // this gives "/go?k=7&u=YWJj"; a blank idValue leaves the k pair out, and
                        // the URL-safe Base64 keeps '+' and '/' out of the query.
                        var url = transferUrl + "?";
                        if (!string.IsNullOrWhiteSpace(idValue))
                        {
                            url += $"{idKey}={idValue}&";
                        }
                        url += $"{uriKey}={urlStr.GetUrlBase64String()}";
                        tempString = tempString.Remove(count, index - count);
                        // The visible link text is still the original URL; only the href points at
                        // the transfer address.
                        tempString = tempString.Insert(count, @"href=""" + url + @""" target=""" + target + @""">" + urlStr + "</a>");
                    }
                }
            }
            return tempString;
        }

        /// <summary>
        /// 替换黑名单
        /// </summary>
        /// <param name="sourceString"></param>
        /// <param name="blackList"></param>
        /// <param name="replaceMent"></param>
        /// <returns></returns>
        public static string ReplaceBlackWorld(this string sourceString, List<string> blackList, string replaceMent = "")
        {
            // A null list returns the input unchanged, and an empty list does the same after zero
            // passes.
            if (blackList == null)
            {
                return sourceString;
            }
            foreach (var item in blackList)
            {
                var key = replaceMent;
                // When the replacement equals the word ignoring case, the empty string is used
                // instead, so the word is removed rather than written back.
                if (replaceMent != null && replaceMent.ToLower() == item.ToLower())
                {
                    key = "";
                }
                // The word is escaped, so it matches as plain text. Image or tag forms containing
                // the word are removed first, then bare occurrences.
                string temp = @"(\[|\<)(img|yb)( )+" + Regex.Escape(item) + @"(\]|\>)";
                sourceString = Regex.Replace(sourceString, temp, key, RegexOptions.IgnoreCase);
                // key is a Regex replacement pattern, so sequences such as $1 in it are expanded;
                // words are handled in list order, so an earlier replacement can create or break a
                // match for a later word.
                sourceString = Regex.Replace(sourceString, Regex.Escape(item), key, RegexOptions.IgnoreCase);
            }
            return sourceString;
        }
    }
}
