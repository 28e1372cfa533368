/*
 * Code-behind for a WPF form that collects savings-plan inputs for the "other dreams" objective,
 * checks them and opens a result view. Once the control has loaded, the combo boxes are filled and
 * any existing Model is copied into the form. Calculate copies the form into a new DataModel, then
 * validates it in two stages: field checks first, then checks on a simulated evaluation. Only if
 * validation passes is the main window's content replaced. Numeric fields are backed by
 * change-notifying properties.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Globalization;
using System.ComponentModel;
using GARVAVIK.Cotizador.Win.Managers;
using GARVAVIK.Cotizador.Win.Models;
using System.Runtime.CompilerServices;
using GARVAVIK.Cotizador.Win.Resources;

namespace GARVAVIK.Cotizador.Win.Views
{
	public partial class OtherData : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// Static and shared by every instance; ValidateModel reads its limits through it, while
		/// InitControls declares a local of the same name.
		/// </summary>
		public static ParameterManager parameters = new ParameterManager();

		public event PropertyChangedEventHandler PropertyChanged;
		private double _ammount;
		private double _monthlySavings;
		private double _initialContribution;
		private int _age;
		private int _years;

		/// <summary>
		/// Each setter raises PropertyChanged only when the value actually differs, so assigning
		/// the same value causes no binding refresh.
		/// </summary>
		public double Ammount {
			get { return _ammount; }
			set { if (value != _ammount) { _ammount = value; OnPropertyChanged("Ammount"); } }
		}
		public double MonthlySavings {
			get { return _monthlySavings; }
			set { if (value != _monthlySavings) { _monthlySavings = value; OnPropertyChanged("MonthlySavings"); } }
		}
		public double InitialContribution {
			get { return _initialContribution; }
			set { if (value != _initialContribution) { _initialContribution = value; OnPropertyChanged("InitialContribution"); } }
		}
		public int Age {
			get { return _age; }
			set { if (value != _age) { _age = value; OnPropertyChanged("Age"); } }
		}
		public int Years {
			get { return _years; }
			set { if (value != _years) { _years = value; OnPropertyChanged("Years"); } }
		}

		private MainWindow mainWindow;

		public MainWindow MainWindow
		{
			get { return mainWindow; }
			set { mainWindow = value; }
		}

		private DataModel model;

		public DataModel Model
		{
			get { return model; }
			set { model = value; }
		}

		public OtherData()
		{
			this.InitializeComponent();
		}

		private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
		{
			this.InitControls();
		}

		/// <summary>
		/// Order matters: the combos must hold their items before ModelToForm looks up indexes in
		/// them, and ModelToForm then overrides the index-0 defaults when a Model is present.
		/// </summary>
		private void InitControls()
		{
			var parameters = new ParameterManager();

			cmbOtherMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.MonthlyPayment, Content = AppLanguage.OtherModeEnum_SavingsCapacity });
			cmbOtherMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.TargetAmmount, Content = AppLanguage.OtherModeEnum_DesiredIncome });
			cmbOtherMode.SelectedIndex = 0;
			// Called directly so the row visibility matches the default mode; the handler ignores
			// its arguments, so nulls are accepted.
			this.cmbOtherMode_SelectionChanged(null, null);

			cmbOtherInflation.Items.Add(new ComboBoxItem() { Tag = false, Content = AppLanguage.Common_No });
			cmbOtherInflation.Items.Add(new ComboBoxItem() { Tag = true, Content = AppLanguage.Common_Yes });
			cmbOtherInflation.SelectedIndex = 0;

			cmbOtherYearlyIncrement.ItemsSource = parameters.LoadItemsKeyValue("IncrementRate");
			cmbOtherYearlyIncrement.SelectedIndex = 0;

			cmbOtherInvestmentScheme.ItemsSource = parameters.LoadItemsKeyValue("Portfolio");
			cmbOtherInvestmentScheme.SelectedIndex = 0;

			this.ModelToForm();
		}

		private void btnCalculate_Click(object sender, RoutedEventArgs e)
		{
			// The wait cursor is reset here only when validation fails; on success it stays set
			// while the result view is shown.
			Mouse.OverrideCursor = Cursors.Wait;
			FormToModel();
			if (ValidateModel())
			{
				MainWindow.SetContent(new ResultView() { MainWindow = MainWindow, Data = Model });
			}
			else
				Mouse.OverrideCursor = null;
		}

		private void btnBack_Click(object sender, RoutedEventArgs e)
		{
			MainWindow.SetContent(new MainMenu() { MainWindow = MainWindow });
		}

		/// <summary>
		/// Only the last character of the incoming text is checked, so input whose final character
		/// is a digit passes.
		/// </summary>
		private void Numeric_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			if (!char.IsDigit(e.Text, e.Text.Length - 1))
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Rows 4 and 5 collapse to zero height in monthly-payment mode and row 6 collapses in
		/// target-amount mode. This relies on every item being a ComboBoxItem tagged with a
		/// SavingModeEnum.
		/// </summary>
		private void cmbOtherMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var selItem = cmbOtherMode.SelectedItem as ComboBoxItem;
			var savingMode = (SavingModeEnum)selItem.Tag;
			grid.RowDefinitions[4].Height = savingMode == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
			grid.RowDefinitions[5].Height = savingMode == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
			grid.RowDefinitions[6].Height = savingMode == SavingModeEnum.TargetAmmount ? new GridLength(0) : GridLength.Auto;
		}

		private void FormToModel()
		{
			// A fresh model is built on each call, so any model passed in earlier is replaced;
			// Years fills both Duration and Years.
			Model = new DataModel();
			Model.Objective = ObjetiveEnum.OtherDreams;
			Model.ProspectName = txtProspect.GetText();
			Model.Age = this.Age;
			Model.SavingMode = cmbOtherMode.GetSavingMode();
			Model.TargetAmmount = this.Ammount;
			Model.Duration = this.Years;
			Model.MonthlyPayment = this.MonthlySavings;
			Model.ConsiderInflation = cmbOtherInflation.GetBool();
			Model.InitialContribution = this.InitialContribution;
			Model.YearlyIncrement = cmbOtherYearlyIncrement.GetDouble();
			Model.InvestmentScheme = cmbOtherInvestmentScheme.GetDouble();
			Model.Years = this.Years;
			Model.Dream = txtDream.GetText();
		}
		private void ModelToForm()
		{
			// With no model, the form keeps the defaults set by InitControls.
			if (Model != null)
			{
				txtProspect.Text = Model.ProspectName;
				this.Age = Model.Age;
				cmbOtherMode.SelectedIndex = cmbOtherMode.GetIndex(Model.SavingMode);
				this.Ammount = Model.TargetAmmount;
				this.Years = Model.Years;
				this.MonthlySavings = Model.MonthlyPayment;
				cmbOtherInflation.SelectedIndex = cmbOtherInflation.GetIndex(Model.ConsiderInflation);
				this.InitialContribution = Model.InitialContribution;
				cmbOtherYearlyIncrement.SelectedIndex = cmbOtherYearlyIncrement.GetIndex(Model.YearlyIncrement);
				cmbOtherInvestmentScheme.SelectedIndex = cmbOtherInvestmentScheme.GetIndex(Model.InvestmentScheme);
				txtDream.Text = Model.Dream;
			}
		}

		/// <summary>
		/// A failed age check shows its own popup and skips the evaluation. A missing prospect name
		/// only reveals the inline error, because the summary popup is shown inside the evaluation
		/// branch.
		/// </summary>
		private bool ValidateModel()
		{
			bool result = true;
			string errorMessages = "";

			var simulator = new EvalManagerMonthly();

			// Validación contractor
			errorProspect.Visibility = Visibility.Collapsed;
			if (string.IsNullOrEmpty(Model.ProspectName))
			{
				result = false;
				errorProspect.Visibility = Visibility.Visible;
			}

			errorAge.Visibility = Visibility.Collapsed;
			var age = Model.Age;
			if (age < parameters.LoadValue("RequiredAgeMin") || age > parameters.LoadValue("RequiredAgeMax"))
			{
				result = false;
				errorMessages += string.Format(AppLanguage.Data_errorAgePopup, parameters.LoadValue("RequiredAgeMin"), parameters.LoadValue("RequiredAgeMax")) + "\n";
				MessageBox.Show(errorMessages);
				errorAge.Visibility = Visibility.Visible;
			}

			// Evaluate
			if (result)
			{
				// The year range is checked on the simulator's converted data, and Evaluate runs
				// only when that range passes.
				var data = simulator.DataFromModel(Model);
				if (data.Years < parameters.LoadValue("MinYears") || data.Years > parameters.LoadValue("MaxYears"))
				{
					result = false;
					errorMessages += string.Format(AppLanguage.Data_errorYears, parameters.LoadValue("MinYears"), parameters.LoadValue("MaxYears")) + "\n";
				}

				if (result)
				{
					var resultModel = simulator.Evaluate(data);
					// Se calcula el tope del beneficio fiscal
					var benefitLimit = parameters.LoadValue("MinWageQuantity") * 365d * parameters.LoadValue("MinWageAmmount");
					// Only the first grid row's yearly fee is compared, and only when the model
					// requests a tax deduction.
					if (Model.TaxDeduction && resultModel.GridItems.First().YearlyFee > benefitLimit)
					{
						result = false;
						errorMessages += string.Format(AppLanguage.Data_errorWageLimit, benefitLimit.ToString("N2", CultureInfo.InvariantCulture)) + "\n";
					}
					// Control de contribución minima
					var minimunContribution = parameters.LoadValue("MinAmmountValue");
					if (resultModel.GridItems.First().MonthlyFee < minimunContribution)
					{
						result = false;
						errorMessages += string.Format(AppLanguage.Data_errorMonthlyLimit, resultModel.GridItems.First().MonthlyFee.ToString("N2", CultureInfo.InvariantCulture), parameters.LoadValue("MinAmmountValue").ToString("N2", CultureInfo.InvariantCulture)) + "\n";
					}
					// Control de edad maxima x pago mensual
					if (resultModel.GridItems.Last().Age > parameters.LoadValue("MaxAge"))
					{
						result = false;
						errorMessages += string.Format(AppLanguage.Data_errorMaxAge, parameters.LoadValue("MaxAge").ToString("N0")) + "\n";
					}
				}
				// Verificación general de las validaciones
				if (!result)
				{
					// Falls back to a generic message so the popup is never blank.
					if (string.IsNullOrEmpty(errorMessages))
						errorMessages = AppLanguage.Data_ValidationError;
					MessageBox.Show(errorMessages);
				}
			}

			return result;
		}

		#region "Properties"

		private void OnPropertyChanged(string p)
		{
			// Skips raising the event when nothing has subscribed.
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(p));
			}
		}

		#endregion

		

		private void Brochure1_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Opens a brochure by file name; where the file is looked for is decided inside
			// FileManager.
			var fm = new FileManager();
			fm.OpenFile("others.pdf");
		}

		private void Brochure2_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var fm = new FileManager();
			fm.OpenFile("savings.pdf");
		}
	}
}
