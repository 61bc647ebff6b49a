using System;
using System.Diagnostics;
using System.IO;
using Cysarix.Utilities.Diagnostics;
using RalleNo;

namespace Example
{
    /// <summary>
    /// Extracts the firmware files of the archive named on the command line and traces their paths.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            QueueTraceListener listener = new QueueTraceListener();
            listener.OnWriteLine += (sender, e) => Console.WriteLine(e.Data);
            Trace.Listeners.Add(listener);
            try
            {
                foreach (string path in ZipHelper.UnZipFirmwareArchive(args[0]))
                {
                    Trace.WriteLine(path, "Firmware");
                }
            }
            catch (IOException ex)
            {
                Console.WriteLine(ex.Message);
                return 1;
            }
            return 0;
        }
    }
}
