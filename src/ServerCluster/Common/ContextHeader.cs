using System.Runtime.Remoting.Messaging;

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>Values a client sends along with a remote call in its call context.</summary>
    public static class ContextHeader
    {
        /// <summary>The value of the named header of the current call, or the default of T when it is missing.</summary>
        public static T GetHeader<T>(string name)
        {
            object value = CallContext.LogicalGetData(name) ?? CallContext.GetData(name);
            return value is T header ? header : default(T);
        }
    }
}
