/*
 * An editor that sets Consts.Mask_Time_With_Second as its Mask when created. Its OnRegulateInput
 * override only passes both texts to the base class, so the base class does all the regulation.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Zalvito.WinControls
{
	public class TimeEditor : ButtonEditor
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		static TimeEditor()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TimeEditor), new FrameworkPropertyMetadata(typeof(TimeEditor)));
		}
		
		/// <summary>
		/// 初始化类TimeEditor的新实例。
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TimeEditor()
		{
			Mask = Consts.Mask_Time_With_Second;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRegulateInput(string oldText, string newText)
		{
			base.OnRegulateInput(oldText, newText);
		}
	}
}
