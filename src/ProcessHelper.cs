/*
 * Runs an external program with no window, waits for it to exit while keeping Rhino responsive,
 * and returns its exit code. It returns -1 when no program path is given or when starting or
 * waiting throws.
 */
using System;
using System.Diagnostics;

namespace ExportAlias
{
    public static class ProcessHelper
    {
        public static int RunDS(string filename, string arguments)
        {
            if (String.IsNullOrEmpty(filename))
            {
                return -1;
            }

            Process process = null;
            int exitCode = -1;

            try
            {
                process = new Process();
                // Use ProcessStartInfo class
                process.StartInfo.FileName = filename;
                process.StartInfo.Arguments = arguments;
                process.StartInfo.CreateNoWindow = true;
                // Shell execution is turned off so the process starts directly from the given
                // path.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                process.Start();

                // Waits in 200 ms steps, calling RhinoApp.Wait between them so Rhino keeps
                // processing messages during a long conversion.
                while (!process.HasExited)
                {
                    process.WaitForExit(200);
                    Rhino.RhinoApp.Wait();
                }
                exitCode = process.ExitCode;
            }
            catch (Exception ex)
            {
                // Log error.
                Rhino.RhinoApp.WriteLine(ex.Message);
            }
            finally
            {
                if (process != null)
                {
                    process.Close();
                    process.Dispose();
                }
            }

            // Holds the exit code of the finished process, or -1 when an exception was caught
            // before it was read.
            return exitCode;
        }
    }
}
