/*
 * Holds an empty Initialize method and static constructor, both marked NoInlining so they are not
 * inlined.
 */
using System.Runtime.CompilerServices;

namespace ModuleSupport
{
	internal class ModuleInitializer
	{
		private static bool initialized;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static ModuleInitializer()
		{
		}
	}
}
