/*
 * Bundles a quote's inputs, processed figures and yearly rows, and supplies sample rows and a text
 * dump. GridItems drives the PDF table and the summary values taken from its first and last
 * entries.
 */
using GARVAVIK.Cotizador.Win.Managers;

namespace GARVAVIK.Cotizador.Win.Models
{
    public class ResultModel
    {
        public GridItem[] GridItems { get; set; }
        /// <summary>
        /// When set, this row is printed after all grid rows and counts toward the 55-row page
        /// split.
        /// </summary>
        public GridItem ExtraRow { get; set; }
        public ProcessedDataMonthly ProcessedData { get; set; }
        public DataModel Data { get; set; }
        /// <summary>
        /// Replaces GridItems with 30 sample rows in which every numeric field equals its index, so
        /// row 7 has year, age and all amounts set to 7. ExtraRow and the other members are left
        /// unchanged.
        /// </summary>
        public void GenerateSampleGridItems()
        {
            int length = 30;
            GridItems = new GridItem[length];
            for (int i = 0; i < length; i++)
                GridItems[i] = new GridItem()
                {
                    Year = i,
                    Age = i,
                    MonthlyFee = i,
                    YearlyFee = i,
                    AccumulatedFee = i,
                    FundValue = i,
                    DeathBenefit = i,
                    RescueValue = i,
                    RescueValueAfterTaxes = i,
                    InvertedBenefitDeductible = i,
                    BenefitDeductible = i,
                    EnsuredAmmount = i,
                };

        }

        public override string ToString()
        {
            // Builds a tab-separated header and appends each grid item's own ToString without
            // adding any separator. It throws if GridItems is null, and ExtraRow is not included.
            string result = "MonthlyData: " + "\n" +
                            "\tYear\t" +
                            "Age\t" +
                            "YearlyF\t" +
                            "MonthlyF\t" +
                            "AccumF\t" +
                            "FundV\t" +
                            "RescueV\t" +
                            "RescueVAT\t" +
                            "BenefitD\t" +
                            "IBenefitD\t" +
                            "EnsuredA\t" +
                            "DeathB";
            for (int i = 0; i < GridItems.Length; i++)
            {
                result += GridItems[i].ToString();

            }
            return result;
        }
    }
}
