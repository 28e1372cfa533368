/*
 * Holds the quote inputs read when building the PDF: objective, names, ages and amounts.
 * TaxDeduction switches both the templates and the table layout. RetentionRate and
 * InvestmentScheme are printed multiplied by 100 with a percent sign.
 */
namespace GARVAVIK.Cotizador.Win.Models
{
    public class DataModel
    {
        public ObjetiveEnum Objective { get; set; }
        public string ProspectName { get; set; }
        public string ChildName { get; set; }
        public string Dream { get; set; }
        public int Age { get; set; }
        public int ChildAge { get; set; }
        public int Years { get; set; }
        public int Duration { get; set; }
        public SavingModeEnum SavingMode { get; set; }
        public double MonthlyPayment { get; set; }
        public double TargetAmmount { get; set; }
        public bool ConsiderInflation { get; set; }
        public double InitialContribution { get; set; }
        public double YearlyIncrement { get; set; }
        public double InvestmentScheme { get; set; }
        public bool TaxDeduction { get; set; }
        public double RetentionRate { get; set; }
    }
}
