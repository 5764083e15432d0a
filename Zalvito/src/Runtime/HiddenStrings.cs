// Stand-in: the code hides its own strings behind this class, whose decoder is not part of this
// code. Nothing is decoded here: each id gives the placeholder "s" + id, the same at
// every call, so a writer and a reader that use the same id agree.
namespace nXYdefqsw8Am6uFlil
{
    internal static class UuC3Dekl6GON997Zri
    {
        /// <summary>
        /// 返回字符串编号的占位符
        /// </summary>
        internal static string beamYaPgPG(int id)
        {
            return "s" + id;
        }
    }
}
