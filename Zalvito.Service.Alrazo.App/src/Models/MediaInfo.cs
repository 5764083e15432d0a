/*
 * Holds a media item's title, file name and file path and compares items by file name and path. It
 * converts to and from a JSON object in which the path is stored under the key OSSPath, so output
 * from ToJson can be read back by ParseJson.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Zalvito.Service.Alrazo.App.Models
{
    /// <summary>
    /// 媒体信息
    /// </summary>
    public class MediaInfo
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="title"></param>
        /// <param name="fileName"></param>
        /// <param name="filePath"></param>
        public MediaInfo(string title, string fileName, string filePath)
        {
            this.Title = title;
            this.FileName = fileName;
            this.FilePath = filePath;
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get;
            private set;
        }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath
        {
            get;
            private set;
        }


        public bool IsSameMedia(MediaInfo otherMedia)
        {
            if(otherMedia == null)
            {
                return false;
            }
            // Title is ignored here: two items with equal file name and equal path count as the
            // same media, and a null on both sides also matches.
            return (otherMedia.FileName == this.FileName)&&(otherMedia.FilePath==this.FilePath);
        }

        public override string ToString()
        {
            return Title;
        }


        public virtual JToken ToJson()
        {
            var json = new JObject();
            json["Title"] = this.Title;
            json["FileName"] = this.FileName;

            if (this.FilePath != null)
            {
                // The path is written under OSSPath, the same key ParseJson reads, and the key is
                // left out entirely when the path is null.
                json["OSSPath"] = this.FilePath;
            }

            return json;
        }
        public static MediaInfo ParseJson(JToken json)
        {
            try
            {
                return new MediaInfo(
                json.GetValue("Title", null),
                json.GetValue("FileName", null),
                json.GetValue("OSSPath", null)
                );
            }
            catch(Exception ex)
            {
                // Any exception while reading is logged and turned into a null result, so callers
                // must check for null.
                DevTools.WriteNote("解析MediaInfo错误 " + ex.Message, "MediaInfo", null);
                return null;
            }
        }
    }
}
