/*
 * Shows the outcome of a monthly savings quote: when the control loads, it evaluates the captured
 * input through EvalManagerMonthly and fills the grid, the summary labels, the objective stamp and
 * an OxyPlot chart from the result. Callers must set MainWindow and Data before the control loads,
 * because the loaded handler reads Data and the back button navigates through MainWindow. Result
 * and PlotModel are built on load and are later used by the export handler to write a chart image
 * and a PDF. The back button rebuilds the input view for the same objective and hands it the same
 * Data object.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARVAVIK.Cotizador.Win.Managers;
using GARVAVIK.Cotizador.Win.Models;
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using GARVAVIK.Cotizador.Win.Resources;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace GARVAVIK.Cotizador.Win.Views
{
    /// <summary>
    /// Interaction logic for ResultView.xaml
    /// </summary>
    public partial class ResultView : UserControl
    {
        /// <summary>
        /// Valores para la vista anterior
        /// </summary>
        MainWindow _mainWindow;

        /// <summary>
        /// Modelo de información de la vista
        /// </summary>
        DataModel _model;
        /// <summary>
        /// Resultado del modelo
        /// </summary>
        ResultModel _result;
        /// <summary>
        /// Modelo para generar la gráfica
        /// </summary>
        private PlotModel _plotModel;

        /// <summary>
        /// obtiene el valor desde la vista anterior
        /// </summary>
        public MainWindow MainWindow { get { return _mainWindow; } set { _mainWindow = value; } }
        /// <summary>
        /// datos capturados en la vista anterior
        /// </summary>
        public DataModel Data { get { return _model; } set { _model = value; } }
        /// <summary>
        /// obtiene su valor de la evaluación hecha en la clase EvalManagerMonthly
        /// </summary>
        public ResultModel Result { get { return _result; } set { _result = value; } }
        /// <summary>
        /// obtiene el modelo de la gráfica
        /// </summary>
        public PlotModel PlotModel { get { return _plotModel; } set { _plotModel = value; } }

        /// <summary>
        /// inicializador
        /// </summary>
        public ResultView()
        {
            // Evaluation is deferred to the Loaded event, so property values assigned after
            // construction, such as in an object initializer, are already in place.
            InitializeComponent();
        }

        /// <summary>
        /// evento que realiza la carga de la página
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception from evaluation, label formatting or chart building ends up in the
            // catch below, which leaves the view partly filled and disables export.
            try
            {
                // The input model is first converted to the evaluator's internal form and then
                // evaluated; Result is replaced on every load.
                EvalManagerMonthly evalManager = new EvalManagerMonthly();
                InternalDataMonthly modelForEval = evalManager.DataFromModel(Data);
                Result = evalManager.Evaluate(modelForEval);
                // Attaches the captured input to the result so later consumers of Result, such as
                // the PDF export, can read it from a single object.
                Result.Data = Data;
                List<GridItem> list = Result.GridItems.ToList();
                // ExtraRow is added only to the list bound to the grid, not to GridItems, so the
                // labels and the chart below ignore it.
                if (Result.ExtraRow != null)
                    list.Add(Result.ExtraRow);
                grid.ItemsSource = list;
                // The goal is the fund value of the last row; Last() throws on an empty GridItems,
                // which is handled by the catch.
                lblInvestmentGoal.Text = string.Format(
                    AppLanguage.ResultView_InvestmentGoal,
                    Result.GridItems.Last().FundValue.ToString("N2", CultureInfo.InvariantCulture));
                lblInitialEnsuredAmmount.Text = string.Format(AppLanguage.ResultView_InitialEnsuredAmmount,
                    Result.ProcessedData.InitialEnsuredAmmount.ToString("N2", CultureInfo.InvariantCulture));
                // The year count shown is simply the number of rows in GridItems.
                lblYears.Text = string.Format(AppLanguage.ResultView_Years, Result.GridItems.Count());
                lblMonthly.Text = string.Format(AppLanguage.ResultView_Monthly,
                    Result.GridItems.First().MonthlyFee.ToString("N2", CultureInfo.InvariantCulture));
                lblScheme.Text = string.Format(AppLanguage.ResultView_Scheme, GetSchemeName(Result.Data.InvestmentScheme));
                lblInitialContribution.Text = string.Format(AppLanguage.ResultView_InitialContribution,
                    Result.Data.InitialContribution.ToString("N2", CultureInfo.InvariantCulture));
                // No default case, so an objective outside these five leaves the stamp image unset
                // and both tax labels in their XAML state.
                switch (Data.Objective)
                {
                    case ObjetiveEnum.Retirement:
                        imgStamp.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/stamp-retirement-dark.png", UriKind.Relative));
                        lblTaxDeduction.Text = string.Format(AppLanguage.ResultView_TaxDeduction, Result.Data.TaxDeduction ? "Sí" : "No");
                        // The stored rate is a fraction; for example 0.1 times 100 shows as 10.
                        lblRetentionRate.Text = string.Format(AppLanguage.ResultView_RetentionRate, Result.Data.RetentionRate * 100);
                        lblTaxDeduction.Visibility = Visibility.Visible;
                        // The retention rate is only relevant when a tax deduction applies, so it
                        // is collapsed otherwise.
                        lblRetentionRate.Visibility = Result.Data.TaxDeduction ?
                            Visibility.Visible :
                            Visibility.Collapsed;
                        break;
                    case ObjetiveEnum.Education:
                        imgStamp.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/stamp-education-dark.png", UriKind.Relative));
                        break;
                    case ObjetiveEnum.House:
                        imgStamp.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/stamp-house-dark.png", UriKind.Relative));
                        break;
                    case ObjetiveEnum.Business:
                        imgStamp.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/stamp-business-dark.png", UriKind.Relative));
                        break;
                    case ObjetiveEnum.OtherDreams:
                        imgStamp.Source = new BitmapImage(new Uri("/EvvaRex Simulador;component/Images/stamp-other-dark.png", UriKind.Relative));
                        break;
                }
                // Columns are picked by index, so reordering the grid's columns in XAML changes
                // which two are toggled with the tax deduction.
                grid.Columns[6].Visibility = Data.TaxDeduction ? Visibility.Visible : Visibility.Collapsed;
                grid.Columns[7].Visibility = Data.TaxDeduction ? Visibility.Visible : Visibility.Collapsed;
                CreatePlotModel();
                // Disabling the chart blocks mouse interaction, so users cannot pan or zoom it.
                chart.IsEnabled = false;
                chart.Model = PlotModel;
            }
            catch (Exception ex)
            {
                // The cursor is cleared before the message box so the dialog is not shown under
                // the override cursor; export is disabled because Result or PlotModel may be
                // incomplete.
                Mouse.OverrideCursor = null;
                btnExport.IsEnabled = false;
                MessageBox.Show(AppLanguage.ResultView_Error + "\n" + ex.Message, AppLanguage.ResultView_ErrorTitle);
            }
            // Runs on both the success and the error path, clearing any override cursor left set.
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// obtiene el nombre del esquema de inversión con su porcentaje
        /// </summary>
        /// <param name="schemeAmmount"></param>
        /// <returns></returns>
        private string GetSchemeName(double schemeAmmount)
        {
            // The portfolio list is reloaded from ParameterManager on every call.
            ParameterManager parameterLoader = new ParameterManager();
            List<ComboBoxItem> schemItems = parameterLoader.LoadItemsKeyValue("Portfolio");
            foreach (var item in schemItems)
            {
                // Each item's Tag must hold a boxed double or the cast throws. The match uses
                // exact equality, so the scheme must equal the stored value bit for bit. For
                // example, 0.6 gives "Name (60%)".
                if ((double)item.Tag == schemeAmmount)
                    return string.Format("{0} ({1}%)", item.Content.ToString(), schemeAmmount * 100);
            }
            // Returns an empty string when no portfolio matches, so the scheme label shows no
            // name.
            return ""; 
        }

        /// <summary>
        /// genera el plot del modelo
        /// </summary>
        private void CreatePlotModel()
        {
            // Builds a fresh model each time, replacing any previous one; every series uses the
            // row Age as its x value.
            PlotModel = new PlotModel();

            var accumSeries = new AreaSeries();
            accumSeries.Title = AppLanguage.ResultView_ColumnFundValue;
            accumSeries.Color2 = OxyColors.Transparent;
            accumSeries.Color = OxyColor.FromRgb(204, 232, 228);
            for (int i = 0; i < Result.GridItems.Length; i++)
            {
                accumSeries.Points.Add(new DataPoint(Result.GridItems[i].Age, Result.GridItems[i].FundValue));
                // Points2 holds a zero baseline at each age, so the area is filled between the
                // fund value and zero.
                accumSeries.Points2.Add(new DataPoint(Result.GridItems[i].Age, 0));
            }
            PlotModel.Series.Add(accumSeries);

            var feeSeries = new AreaSeries();
            feeSeries.Title = AppLanguage.ResultView_ColumnAccumulatedFee;
            feeSeries.Color2 = OxyColors.Transparent;
            feeSeries.Color = OxyColor.FromRgb(199, 227, 165);
            for (int i = 0; i < Result.GridItems.Length; i++)
            {
                feeSeries.Points.Add(new DataPoint(Result.GridItems[i].Age, Result.GridItems[i].AccumulatedFee));
                feeSeries.Points2.Add(new DataPoint(Result.GridItems[i].Age, 0));
            }
            PlotModel.Series.Add(feeSeries);

            // The death benefit is drawn as a plain line over the two filled areas.
            var deathSeries = new LineSeries();
            deathSeries.Title = AppLanguage.ResultView_ColumnDeathBenefit;
            deathSeries.Color = OxyColor.FromRgb(159, 34, 97);
            for (int i = 0; i < Result.GridItems.Length; i++)
                deathSeries.Points.Add(new DataPoint(Result.GridItems[i].Age, Result.GridItems[i].DeathBenefit));
            PlotModel.Series.Add(deathSeries);

            // This axis has no Position set, so it uses the OxyPlot default on the left for the
            // amounts, with labels formatted like the summary amounts.
            PlotModel.Axes.Add(new LinearAxis
            {
                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.None,
                MinorGridlineColor = OxyColor.FromRgb(0, 138, 118),
                MajorGridlineColor = OxyColor.FromRgb(0, 138, 118),
                TicklineColor = OxyColor.FromRgb(0, 138, 118),
                IntervalLength = 20,
                MaximumPadding = 0,
                MinimumPadding = 0,
                LabelFormatter = x => x.ToString("N2", CultureInfo.InvariantCulture),
                Title = "MONTO"
            });

            // The bottom axis carries the ages; zero padding makes the plot start and end at the
            // first and last age.
            PlotModel.Axes.Add(new LinearAxis
            {
                MaximumPadding = 0,
                MinimumPadding = 0,
                Position = AxisPosition.Bottom,
                TicklineColor = OxyColor.FromRgb(0, 138, 118),
                Title = "EDAD"
            });

            // The legend sits horizontally below the plot area with all spacing removed, and the
            // large maximum width lets its items stay on a single row.
            PlotModel.LegendPosition = LegendPosition.BottomCenter;
            PlotModel.LegendPlacement = LegendPlacement.Outside;
            PlotModel.LegendOrientation = LegendOrientation.Horizontal;
            PlotModel.LegendTextColor = OxyColor.FromRgb(0, 138, 118);
            PlotModel.LegendFontWeight = 50;
            PlotModel.LegendPadding = 0;
            PlotModel.LegendMargin = 0;
            PlotModel.LegendColumnSpacing = 0;
            PlotModel.LegendItemSpacing = 0;
            PlotModel.LegendMaxWidth = 10000;
            PlotModel.LegendSymbolPlacement = LegendSymbolPlacement.Left;
            PlotModel.PlotAreaBorderColor = OxyColor.FromRgb(0, 138, 118);
            PlotModel.TextColor = OxyColor.FromRgb(0, 138, 118);
        }

        /// <summary>
        /// evento del boton aexportar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExport_Click(object sender, RoutedEventArgs e)
        {
            // A GUID file name in the temp folder gives each export its own chart image, so
            // repeated exports do not overwrite one another.
            string chartFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".png");
            // Renders the model built on load at 600 by 250 pixels and 96 DPI with a transparent
            // background; this needs PlotModel to have been created by the Loaded handler.
            OxyPlot.Wpf.PngExporter.Export(PlotModel, chartFile, 600, 250, OxyColors.Transparent, 96);
            PDFManager pdfManager = new PDFManager();
            // The PDF is generated from the full result, which also carries the input data,
            // together with the path of the chart image.
            pdfManager.GeneratePDF(Result, chartFile);
        }

        /// <summary>
        /// evento del boton regresar
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Picks the input view that matches the objective and passes it the same Data
            // instance, so that view receives the values used for this result.
            switch (Data.Objective)
            {
                case ObjetiveEnum.Retirement:
                    this.MainWindow.SetContent(new RetirementData { MainWindow = this.MainWindow, Model = Data });
                    break;
                case ObjetiveEnum.Education:
                    this.MainWindow.SetContent(new EducationData { MainWindow = this.MainWindow, Model = Data });
                    break;
                case ObjetiveEnum.House:
                    this.MainWindow.SetContent(new HouseData { MainWindow = this.MainWindow, Model = Data });
                    break;
                case ObjetiveEnum.Business:
                    this.MainWindow.SetContent(new BusinessData { MainWindow = this.MainWindow, Model = Data });
                    break;
                case ObjetiveEnum.OtherDreams:
                    this.MainWindow.SetContent(new OtherData { MainWindow = this.MainWindow, Model = Data });
                    break;
            }

        }

        public static string LabelFormatter(double d, string s)
        {
            return "Hello world";
        }
    }
}
