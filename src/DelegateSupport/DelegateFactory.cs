/*
 * Fills each field that GetFields returns on a type, found from a row number, with a delegate of
 * that type bound to a method resolved from the field's own token.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DelegateSupport
{
	internal class DelegateFactory
	{
		internal delegate void ObjectCallback(object o);
		
		
		internal static Module ManifestModule;


		[MethodImpl(MethodImplOptions.NoInlining)]
		static DelegateFactory()
		{
		    ManifestModule = typeof(DelegateFactory).Assembly.ManifestModule;
		}

		
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void CreateDelegates(int typeToken)
		{
			Type delegateType = ManifestModule.ResolveType(0x02000000 + typeToken);
			MethodInfo method; foreach (FieldInfo field in delegateType.GetFields())
			{
		        // The field's token already carries the 0x04000000 table prefix, so this sum gives
		        // a token in table 0x0A with the field's row number.
		        method = (MethodInfo)ManifestModule.ResolveMethod(field.MetadataToken + 0x06000000);
		        
				field.SetValue(
					null,
					Delegate.CreateDelegate(
						delegateType,
						method)
				);
			}
		}

	}

}
