// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
using System;

namespace Belikov.GenuineChannels
{
    public delegate void GenuineChannelsGlobalEventHandler(object sender, GenuineEventArgs e);

    /// <summary>
    /// Raises the channel events of the whole process.
    /// </summary>
    public static class GenuineGlobalEventProvider
    {
        public static event GenuineChannelsGlobalEventHandler GenuineChannelsGlobalEvent;

        /// <summary>
        /// Raises <see cref="GenuineChannelsGlobalEvent"/>; a failing handler does not stop the others.
        /// </summary>
        public static void Fire(GenuineEventArgs e)
        {
            GenuineChannelsGlobalEventHandler handlers = GenuineChannelsGlobalEvent;
            if (handlers == null)
            {
                return;
            }

            foreach (GenuineChannelsGlobalEventHandler handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(null, e);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
