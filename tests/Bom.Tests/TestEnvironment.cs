using System;
using System.IO;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bom.Tests
{
    /// <summary>
    /// Points Mono's file-backed registry at a folder of the test run before anything reads it,
    /// and hands out scratch folders.
    /// </summary>
    public static class TestEnvironment
    {
        static TestEnvironment()
        {
            Root = Path.Combine(Path.GetTempPath(), "bom-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
        }

        public static string Root { get; }

        /// <summary>The checkout, found upwards from the test assembly.</summary>
        public static string RepoRoot
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "Bom.slnx")))
                {
                    dir = Path.GetDirectoryName(dir);
                }

                return dir;
            }
        }

        public static string NewFolder(string name)
        {
            string dir = Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static void SetMachineValue(string key, string name, string value)
        {
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(key))
            {
                k.SetValue(name, value);
            }
        }

        /// <summary>Runs main with the console captured; gives its exit code and output.</summary>
        public static (int code, string output) Run(Func<string[], int> main, params string[] args)
        {
            TextWriter saved = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                return (main(args), output.ToString());
            }
            finally
            {
                Console.SetOut(saved);
            }
        }
    }
}
