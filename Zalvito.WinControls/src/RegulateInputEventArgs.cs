/*
 * Carries the text before and after an input change so a handler can compare them; both properties
 * stay writable.
 */
using System;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls
{
	public class RegulateInputEventArgs : EventArgs
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RegulateInputEventArgs(string oldText, string newText)
		{
			OldText = oldText;
			NewText = newText;
		}
		public string OldText
		{
			get;
			set;
		}
		public string NewText
		{
			get;
			set;
		}
	}
}
