/*
 * CoreApp sets up the core for in-process tests, and Device runs the app as a separate process for
 * end-to-end tests. CoreApp takes a process-wide semaphore in its constructor and releases it in
 * Dispose, so core tests that share static state run one after another. In between it passes the
 * service URL through an environment variable, registers an in-memory registry, disk file access
 * and itself as the path service, and clears Settings. Device starts the Device.dll built for the
 * same configuration and writes the commands to its standard input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Milerel.ZalvoTo.Mobile.Core;
using RimStoreService;
using XFramework.Core.Services;

namespace ZalvoTo.Tests
{
    /// <summary>The core set up as the app sets it up, against the web-service stand-in; one at a time.</summary>
    public sealed class CoreApp : IBootstrapper, IPathService, IDisposable
    {
        /// <summary>
        /// With a count of 1, a second CoreApp blocks in its constructor until the first one is
        /// disposed.
        /// </summary>
        static readonly System.Threading.SemaphoreSlim Lock = new System.Threading.SemaphoreSlim(1);
        public RimStoreServer Service { get; } = new RimStoreServer();
        /// <summary>
        /// A new temporary folder for each instance, so the slideshow cache of one test is absent
        /// in the next.
        /// </summary>
        public string Folder { get; } = Directory.CreateTempSubdirectory("zalvoto").FullName;
        public string SlideShowCachePath => Path.Combine(Folder, "slideshow");

        public CoreApp(bool tablet = false)
        {
            // The lock is taken before any shared state changes. A CoreApp that is never disposed
            // makes every later one wait here.
            Lock.Wait();
            Environment.SetEnvironmentVariable("ZALVOTO_SERVICE_URL", Service.BaseAddress);
            Bootstrapper.Initialize(this, XFramework.Core.OS.Android, tablet);
            // Cleared after Initialize because the registry's values are static and would
            // otherwise carry settings over from an earlier test.
            Settings.Clear();
        }

        /// <summary>From now on every call of the core gets a 404 reply.</summary>
        public void ServiceAnswersErrors() => Environment.SetEnvironmentVariable("ZALVOTO_SERVICE_URL", Service.BaseAddress + "missing/");

        void IBootstrapper.RegisterDependencies()
        {
            Injector.Register<IRegistryProvider>(() => new MemoryRegistry(), LifeStyles.Singleton);
            Injector.Register<IFileIO>(() => new DiskFiles(), LifeStyles.Singleton);
            Injector.Register<IPathService>(() => this, LifeStyles.Singleton);
        }

        public void Dispose()
        {
            Service.Dispose();
            Lock.Release();
        }

        class MemoryRegistry : IRegistryProvider, IRegistry
        {
            /// <summary>
            /// Static, so every MemoryRegistry shares one store across CoreApp instances, and every
            /// registry name gets the same store. Read casts with (T), so a key holding a value of
            /// another type throws.
            /// </summary>
            static readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public IRegistry GetRegistry(string name) => this;
            public T Read<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) ? (T)v : defaultValue;
            public void Prepare() { }
            public void Put<T>(string key, T value) => Values[key] = value;
            public void Commit() { }
            public void Clear() => Values.Clear();
        }

        class DiskFiles : IFileIO
        {
            public bool Exists(string path) => File.Exists(path) || Directory.Exists(path);
            public void CreateDirectory(string path) => Directory.CreateDirectory(path);
            public void Delete(string path) => File.Delete(path);
            public async Task WriteAllAsync(Stream stream, string path)
            {
                using var file = File.Create(path);
                await stream.CopyToAsync(file);
            }
        }
    }

    /// <summary>Runs the app in the device stand-in with typed commands, as a user at the console.</summary>
    public static class Device
    {
        public static string Run(string commands, string serviceUrl, string dataDir = null, string options = "")
        {
            var bin = Path.GetDirectoryName(typeof(Device).Assembly.Location);
            // Five levels up from the test's bin/configuration/framework output folder reaches the
            // folder that holds stubs.
            var root = Path.GetFullPath(Path.Combine(bin, "../../../../.."));
            var config = new DirectoryInfo(bin).Parent.Name;
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(root, "stubs/Android/Device/bin", config, "net10.0/Device.dll")}\" --data \"{dataDir ?? Directory.CreateTempSubdirectory("device").FullName}\" {options}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            info.Environment["ZALVOTO_SERVICE_URL"] = serviceUrl;
            using var process = Process.Start(info);
            // Reading starts before any input is written, so the child can keep writing output
            // while the commands are sent.
            var output = process.StandardOutput.ReadToEndAsync();
            // Each "; " separator becomes a new line, and quit is appended so the app ends after
            // the script.
            process.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            process.StandardInput.Close();
            // After 120000 ms the process is killed; whatever output it printed is still returned.
            if (!process.WaitForExit(120000)) process.Kill();
            return output.Result;
        }
    }
}
