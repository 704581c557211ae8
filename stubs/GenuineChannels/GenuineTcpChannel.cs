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
    /// Properties: <c>listenPort</c> (or <c>port</c>) - listen on that port (no server part without it);
    /// <c>channelName</c> (or <c>name</c>); <c>priority</c>; <c>bindTo</c> - the address to listen on
    /// (default: appSettings <c>GenuineChannels.BindTo</c>, else every address). Other GenuineChannels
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
                    case "port":
                        result["port"] = value;
                        break;
                    case "channelName":
                    case "name":
                        result["name"] = value;
                        break;
                    case "priority":
                    case "bindTo":
                    case "machineName":
                    case "useIpAddress":
                    case "rejectRemoteRequests":
                        result[key] = value;
                        break;
                }
            }

            if (result.Contains("port") && !result.Contains("bindTo"))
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
