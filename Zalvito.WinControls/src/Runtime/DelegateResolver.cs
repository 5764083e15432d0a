/*
 * Fills the static fields of a type with delegates at run time: the type is resolved by index from
 * the assembly's manifest module, and each field gets a delegate bound to a method resolved from
 * that field's metadata token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Zalvito.WinControls.Runtime
{
	internal class DelegateResolver
	{
		internal delegate void ObjectHandler(object o);

		internal static Module ManifestModule;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeDelegates(int typemdt)
		{
			// Adding 0x2000000 forms a type-definition token, so a typemdt of 5 resolves token
			// 0x2000005.
			Type type = ManifestModule.ResolveType(0x2000000 + typemdt);
			FieldInfo[] fields = type.GetFields();
			MethodInfo method;
			foreach (FieldInfo fieldInfo in fields)
			{
				method = (MethodInfo)ManifestModule.ResolveMethod(fieldInfo.MetadataToken + 0x6000000);
				fieldInfo.SetValue(null, MulticastDelegate.CreateDelegate(type, method));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static DelegateResolver()
		{
			ManifestModule = typeof(DelegateResolver).Assembly.ManifestModule;
		}
	}
}
