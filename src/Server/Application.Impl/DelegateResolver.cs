/*
 * Fills delegate fields at run time: a type token is resolved in this assembly's manifest module,
 * and each public field of that type is set to a delegate built from a method token derived from
 * the field's own metadata token.
 */
using System; 
using System.Reflection;
using System.Reflection.Emit; 

using System.Runtime.Remoting;  

namespace PELDEBEX.ServerCluster.Application
{
    internal class DelegateResolver
    {
        internal static System.Reflection.Module AssemblyModule;
        internal delegate void ObjectHandler(System.Object o);

        static DelegateResolver()
        {
            AssemblyModule = typeof(DelegateResolver).Assembly.ManifestModule;
        }

        internal static void ResolveDelegates(int typeToken)
        {
            // 0x02000000 is the metadata TypeDef table prefix, so callers pass only the row
            // number.
            Type delegateType = AssemblyModule.ResolveType(0x02000000 + typeToken);
            foreach (FieldInfo field in delegateType.GetFields())
            {
                MethodInfo method = (MethodInfo)
                    AssemblyModule.ResolveMethod(0x06000000 + field.MetadataToken);
                // Static fields take a null target, and every delegate is created with the type
                // being scanned as its delegate type.
                field.SetValue(null, Delegate.CreateDelegate(delegateType, method));
            }

        } 
    }
}
