/*
 * Collects the inputs for a retirement quote, checks them and opens the result view. InitControls
 * fills the combo boxes from fixed options and ParameterManager lists, then ModelToForm restores
 * any preset Model. The numeric fields bind to properties that raise PropertyChanged. On
 * Calculate, FormToModel builds a fresh DataModel and ValidateModel checks it against configured
 * limits by running EvalManagerMonthly. Only a model that passes is handed to ResultView through
 * the shared MainWindow. The mode and tax-deduction selections show or hide grid rows.
 */
using GARVAVIK.Cotizador.Win.Managers;
using GARVAVIK.Cotizador.Win.Models;
using GARVAVIK.Cotizador.Win.Resources;
using GARVAVIK.Cotizador.Win.Views;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace GARVAVIK.Cotizador.Win.Views
{
    /// <summary>
    /// Interaction logic for RetirementData.xaml
    /// </summary>
    public partial class RetirementData : UserControl, INotifyPropertyChanged
    {
        public RetirementData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static, so every instance shares it; ValidateModel reads its limits from here, while
        /// InitControls builds its own local manager for the lists.
        /// </summary>
        public static ParameterManager parameters = new ParameterManager();

        #region Properties

        /// <summary>
        /// Must be set by whoever creates the control, because Calculate and Back call its
        /// SetContent and pass it on to the next view.
        /// </summary>
        public MainWindow MainWindow { get; set; }

        /// <summary>
        /// If set before loading, ModelToForm copies it into the controls; otherwise the defaults
        /// chosen in InitControls stand.
        /// </summary>
        public DataModel Model { get; set; }

        #endregion
        #region Event Handlers

        #region Basic pages

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitControls();
        }

        private void InitControls()
        {
            ParameterManager parameterManager = new ParameterManager();

            //
            // Modo
            //
            cmbRetirementMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.MonthlyPayment, Content = AppLanguage.RetirementModeEnum_SavingsCapacity });
            // The tags hold SavingModeEnum values, which the selection handler and
            // Util.GetSavingMode read back; the first item, monthly payment, is the default.
            cmbRetirementMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.TargetAmmount, Content = AppLanguage.RetirementModeEnum_DesiredIncome });
            cmbRetirementMode.SelectedIndex = 0;
            // Called directly with null arguments so the row visibility matches the default
            // selection at once; the handler reads only the combo box, never its arguments.
            cmbRetirementMode_SelectionChanged(null, null);

            //
            // Ajustar por Inflación
            //
            cmbRetirementInflation.Items.Add(new ComboBoxItem() { Tag = false, Content = AppLanguage.Common_No });
            // The tags are booleans read back by Util.GetBool; index 0 means there is no inflation
            // adjustment by default.
            cmbRetirementInflation.Items.Add(new ComboBoxItem() { Tag = true, Content = AppLanguage.Common_Yes });
            cmbRetirementInflation.SelectedIndex = 0;

            //
            // Incrementar la Cuota / Aportación ANUAL
            //
            cmbRetirementYearlyIncrement.ItemsSource = parameterManager.LoadItemsKeyValue("IncrementRate");
            // The items come from the IncrementRate parameter list, and the first entry is the
            // default.
            cmbRetirementYearlyIncrement.SelectedIndex = 0;

            //
            // Portafolio a Invertir
            //
            cmbRetirementInvestmentScheme.ItemsSource = parameterManager.LoadItemsKeyValue("Portfolio");
            cmbRetirementInvestmentScheme.SelectedIndex = 0;

            //
            // Deducción Fiscal Mensual Máxima: si / no
            //
            cmbRetirementTaxDeduction.Items.Add(new ComboBoxItem() { Tag = true, Content = AppLanguage.Common_Yes });
            cmbRetirementTaxDeduction.Items.Add(new ComboBoxItem() { Tag = false, Content = AppLanguage.Common_No });
            // Yes is listed first here, unlike the inflation box, so tax deduction starts enabled.
            cmbRetirementTaxDeduction.SelectedIndex = 0;

            //
            // Tasa de retención ISR
            //
            cmbRetirementRetentionRate.ItemsSource = parameterManager.LoadItemsKeyValue("RetentionRate");
            // Unlike the other lists, the default retention rate is chosen by a configured index,
            // cast from the value LoadValue returns.
            cmbRetirementRetentionRate.SelectedIndex = (int)parameterManager.LoadValue("RetentionRateDefaultIndex");

            // Runs last so that a preset Model overrides every default chosen above.
            ModelToForm();
        }

        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is cleared here only when validation fails; on success it stays set
            // while the view switches to ResultView.
            Mouse.OverrideCursor = Cursors.Wait;
            // The form is copied first because ValidateModel reads Model, not the controls.
            FormToModel();
            if (ValidateModel())
            {
                this.MainWindow.SetContent(new ResultView() { MainWindow = this.MainWindow, Data = this.Model });
            }
            else Mouse.OverrideCursor = null;
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            // Going back builds a new MainMenu, and the inputs on this control are dropped with
            // it.
            this.MainWindow.SetContent(new MainMenu() { MainWindow = this.MainWindow });
        }

        #endregion

        #region Utils

        /// <summary>
        /// Sólo permite ingreso de números
        /// </summary>
        private void Numeric_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Si el último ingreso no es un número, impide el ingreso
            if (!(Char.IsDigit(e.Text, e.Text.Length - 1)))
            {
                // Marking the event handled stops the character from reaching the text box. Only
                // the last character is tested, so a decimal point or a minus sign is rejected
                // too.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Muestra u oculta las filas que corresponden al modo escogido
        /// </summary>
        private void cmbRetirementMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cmbRetirementMode.SelectedItem as ComboBoxItem;
            // The cast needs a selected item whose tag is a SavingModeEnum; InitControls selects
            // index 0 before it first calls this.
            SavingModeEnum saving = (SavingModeEnum)item.Tag;

            // Rows 4 to 6 appear only in target-amount mode and row 7 only in monthly-payment
            // mode; a height of zero hides a row while its controls stay in the grid.
            grid.RowDefinitions[4].Height = saving == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
            grid.RowDefinitions[5].Height = saving == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
            grid.RowDefinitions[6].Height = saving == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
            grid.RowDefinitions[7].Height = saving == SavingModeEnum.TargetAmmount ? new GridLength(0) : GridLength.Auto;
        }

        private void cmbRetirementTaxDeduction_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem item = cmbRetirementTaxDeduction.SelectedItem as ComboBoxItem;
            bool taxDeduction = (bool)item.Tag;

            // Row 12 is shown only while tax deduction is set to Yes.
            grid.RowDefinitions[12].Height = taxDeduction ? GridLength.Auto : new GridLength(0);
        }

        /// <summary>
        /// Vuelca la información de la pantalla al datamodel
        /// </summary>
        private void FormToModel()
        {
            // A new DataModel replaces any earlier one, and the objective is always Retirement on
            // this form.
            this.Model = new DataModel();
            this.Model.Objective = ObjetiveEnum.Retirement;
            this.Model.ProspectName = Util.GetText(txtProspect);
            this.Model.Age = this.Age;
            this.Model.Years = this.Years;
            this.Model.SavingMode = Util.GetSavingMode(cmbRetirementMode);
            // The target amount and the monthly payment are both stored whatever the mode;
            // SavingMode records which mode was chosen.
            this.Model.TargetAmmount = this.Ammount;
            this.Model.Duration = this.RetirementYears;
            this.Model.MonthlyPayment = this.MonthlySavings;
            this.Model.ConsiderInflation = Util.GetBool(cmbRetirementInflation);
            this.Model.InitialContribution = this.InitialContribution;
            this.Model.YearlyIncrement = Util.GetDouble(cmbRetirementYearlyIncrement);
            this.Model.InvestmentScheme = Util.GetDouble(cmbRetirementInvestmentScheme);
            this.Model.TaxDeduction = Util.GetBool(cmbRetirementTaxDeduction);
            this.Model.RetentionRate = Util.GetDouble(cmbRetirementRetentionRate);
        }

        /// <summary>
        /// Vuelca la información del dataModel a la pantalla
        /// </summary>
        private void ModelToForm()
        {
            // Does nothing when no Model was provided, which leaves the defaults in place.
            if (this.Model != null)
            {
                txtProspect.Text = this.Model.ProspectName;
                this.Age = this.Model.Age;
                this.Years = this.Model.Years;
                // Util.GetIndex finds the item that matches the stored value, so the same option
                // is selected again.
                cmbRetirementMode.SelectedIndex = Util.GetIndex(cmbRetirementMode, this.Model.SavingMode);
                this.Ammount = this.Model.TargetAmmount;
                this.RetirementYears = this.Model.Duration;
                this.MonthlySavings = this.Model.MonthlyPayment;
                cmbRetirementInflation.SelectedIndex = Util.GetIndex(cmbRetirementInflation, this.Model.ConsiderInflation);
                this.InitialContribution = this.Model.InitialContribution;
                cmbRetirementYearlyIncrement.SelectedIndex = Util.GetIndex(cmbRetirementYearlyIncrement, this.Model.YearlyIncrement);
                cmbRetirementInvestmentScheme.SelectedIndex = Util.GetIndex(cmbRetirementInvestmentScheme, this.Model.InvestmentScheme);
                cmbRetirementTaxDeduction.SelectedIndex = Util.GetIndex(cmbRetirementTaxDeduction, this.Model.TaxDeduction);
                cmbRetirementRetentionRate.SelectedIndex = Util.GetIndex(cmbRetirementRetentionRate, this.Model.RetentionRate);
            }
        }

        private bool ValidateModel()
        {
            // Checks run in stages: name and age, then the remaining years, then limits on the
            // evaluated result. A stage runs only if every earlier one passed, and messages
            // collect in message so they can be shown together.
            bool validation = true;
            string message = "";
            EvalManagerMonthly evalManager = new EvalManagerMonthly();
            InternalDataMonthly data;

            // Nombre del prospecto
            errorProspect.Visibility = Visibility.Hidden;
            // A missing name fails validation with only the errorProspect marker; no message box
            // is shown for it.
            if (string.IsNullOrEmpty(Model.ProspectName))
            {
                validation = false;
                errorProspect.Visibility = Visibility.Visible;
            }

            // Edad
            errorAge.Visibility = Visibility.Hidden;
            int actualAge = this.Age;
            // An age outside the configured range shows its message box at once. Because
            // validation is then false, the later stages and the final message box are skipped.
            if (actualAge < parameters.LoadValue("RequiredAgeMin") || actualAge > parameters.LoadValue("RequiredAgeMax"))
            {
                validation = false;
                message += string.Format(AppLanguage.Data_errorAgePopup, parameters.LoadValue("RequiredAgeMin"), parameters.LoadValue("RequiredAgeMax")) + "\n";
                MessageBox.Show(message);
                errorAge.Visibility = Visibility.Visible;
            }

            if (validation)
            {
                // DataFromModel turns the model into InternalDataMonthly, and its Years, not the
                // typed Years, is checked against MinYears and MaxYears.
                data = evalManager.DataFromModel(Model);

                // Años restantes
                if (data.Years < parameters.LoadValue("MinYears") || data.Years > parameters.LoadValue("MaxYears"))
                {
                    validation = false;
                    message += string.Format(AppLanguage.Data_errorYears, parameters.LoadValue("MinYears"), parameters.LoadValue("MaxYears")) + "\n";
                }

                if (validation)
                {
                    // Resultado del cálculo
                    ResultModel result = evalManager.Evaluate(data);

                    // Revisión de tope anual con deducción fiscal
                    double yearlyFeeLimit = parameters.LoadValue("MinWageQuantity") * 365 * parameters.LoadValue("MinWageAmmount");
                    // The yearly limit is MinWageQuantity × 365 × MinWageAmmount; with 5 and 100
                    // it would be 182,500. Only the first grid row's YearlyFee is compared, and
                    // only when tax deduction is on.
                    if (Model.TaxDeduction && result.GridItems.First().YearlyFee > yearlyFeeLimit)
                    {
                        validation = false;
                        message += string.Format(AppLanguage.Data_errorWageLimit, yearlyFeeLimit.ToString("N2", System.Globalization.CultureInfo.InvariantCulture)) + "\n";
                    }

                    // Revisión de la cuota mensual inicial mínima
                    double ammountValue = parameters.LoadValue("MinAmmountValue");
                    // The first row's MonthlyFee must reach MinAmmountValue; for example, 450
                    // against a minimum of 500 fails, and the message reports both numbers with
                    // two decimals.
                    if (result.GridItems.First().MonthlyFee < ammountValue)
                    {
                        validation = false;
                        message += string.Format(AppLanguage.Data_errorMonthlyLimit, result.GridItems.First().MonthlyFee.ToString("N2", System.Globalization.CultureInfo.InvariantCulture), parameters.LoadValue("MinAmmountValue").ToString("N2", System.Globalization.CultureInfo.InvariantCulture)) + "\n";
                    }

                    // Revisión de la edad final
                    if (result.GridItems.Last().Age > parameters.LoadValue("MaxAge"))
                    {
                        // Fails when the last grid row's Age is above MaxAge, so the whole
                        // schedule must end by that age.
                        validation = false;
                        message += string.Format(AppLanguage.Data_errorMaxAge, parameters.LoadValue("MaxAge").ToString("N0")) + "\n";
                    }
                }

                if (!validation)
                {
                    if (string.IsNullOrEmpty(message))
                    {
                        message = AppLanguage.Data_ValidationError;
                    }

                    MessageBox.Show(message);
                }
            }

            return validation;
        }
        #endregion

        #endregion

        #region Form Bindings

        #region Binding Properties

        /// <summary>
        /// Backing fields for the bound inputs; they all start at zero, so a field the user never
        /// fills reaches the model as zero.
        /// </summary>
        private double _ammount = 0;
        private double _monthlySavings = 0;
        private double _initialContribution = 0;
        private int _age = 0;
        private int _years = 0;
        private int _retirementYears = 0;

        public double Ammount
        {
            get { return _ammount; }
            set
            {
                // The setters raise PropertyChanged only when the value really changes, so
                // ModelToForm assigning an equal value causes no binding update.
                if (value != _ammount)
                {
                    this._ammount = value;
                    OnPropertyChanged("Ammount");
                }
            }
        }

        public double MonthlySavings
        {
            get { return _monthlySavings; }
            set
            {
                if (value != _monthlySavings)
                {
                    this._monthlySavings = value;
                    OnPropertyChanged("MonthlySavings");
                }
            }
        }

        public double InitialContribution
        {
            get { return _initialContribution; }
            set
            {
                if (value != _initialContribution)
                {
                    this._initialContribution = value;
                    OnPropertyChanged("InitialContribution");
                }
            }
        }

        public int Age
        {
            get { return _age; }
            set
            {
                if (value != _age)
                {
                    this._age = value;
                    OnPropertyChanged("Age");
                }
            }
        }

        public int Years
        {
            get { return _years; }
            set
            {
                if (value != _years)
                {
                    this._years = value;
                    OnPropertyChanged("Years");
                }
            }
        }

        public int RetirementYears
        {
            get { return _retirementYears; }
            set
            {
                if (value != _retirementYears)
                {
                    this._retirementYears = value;
                    OnPropertyChanged("RetirementYears");
                }
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string p)
        {
            // Nothing is raised when there are no subscribers, for example before the bindings
            // attach.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(p));
        }

        #endregion

        private void Brochure1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FileManager manager = new FileManager();
            // Opens the retirement brochure by its file name through FileManager.
            manager.OpenFile("retirement.pdf");
        }

        private void Brochure2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FileManager manager = new FileManager();
            // Opens the savings brochure the same way, by its file name through FileManager.
            manager.OpenFile("savings.pdf");
        }
    }
}
