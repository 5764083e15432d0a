/*
 * Declares an internal class whose Initialize method, instance constructor and static constructor
 * all have empty bodies and run no code.
 */
using System.Runtime.CompilerServices;

namespace Zalvito.Service.Models.Internal
{
    internal class AssemblyBootstrap
    {
        private static bool initialized;

        /// <summary>
        /// NoInlining keeps each of these as a real call that the JIT does not fold into its
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AssemblyBootstrap()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AssemblyBootstrap()
        {
        }
    }
}
