using System;
using System.IO;
using System.Threading;
using Servers;

namespace Tests
{
    // The one stand-in server of the test process, started on first use; this process's http(s) requests go through it.
    // A test may point Server.DataDir at its own data folder (files there are found before the default data).
    public static class TestServers
    {
        static readonly Lazy<ProxyServer> server = new Lazy<ProxyServer>(() =>
        {
            // Started outside the test's synchronization context, which would otherwise wait for the server's endless accept
            // loop before the test could end.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            var started = new ProxyServer();
            string cert = Path.Combine(Path.GetTempPath(), "tests-servers-" + Environment.ProcessId + ".pem");
            ProxyServer.UseInThisProcess(started.Start(0, cert, null), cert);
            SynchronizationContext.SetSynchronizationContext(context);
            return started;
        });

        public static ProxyServer Server => server.Value;
    }
}
