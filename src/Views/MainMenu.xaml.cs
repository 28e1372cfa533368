/*
 * Shows the objective menu. Hovering a button sets a hand cursor and swaps the menu image for that
 * objective's highlighted version; leaving restores the default image and cursor. Pressing a
 * button records the chosen objective and replaces the window content with that objective's data
 * form, passing on the same MainWindow.
 */
namespace GARVAVIK.Cotizador.Win.Views
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
        
    using GARVAVIK.Cotizador.Win.Models;
    using GARVAVIK.Cotizador.Win.Managers;

    public partial class MainMenu : UserControl
    {
        public MainWindow MainWindow { get; set; }
        public ObjetiveEnum SelectedObjetive { get; set; }

        public MainMenu()
        {
            InitializeComponent();
            // Retirement is the default objective until a button is pressed.
            SelectedObjetive = ObjetiveEnum.Retirement;
        }

        /// <summary>
        /// Shared by all buttons as their leave handler, so it resets to the plain image no matter
        /// which button was hovered.
        /// </summary>
        private void btn_MouseLeave(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = null;
            // A relative pack URI that loads the image from a resource in the named assembly, not
            // from disk.
            imgMenu.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/buttons.png", UriKind.Relative));
        }

        private void btnRetirement_MouseEnter(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
            imgMenu.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/buttons-retirement.png", UriKind.Relative));
        }

        private void btnRetirement_MouseDown(object sender, RoutedEventArgs e)
        {
            this.SelectedObjetive = ObjetiveEnum.Retirement;
            // The new form gets no Model, so its ModelToForm leaves the fields at their initial
            // values.
            this.MainWindow.SetContent(new RetirementData() { MainWindow = this.MainWindow });
        }

        private void btnHouse_MouseEnter(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
            imgMenu.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/buttons-house.png", UriKind.Relative));
        }

        private void btnHouse_MouseDown(object sender, RoutedEventArgs e)
        {
            this.SelectedObjetive = ObjetiveEnum.House;
            // Each handler sets SelectedObjetive before navigating, and its form is created fresh
            // on every press.
            this.MainWindow.SetContent(new HouseData() { MainWindow = this.MainWindow });
        }
        
        private void btnEducation_MouseEnter(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
            imgMenu.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/buttons-education.png", UriKind.Relative));
        }

        private void btnEducation_MouseDown(object sender, RoutedEventArgs e)
        {
            this.SelectedObjetive = ObjetiveEnum.Education;
            this.MainWindow.SetContent(new EducationData() { MainWindow = this.MainWindow });
        }
        
        private void btnBusiness_MouseEnter(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
            imgMenu.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/buttons-business.png", UriKind.Relative));
        }

        private void btnBusiness_MouseDown(object sender, RoutedEventArgs e)
        {
            this.SelectedObjetive = ObjetiveEnum.Business;
            this.MainWindow.SetContent(new BusinessData() { MainWindow = this.MainWindow });
        }
        
        private void btnOther_MouseEnter(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Hand;
            imgMenu.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/buttons-other.png", UriKind.Relative));
        }

        private void btnOther_MouseDown(object sender, RoutedEventArgs e)
        {
            this.SelectedObjetive = ObjetiveEnum.OtherDreams;
            this.MainWindow.SetContent(new OtherData() { MainWindow = this.MainWindow });
        }
    }
}
