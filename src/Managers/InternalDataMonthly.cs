/*
 * Carries the inputs for one monthly savings calculation as plain settable properties with no
 * validation, so every number starts at 0 and every enum at its default until set. Two helpers
 * choose, by InflationMode, which inflation rate applies, returning 0 when the mode does not use
 * that rate. ToString builds a tab-indented Spanish summary for debugging, and three private Debug
 * overloads turn the enum values into labels.
 */
using GARVAVIK.Cotizador.Win.Models;

namespace GARVAVIK.Cotizador.Win.Managers
{
    public class InternalDataMonthly
    {
        /// <summary>
        /// Gets or sets the objective.
        /// </summary>
        /// <value>
        /// The objective.
        /// </value>
        public ObjetiveEnum Objective { get; set; }
        /// <summary>
        /// ToString labels SavingValue as a monthly payment only when this is MonthlyPayment; any
        /// other value is labelled as a goal.
        /// </summary>
        public SavingModeEnum SavingMode { get; set; }
        /// <summary>
        /// Printed with format N2, so two decimals and group separators follow the current culture.
        /// </summary>
        public double SavingValue { get; set; }
        public int Years { get; set; }
        public int Months { get; set; }
        public int Age { get; set; }
        public int Duration { get; set; }
        public double Portfolio { get; set; }
        public double ConstantDeductible { get; set; }
        public double Deductible { get; set; }
        public InflationModeEnum InflationMode { get; set; }
        public double InflationTargetValue { get; set; }
        public double InflationMonthlyValue { get; set; }   
        public double RetentionRate { get; set; }
        public double InitialContribution { get; set; }

        /// <summary>
        /// Inflations the target value by inflation mode.
        /// </summary>
        /// <returns></returns>
        public double InflationTargetValueByInflationMode()
        {
            // Modes A and B return InflationTargetValue; C, D, E and any other value return 0 even
            // if InflationTargetValue is set.
            switch (InflationMode)
            {     
                case InflationModeEnum.A: return InflationTargetValue;
                case InflationModeEnum.B: return InflationTargetValue;
                default: return 0;
            }
        }

        /// <summary>
        /// Inflations the monthly value by inflation mode.
        /// </summary>
        /// <returns></returns>
        public double InflationMonthlyValueByInflationMode()
        {
            // Modes A, C and E return InflationMonthlyValue; B, D and any other value give 0. With
            // A both helpers return their rates, and with D both give 0.
            switch (InflationMode)
            {
                case InflationModeEnum.A: return InflationMonthlyValue;
                case InflationModeEnum.C: return InflationMonthlyValue;
                case InflationModeEnum.E: return InflationMonthlyValue;
                default: return 0;
            }            
        }

        #region debug

        /// <summary>
        /// Lines are joined with \n, and each field line is indented with a tab. Months and
        /// ConstantDeductible do not appear in this text.
        /// </summary>
        public override string ToString()
        {
            return 
                "Datos para el cálculo: \n" +
                "\tSueño: " + Debug(Objective) + "\n" +
                "\tMensualidad o meta: " + Debug(SavingMode) + "\n" +
                "\tValor mensualidad o meta: " + SavingValue.ToString("N2") + "\n" +
                "\tPlazo en años: " + Years + "\n" +
                "\tEdad de retiro: " + Age + "\n" +
                "\tAños que desea recibir mensualidad: " + Duration + "\n" +
                "\tPortfolio: " + Portfolio.ToString("N2") + "\n" +
                "\tDeducibilidad: " + Deductible.ToString("N2") + "\n" +
                "\tCon inflacion: " + Debug(InflationMode) + "\n" +
                "\tInflacion en meta: " + InflationTargetValue.ToString("N2") + "\n" +
                "\tInflacion en aportaciones: " + InflationMonthlyValue.ToString("N2") + "\n" +
                "\tTasa de retencion: " + RetentionRate.ToString("N2") + "\n" +
                "\tAportacion adicional: " + InitialContribution.ToString("N2");
        }

        /// <summary>
        /// The four named objectives get their own labels; any other value falls to the
        /// personal-dreams label.
        /// </summary>
        private string Debug(ObjetiveEnum objective)
        {
            switch (objective)
            {
                case ObjetiveEnum.Retirement: return "Retiro";
                case ObjetiveEnum.Education: return "Educacion";
                case ObjetiveEnum.House: return "Vivienda";
                case ObjetiveEnum.Business: return "Negocio";
                default: return "Sueños personales";
            }
        }

        private string Debug(SavingModeEnum mode)
        {
            switch (mode)
            {                
                case SavingModeEnum.MonthlyPayment: return "Mensualidad";
                default: return "Meta";
            }
        }

        /// <summary>
        /// Each named mode from A to E gets its own label, and any other value falls to the
        /// fixed-contributions label.
        /// </summary>
        private string Debug(InflationModeEnum inflation)
        {
            switch (inflation)
            {
                case InflationModeEnum.A: return "Inflación en monto final y mensualidades con inflación";
                case InflationModeEnum.B: return "Inflación en monto final y mensualidades fijas";
                case InflationModeEnum.C: return "Inflación en mensualidades con un monto final definido";
                case InflationModeEnum.D: return "Sin inflación";
                case InflationModeEnum.E: return "Con crecimiento en aportaciones";                
                default: return "Con aportaciones fijas";
            }
        }

        #endregion
    }
}
