namespace WinControls.Properties
{
    [global::System.Diagnostics.DebuggerNonUserCode]
    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("WinControls.src.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// 日历默认格式(只含日期)
        /// </summary>
        internal static string DefColendarMask
        {
            get
            {
                return ResourceManager.GetString("DefColendarMask", resourceCulture);
            }
        }

        /// <summary>
        /// 窗口外边框颜色
        /// </summary>
        internal static string Chrome_WindowOuterBorder_Color
        {
            get
            {
                return ResourceManager.GetString("Chrome_WindowOuterBorder_Color", resourceCulture);
            }
        }

        /// <summary>
        /// 窗口边框颜色
        /// </summary>
        internal static string Chrome_WindowBorder_Color
        {
            get
            {
                return ResourceManager.GetString("Chrome_WindowBorder_Color", resourceCulture);
            }
        }
    }
}
