/*
 * Collects the inputs for an education savings quote, validates them and moves on to the results
 * screen. The numeric inputs are change-notifying properties for binding, while names and options
 * are read straight from the controls. On load, InitControls fills the combo boxes and then
 * ModelToForm copies any preset Model back into the form. On Calculate, FormToModel builds a fresh
 * DataModel and ValidateModel checks it in stages. The age check comes first, then the years
 * range, then the figures that EvalManagerMonthly computes; only a model that passes every stage
 * is passed to a new ResultView. Limits come from the shared static ParameterManager, looked up by
 * key.
 */
using GARVAVIK.Cotizador.Win.Managers;
using GARVAVIK.Cotizador.Win.Models;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GARVAVIK.Cotizador.Win.Views
{
    public partial class EducationData : UserControl, INotifyPropertyChanged
    {
        private double _yearlyCost;
        public double YearlyCost
        {
            get { return _yearlyCost; }
            // Notifies only when the value really changes, so bindings are not refreshed for an
            // equal assignment; the other properties below follow the same pattern.
            set { if (value != _yearlyCost) { _yearlyCost = value; OnPropertyChanged("YearlyCost"); } }
        }


        private double _monthlySavings;
        public double MonthlySavings
        {
            get { return _monthlySavings; }
            set { if (value != _monthlySavings) { _monthlySavings = value; OnPropertyChanged("MonthlySavings"); } }
        }


        private double _educationInitialContribution;
        public double EducationInitialContribution
        {
            get { return _educationInitialContribution; }
            set { if (value != _educationInitialContribution) { _educationInitialContribution = value; OnPropertyChanged("EducationInitialContribution"); } }
        }


        private int _age;
        public int Age
        {
            get { return _age; }
            set { if (value != _age) { _age = value; OnPropertyChanged("Age"); } }
        }


        private int _childAge;
        public int ChildAge
        {
            get { return _childAge; }
            set { if (value != _childAge) { _childAge = value; OnPropertyChanged("ChildAge"); } }
        }


        private int _educationYears;
        public int EducationYears
        {
            get { return _educationYears; }
            set { if (value != _educationYears) { _educationYears = value; OnPropertyChanged("EducationYears"); } }
        }


        private int _years;
        public int Years
        {
            get { return _years; }
            set { if (value != _years) { _years = value; OnPropertyChanged("Years"); } }
        }

        /// <summary>
        /// Static, so one instance serves every EducationData control; InitControls creates its own
        /// separate ParameterManager for the combo box items.
        /// </summary>
        public static ParameterManager parameters = new ParameterManager();

        public EducationData()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be set by whoever creates this control, because both Back and Calculate navigate
        /// through it.
        /// </summary>
        public MainWindow MainWindow { get; set; }
        /// <summary>
        /// When preset before loading, this pre-fills the form; each Calculate replaces it with a
        /// new DataModel.
        /// </summary>
        public DataModel Model { get; set; }

        // INotifyPropertyChanged members
        public event PropertyChangedEventHandler PropertyChanged;

        // ******************************************
        // EVENTS
        // ******************************************
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitControls();
        }

        // Buttons
        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            // Cursor
            Mouse.OverrideCursor = Cursors.Wait;

            // VALIDATE
            {
                // Gather information from form
                FormToModel();

                // Validate data
                if (ValidateModel())
                {
                    // Move to next view
                    MainWindow.SetContent(new ResultView() { MainWindow = MainWindow, Data = Model });
                }
                else Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Navigation builds a fresh MainMenu, so nothing typed here is kept.
        /// </summary>
        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            this.MainWindow.SetContent(new MainMenu() { MainWindow = MainWindow });
        }

        // Change only numeric values
        private void Numeric_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the last character of the incoming text is tested; marking the event handled
            // stops a non-digit from reaching the text box.
            if (!char.IsDigit(e.Text, e.Text.Length - 1))
            {
                e.Handled = true;
            }
        }

        private void cmbEducationMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItem = cmbEducationMode.SelectedItem as ComboBoxItem;
            // The Tag cast relies on the items built in InitControls, which carry a
            // SavingModeEnum; sender and e are not used, which is why InitControls can call this
            // with nulls.
            SavingModeEnum mode = (SavingModeEnum)selectedItem.Tag;

            // A height of zero collapses a row. MonthlyPayment hides rows 4 to 6 and shows row 7,
            // while TargetAmmount does the reverse, so only one mode's inputs are visible at a
            // time.
            grid.RowDefinitions[4].Height =
                mode == SavingModeEnum.MonthlyPayment ?
                new GridLength(0) :
                GridLength.Auto;

            grid.RowDefinitions[5].Height =
                mode == SavingModeEnum.MonthlyPayment ?
                new GridLength(0) :
                GridLength.Auto;

            grid.RowDefinitions[6].Height =
                mode == SavingModeEnum.MonthlyPayment ?
                new GridLength(0) :
                GridLength.Auto;

            grid.RowDefinitions[7].Height =
                mode == SavingModeEnum.TargetAmmount ?
                new GridLength(0) :
                GridLength.Auto;
        }

        private void FormToModel()
        {
            // A new model each time, so fields not assigned below keep DataModel's initial values
            // rather than earlier ones.
            Model = new DataModel();
            Model.Objective = ObjetiveEnum.Education;
            Model.ProspectName = Util.GetText(txtProspect);
            Model.Age = Age;
            Model.ChildName = Util.GetText(txtChildName);
            Model.ChildAge = ChildAge;
            Model.Years = Years;
            Model.SavingMode = Util.GetSavingMode(cmbEducationMode);
            // Both the target amount and the monthly payment are copied whatever the mode,
            // including values in rows that are currently hidden.
            Model.TargetAmmount = YearlyCost;
            Model.Duration = EducationYears;
            Model.MonthlyPayment = MonthlySavings;
            Model.ConsiderInflation = Util.GetBool(cmbEducationInflation);
            Model.InitialContribution = EducationInitialContribution;
            Model.YearlyIncrement = Util.GetDouble(cmbEducationYearlyIncrement);
            Model.InvestmentScheme = Util.GetDouble(cmbEducationInvestmentScheme);

        }

        private void ModelToForm()
        {
            // On a first visit Model is null and the properties keep their defaults.
            if (Model != null)
            {
                txtProspect.Text = Model.ProspectName;
                txtChildName.Text = Model.ChildName;
                Age = Model.Age;
                ChildAge = Model.ChildAge;
                Years = Model.Years;
                // Changing SelectedIndex raises SelectionChanged, which reapplies the row layout
                // for the restored mode.
                cmbEducationMode.SelectedIndex = Util.GetIndex(cmbEducationMode, Model.SavingMode);
                YearlyCost = Model.TargetAmmount;
                EducationYears = Model.Duration;
                MonthlySavings = Model.MonthlyPayment;
                cmbEducationInflation.SelectedIndex = Util.GetIndex(cmbEducationInflation, Model.ConsiderInflation);
                EducationInitialContribution = Model.InitialContribution;
                cmbEducationYearlyIncrement.SelectedIndex = Util.GetIndex(cmbEducationYearlyIncrement, Model.YearlyIncrement);
                cmbEducationInvestmentScheme.SelectedIndex = Util.GetIndex(cmbEducationInvestmentScheme, Model.InvestmentScheme);
            }
        }

        /// <summary>
        /// The order matters: items must exist before the mode handler reads SelectedItem, and
        /// before ModelToForm asks Util.GetIndex for matching positions.
        /// </summary>
        void InitControls()
        {
            ParameterManager parameterManager = new ParameterManager();

            //  SavingsMode options
            cmbEducationMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.MonthlyPayment, Content = Win.Resources.AppLanguage.EducationModeEnum_SavingsCapacity });
            cmbEducationMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.TargetAmmount, Content = Win.Resources.AppLanguage.EducationModeEnum_DesiredIncome });
            cmbEducationMode.SelectedIndex = 0;
            // The explicit call applies the row layout for the default mode directly.
            cmbEducationMode_SelectionChanged(null, null);

            // ConsiderInflation
            cmbEducationInflation.Items.Add(new ComboBoxItem() { Tag = false, Content = Win.Resources.AppLanguage.Common_No });
            cmbEducationInflation.Items.Add(new ComboBoxItem() { Tag = true, Content = Win.Resources.AppLanguage.Common_Yes });
            cmbEducationInflation.SelectedIndex = 0;

            // Yearly Increment
            cmbEducationYearlyIncrement.ItemsSource = parameterManager.LoadItemsKeyValue("IncrementRate");
            cmbEducationYearlyIncrement.SelectedIndex = 0;

            // Investment Scheme
            cmbEducationInvestmentScheme.ItemsSource = parameterManager.LoadItemsKeyValue("Portfolio");
            cmbEducationInvestmentScheme.SelectedIndex = 0;

            // Model | Form
            ModelToForm();
        }

        /// <summary>
        /// Returns true only if every check passes. A missing prospect name shows only its marker.
        /// An age outside the range shows a message box at once. In both cases the evaluation stage
        /// is skipped, so no second box appears.
        /// </summary>
        bool ValidateModel()
        {
            bool result = true;
            string errorMsg = "";
            EvalManagerMonthly evalMananger = new EvalManagerMonthly();

            // ProspectName
            this.errorProspect.Visibility = Visibility.Hidden;
            if (string.IsNullOrEmpty(Model.ProspectName))
            {
                result = false;
                this.errorProspect.Visibility = Visibility.Visible;
            }
            // Age
            this.errorAge.Visibility = Visibility.Hidden;
            int age = Model.Age;
            // Both bounds are inclusive: if the parameters were 18 and 70, ages 18 through 70 pass
            // and 17 fails.
            if (age < parameters.LoadValue("RequiredAgeMin") || age > parameters.LoadValue("RequiredAgeMax"))
            {
                result = false;
                errorMsg += string.Format(Win.Resources.AppLanguage.Data_errorAgePopup, parameters.LoadValue("RequiredAgeMin"), parameters.LoadValue("RequiredAgeMax")) + "\n";
                MessageBox.Show(errorMsg);

                this.errorAge.Visibility = Visibility.Visible;
            }

            if (result)
            {
                // The years are checked on the derived data rather than on Model.Years, because
                // DataFromModel produces the figure that the evaluation will use.
                InternalDataMonthly data = evalMananger.DataFromModel(Model);
                // Validate years
                if (data.Years < parameters.LoadValue("MinYears") || data.Years > parameters.LoadValue("MaxYears"))
                {
                    result = false;
                    errorMsg += string.Format(Win.Resources.AppLanguage.Data_errorYears,
                        parameters.LoadValue("MinYears"),
                        parameters.LoadValue("MaxYears")) + "\n";
                }

                if (result)
                {
                    // Evaluation runs only when the years are in range; the first grid row
                    // supplies the fees and the last row supplies the final age.
                    ResultModel res = evalMananger.Evaluate(data);

                    // Validate yearly fee against the wage limit
                    double minWageLimit = parameters.LoadValue("MinWageQuantity") * 365 * parameters.LoadValue("MinWageAmmount");
                    // The limit is MinWageQuantity × 365 × MinWageAmmount; with 2 and 100 it would
                    // be 73000. The check applies only when Model.TaxDeduction is true, a field
                    // FormToModel does not assign.
                    if (Model.TaxDeduction && res.GridItems.First().YearlyFee > minWageLimit)
                    {
                        result = false;
                        errorMsg += string.Format(Win.Resources.AppLanguage.Data_errorWageLimit,
                            minWageLimit.ToString("N2", CultureInfo.InvariantCulture)) + "\n";
                    }

                    // Validate monthly fee
                    double minAmmmountMonthly = parameters.LoadValue("MinAmmountValue");
                    // A first-row monthly fee below MinAmmountValue fails, and the message shows
                    // both the fee and the minimum with two decimals.
                    if (res.GridItems.First().MonthlyFee < minAmmmountMonthly)
                    {
                        result = false;
                        errorMsg += string.Format(Win.Resources.AppLanguage.Data_errorMonthlyLimit,
                            res.GridItems.First().MonthlyFee.ToString("N2", CultureInfo.InvariantCulture), 
                            parameters.LoadValue("MinAmmountValue").ToString("N2", CultureInfo.InvariantCulture)) + "\n";    // 2611 nuevo formato, con comas y dos decimales
                    }

                    // Validar la edad maxima
                    if(res.GridItems.Last().Age > parameters.LoadValue("MaxAge"))
                    {
                        // Fails when the age in the last grid row exceeds MaxAge, meaning the plan
                        // would run past the allowed age.
                        result = false;
                        errorMsg += string.Format(Win.Resources.AppLanguage.Data_errorMaxAge,
                            parameters.LoadValue("MaxAge").ToString("N0")) + "\n";
                    }

                }

                // Every failure from the evaluation stage is reported together in a single message
                // box.
                if (!result)
                {
                    if (string.IsNullOrEmpty(errorMsg)) errorMsg = Win.Resources.AppLanguage.Data_ValidationError;
                    MessageBox.Show(errorMsg);
                }
            }

            return result;
        }

        private void OnPropertyChanged(string p)
        {
            // Checks for subscribers before raising, so notifying with no listener attached does
            // not throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }

        private void Brochure1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Each click creates a FileManager and asks it to open the named brochure; the second
            // brochure handler works the same way.
            new FileManager().OpenFile("education.pdf");
        }

        private void Brochure2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            new FileManager().OpenFile("savings.pdf");
        }
    }
}
