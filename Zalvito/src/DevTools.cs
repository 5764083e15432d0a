using System;
using System.IO;

namespace Zalvito
{
    public static class DevTools
    {
        public static string DefaultNoteFolderPath { get; set; }

        static DevTools()
        {
            // Paths below are joined by plain concatenation, so this folder must end with a
            // separator.
            DefaultNoteFolderPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
        }

        public static void WriteNote(string mes, string noteName = "Note.log", string folderPath = null)
        {
            // Locking on the AppDomain object serializes note writes from all threads in this
            // domain. The lock is shared with any other code that locks on the same object.
            lock (AppDomain.CurrentDomain)
            {
                string path = null;
                if (folderPath == null)
                {
                    folderPath = DefaultNoteFolderPath;
                    // The folder must end with a separator: "C:\logs" plus "Note.log" gives
                    // "C:\logsNote.log".
                    path = folderPath + noteName;
                }
                else
                {
                    path = folderPath + noteName;
                }

                StreamWriter writer = null;
                try
                {
                    // Appends, creating the file if missing. Write errors still propagate after
                    // the writer is closed.
                    writer = new StreamWriter(path, true);
                    writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    writer.WriteLine(mes);
                    writer.WriteLine("<----------------------------------------------------------------->");
                    writer.WriteLine("");
                    writer.WriteLine("");
                }
                finally
                {
                    //清理导出资源
                    if (writer != null) writer.Close();
                }
            }
        }
    }
}
