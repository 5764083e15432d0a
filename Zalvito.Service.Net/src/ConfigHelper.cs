using System;
using System.Configuration;

namespace Zalvito.Service.Net
{
    /// <summary>
    /// 配置辅助方法
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// 获取配置项boolean值
        /// </summary>
        /// <param name="key">配置项</param>
        public static bool GetBoolValues(string key)
        {
            // Convert.ToBoolean accepts only "true" or "false", ignoring case. Any other text
            // throws FormatException.
            return Convert.ToBoolean(GetValuesByKey(key));
        }

        /// <summary>
        /// 获取配置项int值
        /// </summary>
        /// <param name="key">配置项</param>
        public static int GetIntValues(string key)
        {
            // Throws FormatException on non-numeric text and OverflowException outside the int
            // range.
            return Convert.ToInt32(GetValuesByKey(key));
        }

        /// <summary>
        /// 获取配置值
        /// </summary>
        /// <param name="key">配置项</param>
        public static string GetValuesByKey(string key)
        {
            string vs = ConfigurationManager.AppSettings[key];

            // Without this check a missing key would reach Convert as null and quietly become
            // false or 0.
            if (vs == null)
            {
                throw new System.Exception(string.Format(wDQNBxVGpf4m6iKxMw.YgI0CVypfxADOscSPl.tfgP2ms95L(218), key));
            }

            return vs;
        }
    }
}
