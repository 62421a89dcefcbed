using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the SQL Server stand-in (stubs/SqlServer, built with the solution) on the port of the
    /// ConnStr in App.config, with a fresh database built from the site's App_Data/JustCms.sql.
    /// Test classes that use the database join [Collection("db")].
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        readonly Process server;
        readonly string dbFile = Path.Combine(Path.GetTempPath(), "justcms-test-" + Guid.NewGuid().ToString("N") + ".db");

        public StandIn()
        {
            KeepAppConfig();
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "JustCms.slnx"))) root = Path.GetDirectoryName(root);
            int port = int.Parse(Regex.Match(ConfigurationManager.AppSettings["ConnStr"], @",(\d+)").Groups[1].Value);
            string args = string.Format("\"{0}\" --port {1} --db \"{2}\" --schema \"{3}\"",
                Path.Combine(root, "stubs/SqlServer/bin/SqlServer.dll"), port, dbFile,
                Path.Combine(root, "RalviRio/src/RalviRio/App_Data/JustCms.sql"));
            server = Process.Start(new ProcessStartInfo("dotnet", args) { UseShellExecute = false });
            for (DateTime end = DateTime.Now.AddSeconds(60); ; Thread.Sleep(200))
            {
                if (server.HasExited || DateTime.Now > end)
                    throw new InvalidOperationException("the SQL Server stand-in did not start: dotnet " + args);
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { }
            }
        }

        /// <summary>
        /// Under Mono, System.Web's first use (HttpRuntime's static constructor, as in the page tests)
        /// swaps ConfigurationManager over to web.config, whose appSettings are empty here. Running it
        /// now and putting the client configuration back keeps App.config's DBType and ConnStr.
        /// </summary>
        static void KeepAppConfig()
        {
            RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
            Type client = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            MethodInfo change = typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic);
            if (client != null && change != null)
                change.Invoke(null, new[] { Activator.CreateInstance(client, true) });
        }

        public void Dispose()
        {
            if (!server.HasExited) server.Kill();
            server.WaitForExit();
            File.Delete(dbFile);
        }
    }

    [CollectionDefinition("db")]
    public class DbCollection : ICollectionFixture<StandIn> { }
}
