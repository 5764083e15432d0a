/*
 * Declares public static ComponentResourceKey fields that give shared window sizes, brushes,
 * opacity masks, control styles and a data template a typed name, so XAML and code can refer to
 * the same resource without repeating its string id. Each key pairs the ExtGlobalResource type
 * with its own string. WPF treats two such keys as equal when both parts match, so any lookup
 * through these fields finds the resource defined under an equal key.
 */
using System.Windows;

namespace Zalvito.WinControls
{
    /// <summary>
    /// 扩展全局资源类
    /// 定义UI组件使用的各种ComponentResourceKey和资源键名
    /// </summary>
    public class ExtGlobalResource
    {
        #region Constructor

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public ExtGlobalResource() { }

        #endregion

        #region Public Field

        /// <summary>
        /// A lookup finds something only if some dictionary defines a resource under an equal key.
        /// If none does, a DynamicResource reference leaves the property at its default and
        /// FindResource throws.
        /// </summary>
        public static ComponentResourceKey WindowCaptionHeightKey = new ComponentResourceKey(typeof(ExtGlobalResource), "WindowCaptionHeight");
        public static ComponentResourceKey WindowBorderThicknessKey = new ComponentResourceKey(typeof(ExtGlobalResource), "WindowBorderThickness");
        public static ComponentResourceKey WindowResizeBorderThicknessKey = new ComponentResourceKey(typeof(ExtGlobalResource), "WindowResizeBorderThickness");
        /// <summary>
        /// A resource defined with a plain string key such as MainBrush does not match this key,
        /// because the dictionary compares the whole ComponentResourceKey and not just its id
        /// string.
        /// </summary>
        public static ComponentResourceKey MainBrushKey = new ComponentResourceKey(typeof(ExtGlobalResource), "MainBrush");
        public static ComponentResourceKey MainFontBrushKey = new ComponentResourceKey(typeof(ExtGlobalResource), "MainFontBrush");
        public static ComponentResourceKey ContentBrushKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ContentBrush");
        public static ComponentResourceKey ContentBrushOpacityMaskKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ContentBrushOpacityMask");
        public static ComponentResourceKey EditorBorderOpacityMaskKey = new ComponentResourceKey(typeof(ExtGlobalResource), "EditorBorderOpacityMask");
        public static ComponentResourceKey EditorEmptyTipOpacityMaskKey = new ComponentResourceKey(typeof(ExtGlobalResource), "EditorEmptyTipOpacityMask");
        /// <summary>
        /// The fields are not readonly, so assigning a new key at run time changes what later
        /// lookups through the field resolve to. References already resolved keep the key they were
        /// given.
        /// </summary>
        public static ComponentResourceKey MenuItemStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "MenuItemStyle");
        public static ComponentResourceKey SubMenuContentKey = new ComponentResourceKey(typeof(ExtGlobalResource), "SubMenuContent");
        public static ComponentResourceKey ButtonMenuItemStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ButtonMenuItemStyle");
        public static ComponentResourceKey ToggleButtonMenuItemStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ToggleButtonMenuItemStyle");
        public static ComponentResourceKey TextBoxHiddenStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "TextBoxHiddenStyle");
        public static ComponentResourceKey ButtonEditorSearchStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ButtonEditorSearchStyle");
        public static ComponentResourceKey ScrollBarSimpleStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ScrollBarSimpleStyle");
        public static ComponentResourceKey ExtTreeViewItemClickStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ExtTreeViewItemClickStyle");
        public static ComponentResourceKey ButtonCustomUIStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ButtonCustomUIStyle");
        public static ComponentResourceKey ToggleButtonCustomUIStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ToggleButtonCustomUIStyle");
        public static ComponentResourceKey ButtonMetroStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ButtonMetroStyle");
        public static ComponentResourceKey ToggleButtonMetroStyleKey = new ComponentResourceKey(typeof(ExtGlobalResource), "ToggleButtonMetroStyle");
        public static ComponentResourceKey ButtonMetroStyle2Key = new ComponentResourceKey(typeof(ExtGlobalResource), "ButtonMetroStyle2");
        /// <summary>
        /// The data template is looked up through this key in the same way as the styles above;
        /// only a template defined under an equal key is found.
        /// </summary>
        public static ComponentResourceKey DataTemplateDeletableKey = new ComponentResourceKey(typeof(ExtGlobalResource), "DataTemplateDeletable");
        
        #endregion
    }
}
