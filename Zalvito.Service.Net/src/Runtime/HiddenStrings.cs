// Stand-in: the code hides its own strings behind this class, whose decoder is not part of this
// code. Nothing is decoded here: each id gives the placeholder "s" + id, the same at
// every call, so a writer and a reader that use the same id agree.
namespace wDQNBxVGpf4m6iKxMw
{
    internal static class YgI0CVypfxADOscSPl
    {
        /// <summary>
        /// 返回字符串编号的占位符
        /// </summary>
        internal static string tfgP2ms95L(int id)
        {
            return "s" + id;
        }
    }
}
