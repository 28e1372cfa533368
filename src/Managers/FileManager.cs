/*
 * Builds a full path under the Files folder of the application's base directory and passes it to
 * Process.Start. Any exception is shown to the user in a message box and not rethrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace GARVAVIK.Cotizador.Win.Managers
{
    public class FileManager
    {
        /// <summary>
        /// Opens the file.
        /// </summary>
        public void OpenFile(string filename)
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files\\" + filename);
                Process.Start(path);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }            
        }        
    }
}
