/*
 * Groups numeric values for a monthly calculation as plain settable properties with no logic or
 * validation. Every value starts at 0 until assigned. Most rates come in pairs, one with the
 * Comprometidas suffix and one with the Adicionales suffix, with regular, monthly and special
 * variants. Age and year limits, a yearly fixed cost, a charge percentage and a fixed stability
 * rate sit alongside them, together with an amount with and without inflation and an initial
 * insured amount.
 */
using GARVAVIK.Cotizador.Win.Models;

namespace GARVAVIK.Cotizador.Win.Managers
{
    public class ProcessedDataMonthly
    {
        public int SpecialAgeLimit { get; set; }
        public int SpecialYearsLimit { get; set; }
        public double YearlyFixedCost { get; set; }        
        public double ChargePercentage { get; set; }
        public double CargoComprometidas { get; set; }
        public double CargoAdicionales { get; set; }
        public double InflacionComprometidas { get; set; }
        public double IVAComprometidas { get; set; }
        public double IVAAdicionales { get; set; }
        public double CargoComprometidasEspecial { get; set; }
        public double CargoAdicionalesEspecial { get; set; }
        public double CargoComprometidasMensual { get; set; }
        public double CargoAdicionalesMensual { get; set; }
        public double TasaInvComprometidasMensual { get; set; }
        public double TasaInvAdicionalesMensual { get; set; }
        public double InflacionAdicionales { get; set; }
        public double CargoComprometidasEspecialMensual { get; set; }
        public double CargoAdicionalesEspecialMensual { get; set; }
        public double TasaEstabilidadFija { get; set; }
        public double Ammount { get; set; }
        public double AmmountInflation { get; set; }
        public double InitialEnsuredAmmount { get; set; }
    }
}
