/*
 * Starts the desktop application: it may switch the configuration file, logs the start, calls the
 * parameter manager, and then runs the WPF App.
 */
using System;
using System.Windows;
using GARVAVIK.Cotizador.Win.Properties;
using GARVAVIK.Cotizador.Win.Managers;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GARVAVIK.Cotizador.Win.Models;
using System.IO;

namespace GARVAVIK.Cotizador.Win
{
    public class EntryPoint
    {
        /// <summary>
        /// Mains the specified args.
        /// </summary>
        /// <param name="args">The args.</param>
        [STAThread]
        public static void Main(string[] args)
        {
            // The alternate config file is applied only if it exists, and before any configuration
            // is read later in startup.
            string pathConfigFile = Environment.GetEnvironmentVariable("LOCALAPPDATA") + "\\rn.bin";
            if (File.Exists(pathConfigFile))
                AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", pathConfigFile);

            LogManager.Log("Aplicacion iniciada");

            new ParameterManager().ParametersFromWebService();


            // InitializeComponent loads the App's XAML before Run starts the message loop; WPF
            // requires the STAThread attribute on Main.
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
