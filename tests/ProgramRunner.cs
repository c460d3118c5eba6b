/*
 * Runs a sibling project's built executable under mono from that project's output folder, passes
 * space-separated answers to it as separate input lines, and returns everything it printed. The
 * output folder is found from where the test assembly itself lies.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LCSTests
{
    /// <summary>
    /// Runs a built program under Mono from its own output folder, with the answers on its
    /// standard input, and returns what it printed.
    /// </summary>
    public static class ProgramRunner
    {
        public static string OutputFolder(string part)
        {
            // This assembly lies in tests/bin/<configuration>/net48.
            string net48 = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);
            // The configuration is the folder above net48, for example Debug.
            string configuration = Path.GetFileName(Path.GetDirectoryName(net48));
            // From tests/bin/Debug/net48, four steps up reach the folder holding tests, then the
            // path descends into the part's matching output folder.
            return Path.GetFullPath(Path.Combine(net48, "..", "..", "..", "..", part, "bin", configuration, "net48"));
        }

        public static string Run(string part, string exe, string input)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono", exe);
            psi.WorkingDirectory = OutputFolder(part);
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.EnvironmentVariables["LC_ALL"] = "C";
            using (Process p = Process.Start(psi))
            {
                // Each space becomes a line break, so "3 5" is sent as two lines.
                p.StandardInput.Write(input.Replace(" ", "\n") + "\n");
                p.StandardInput.Close();
                // Reading the output before waiting keeps a full output pipe from stalling the
                // child.
                var output = p.StandardOutput.ReadToEndAsync();
                // The wait lasts 300000 ms, which is five minutes.
                if (!p.WaitForExit(300000))
                {
                    p.Kill();
                    Assert.Fail(exe + " did not end");
                }
                return output.Result;
            }
        }
    }
}
