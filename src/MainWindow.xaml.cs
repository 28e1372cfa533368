/*
 * Hosts the app's single content area and swaps views into it. On load it sets a short date
 * pattern for the UI thread, builds the title from a localized string plus the AppVersion setting,
 * and shows MainMenu. Views hold this window and call SetContent to navigate.
 */
using GARVAVIK.Cotizador.Win.Views;
using GARVAVIK.Cotizador.Win.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Configuration;
using System.Globalization;
using System.Threading;
using GARVAVIK.Cotizador.Win.Managers;

namespace GARVAVIK.Cotizador.Win
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Configure the date format
            Thread.CurrentThread.CurrentCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
            // The culture is cloned first because the system's current culture is read-only, so
            // changing its DateTimeFormat directly would throw.
            Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern = "MM/dd/yy";

            // Configure Title and open form
            this.Title = AppLanguage.MainWindow_Title + ConfigurationManager.AppSettings["AppVersion"];

            // MainWindow is passed to MainMenu so it can navigate later.
            this.SetContent(new MainMenu() { MainWindow = this });
        }

        public void SetContent(UIElement content)
        {
            // Clearing before adding keeps exactly one view in the panel.
            contentPanel.Children.Clear();
            contentPanel.Children.Add(content);
        }

        private void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the image always returns to a new main menu and drops the current view.
            this.SetContent(new MainMenu() { MainWindow = this });
        }
    }
}
