/*
 * Enumerations shared by the quote screens and models; their values are stored in combo box tags
 * and the DataModel to choose calculation modes.
 */
namespace GARVAVIK.Cotizador.Win.Models
{
    #region Enumerations

    public enum ObjetiveEnum
    {
        Retirement,
        Education,
        House,
        Business,
        OtherDreams
    }

    public enum SavingModeEnum
    {
        MonthlyPayment,
        TargetAmmount
    }

    public enum RetirementModeEnum
    {
        DesiredIncome,
        SavingsCapacity
    }

    public enum InvestmentSchemeEnum
    {
        Stability,
    }

    public enum InflationModeEnum
    {
        A,
        B,
        C,
        D,
        E,
        F
    }
    #endregion
}
