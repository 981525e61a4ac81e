// Stand-in for the FDT frame application: its entry point. Flags: --load FILE (open a saved project), --online (connect the simulated drive),
// --bus canopen|modbustcp|modbusserial, --format Loader (the import and export format), --import FILE, --upload, --download, --compare (compare the project with the drive), --onlinecompare (compare it online),
// --run FUNCTIONID, --documentation (ask for the documentation), --export FILE, --save FILE, --exit (no window: run the steps, print the log, release, exit).
using System;
using System.Linq;
using System.Windows.Forms;

namespace Frame
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Func<string, string> arg = flag => args.SkipWhile(a => a != flag).Skip(1).FirstOrDefault();
            Application.EnableVisualStyles();
            FrameWindow frame = new FrameWindow { Interactive = !args.Contains("--exit"), Bus = arg("--bus") ?? "canopen", Format = arg("--format") };
            bool ok = frame.Start(arg("--load"));
            if (arg("--import") != null)
            {
                ok &= frame.Import(arg("--import"));
            }
            if (args.Contains("--online"))
            {
                ok &= frame.GoOnline();
            }
            if (args.Contains("--upload"))
            {
                ok &= frame.Upload();
            }
            if (args.Contains("--download"))
            {
                ok &= frame.Download();
            }
            if (args.Contains("--compare"))
            {
                frame.CompareWithDrive();
            }
            if (args.Contains("--onlinecompare"))
            {
                ok &= !string.IsNullOrEmpty(frame.OnlineCompare());
            }
            if (arg("--run") != null)
            {
                ok &= frame.OpenFunction(arg("--run"));
            }
            if (args.Contains("--documentation"))
            {
                ok &= !string.IsNullOrEmpty(frame.Documentation());
            }
            if (arg("--export") != null)
            {
                ok &= frame.Export(arg("--export"));
            }
            if (arg("--save") != null)
            {
                ok &= frame.Save(arg("--save"));
            }
            if (frame.Interactive)
            {
                Application.Run(frame);
            }
            else
            {
                frame.Release();
            }
            return ok ? 0 : 1;
        }
    }
}
