using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FoilPrint106.Tests
{
    /// <summary>A fresh working directory for one test; the program's files are named as it names them.</summary>
    public sealed class WorkDir : IDisposable
    {
        // One fixed place: Mono's file dialog opens in the folder it last used, else on the desktop, and
        // stops on a warning when that is gone.
        private readonly string root = Path.Combine(Path.GetTempPath(), "fp106-tests");
        /// <summary>
        /// The directory the test run began in is kept so Dispose can go back to it.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();

        public WorkDir()
        {
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            // Left over from a run that did not finish, so each test starts with no files.
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            Dir = Path.Combine(root, "run");
            Directory.CreateDirectory(Dir);
            // The program resolves its own files against the working directory.
            Directory.SetCurrentDirectory(Dir);
        }

        public string Dir { get; }

        /// <summary>The program's own name for a file in the working directory: cwd + "\" + name.</summary>
        public string File(string name) => Dir + "\\" + name;

        public void Write(string name, params string[] lines) => System.IO.File.WriteAllLines(File(name), lines);

        /// <summary>Writes the program's file source again as target, with each (old, new) text replaced.</summary>
        public void Copy(string source, string target, params (string old, string @new)[] changes) =>
            Write(target, System.IO.File.ReadAllLines(File(source))
                .Select(line => changes.Aggregate(line, (text, change) => text.Replace(change.old, change.@new))).ToArray());

        /// <summary>
        /// The working directory is left before the tree holding it is deleted.
        /// </summary>
        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(root, true);
        }
    }
}
