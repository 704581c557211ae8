// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
using System;
using System.Collections;
using System.Configuration;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Belikov.GenuineChannels.DotNetRemotingLayer;

namespace Belikov.GenuineChannels.GenuineTcp
{
    /// <summary>
    /// A TCP channel that hands the work to the framework's <see cref="TcpChannel"/>.
    /// Properties: <c>listenPort</c> - listen on that port (no server part without it), on the address of
    /// appSettings <c>GenuineChannels.BindTo</c> (else every address); <c>channelName</c>. Other GenuineChannels
    /// properties are accepted and ignored. Every call that comes in sets
    /// <see cref="GenuineUtility.CurrentRemoteHost"/> before it reaches the given server sink chain.
    /// </summary>
    public class GenuineTcpChannel : TcpChannel
    {
        public const string BindToSettingKey = "GenuineChannels.BindTo";

        public GenuineTcpChannel(IDictionary properties, IClientChannelSinkProvider clientSinkProvider,
            IServerChannelSinkProvider serverSinkProvider)
            : base(ToTcpProperties(properties), clientSinkProvider, WithRemoteHostSink(serverSinkProvider))
        {
        }

        private static IDictionary ToTcpProperties(IDictionary properties)
        {
            var result = new Hashtable();
            if (properties == null)
            {
                return result;
            }

            foreach (DictionaryEntry entry in properties)
            {
                if (!(entry.Key is string key) || entry.Value == null)
                {
                    continue;
                }

                string value = Convert.ToString(entry.Value, System.Globalization.CultureInfo.InvariantCulture);
                switch (key)
                {
                    case "listenPort":
                        result["port"] = value;
                        break;
                    case "channelName":
                        result["name"] = value;
                        break;
                }
            }

            if (result.Contains("port"))
            {
                string bindTo = ReadBindToSetting();
                if (!string.IsNullOrWhiteSpace(bindTo))
                {
                    result["bindTo"] = bindTo.Trim();
                }
            }

            return result;
        }

        private static string ReadBindToSetting()
        {
            try
            {
                return ConfigurationManager.AppSettings[BindToSettingKey];
            }
            catch (ConfigurationErrorsException)
            {
                return null;
            }
        }

        private static IServerChannelSinkProvider WithRemoteHostSink(IServerChannelSinkProvider serverSinkProvider)
        {
            return new RemoteHostServerChannelSinkProvider
            {
                Next = serverSinkProvider ?? new BinaryServerFormatterSinkProvider()
            };
        }
    }
}
