using System;
using System.Windows.Forms;

namespace BurnMedia
{
    static class Program
    {
        /// <summary>
        /// "-erase settings.xml" opens the erase dialog on that file; any other arguments go to
        /// BurnMediacs, whose checkArgs runs the job.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length > 1 && args[0] == "-erase")
                Application.Run(new EraseDiskDialog(args[1]));
            else
                Application.Run(new BurnMediacs(args));
        }
    }
}
