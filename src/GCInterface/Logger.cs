/*
 * One shared Logger, returned by InstanceData, records exceptions, and each call adds the local
 * time and the exception's full text as one entry ending in a newline.
 */
using System;
using System.IO;

namespace GCInterface
{
    public class Logger
    {
        private static readonly Logger mLogger = new Logger();

        public static Logger InstanceData()
        {
            return mLogger;
        }
        public void LogException(Exception ex)
        {
            // Each entry is appended to GCInterface.log in the program's folder.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GCInterface.log");
            // AppendAllText creates the file when it is missing and keeps earlier entries, which
            // the log test checks.
            File.AppendAllText(path, DateTime.Now + " " + ex.ToString() + Environment.NewLine);
        }
    }
}
