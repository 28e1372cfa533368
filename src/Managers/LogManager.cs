/*
 * Appends a timestamped line to a text file in the folder named by USERPROFILE. Any exception
 * while formatting or writing is printed to the console and swallowed.
 */
using System;
using System.IO;

namespace GARVAVIK.Cotizador.Win.Managers
{
    public static class LogManager
    {
        private static readonly string LOG_FILENAME = Environment.GetEnvironmentVariable("USERPROFILE") + "\\oldmutuallog.txt";

        /// <summary>
        /// Logs the specified MSG.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public static void Log(string msg)
        {
            try
            {
                // G gives the current culture's short date and long time; the \r\n ending keeps
                // each message on its own line.
                msg = String.Format("{0:G}: {1}\r\n", DateTime.Now, msg);
                File.AppendAllText(LOG_FILENAME, msg);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }
    }
}
