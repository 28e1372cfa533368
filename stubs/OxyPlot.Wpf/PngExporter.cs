// Stand-in for OxyPlot's WPF package (OxyPlot.Wpf), which NuGet does not serve.
// Export writes a PNG of the asked size filled with the background colour; it draws no series.
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace OxyPlot.Wpf
{
    public static class PngExporter
    {
        public static void Export(IPlotModel model, string fileName, int width, int height, OxyColor background, double resolution)
        {
            int[] pixels = new int[width * height];
            int argb = (background.A << 24) | (background.R << 16) | (background.G << 8) | background.B;
            for (int i = 0; i < pixels.Length; i++)
                pixels[i] = argb;

            BitmapSource bitmap = BitmapSource.Create(width, height, resolution, resolution, PixelFormats.Bgra32, null, pixels, width * 4);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (FileStream stream = File.Create(fileName))
            {
                encoder.Save(stream);
            }
        }
    }
}
