/*
 * Pins how EvalManagerMonthly.DataFromModel turns a DataModel quote into InternalDataMonthly: the
 * saving value and duration picked by saving mode, months from years, the deductible by tax
 * choice, and which of six inflation modes applies with the rates each yields. The 152000 matches
 * the Art151Deductible value ParameterManagerTests expects, and 0.04 the GlobalInflation the
 * config holds in ParametersFromWebServiceTests.
 */
using GARVAVIK.Cotizador.Win.Managers;
using GARVAVIK.Cotizador.Win.Models;
using Xunit;

namespace GARVAVIK.Cotizador.Win.Tests
{
    /// <summary>
    /// Sharing the Settings collection makes xUnit run these tests one after another with the other
    /// classes in it, which rewrite the config file while they run.
    /// </summary>
    [Collection("Settings")]
    public class EvalManagerMonthlyTests
    {
        [Fact]
        public void DataFromModel_TargetAmmountQuote_TakesTargetDurationDeductibleAndGlobalInflation()
        {
            DataModel model = new DataModel
            {
                Objective = ObjetiveEnum.Retirement,
                SavingMode = SavingModeEnum.TargetAmmount,
                TargetAmmount = 20000,
                MonthlyPayment = 1500,
                Duration = 15,
                Years = 25,
                Age = 40,
                ConsiderInflation = true,
                YearlyIncrement = -1,
                InvestmentScheme = 0.08,
                TaxDeduction = true,
                RetentionRate = 0.30,
                InitialContribution = 10000
            };

            InternalDataMonthly data = new EvalManagerMonthly().DataFromModel(model);

            Assert.Equal(20000, data.SavingValue);
            Assert.Equal(15, data.Duration);
            // 300 months is Years 25 times 12; the Duration of 15 does not enter it.
            Assert.Equal(300, data.Months);
            Assert.Equal(152000, data.Deductible);
            Assert.Equal(152000, data.ConstantDeductible);
            Assert.Equal(InflationModeEnum.A, data.InflationMode);
            Assert.Equal(0.04, data.InflationTargetValue);
            // With YearlyIncrement at -1 the monthly value is expected to be 0.04, the same as the
            // target value, not -1.
            Assert.Equal(0.04, data.InflationMonthlyValue);
            Assert.Equal(0.08, data.Portfolio);
            Assert.Equal(0.30, data.RetentionRate);
            Assert.Equal(10000, data.InitialContribution);
        }

        [Fact]
        public void DataFromModel_MonthlyPaymentQuote_TakesPaymentWithoutDurationNorDeductible()
        {
            DataModel model = new DataModel
            {
                Objective = ObjetiveEnum.House,
                SavingMode = SavingModeEnum.MonthlyPayment,
                TargetAmmount = 20000,
                MonthlyPayment = 1500,
                Duration = 15,
                Years = 10,
                YearlyIncrement = 0.05,
                TaxDeduction = false
            };

            InternalDataMonthly data = new EvalManagerMonthly().DataFromModel(model);

            Assert.Equal(1500, data.SavingValue);
            // In MonthlyPayment mode the Duration of 15 gives 0 and, with TaxDeduction false, the
            // deductible is 0, while ConstantDeductible keeps 152000 either way.
            Assert.Equal(0, data.Duration);
            Assert.Equal(0, data.Deductible);
            Assert.Equal(152000, data.ConstantDeductible);
            Assert.Equal(0.05, data.InflationMonthlyValue);
        }

        /// <summary>
        /// Rows vary saving mode, ConsiderInflation and whether the increment is zero; the target
        /// rate is 0.04 only in the two TargetAmmount rows with inflation considered, and the
        /// monthly rate equals the increment in every row.
        /// </summary>
        [Theory]
        [InlineData(SavingModeEnum.TargetAmmount, true, 0.05, InflationModeEnum.A, 0.04, 0.05)]
        [InlineData(SavingModeEnum.TargetAmmount, true, 0, InflationModeEnum.B, 0.04, 0)]
        [InlineData(SavingModeEnum.TargetAmmount, false, 0.05, InflationModeEnum.C, 0, 0.05)]
        [InlineData(SavingModeEnum.TargetAmmount, false, 0, InflationModeEnum.D, 0, 0)]
        [InlineData(SavingModeEnum.MonthlyPayment, true, 0.05, InflationModeEnum.E, 0, 0.05)]
        [InlineData(SavingModeEnum.MonthlyPayment, true, 0, InflationModeEnum.F, 0, 0)]
        public void DataFromModel_InflationMode_DecidesWhichInflationApplies(SavingModeEnum mode, bool considerInflation, double increment,
            InflationModeEnum expected, double targetInflation, double monthlyInflation)
        {
            DataModel model = new DataModel { SavingMode = mode, ConsiderInflation = considerInflation, YearlyIncrement = increment, Years = 10 };

            InternalDataMonthly data = new EvalManagerMonthly().DataFromModel(model);

            Assert.Equal(expected, data.InflationMode);
            Assert.Equal(targetInflation, data.InflationTargetValueByInflationMode());
            Assert.Equal(monthlyInflation, data.InflationMonthlyValueByInflationMode());
        }
    }
}
