// Stand-in for the device's CAB installer, \Windows\wceload.exe, which these machines lack
// (under Mono on Linux the program starts it as /Windows/wceload.exe). It installs nothing: it
// appends the command line it was given to wceload.log beside itself, then exits with 0 when the
// package (the last argument) is a cabinet file, 2 when that file is missing and 3 when it does
// not begin with the cabinet signature "MSCF".

using System;
using System.IO;
using System.Text;

namespace wceload
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Mono joins a Windows path such as \Windows\wceload.exe to the current folder, so such a
            // path is taken from its first backslash on, with slashes.
            string self = Environment.GetCommandLineArgs()[0];
            if (self.Contains("\\"))
                self = self.Substring(self.IndexOf('\\')).Replace('\\', '/');
            string log = Path.Combine(Path.GetDirectoryName(self), "wceload.log");
            File.AppendAllText(log, Environment.CommandLine + Environment.NewLine);

            string package = args.Length > 0 ? args[args.Length - 1] : "";
            if (!File.Exists(package))
                return 2;
            byte[] signature = new byte[4];
            using (FileStream stream = File.OpenRead(package))
                stream.Read(signature, 0, signature.Length);
            return Encoding.ASCII.GetString(signature) == "MSCF" ? 0 : 3;
        }
    }
}
