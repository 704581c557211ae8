using System;
using System.Threading;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Channel.Secure;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Message.Queue;
using Spring.Context.Support;

namespace PELDEBEX.ServerCluster.Application
{
    public static class Program
    {
        public static void Main()
        {
            var context = ContextRegistry.GetContext();
            var server = new PELDEBEXAppServer(
                context.GetObject<IMessageQueueFactory>(),
                context.GetObject<IChannelSettings>(),
                context.GetObject<IFileTransferServer>("FileTransferServer"),
                context.GetObject<IFileTransferServer>("EmailGatewayFileTransferServer"),
                context.GetObject<IEmailSending>());
            server.Start();

            var stopped = new ManualResetEvent(false);
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => stopped.Set();
            Console.WriteLine("Application server running. Press Enter to stop.");
            if (Console.ReadLine() == null)
            {
                stopped.WaitOne();
            }
            server.Stop();
        }
    }
}
