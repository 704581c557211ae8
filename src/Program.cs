/*
 * Builds the application server from objects of the Spring context and starts it. The main thread
 * then blocks until a stop request arrives, after which it stops the server and ends the process.
 */
using System;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;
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
            var signals = new[] { new UnixSignal(Signum.SIGTERM), new UnixSignal(Signum.SIGINT) };
            new Thread(() => { UnixSignal.WaitAny(signals); stopped.Set(); }) { IsBackground = true }.Start();
            // ReadLine returns null when standard input is closed, so only an actual line of input
            // stops the server; both watcher threads are background threads and do not keep the
            // process alive.
            new Thread(() => { if (Console.ReadLine() != null) stopped.Set(); }) { IsBackground = true }.Start();
            Console.WriteLine("Application server running. Press Enter or send SIGTERM to stop.");
            stopped.WaitOne();
            server.Stop();
            // Exit ends the process even if threads started by the server are still running.
            Environment.Exit(0);
        }
    }
}
