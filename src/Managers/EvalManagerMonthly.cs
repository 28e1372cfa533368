/*
 * Turns a DataModel into a year-by-year projection of contributions, fund values, rescue values,
 * tax-deduction benefits and insured amounts. DataFromModel must run first; it copies the inputs
 * and parameter values into an InternalDataMonthly and picks an inflation mode. Evaluate loads
 * parameters and the cancellation matrix and converts annual rates to monthly ones. It then builds
 * a monthly table with IteracionTablaInterna; in target-amount mode it rebuilds the table
 * repeatedly to solve for the monthly contribution. Finally it folds every twelve rows into a
 * GridItem. CancelationMatrix and TablaInterna are instance state written by Evaluate, and
 * FindInCancelationMatrix reads the matrix, so it only works after Evaluate has loaded it.
 */
using System;
using System.Linq;
using GARVAVIK.Cotizador.Win.Models;
using GARVAVIK.Cotizador.Win.Controls;
using System.Windows.Controls;
using System.Windows;

namespace GARVAVIK.Cotizador.Win.Managers
{
    public class EvalManagerMonthly
    {
        /// <summary>
        /// Gets or sets the cancelation matrix.
        /// </summary>
        /// <value>
        /// The cancelation matrix.
        /// </value>
        public double[,] CancelationMatrix { get; set; }
        /// <summary>
        /// Holds the most recent monthly table; each pass of the target-amount loop overwrites it,
        /// and the yearly rows are read from the last one.
        /// </summary>
        public InternalTable TablaInterna { get; set; }

        /// <summary>
        /// Datas from model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns></returns>
        public InternalDataMonthly DataFromModel(DataModel model)
        {
            ParameterManager manager = new ParameterManager();
            InternalDataMonthly data = new InternalDataMonthly();
            data.Objective = model.Objective;
            data.SavingMode = model.SavingMode;
            // One field carries either the target amount or the monthly payment, chosen by
            // SavingMode.
            data.SavingValue = model.SavingMode == SavingModeEnum.TargetAmmount ? model.TargetAmmount : model.MonthlyPayment;
            data.Years = model.Years;
            data.Months = data.Years * 12;
            data.Age = model.Age;
            // Duration is kept only in target-amount mode and is zero otherwise.
            data.Duration = model.SavingMode == SavingModeEnum.TargetAmmount ? model.Duration : 0;
            data.Portfolio = model.InvestmentScheme;
            // Deductible is zero without a tax deduction, but ConstantDeductible is always loaded
            // because Evaluate uses it as the cap in BenefitDeductible.
            data.Deductible = model.TaxDeduction == true ? manager.LoadValue("Art151Deductible") : 0;
            data.ConstantDeductible = manager.LoadValue("Art151Deductible");
            // Monthly-payment mode maps to F when there is no yearly increment and to E otherwise.
            // Target-amount mode maps to D, B or C by the inflation flag and increment. Every
            // other combination, including target mode with inflation and a nonzero increment,
            // falls to A.
            if (model.SavingMode == SavingModeEnum.MonthlyPayment && model.YearlyIncrement == 0)
                data.InflationMode = InflationModeEnum.F;
            else if (model.SavingMode == SavingModeEnum.MonthlyPayment && model.YearlyIncrement != 0)
                data.InflationMode = InflationModeEnum.E;
            else if (model.SavingMode == SavingModeEnum.TargetAmmount && model.ConsiderInflation == false && model.YearlyIncrement == 0)
                data.InflationMode = InflationModeEnum.D;
            else if (model.SavingMode == SavingModeEnum.TargetAmmount && model.ConsiderInflation == true && model.YearlyIncrement == 0)
                data.InflationMode = InflationModeEnum.B;
            else if (model.SavingMode == SavingModeEnum.TargetAmmount && model.ConsiderInflation == false && model.YearlyIncrement != 0)
                data.InflationMode = InflationModeEnum.C;
            else
                data.InflationMode = InflationModeEnum.A;

            data.InflationTargetValue = manager.LoadValue("GlobalInflation");
            // A YearlyIncrement of -1 means that the global inflation parameter is used as the
            // increment instead of the entered value.
            if (model.YearlyIncrement == -1)
                data.InflationMonthlyValue = manager.LoadValue("GlobalInflation");
            else
                data.InflationMonthlyValue = model.YearlyIncrement;
            data.RetentionRate = model.RetentionRate;
            data.InitialContribution = model.InitialContribution;


            return data;
        }
        /// <summary>
        /// Evaluates the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns></returns>
        public ResultModel Evaluate(InternalDataMonthly data)
        {
            // Each call reloads the parameters and the cancellation matrix, so they reflect the
            // ParameterManager at evaluation time.
            ParameterManager manager = new ParameterManager();
            CancelationMatrix = manager.LoadCancelationMatrix();

            ProcessedDataMonthly datosProcesados = new ProcessedDataMonthly();

            datosProcesados.SpecialAgeLimit = (int)manager.LoadValue("SpecialAgeLimit");
            datosProcesados.SpecialYearsLimit = (int)manager.LoadValue("SpecialYearsLimit");
            datosProcesados.YearlyFixedCost = manager.LoadValue("YearlyFixedCost");
            datosProcesados.ChargePercentage = manager.LoadValue("ChargePercentage");
            datosProcesados.CargoComprometidas = manager.LoadValue("CargoComprometidas");
            datosProcesados.CargoAdicionales = manager.LoadValue("CargoAdicionales");
            datosProcesados.InflacionComprometidas = manager.LoadValue("InflacionComprometidas");
            // Reads the portfolio list and takes the Tag of the item whose Content is
            // "Estabilidad" as a double; First throws if no such item exists.
            datosProcesados.TasaEstabilidadFija = (double)manager.LoadItemsKeyValue("Portfolio").Where(i => (string)i.Content == "Estabilidad").First().Tag;
            datosProcesados.CargoComprometidasEspecial = manager.LoadValue("CargoComprometidasEspecial");
            datosProcesados.CargoAdicionalesEspecial = manager.LoadValue("CargoAdicionalesEspecial");
            datosProcesados.IVAComprometidas = manager.LoadValue("IVAComprometidas");
            datosProcesados.IVAAdicionales = manager.LoadValue("IVAAdicionales");
            // Converts an annual rate to the equivalent monthly rate as (1 + r)^(1/12) - 1; an
            // annual 0.12 gives about 0.009489 per month, which compounds back to 0.12 over twelve
            // months.
            datosProcesados.CargoComprometidasMensual = Math.Pow(1 + datosProcesados.CargoComprometidas, 1d / 12) - 1;
            datosProcesados.CargoAdicionalesMensual = Math.Pow(1 + datosProcesados.CargoAdicionales, 1d / 12) - 1;
            datosProcesados.TasaInvComprometidasMensual = Math.Pow(1 + data.Portfolio, 1d / 12) - 1;
            datosProcesados.TasaInvAdicionalesMensual = Math.Pow(1 + datosProcesados.TasaEstabilidadFija, 1d / 12) - 1;
            // InflacionAdicionales is the monthly equivalent of the annual InflacionComprometidas,
            // converted the same way.
            datosProcesados.InflacionAdicionales = Math.Pow(1 + datosProcesados.InflacionComprometidas, 1d / 12) - 1;
            datosProcesados.CargoComprometidasEspecialMensual = Math.Pow(1 + datosProcesados.CargoComprometidasEspecial, 1d / 12) - 1;
            datosProcesados.CargoAdicionalesEspecialMensual = Math.Pow(1 + datosProcesados.CargoAdicionalesEspecial, 1d / 12) - 1;


            //se evalua cual es el monto meta a alcanzar, dependiendo de el objetivo
            if (data.Objective == ObjetiveEnum.Retirement && data.SavingMode == SavingModeEnum.TargetAmmount)
                datosProcesados.Ammount = data.SavingValue * data.Duration * 12;
            else if (data.Objective == ObjetiveEnum.Retirement && data.SavingMode == SavingModeEnum.TargetAmmount)
                datosProcesados.Ammount = data.SavingValue * data.Duration;
            else if (data.Objective == ObjetiveEnum.Education && data.SavingMode == SavingModeEnum.TargetAmmount)
                datosProcesados.Ammount = data.SavingValue * data.Duration;
            else
                datosProcesados.Ammount = data.SavingValue;


            // se evalua el monto meta en base al modo de inflacion
            datosProcesados.AmmountInflation = datosProcesados.Ammount * Math.Pow(1 + data.InflationTargetValueByInflationMode(), data.Years);


            //para el modo monto meta se tiene que utilizar el residuo de tasa de retorno, para la evaluacion adicional,
            //por lo que se tiene que iterar varias veces, para obtener el infalmodetargetvalue apropiado para balancear la tabla
            if (data.SavingMode == SavingModeEnum.MonthlyPayment)
            {
                //Evalua la tabla interna
                TablaInterna = this.IteracionTablaInterna(data, datosProcesados);
            }
            else if (data.SavingMode == SavingModeEnum.TargetAmmount)
            {
                // Target-amount mode solves for the first monthly contribution. It starts from the
                // inflated target divided by the number of months and multiplied by
                // RescueValueTax. It then rebuilds the table and multiplies the contribution by
                // target divided by the final SumaFondos. This repeats until that ratio is within
                // 1e-9 of 1 or 100 passes have run.
                const int maxIterations = 100;
                int iterations = 0;
                double inflationTargetAmmount = datosProcesados.AmmountInflation;
                int months = data.Months;
                double aportacion = (inflationTargetAmmount / months) * manager.LoadValue("RescueValueTax");
                // AmmountInflation is reused to pass the trial contribution, because
                // IteracionTablaInterna reads it as the first month's AportacionMensual; the real
                // target is kept in inflationTargetAmmount.
                datosProcesados.AmmountInflation = aportacion;
                //Evalua la tabla interna
                TablaInterna = this.IteracionTablaInterna(data, datosProcesados);
                double sumaFondos = TablaInterna.Filas.Last().SumaFondos;
                // A final SumaFondos of zero makes the ratio infinite, or NaN when the target is
                // also zero; a NaN fails both comparisons, so the loop does not run.
                double pivote = inflationTargetAmmount / sumaFondos;
                //se usa 0.0000001 en vez de cero para no depender de que no exite generalizacion en la vuelta de los decimales
                while (iterations < maxIterations && (1.000000001 < pivote || pivote < 0.999999999))
                {
                    iterations++;
                    // With a target of 1,000,000 and a final fund of 950,000, the pivot is about
                    // 1.0526, so the contribution grows by about 5.26% for the next pass.
                    aportacion = pivote * aportacion;
                    datosProcesados.AmmountInflation = aportacion;
                    //Evalua la tabla interna
                    TablaInterna = this.IteracionTablaInterna(data, datosProcesados);
                    sumaFondos = TablaInterna.Filas.Last().SumaFondos;
                    pivote = inflationTargetAmmount / sumaFondos;
                }
                // On exit, AmmountInflation holds the solved monthly contribution, which callers
                // see through ProcessedData.
                datosProcesados.AmmountInflation = aportacion;
            }
            ResultModel resultado = new ResultModel();
            //se evaluan las filas que se desplegaran en el grid

            resultado.GridItems = new GridItem[TablaInterna.Filas.Length / 12];
            // One GridItem is built per full twelve-month block. Months is Years times 12, so
            // there is one row per year of the term.
            int count = 0;
            while (count < resultado.GridItems.Length)
            {
                int year = count + 1;
                resultado.GridItems[count] = new GridItem();
                resultado.GridItems[count].Year = year;
                resultado.GridItems[count].Age = data.Age + count;
                //solo se suma a las filas que se le abono en forma extraordinaria, luego se suma a las filas que se le abono de forma mensual.
                resultado.GridItems[count].YearlyFee = TablaInterna.Filas.Where(f => f.Anio == year).Sum(f => f.AportacionAdicional) + TablaInterna.Filas.Where(f => f.Anio == year).Sum(f => f.AportacionMensual);
                // Contributions only change at year boundaries, so the first row of the year gives
                // that year's monthly fee.
                resultado.GridItems[count].MonthlyFee = TablaInterna.Filas.Where(f => f.Anio == year).First().AportacionMensual;
                // A running total of yearly fees; year 1 includes the initial contribution, which
                // enters as AportacionAdicional in the first month.
                resultado.GridItems[count].AccumulatedFee = count == 0 ? resultado.GridItems[count].YearlyFee : resultado.GridItems[count].YearlyFee + resultado.GridItems[count - 1].AccumulatedFee;
                resultado.GridItems[count].FundValue = TablaInterna.Filas.Where(f => f.Anio == year).Last().SumaFondos;
                // Only the committed fund is multiplied by the cancellation factor; the additional
                // fund is added in full.
                resultado.GridItems[count].RescueValue = this.FindInCancelationMatrix(resultado.GridItems[count].Year, data.Years) * TablaInterna.Filas.Where(f => f.Anio == year).Last().FondoFinal
                                                            + TablaInterna.Filas.Where(f => f.Anio == year).Last().FondoFinalAdicional;
                if (data.Deductible > 0)
                {
                    // This is set only when there is a tax deduction; otherwise it stays at its
                    // default. Below ChargeAgeLimit the rescue value is multiplied by
                    // RescueValueTax, and at or above it the value is kept.
                    resultado.GridItems[count].RescueValueAfterTaxes = resultado.GridItems[count].Age >= manager.LoadValue("ChargeAgeLimit") ? resultado.GridItems[count].RescueValue : resultado.GridItems[count].RescueValue * manager.LoadValue("RescueValueTax");
                }
                double aportationWithoutExtras = TablaInterna.Filas.Where(f => f.Anio == year).Sum(f => f.AportacionParaFondo);
                // The benefit is the smaller of the year's contributions times the retention rate
                // and the deductible cap, inflated yearly, times the same rate. With 60,000 paid,
                // a cap of 100,000 and a rate of 0.3, the result is min(18,000, 30,000) = 18,000.
                resultado.GridItems[count].BenefitDeductible = Math.Min( aportationWithoutExtras * data.RetentionRate,
                    data.ConstantDeductible * Math.Pow(1 + datosProcesados.InflacionComprometidas, year - 1) * data.RetentionRate);
                double previousReturnDeductible = count == 0 ? 0 : resultado.GridItems[count - 1].InvertedBenefitDeductible;
                // The prior balance plus this year's benefit grows by the stability rate less the
                // additional charge; with 0 prior, 18,000 benefit, 0.06 and 0.01, this gives
                // 18,900.
                resultado.GridItems[count].InvertedBenefitDeductible = previousReturnDeductible + resultado.GridItems[count].BenefitDeductible
                    + (previousReturnDeductible + resultado.GridItems[count].BenefitDeductible) * datosProcesados.TasaEstabilidadFija
                    - (previousReturnDeductible + resultado.GridItems[count].BenefitDeductible) * datosProcesados.CargoAdicionales;
                count++;
            }

            double maxEnsuredAmmount = manager.LoadValue("MaxEnsuredAmmount");
            // Insured years are the fewest of years left to the special age limit, the special
            // years limit and the term; an age past that limit makes the value zero or negative.
            int ensuredYears = Math.Min(Math.Min(datosProcesados.SpecialAgeLimit - data.Age, datosProcesados.SpecialYearsLimit), data.Years);
            // The starting insured amount is the insured years times twelve first-year monthly
            // fees times 1.15, capped at MaxEnsuredAmmount.
            datosProcesados.InitialEnsuredAmmount = ensuredYears * 12 * resultado.GridItems.First().MonthlyFee * 1.15;
            if (datosProcesados.InitialEnsuredAmmount > maxEnsuredAmmount)
                datosProcesados.InitialEnsuredAmmount = maxEnsuredAmmount;
            count = 0;
            while (count < resultado.GridItems.Length)
            {
                int year = count + 1;
                // Despite its name, this counts insured years left, including the current one, and
                // is floored at zero; it is multiplied by 12 below.
                int monthsRemaining = ensuredYears - year + 1;
                monthsRemaining = Math.Max(0, monthsRemaining);
                // With a zero monthly increment rate, the base is the fixed initial insured amount
                // less fees paid net of the initial contribution. Otherwise it is the remaining
                // years of fees times 1.15 less one year of fees.
                double ensuredFromMonths = data.InflationMonthlyValueByInflationMode() == 0 ? datosProcesados.InitialEnsuredAmmount : monthsRemaining * 12 * resultado.GridItems[count].MonthlyFee * 1.15;
                double ensuredFromFunds = data.InflationMonthlyValueByInflationMode() == 0 ? resultado.GridItems[count].AccumulatedFee - data.InitialContribution : 12 * resultado.GridItems[count].MonthlyFee;
                // Once no insured years remain, the base drops to zero before the fees are
                // subtracted, so it can go negative.
                ensuredFromMonths = (monthsRemaining == 0 ? 0 : ensuredFromMonths) - ensuredFromFunds;
                // The floor is 1% of the committed fund at year end; the larger value wins, and
                // the result is capped at MaxEnsuredAmmount.
                ensuredFromFunds = TablaInterna.Filas.Where(f => f.Anio == year).Last().FondoFinal * 0.01;
                double ensuredAmmount = Math.Max(ensuredFromMonths, ensuredFromFunds);
                resultado.GridItems[count].EnsuredAmmount = Math.Min(ensuredAmmount, maxEnsuredAmmount);
                resultado.GridItems[count].DeathBenefit = resultado.GridItems[count].FundValue + resultado.GridItems[count].EnsuredAmmount;
                count++;
            }

            //se evalua un fila extra para que muestra timepo y edad
            if (resultado.GridItems.Length <= 10)
            {
                // For terms of ten years or fewer, an extra row shows the position at the end of
                // the term, built from the last yearly row.
                count = resultado.GridItems.Length - 1;
                resultado.ExtraRow = new GridItem();
                resultado.ExtraRow.Year = -1;
                resultado.ExtraRow.YearMessage = "";
                resultado.ExtraRow.Age = -1;
                resultado.ExtraRow.AgeMessage = "";
                resultado.ExtraRow.YearlyFee = 0;
                resultado.ExtraRow.YearlyFeeMessage = "Cumplido el Plazo";
                resultado.ExtraRow.MonthlyFee = 0;
                resultado.ExtraRow.AccumulatedFee = resultado.GridItems[count].AccumulatedFee;
                resultado.ExtraRow.FundValue = resultado.GridItems[count].FundValue;
                // At the end of the term, the rescue value is the full fund value, with no
                // cancellation factor.
                resultado.ExtraRow.RescueValue = resultado.GridItems[count].FundValue;
                // Age + 1 is the age after the last policy year, compared against ChargeAgeLimit.
                resultado.ExtraRow.RescueValueAfterTaxes = resultado.GridItems[count].Age + 1 >= manager.LoadValue("ChargeAgeLimit") ? resultado.ExtraRow.RescueValue : resultado.ExtraRow.RescueValue * manager.LoadValue("RescueValueTax");
                resultado.ExtraRow.BenefitDeductible = 0;
                resultado.ExtraRow.InvertedBenefitDeductible = resultado.GridItems[count].InvertedBenefitDeductible;
                resultado.ExtraRow.EnsuredAmmount = 0;
                // The end-of-term death benefit is the fund plus 1% of it, matching the 1% floor
                // used in the yearly rows.
                resultado.ExtraRow.DeathBenefit = resultado.ExtraRow.FundValue + resultado.ExtraRow.FundValue * 0.01;
            }

            resultado.ProcessedData = datosProcesados;
            return resultado;
        }
        /// <summary>
        /// Iteracions the tabla interna.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="datosProcesados">The datos procesados.</param>
        private InternalTable IteracionTablaInterna(InternalDataMonthly data, ProcessedDataMonthly datosProcesados)
        {
            // Builds one row per month from the processed rates; the first row is set apart
            // because it has no previous row, so data.Months must be at least 1.
            InternalTable tabla = new InternalTable();
            tabla.Filas = new InternalRow[data.Months];

            tabla.Filas[0] = new InternalRow();
            tabla.Filas[0].Mes = 1;
            tabla.Filas[0].Anio = 1;
            // The initial contribution enters only here and feeds only the additional fund, after
            // IVAAdicionales is subtracted below.
            tabla.Filas[0].AportacionAdicional = data.InitialContribution; // CASO 2005
            tabla.Filas[0].AportacionMensual = datosProcesados.AmmountInflation;
            // No fixed charge applies in the first month, and the whole monthly contribution goes
            // into the committed fund.
            tabla.Filas[0].CargoFijo = 0; // caso 2006
            tabla.Filas[0].AportacionParaFondo = tabla.Filas[0].AportacionMensual;

            tabla.Filas[0].FondoInicio = tabla.Filas[0].AportacionParaFondo;
            tabla.Filas[0].InteresesGanados = tabla.Filas[0].FondoInicio * datosProcesados.TasaInvComprometidasMensual;

            //indica si el anio es mayor a los limites para aplicar el cargo comprometido especial
            bool isGreaterThanLimit = tabla.Filas[0].Anio > datosProcesados.SpecialYearsLimit || data.Age + tabla.Filas[0].Anio - 1 > datosProcesados.SpecialAgeLimit;
            // The special charge applies once the policy year exceeds SpecialYearsLimit or the age
            // in that year exceeds SpecialAgeLimit. For entry age 60 and limit 64, year 5 is age
            // 64 at the normal rate, and year 6 is age 65 at the special rate.
            tabla.Filas[0].CargoFondo = (tabla.Filas[0].FondoInicio + tabla.Filas[0].InteresesGanados) * (isGreaterThanLimit ? datosProcesados.CargoComprometidasEspecialMensual : datosProcesados.CargoComprometidasMensual);


            // The committed fund ends the month at start plus interest, less the percentage charge
            // and the fixed charge.
            tabla.Filas[0].FondoFinal = tabla.Filas[0].FondoInicio + tabla.Filas[0].InteresesGanados - tabla.Filas[0].CargoFondo - tabla.Filas[0].CargoFijo;


            tabla.Filas[0].FondoInicioAdicional = tabla.Filas[0].AportacionAdicional - (tabla.Filas[0].AportacionAdicional * datosProcesados.IVAAdicionales);
            tabla.Filas[0].InteresesGanadosAdicional = tabla.Filas[0].FondoInicioAdicional * datosProcesados.TasaInvAdicionalesMensual;
            tabla.Filas[0].CargoFondoAdicional = (tabla.Filas[0].FondoInicioAdicional + tabla.Filas[0].InteresesGanadosAdicional) * datosProcesados.CargoAdicionalesMensual;
            tabla.Filas[0].FondoFinalAdicional = tabla.Filas[0].FondoInicioAdicional + tabla.Filas[0].InteresesGanadosAdicional - tabla.Filas[0].CargoFondoAdicional;

            tabla.Filas[0].SumaFondos = tabla.Filas[0].FondoFinal + tabla.Filas[0].FondoFinalAdicional;

            for (int i = 1; i < tabla.Filas.Length; i++)
            {
                tabla.Filas[i] = new InternalRow();

                tabla.Filas[i].Mes = tabla.Filas[i - 1].Mes + 1;
                tabla.Filas[i].Anio = tabla.Filas[i - 1].Anio;
                // Row 12 has Mes 12; row 13 computes Mes 13, which rolls over to Mes 1 and Anio 2.
                if (tabla.Filas[i].Mes == 13)
                {
                    tabla.Filas[i].Anio++;
                    tabla.Filas[i].Mes = 1;
                }
                tabla.Filas[i].AportacionAdicional = 0; // caso 2006
                // The contribution steps up once per year: with 1,000 and a rate of 0.05, year 3
                // pays 1,000 × 1.05² = 1,102.50 each month.
                tabla.Filas[i].AportacionMensual = tabla.Filas[0].AportacionMensual * Math.Pow(1 + data.InflationMonthlyValueByInflationMode(), tabla.Filas[i].Anio - 1); // CASO 2006
                // The fixed yearly cost is charged only in month 12 and is inflated by
                // InflacionComprometidas for each completed year.
                tabla.Filas[i].CargoFijo = tabla.Filas[i].Mes == 12 ? datosProcesados.YearlyFixedCost * Math.Pow(1 + datosProcesados.InflacionComprometidas, tabla.Filas[i].Anio - 1) : 0; // CASO 2005 SE PONE EN EL MES 12
                tabla.Filas[i].AportacionParaFondo = tabla.Filas[i].AportacionMensual;


                tabla.Filas[i].FondoInicio = tabla.Filas[i].AportacionParaFondo + tabla.Filas[i - 1].FondoFinal;
                tabla.Filas[i].InteresesGanados = tabla.Filas[i].FondoInicio * datosProcesados.TasaInvComprometidasMensual;

                //indica si el anio es mayor a los limites para aplicar el cargo comprometido especial
                isGreaterThanLimit = tabla.Filas[i].Anio > datosProcesados.SpecialYearsLimit || data.Age + tabla.Filas[i].Anio - 1 > datosProcesados.SpecialAgeLimit;
                tabla.Filas[i].CargoFondo = (tabla.Filas[i].FondoInicio + tabla.Filas[i].InteresesGanados) * (isGreaterThanLimit ? datosProcesados.CargoComprometidasEspecialMensual : datosProcesados.CargoComprometidasMensual);

                tabla.Filas[i].FondoFinal = tabla.Filas[i].FondoInicio + tabla.Filas[i].InteresesGanados - tabla.Filas[i].CargoFondo - tabla.Filas[i].CargoFijo;


                // The additional fund only carries its previous balance forward, so after month 1
                // it changes only through interest and charges.
                tabla.Filas[i].FondoInicioAdicional = tabla.Filas[i - 1].FondoFinalAdicional;
                tabla.Filas[i].InteresesGanadosAdicional = tabla.Filas[i].FondoInicioAdicional * datosProcesados.TasaInvAdicionalesMensual;
                tabla.Filas[i].CargoFondoAdicional = (tabla.Filas[i].FondoInicioAdicional + tabla.Filas[i].InteresesGanadosAdicional) * datosProcesados.CargoAdicionalesMensual;
                tabla.Filas[i].FondoFinalAdicional = tabla.Filas[i].FondoInicioAdicional + tabla.Filas[i].InteresesGanadosAdicional - tabla.Filas[i].CargoFondoAdicional;

                // The final row's SumaFondos is what the target-amount loop in Evaluate compares
                // against the target.
                tabla.Filas[i].SumaFondos = tabla.Filas[i].FondoFinal + tabla.Filas[i].FondoFinalAdicional;
            }


            return tabla;
        }
        /// <summary>
        /// Finds the in cancelation matrix.
        /// </summary>
        /// <param name="currentYear">The current year.</param>
        /// <param name="years">The years.</param>
        /// <returns></returns>
        private double FindInCancelationMatrix(int currentYear, int years)
        {
            //si el current mes esta mal hecho, se trunca el mes actual a 11 porque es el ultimo indice en arreglo
            currentYear = currentYear > 11 ? 11 : currentYear;

            // Terms under 5 years use column 0, terms of 5 to 10 use columns 0 to 5, and longer
            // terms use column 5; terms of 4 and 5 years share column 0.
            int yearCol = 0;
            if (years >= 5 && years <= 10)
                yearCol = years - 5;
            else if (years > 10)
                yearCol = 5;
            // Policy years above 11 are capped at 11, so rows 0 to 10 are used; year 15 with an
            // 8-year term reads row 10, column 3.
            return CancelationMatrix[currentYear - 1, yearCol];
        }

    }
}
