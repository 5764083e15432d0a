/*
 * Extends MediaInfo with a hot key and a registration error message. The hot key round-trips
 * through JSON as three extra integer fields stored beside the base fields. ToJson and ParseJson
 * hide the base versions with new, so which one runs depends on the static type the caller holds.
 */
using System;
using Newtonsoft.Json.Linq;
using Zalvito.WinAPI;

namespace Zalvito.Service.Alrazo.App.Models
{
    /// <summary>
    /// 带热键的收藏媒体信息
    /// </summary>
    public class HotKeyMediaInfo : MediaInfo
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public HotKeyMediaInfo(string title, string fileName, string filePath)
            : base(title, fileName, filePath)
        {
        }

        /// <summary>
        /// 热键(ID 小于等于 0 表示没有热键)
        /// </summary>
        public HotKey MediaHotKey { get; set; }

        /// <summary>
        /// 注册热键失败时的提示
        /// </summary>
        public string HotKeyError { get; set; }

        /// <summary>
        /// 转换为JSON, 包括热键
        /// </summary>
        public new JObject ToJson()
        {
            var json = (JObject)base.ToJson();
            json["HotKeyID"] = this.MediaHotKey.ID;
            json["HotKeyModifiers"] = (int)this.MediaHotKey.Modifiers;
            json["HotKeyKey"] = (int)this.MediaHotKey.Key;
            return json;
        }

        /// <summary>
        /// 从JSON解析, 解析失败返回 null
        /// </summary>
        public static new HotKeyMediaInfo ParseJson(JToken json)
        {
            // The base parse reads the title and file fields. If it returns null, parsing ends
            // before any hot key field is read.
            var media = MediaInfo.ParseJson(json);
            if (media == null)
            {
                return null;
            }
            try
            {
                var info = CreateFromMediaInfo(media);
                // A default of 0 is passed for each missing field. Missing ID, modifiers and key
                // therefore give ID 0, which counts as no hot key, and KeyModifiers.None.
                info.MediaHotKey = new HotKey(json.GetIntValue("HotKeyID", 0).Value,
                    (KeyModifiers)json.GetIntValue("HotKeyModifiers", 0).Value,
                    (System.Windows.Forms.Keys)json.GetIntValue("HotKeyKey", 0).Value);
                return info;
            }
            catch (Exception ex)
            {
                // Any failure while building the hot key is logged under the MediaInfo tag and
                // reported as null, the same result as a failed base parse.
                DevTools.WriteNote("解析HotKeyMediaInfo错误 " + ex.Message, "MediaInfo", null);
                return null;
            }
        }

        /// <summary>
        /// 由媒体信息创建, 没有热键
        /// </summary>
        public static HotKeyMediaInfo CreateFromMediaInfo(MediaInfo media)
        {
            // Copies only the title, file name and path, so MediaHotKey stays at its default and
            // HotKeyError stays unset.
            return new HotKeyMediaInfo(media.Title, media.FileName, media.FilePath);
        }
    }
}
