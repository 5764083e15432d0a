/*
 * Declares a class whose Initialize method and instance and static constructors have empty bodies,
 * each marked NoInlining so the JIT keeps them as real calls.
 */
using System.Runtime.CompilerServices;

namespace Zalvito.Runtime
{
  internal class RuntimeSupport
  {
    static bool initialized;

    [MethodImpl (MethodImplOptions.NoInlining)]
    internal static void Initialize() { }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public RuntimeSupport()
    {
    }

    [MethodImpl (MethodImplOptions.NoInlining)]
    static RuntimeSupport() { }
  }
}
