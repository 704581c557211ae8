/*
 * Forwards each call unchanged to the LargeQuery class of the shared channel library. This lets
 * facades in this namespace reach it under the same short name.
 */
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Library.ChannelLibrary
{
    /// <summary>
    /// The same preparation as <see cref="global::PELDEBEX.Library.ChannelLibrary.LargeQuery"/>, under the name some
    /// facades use.
    /// </summary>
    public static class LargeQuery
    {
        public static void HandleList<T>(IEnumerable<T> list)
        {
            // global:: starts the name lookup at the root namespace, so the target cannot be
            // confused with this class or with the ServerCluster.Library namespace.
            global::PELDEBEX.Library.ChannelLibrary.LargeQuery.HandleList(list);
        }

        public static void HandleCustomList<T>(IEnumerable<T> list)
        {
            global::PELDEBEX.Library.ChannelLibrary.LargeQuery.HandleCustomList(list);
        }

        public static void HandleObject(object value)
        {
            global::PELDEBEX.Library.ChannelLibrary.LargeQuery.HandleObject(value);
        }

        public static void HandleCustomObject(object value)
        {
            global::PELDEBEX.Library.ChannelLibrary.LargeQuery.HandleCustomObject(value);
        }
    }
}
