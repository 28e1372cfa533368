/*
 * This is a WPF input screen for quotes with the business objective. On load, InitControls fills
 * the combo boxes and then ModelToForm copies any preset Model into the form. The numeric fields
 * live in properties that raise PropertyChanged, so bindings on the control pick up changes.
 * Calculate copies the form into a new DataModel and checks it with ValidateModel, which reads
 * limits from the shared ParameterManager and runs a monthly evaluation. If the checks pass,
 * MainWindow's content is swapped for a ResultView; MainWindow must therefore be set before either
 * button is used.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Globalization;
using GARVAVIK.Cotizador.Win.Managers;
using GARVAVIK.Cotizador.Win.Models;

namespace GARVAVIK.Cotizador.Win.Views
{
    /// <summary>
    /// Interaction logic for BusinessData.xaml
    /// </summary>
    public partial class BusinessData : UserControl, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// This instance is static and shared by every BusinessData instance. Only ValidateModel
        /// reads its limits; InitControls loads the combo lists through a separate ParameterManager
        /// of its own.
        /// </summary>
        public static ParameterManager parameters = new ParameterManager();
        private MainWindow mainWindow;
        public MainWindow MainWindow
        {
            get { return mainWindow; }
            set { mainWindow = value; }
        }

        /// <summary>
        /// If Model is set before the control loads, its values prefill the form. FormToModel later
        /// replaces it with a new instance, so the object passed in is not written to.
        /// </summary>
        private DataModel model;
        public DataModel Model
        {
            get { return model; }
            set { model = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private double _ammount;
        public double Ammount
        {
            get { return _ammount; }
            set
            {
                // The equality check means PropertyChanged is raised only on a real change, so a
                // binding that writes back the same value causes no extra notifications. The other
                // numeric properties below follow the same pattern.
                if (value != _ammount)
                {
                    _ammount = value;
                    OnPropertyChanged("Ammount");
                }
            }
        }

        private double _monthlySavings;
        public double MonthlySavings
        {
            get { return _monthlySavings; }
            set
            {
                if (value != _monthlySavings)
                {
                    _monthlySavings = value;
                    OnPropertyChanged("MonthlySavings");
                }
            }
        }

        private double _initialContribution;
        public double InitialContribution
        {
            get { return _initialContribution; }
            set
            {
                if (value != _initialContribution)
                {
                    _initialContribution = value;
                    OnPropertyChanged("InitialContribution");
                }
            }
        }

        private int _age;
        public int Age
        {
            get { return _age; }
            set
            {
                if (value != _age)
                {
                    _age = value;
                    OnPropertyChanged("Age");
                }
            }
        }

        private int _years;
        public int Years
        {
            get { return _years; }
            set
            {
                if (value != _years)
                {
                    _years = value;
                    OnPropertyChanged("Years");
                }
            }
        }
        #endregion
        #region Constructor
        public BusinessData()
        {
            InitializeComponent();
        }
        #endregion
        #region Events
        /// <summary>
        /// The combo lists are built on Loaded rather than in the constructor. A preset Model
        /// assigned after construction is therefore still applied by ModelToForm.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitControls();
        }

        /// <summary>
        /// The items are added in a fixed order, and ModelToForm depends on it. Util.GetIndex can
        /// only find the stored values once every combo box has been populated.
        /// </summary>
        private void InitControls()
        {
            //ammount mode
            cmbBusinessMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.MonthlyPayment, Content = Win.Resources.AppLanguage.BusinessModeEnum_SavingsCapacity });
            cmbBusinessMode.Items.Add(new ComboBoxItem() { Tag = SavingModeEnum.TargetAmmount, Content = Win.Resources.AppLanguage.BusinessModeEnum_DesiredIncome });
            cmbBusinessMode.SelectedIndex = 0;
            // The handler ignores its arguments and reads the selected item itself, so null is
            // accepted here. The direct call sets the row heights for the first mode whether or
            // not SelectedIndex fired SelectionChanged.
            cmbBusinessMode_SelectionChanged(null, null);

            //inflation mode
            cmbBusinessInflation.Items.Add(new ComboBoxItem() { Tag = false, Content = Win.Resources.AppLanguage.Common_No });
            cmbBusinessInflation.Items.Add(new ComboBoxItem() { Tag = true, Content = Win.Resources.AppLanguage.Common_Yes });
            cmbBusinessInflation.SelectedIndex = 0;

            //increments
            ParameterManager pm = new ParameterManager();
            cmbBusinessYearlyIncrement.ItemsSource = pm.LoadItemsKeyValue("IncrementRate");
            cmbBusinessYearlyIncrement.SelectedIndex = 0;

            //investments
            cmbBusinessInvestmentScheme.ItemsSource = pm.LoadItemsKeyValue("Portfolio");
            cmbBusinessInvestmentScheme.SelectedIndex = 0;

            // This runs last because it selects entries in combo boxes that only now contain
            // items.
            ModelToForm();
        }

        private void btnCalculate_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor is cleared here only when validation fails. When it succeeds, the
            // override is still in place as the content switches to ResultView.
            Mouse.OverrideCursor = Cursors.Wait;
            FormToModel();
            if (ValidateModel())
            {
                MainWindow.SetContent(new ResultView() { MainWindow = this.MainWindow, Data = Model });
            }
            else
            {
                Mouse.OverrideCursor = null;
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.SetContent(new MainMenu() { MainWindow = this.MainWindow });
        }

        /// <summary>
        /// Only the last character of the composed text is tested, and input is blocked when it is
        /// not a digit. For example, "7" gets through, while "." or "-" are rejected, so the
        /// numeric fields accept whole non-negative numbers only.
        /// </summary>
        private void Numeric_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            //only numbers
            if (!Char.IsDigit(e.Text, e.Text.Length - 1))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rows 3 and 4 show only in TargetAmmount mode, and row 5 shows only in MonthlyPayment
        /// mode. A height of 0 collapses a row, and Auto restores it. For example, choosing
        /// MonthlyPayment gives the heights 0, 0, Auto.
        /// </summary>
        private void cmbBusinessMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBoxItem cmb = cmbBusinessMode.SelectedItem as ComboBoxItem;
            SavingModeEnum mode = (SavingModeEnum)cmb.Tag;

            grid.RowDefinitions[3].Height = mode == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
            grid.RowDefinitions[4].Height = mode == SavingModeEnum.MonthlyPayment ? new GridLength(0) : GridLength.Auto;
            grid.RowDefinitions[5].Height = mode == SavingModeEnum.TargetAmmount ? new GridLength(0) : GridLength.Auto;
        }
        #endregion
        #region Helper
        /// <summary>
        /// Each call builds a fresh DataModel from the current form state. Years goes into both
        /// Duration and Years, and the combo values are converted through Models.Util helpers.
        /// </summary>
        private void FormToModel()
        {
            Model = new DataModel();
            Model.Objective = ObjetiveEnum.Business;
            Model.ProspectName = Models.Util.GetText(txtProspect);
            Model.Age = Age;
            Model.SavingMode = Models.Util.GetSavingMode(cmbBusinessMode);
            Model.TargetAmmount = Ammount;
            Model.Duration = Years;
            Model.MonthlyPayment = MonthlySavings;
            Model.ConsiderInflation = Models.Util.GetBool(cmbBusinessInflation);
            Model.InitialContribution = InitialContribution;
            Model.YearlyIncrement = Models.Util.GetDouble(cmbBusinessYearlyIncrement);
            Model.InvestmentScheme = Models.Util.GetDouble(cmbBusinessInvestmentScheme);
            Model.Years = Years;
        }

        /// <summary>
        /// When Model is null, nothing is copied and the form keeps the defaults that InitControls
        /// selected.
        /// </summary>
        private void ModelToForm()
        {
            if (Model != null)
            {
                txtProspect.Text = Model.ProspectName;
                Age = Model.Age;
                cmbBusinessMode.SelectedIndex = Models.Util.GetIndex(cmbBusinessMode, Model.SavingMode);
                Ammount = Model.TargetAmmount;
                Years = Model.Years;
                MonthlySavings = Model.MonthlyPayment;
                cmbBusinessInflation.SelectedIndex = Models.Util.GetIndex(cmbBusinessInflation, Model.ConsiderInflation);
                InitialContribution = Model.InitialContribution;
                cmbBusinessYearlyIncrement.SelectedIndex = Models.Util.GetIndex(cmbBusinessYearlyIncrement, Model.YearlyIncrement);
                cmbBusinessInvestmentScheme.SelectedIndex = Models.Util.GetIndex(cmbBusinessInvestmentScheme, Model.InvestmentScheme);
            }
        }

        /// <summary>
        /// Validation runs in stages. The prospect name and the age range are checked first. Only
        /// if both pass is the model converted and the year range checked, and only after that is
        /// the evaluation run to check its fee and age results. Messages from the later stages are
        /// collected in msg and shown together in one MessageBox.
        /// </summary>
        private bool ValidateModel()
        {
            bool result = true;
            string msg = "";
            EvalManagerMonthly mgr = new EvalManagerMonthly();

            errorProspect.Visibility = Visibility.Hidden;
            if (string.IsNullOrEmpty(Model.ProspectName))
            {
                result = false;
                errorProspect.Visibility = Visibility.Visible;
            }
            errorAge.Visibility = Visibility.Hidden;
            int age = Model.Age;
            // The allowed age range includes both ends, so with a minimum of 18 and a maximum of
            // 65, ages 18 and 65 pass and 17 fails. This message is shown at once, because the
            // combined message further down is only reached when this stage passes.
            if (age < parameters.LoadValue("RequiredAgeMin") || age > parameters.LoadValue("RequiredAgeMax"))
            {
                result = false;
                msg += string.Format(Win.Resources.AppLanguage.Data_errorAgePopup,
                        parameters.LoadValue("RequiredAgeMin"),
                        parameters.LoadValue("RequiredAgeMax")) + "\n";
                MessageBox.Show(msg);
                errorAge.Visibility = Visibility.Visible;
            }
            //evaluate
            if (result)
            {
                InternalDataMonthly data = mgr.DataFromModel(Model);
                // The range is checked on the Years value that the manager derives from the model,
                // not directly on the form's Years property.
                if (data.Years < parameters.LoadValue("MinYears") || data.Years > parameters.LoadValue("MaxYears"))
                {
                    result = false;
                    msg += string.Format(Win.Resources.AppLanguage.Data_errorYears,
                        parameters.LoadValue("MinYears"),
                        parameters.LoadValue("MaxYears")) + "\n";
                }

                if (result)
                {
                    ResultModel resultModel = mgr.Evaluate(data);
                    // The yearly cap is MinWageQuantity × 365 × MinWageAmmount. For example, a
                    // quantity of 5 and an amount of 100 give 5 × 365 × 100 = 182,500.
                    double maxWageValue = parameters.LoadValue("MinWageQuantity") * 365 * parameters.LoadValue("MinWageAmmount");
                    // The cap applies only when Model.TaxDeduction is true, and it is compared
                    // against the yearly fee of the first grid row only.
                    if (Model.TaxDeduction && resultModel.GridItems.First().YearlyFee > maxWageValue)
                    {
                        result = false;
                        msg += string.Format(Win.Resources.AppLanguage.Data_errorWageLimit, maxWageValue.ToString("N2", CultureInfo.InvariantCulture)) + "\n";
                    }
                    double minFixedMonthlyFee = parameters.LoadValue("MinAmmountValue");
                    // The first grid row's monthly fee must reach MinAmmountValue. Both numbers
                    // are formatted with the invariant culture and two decimals for the message.
                    if (resultModel.GridItems.First().MonthlyFee < minFixedMonthlyFee)
                    {
                        result = false;
                        msg += string.Format(Win.Resources.AppLanguage.Data_errorMonthlyLimit,
                            resultModel.GridItems.First().MonthlyFee.ToString("N2", CultureInfo.InvariantCulture),
                            parameters.LoadValue("MinAmmountValue").ToString("N2", CultureInfo.InvariantCulture))
                            + "\n";
                    }
                    //max age to goal
                    if (resultModel.GridItems.Last().Age > parameters.LoadValue("MaxAge"))
                    {
                        // The last grid row holds the age reached at the end of the plan. If that
                        // age is above MaxAge, the plan is rejected.
                        result = false;
                        msg += string.Format(Win.Resources.AppLanguage.Data_errorMaxAge, parameters.LoadValue("MaxAge").ToString("N0")) + "\n";
                    }
                }

                if (!result)
                {
                    // The generic validation text stands in only when no specific message was
                    // collected in msg.
                    if(string.IsNullOrEmpty(msg))
                    {
                        msg = Win.Resources.AppLanguage.Data_ValidationError;
                    }
                    MessageBox.Show(msg);
                }
            }
            return result;
        }
        #endregion
        #region Others
        // Create the OnPropertyChanged method to raise the event
        private void OnPropertyChanged(string p)
        {
            // The null check avoids an exception when nothing has subscribed to PropertyChanged.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }

        private void Brochure1_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // FileManager opens the business brochure by its file name.
            FileManager fM = new FileManager();
            fM.OpenFile("business.pdf");
        }

        private void Brochure2_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // This handler opens the savings brochure the same way.
            FileManager fM = new FileManager();
            fM.OpenFile("savings.pdf");
        }
        #endregion
    }
}
