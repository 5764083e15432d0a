using System;
using System.Text;
using System.IO;

namespace Zalvito
{
    public static class FileSystem
    {
        static FileSystem()
        {
            TempSuffi = ".TempSuffi";
        }
        public static string TempSuffi { get; set; }

        public static string CurrentApplicationRootFolderPath
        {
            get
            {
                return AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
            }
        }

        public static string GetFilePathFromSitePath(string sitePath)
        {
            // Leading slashes are stripped, so "/img/a.png" becomes the root plus "img\a.png". The
            // root must end with a separator.
            return CurrentApplicationRootFolderPath + sitePath.Replace("/", "\\")
                .TrimStart(new char[] { '\\' });
        }

        static object l_fileAccess_locker = new object();
        public static void TryCreateFileFolder(string filePath)
        {
            // The lock is shared with the save and read methods. Monitor locks are reentrant,
            // which SaveStringWithSafe relies on when it calls this method while holding the lock.
            lock (l_fileAccess_locker)
            {
                var tmpIndex = filePath.LastIndexOf("\\");
                if (tmpIndex == -1) return;
                // A path ending in "\" is taken as a folder already. Otherwise the last part is
                // dropped: "a\b\c.txt" becomes "a\b\". A path without "\" creates nothing.
                if (tmpIndex != filePath.Length - 1)
                {
                    filePath = filePath.Substring(0, tmpIndex + 1);
                }
                if (Directory.Exists(filePath)) return;
                Directory.CreateDirectory(filePath);
            }
        }

        public static void SaveStringWithSafe(this string data, string path, Encoding encode = null)
        {
            lock (l_fileAccess_locker)
            {
                TryCreateFileFolder(path);
                string tempFilePath = path + TempSuffi;
                using (var fs = File.OpenWrite(tempFilePath))
                {
                    // File.OpenWrite does not truncate, so leftover bytes from an older temp file
                    // are cut off here.
                    fs.SetLength(0);
                    var bytes = (encode == null ? Encoding.UTF8 : encode).GetBytes(data);
                    fs.Write(bytes, 0, bytes.Length);
                }
                // Hidden marks the temp file as fully written. Only a hidden temp file is ever
                // promoted on read, so a half-written one is not used.
                File.SetAttributes(tempFilePath, FileAttributes.Hidden);
                // Between Delete and Move, only the hidden temp file exists, which is exactly the
                // case ReadStringWithSafe recovers.
                File.Delete(path);
                File.Move(tempFilePath, path);
                File.SetAttributes(path, FileAttributes.Normal);
            }
        }

        public static string ReadStringWithSafe(this string path, Encoding encode = null)
        {
            lock (l_fileAccess_locker)
            {
                if (!File.Exists(path))
                {
                    string tempFilePath = path + TempSuffi;
                    if (File.Exists(tempFilePath))
                    {
                        // A temp file that is not hidden may be incomplete and is left in place.
                        if ((File.GetAttributes(tempFilePath) & FileAttributes.Hidden) == FileAttributes.Hidden)
                        {
                            File.Move(tempFilePath, path);
                            File.SetAttributes(path, FileAttributes.Normal);
                        }
                    }
                }
                // Returns null when neither the file nor a recoverable temp file exists.
                if (File.Exists(path))
                {
                    using (var reader = new StreamReader(path, encode == null ? Encoding.UTF8 : encode))
                    {
                        return reader.ReadToEnd();
                    }
                }
                else return null;
            }
        }

        public static string GetFileFolderPath(this string filePath)
        {
            if (String.IsNullOrWhiteSpace(filePath)) throw new Exception("GetFileFolderPath: filePath 为空");
            var fileName = filePath.LastIndexOf('\\');
            // Returns null when there is no "\". Otherwise the result keeps its trailing
            // separator: "a\b.txt" gives "a\".
            if (fileName == -1) return null;
            return filePath.Substring(0, fileName + 1);
        }

        public static string GetFolderPath(this string path)
        {
            if (String.IsNullOrWhiteSpace(path)) throw new Exception("GetFolderPath: path 为空");
            
            // Always exactly one trailing separator: "a\\" and "a" both give "a\".
            return path.TrimEnd(new char[] { '\\' }) + '\\';
        }

        public static string GetFileName(this string filePath)
        {
            if (String.IsNullOrWhiteSpace(filePath)) throw new Exception("GetFileFolderPath: filePath 为空");
            var tmpInt = filePath.LastIndexOf('\\');
            if (tmpInt != -1)
            {
                filePath = filePath.Substring(tmpInt + 1);
            }
            // Only the last extension is removed: "a\b.tar.gz" gives "b.tar". A name without a dot
            // is returned whole.
            tmpInt = filePath.LastIndexOf('.');
            if (tmpInt != -1)
            {
                filePath = filePath.Substring(0, tmpInt);
            }
            return filePath;
        }
    }
 }
