// Stand-in for OxyPlot's WPF package (OxyPlot.Wpf), which NuGet does not serve.
// PlotView only holds the chart's PlotModel under the xmlns that ResultView.xaml uses; it renders nothing.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    public class PlotView : Control
    {
        public PlotModel Model { get; set; }
    }
}
