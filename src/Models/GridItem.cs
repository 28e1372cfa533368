using System.Globalization;

namespace GARVAVIK.Cotizador.Win.Models
{
    /// <summary>
    /// This class represent an element in the output table (grid).
    /// </summary>
    public class GridItem
    {
        /// <summary>
        /// Get or set the year;
        /// </summary>
        public int Year { get; set; }

        /// <summary>
        /// Get or set the age;
        /// </summary>
        public int Age { get; set; }

        /// <summary>
        /// Get or set the yearly fee.
        /// </summary>
        public double YearlyFee { get; set; }

        /// <summary>
        /// Get or set the monthly fee.
        /// </summary>
        public double MonthlyFee { get; set; }

        /// <summary>
        /// Get or set the accumulated fee.
        /// </summary>
        public double AccumulatedFee { get; set; }

        /// <summary>
        /// Get or set the fund value.
        /// </summary>
        public double FundValue { get; set; }

        /// <summary>
        /// Get or set the rescue value.
        /// </summary>
        public double RescueValue { get; set; }

        /// <summary>
        /// Get or set the rescue value after taxes.
        /// </summary>
        public double RescueValueAfterTaxes { get; set; }

        /// <summary>
        /// Get or set the deductible benefit.
        /// </summary>
        public double BenefitDeductible { get; set; }

        /// <summary>
        /// Get or set the inverted deductible benefit.
        /// </summary>
        public double InvertedBenefitDeductible { get; set; }

        /// <summary>
        /// Get or set the ensured ammount.
        /// </summary>
        public double EnsuredAmmount { get; set; }

        /// <summary>
        /// Get or set the death benefit.
        /// </summary>
        public double DeathBenefit { get; set; }

        /// <summary>
        /// Get or set a message for the year relative to the current item.
        /// </summary>
        public string YearMessage { get; set; }

        /// <summary>
        /// Get or set a message for the age relative to the current item.
        /// </summary>
        public string AgeMessage { get; set; }

        /// <summary>
        /// Get or set a message for the yearly fee relative to the current item.
        /// </summary>
        public string YearlyFeeMessage { get; set; }

        /// <summary>
        /// Get the property that bind the year result.
        /// </summary>
        public string YearBinding
        {
            get 
            {
                // Any non-null YearMessage, even an empty one, is shown instead of the year; only
                // null falls back to the number.
                return YearMessage != null ? YearMessage : Year.ToString();
            }
        }

        /// <summary>
        /// Get the property that bind the age result.
        /// </summary>
        public string AgeBinding
        {
            get
            {
                // Same rule as YearBinding: only a null AgeMessage shows the numeric age.
                return AgeMessage != null ? AgeMessage : Age.ToString();
            }
        }

        /// <summary>
        /// Get the property that bind the yearly fee result.
        /// </summary>
        public string YearlyFeeBinding
        {
            get
            {
                // A non-null message always replaces the number. The fee is formatted with the
                // invariant culture, so 1234.5 shows as "1,234.50" whatever the user's regional
                // settings are.
                return YearlyFeeMessage != null ? YearlyFeeMessage : YearlyFee.ToString("N2", CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Produces one tab-separated row with twelve columns in the grid's order. The leading
        /// newline and tab let rows be concatenated directly into a table.
        /// </summary>
        public override string ToString()
        {
            // Unlike YearlyFeeBinding, these "N2" values use the current culture, so separators in
            // this text can differ from the grid's fee column.
            return "\n\t" + Year + "\t" + Age + "\t" + YearlyFee.ToString("N2") + "\t" + MonthlyFee.ToString("N2") + "\t" + AccumulatedFee.ToString("N2") + "\t" + FundValue.ToString("N2") + "\t" + RescueValue.ToString("N2") + "\t" + RescueValueAfterTaxes.ToString("N2")
                    + "\t" + BenefitDeductible.ToString("N2") + "\t" + InvertedBenefitDeductible.ToString("N2") + "\t" + EnsuredAmmount.ToString("N2") + "\t" + DeathBenefit.ToString("N2");
        }
    }
}
