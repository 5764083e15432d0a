using System;

namespace Zalvito
{
    /// <summary>
    /// 带参数消息
    /// </summary>
    public class ParamEventArgs : EventArgs
    {
        /// <summary>
        /// 构造ParamEventArgs
        /// </summary>
        /// <param name="param">传入参数</param>
        public ParamEventArgs(params object[] param)
        {
            // With no arguments the params array is empty, not null; passing one explicit null
            // array stores null.
            this.Param = param;
        }

        /// <summary>
        /// 参数
        /// </summary>
        public object[] Param { get; private set; }
    }
}
