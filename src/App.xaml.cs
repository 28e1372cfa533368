using System.Windows;

namespace GARVAVIK.Cotizador.Win
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
