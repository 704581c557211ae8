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
			Type t = ManifestModule.ResolveType(0x02000000 + typeToken);
			MethodInfo m; foreach (FieldInfo fi in t.GetFields())
			{
		        m = (MethodInfo)ManifestModule.ResolveMethod(fi.MetadataToken + 0x06000000);
		        
				fi.SetValue(
					null,
					Delegate.CreateDelegate(
						t,
						m)
				);
			}
		}

	}

}
