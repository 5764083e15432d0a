// Stand-in: the code hides its own strings behind this class, whose decoder is not part of this
// code. Nothing is decoded here: each id gives the placeholder "s" + id, the same at
// every call.
namespace Zalvito.WinControls.DataModel
{
    internal static class StringDecryptor
    {
        /// <summary>
        /// 返回字符串编号的占位符
        /// </summary>
        internal static string Decrypt(int id)
        {
            return "s" + id;
        }
    }
}
