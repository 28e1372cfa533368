/*
 * Collects the inputs for a house savings quote, checks them and hands them to the result screen.
 * On load, InitControls fills four combo boxes, two with fixed items and two from ParameterManager
 * lists. It then applies the row layout for the chosen saving mode and copies any preset Model
 * into the form. The numeric inputs live in properties that raise PropertyChanged. Calculate
 * builds a new DataModel from the form and validates it against limits from the shared static
 * ParameterManager and a trial EvalManagerMonthly run; only on success does it replace the window
 * content with a ResultView sharing that model.
 */
namespace GARVAVIK.Cotizador.Win.Views
{
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    
    using GARVAVIK.Cotizador.Win.Models;
    using GARVAVIK.Cotizador.Win.Managers;    
    using GARVAVIK.Cotizador.Win.Resources;
	
    public partial class HouseData : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every HouseData instance and used by ValidateModel for all its limits, while
        /// InitControls reads combo lists through its own local ParameterManager.
        /// </summary>
        public static ParameterManager parameters = new ParameterManager();

        public MainWindow MainWindow { get; set; }
        /// <summary>
        /// Filled by FormToModel on each Calculate; if set before the control loads, ModelToForm
        /// copies it into the form.
        /// </summary>
        public DataModel Model { get; set; }

        public HouseData()
        {
            InitializeComponent();
        }
               
        /// <summary>
        /// Controls are filled on Loaded instead of in the constructor, so a Model assigned through
        /// the object initializer after construction is already present when ModelToForm runs.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitControls();
        }

        private void InitControls()
        {
            ParameterManager pm = new ParameterManager();

            // Each item's Tag carries the value that GetSavingMode, GetBool and GetIndex work
            // with, while Content holds only the localized label.
            cmbHouseMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.MonthlyPayment, Content = AppLanguage.HouseModeEnum_SavingsCapacity });
            cmbHouseMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.TargetAmmount, Content = AppLanguage.HouseModeEnum_DesiredIncome });
            cmbHouseMode.SelectedIndex = 0;
            // Called directly with null arguments so the row layout matches the initial selection;
            // the handler does not use sender or e.
            cmbHouseMode_SelectionChanged(null, null);

            cmbHouseInflation.Items.Add(new ComboBoxItem() { Tag = false, Content = AppLanguage.Common_No });
            cmbHouseInflation.Items.Add(new ComboBoxItem() { Tag = true, Content = AppLanguage.Common_Yes });
            cmbHouseInflation.SelectedIndex = 0;
            
            // These lists come from parameter keys, so their items depend on the stored
            // parameters; index 0 is the default until ModelToForm picks another.
            cmbHouseYearlyIncrement.ItemsSource = pm.LoadItemsKeyValue("IncrementRate");
            cmbHouseYearlyIncrement.SelectedIndex = 0;

            cmbHouseInvestmentScheme.ItemsSource = pm.LoadItemsKeyValue("Portfolio");
            cmbHouseInvestmentScheme.SelectedIndex = 0;

            // Runs last, because GetIndex can only find a model value once the items above exist.
            ModelToForm();
        }

        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is cleared here only when validation fails; on success it stays set
            // as the view is replaced.
            Mouse.OverrideCursor = Cursors.Wait;
            FormToModel();

            if (ValidateModel())
            {
                // The ResultView gets the same DataModel instance that was just validated.
                this.MainWindow.SetContent(new ResultView() { MainWindow = this.MainWindow, Data = this.Model });
            }
            else
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.MainWindow.SetContent(new MainMenu() { MainWindow = this.MainWindow });
        }

        /// <summary>
        /// Only the last character of the incoming text is tested, so typing "7" passes and typing
        /// "a" is swallowed by setting Handled.
        /// </summary>
        private void Numeric_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!char.IsDigit(e.Text, e.Text.Length - 1)) e.Handled = true;
        }

        private void cmbHouseMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem selectedItem = cmbHouseMode.SelectedItem as ComboBoxItem;
            // Relies on every item being a ComboBoxItem whose Tag is a SavingModeEnum, as
            // InitControls creates them.
            SavingModeEnum savingMode = (SavingModeEnum)selectedItem.Tag;
            
            // MonthlyPayment collapses rows 3 and 4 and shows row 5; TargetAmmount does the
            // reverse. Rows stay in the grid and are hidden by zero height, so their inputs keep
            // their values.
            grid.RowDefinitions[3].Height = savingMode == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
            grid.RowDefinitions[4].Height = savingMode == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
            grid.RowDefinitions[5].Height = savingMode == SavingModeEnum.TargetAmmount ? new GridLength(0) : GridLength.Auto;
        }

        private void FormToModel()
        {
            // A new DataModel is made on every call, so nothing from an earlier Calculate carries
            // over.
            Model = new DataModel();
            Model.Objective = ObjetiveEnum.House;

            Model.ProspectName = txtProspect.GetText();
            Model.Age = Age;
            Model.SavingMode = cmbHouseMode.GetSavingMode();
            Model.TargetAmmount = Ammount;
            // Years feeds both Duration and Years, so the two always match for this objective.
            Model.Duration = Years;
            Model.MonthlyPayment = MonthlySavings;
            Model.ConsiderInflation = cmbHouseInflation.GetBool();
            Model.InitialContribution = InitialContribution;
            Model.YearlyIncrement = cmbHouseYearlyIncrement.GetDouble();
            Model.InvestmentScheme = cmbHouseInvestmentScheme.GetDouble();
            Model.Years = Years;
        }

        private void ModelToForm()
        {
            if (Model != null)
            {
                txtProspect.Text = Model.ProspectName;
                Age = Model.Age;
                
                cmbHouseMode.SelectedIndex = cmbHouseMode.GetIndex(Model.SavingMode);
                Ammount = Model.TargetAmmount;
                Years = Model.Years;
                MonthlySavings = Model.MonthlyPayment;
                cmbHouseInflation.SelectedIndex = cmbHouseInflation.GetIndex(Model.ConsiderInflation);
                InitialContribution = Model.InitialContribution;
                cmbHouseYearlyIncrement.SelectedIndex = cmbHouseYearlyIncrement.GetIndex(Model.YearlyIncrement);
                cmbHouseInvestmentScheme.SelectedIndex = cmbHouseInvestmentScheme.GetIndex(Model.InvestmentScheme);
            }
        }

        /// <summary>
        /// Checks run in stages. Prospect name and age come first; the years range and the
        /// evaluated fee and age limits run only if those pass. When only the name is missing, no
        /// message box appears, just the errorProspect indicator. An age failure shows its message
        /// at once and skips the later stages.
        /// </summary>
        private bool ValidateModel()
        {
            bool ok = true;
            string err = "";
            EvalManagerMonthly em = new EvalManagerMonthly();

            errorProspect.Visibility = Visibility.Collapsed;
            if (string.IsNullOrEmpty(Model.ProspectName))
            {
                ok = false;
                errorProspect.Visibility = Visibility.Visible;
            }

            errorAge.Visibility = Visibility.Collapsed;
            int age = Model.Age;
            if (age < parameters.LoadValue("RequiredAgeMin") || age > parameters.LoadValue("RequiredAgeMax"))
            {
                ok = false;
                err += string.Format(AppLanguage.Data_errorAgePopup, parameters.LoadValue("RequiredAgeMin"), parameters.LoadValue("RequiredAgeMax")) + "\n";
                MessageBox.Show(err);
                errorAge.Visibility = Visibility.Visible;
            }

            if (ok)
            {
                // Converts the model into evaluation input; the years range is checked on this
                // converted data, not on the raw form value.
                var idata = em.DataFromModel(Model);

                if (idata.Years < parameters.LoadValue("MinYears") || idata.Years > parameters.LoadValue("MaxYears"))
                {
                    ok = false;
                    err += string.Format(AppLanguage.Data_errorYears, parameters.LoadValue("MinYears"), parameters.LoadValue("MaxYears")) + "\n";
                }

                if (ok)
                {
                    // A full evaluation runs just to check its results; the first grid item
                    // supplies the fees and the last one the final age.
                    var rs = em.Evaluate(idata);

                    //validar que la cuota anual no supere los límites del SAT
                    double maxCuota = parameters.LoadValue("MinWageQuantity") * 365 * parameters.LoadValue("MinWageAmmount");
                    // FormToModel does not assign TaxDeduction, so this check depends on the value
                    // DataModel starts with. For example, a quantity of 5 and an amount of 100
                    // give a yearly ceiling of 5 × 365 × 100 = 182,500.
                    if (Model.TaxDeduction && rs.GridItems.First().YearlyFee > maxCuota)
                    {
                        ok = false;
                        // Amounts are formatted with the invariant culture, so 182500 shows as
                        // "182,500.00" whatever the user's locale.
                        err += string.Format(AppLanguage.Data_errorWageLimit, maxCuota.ToString("N2", CultureInfo.InvariantCulture)) + "\n";
                    }

                    //validar que la cuota mensual no este muy abajo
                    double minCuota = parameters.LoadValue("MinAmmountValue");
                    if (rs.GridItems.First().MonthlyFee < minCuota)
                    {
                        ok = false;
                        err += string.Format(AppLanguage.Data_errorMonthlyLimit, rs.GridItems.First().MonthlyFee.ToString("N2", CultureInfo.InvariantCulture), parameters.LoadValue("MinAmmountValue").ToString("N2", CultureInfo.InvariantCulture)) + "\n";
                    }

                    //validar edad maxima
                    if (rs.GridItems.Last().Age > parameters.LoadValue("MaxAge"))
                    {
                        ok = false;
                        err += string.Format(AppLanguage.Data_errorMaxAge, parameters.LoadValue("MaxAge").ToString("N0")) + "\n";
                    }
                }

                // Messages from this stage are gathered in err, separated by newlines, and shown
                // together in one box.
                if (!ok)
                {
                    if (string.IsNullOrEmpty(err)) err = AppLanguage.Data_ValidationError;
                    MessageBox.Show(err);
                }
            }
            return ok;
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        double _ammount;
        /// <summary>
        /// Like the other numeric properties, the setter raises PropertyChanged only when the value
        /// actually changes, so setting the same value again sends no notification.
        /// </summary>
        public double Ammount
        {
            get
            {
                return _ammount;
            }
            set
            {
                if (value != _ammount)
                {
                    _ammount = value;
                    OnPropertyChanged("Ammount");
                }
            }
        }
        
        double _monthlySavings;
        public double MonthlySavings
        {
            get
            {
                return _monthlySavings;
            }
            set
            {
                if (value != _monthlySavings)
                {
                    _monthlySavings = value;
                    OnPropertyChanged("MonthlySavings");
                }
            }
        }
        
        double _initialContribution;
        public double InitialContribution
        {
            get
            {
                return _initialContribution;
            }
            set
            {
                if (value != _initialContribution)
                {
                    _initialContribution = value;
                    OnPropertyChanged("InitialContribution");
                }
            }
        }
        
        int _age;
        public int Age
        {
            get
            {
                return _age;
            }
            set
            {
                if (value != _age)
                {
                    _age = value;
                    OnPropertyChanged("Age");
                }
            }
        }
        
        int _years;
        public int Years
        {
            get
            {
                return _years;
            }
            set
            {
                if (value != _years)
                {
                    _years = value;
                    OnPropertyChanged("Years");
                }
            }
        }

        /// <summary>
        /// Nothing is raised while no handler is subscribed.
        /// </summary>
        void OnPropertyChanged(string p)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }
        
        /// <summary>
        /// Both brochure handlers make a new FileManager and pass it a fixed file name; this one
        /// opens the house brochure.
        /// </summary>
        private void Brochure1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FileManager fmgr = new FileManager();
            fmgr.OpenFile("house.pdf");
        }

        private void Brochure2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FileManager fmgr = new FileManager();
            fmgr.OpenFile("savings.pdf");
        }
    }
}
