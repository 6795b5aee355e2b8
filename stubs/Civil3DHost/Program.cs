// Stand-in for the Civil 3D host program: Civil3DHost.exe <plug-in dll> [drawing files...]
using System;
using System.Linq;
using System.Windows.Forms;

namespace Civil3DHost
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: Civil3DHost.exe <plug-in dll> [drawing files...]");
                return 2;
            }
            Application.EnableVisualStyles();
            Application.Run(new HostForm(args[0], args.Skip(1).ToArray()));
            return 0;
        }
    }
}
