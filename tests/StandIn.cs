using System;
using System.IO;
using Xunit;

// The stand-ins read their input from STANDIN_DIR, one folder for the whole process: tests run
// one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh STANDIN_DIR for one test, with the input files it writes.</summary>
    public sealed class StandIn : IDisposable
    {
        public readonly string Dir;

        public StandIn()
        {
            Dir = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("STANDIN_DIR", Dir);
            // Files that ship beside the assemblies (a driver, a configuration) are found in the
            // current directory, as in the device's.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>Writes a file whole at once (by a rename): a stand-in's thread may read it any time.</summary>
        public StandIn Write(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path + ".new", text);
            if (File.Exists(path)) File.Replace(path + ".new", path, null);
            else File.Move(path + ".new", path);
            return this;
        }

        public string Read(string name) => File.ReadAllText(Path.Combine(Dir, name));

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
