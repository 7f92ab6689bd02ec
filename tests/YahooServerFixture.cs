using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using TALNONOR.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TALNONOR.Tests
{
    /// <summary>
    /// Starts the stand-in history server on the port of the YahooServer setting and inits the
    /// symbol cache, which is one per process, in a new folder.
    /// </summary>
    public class YahooServerFixture : IDisposable
    {
        public static readonly string CacheFolder = Path.Combine(Path.GetTempPath(), "talnonor-cache-" + Guid.NewGuid().ToString("N"));
        private readonly Process server;

        static YahooServerFixture()
        {
            SymbolCache.Init(CacheFolder);
        }

        public YahooServerFixture()
        {
            int port = new Uri(ConfigurationManager.AppSettings["YahooServer"]).Port;
            ProcessStartInfo info = new ProcessStartInfo("mono", "YahooServer.exe " + port);
            info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            server = Process.Start(info);
            // The server writes its first line once it listens.
            if (server.StandardOutput.ReadLine() == null)
                throw new InvalidOperationException("The stand-in history server did not start: is port " + port + " in use?");
        }

        public void Dispose()
        {
            server.Kill();
        }
    }
}
