using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace NortaRel.Tests
{
    /// <summary>
    /// The TTP stand-in (stubs/TtpStandIn) on a socat pseudo-terminal pair whose near end is linked
    /// as Port; it enters Port in the Mono registry, where TTP_Listener finds it.
    /// </summary>
    sealed class StandIn : IDisposable
    {
        // Mono reads its registry once, so every stand-in of a run uses the same port name.
        public const string Port = "/dev/ttyUSB77";
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "nortarel-test-" + Guid.NewGuid().ToString("N"));
        readonly Process socat, ttp;
        readonly List<string> lines = new List<string>();

        static StandIn()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "nortarel-test-registry"));
        }

        public StandIn(string moduleList = Lists.Example, int seconds = 1)
        {
            Directory.CreateDirectory(Dir);
            string far = Path.Combine(Dir, "ttp"), list = File(moduleList);
            System.IO.File.Delete(Port);
            socat = Start("socat", "pty,raw,echo=0,link=" + Port + " pty,raw,echo=0,link=" + far);
            Until(() => System.IO.File.Exists(Port) && System.IO.File.Exists(far), 5000);
            ttp = Start("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TtpStandIn.exe") + " " + far + " " + Port + " " + list + " " + seconds);
            if (!Saw("TTP stand-in on"))
                throw new InvalidOperationException("stand-in did not start: " + string.Join("\n", Lines));
        }

        /// <summary>Writes text to a new file in this stand-in's folder and returns its path.</summary>
        public string File(string text, string name = "modules.txt")
        {
            string path = Path.Combine(Dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        public string[] Lines
        {
            get { lock (lines) return lines.ToArray(); }
        }

        /// <summary>Types a command on the stand-in's input (go, place serial).</summary>
        public void Type(string command)
        {
            ttp.StandardInput.WriteLine(command);
            ttp.StandardInput.Flush();
        }

        /// <summary>True once the stand-in printed a line containing text.</summary>
        public bool Saw(string text, int ms = 5000)
        {
            return Until(() => Lines.Any(l => l.Contains(text)), ms);
        }

        public static bool Until(Func<bool> condition, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > ms)
                    return false;
                Thread.Sleep(50);
            }
            return true;
        }

        Process Start(string file, string arguments)
        {
            ProcessStartInfo si = new ProcessStartInfo(file, arguments);
            si.UseShellExecute = false;
            si.RedirectStandardInput = si.RedirectStandardOutput = true;
            Process p = Process.Start(si);
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            p.BeginOutputReadLine();
            return p;
        }

        public void Dispose()
        {
            foreach (Process p in new[] { ttp, socat })
            {
                try { p.Kill(); p.WaitForExit(2000); } catch (Exception) { }
            }
            System.IO.File.Delete(Port);
            Directory.Delete(Dir, true);
        }
    }

    static class Lists
    {
        /// <summary>The example list of stubs/: receiver, two repeaters, three modules.</summary>
        public const string Example =
            "8,000,000,100\t0\tReceiver\n8,000,000,201\t1\tRepeater A\n8,000,000,202\t2\tRepeater B\n" +
            "000,012,345\tKitchen\n000,012,346\tBathroom\n6,000,000,077\tBoiler\n";
    }
}
