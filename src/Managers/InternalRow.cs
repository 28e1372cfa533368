using GARVAVIK.Cotizador.Win.Models;

namespace GARVAVIK.Cotizador.Win.Managers
{
    /// <summary>
    /// One month of the projection table. The fund columns come in two parallel sets: the base fund
    /// and the matching *Adicional fund.
    /// </summary>
    public class InternalRow
    {
        /// <summary>
        /// Gets or sets the mes.
        /// </summary>
        /// <value>
        /// The mes.
        /// </value>
        public int Mes { get; set; }
        /// <summary>
        /// Gets or sets the anio.
        /// </summary>
        /// <value>
        /// The anio.
        /// </value>
        public int Anio { get; set; }        
        /// <summary>
        /// Gets or sets the aportacion adicional.
        /// </summary>
        /// <value>
        /// The aportacion adicional.
        /// </value>
        public double AportacionAdicional { get; set; }
        /// <summary>
        /// Gets or sets the aportacion mensual.
        /// </summary>
        /// <value>
        /// The aportacion mensual.
        /// </value>
        public double AportacionMensual { get; set; }
        public double CargoFijo { get; set; }
        public double AportacionParaFondo { get; set; }
        public double FondoInicio { get; set; }
        public double InteresesGanados { get; set; }
        public double CargoFondo { get; set; }
        public double FondoFinal { get; set; }
        public double FondoInicioAdicional { get; set; }
        public double InteresesGanadosAdicional { get; set; }
        public double CargoFondoAdicional { get; set; }
        public double FondoFinalAdicional { get; set; }
        public double SumaFondos { get; set; }

        #region row

        /// <summary>
        /// Emits one tab-separated line that begins with a newline. Columns go Mes, Anio, then the
        /// amounts in declaration order, each with two decimals. Any header printed with this
        /// output must keep the same column order.
        /// </summary>
        public override string ToString()
        {
            return "\n\t" + Mes + "\t" + Anio + "\t" +
                AportacionAdicional.ToString("N2") + "\t" +
                AportacionMensual.ToString("N2") + "\t" +
                CargoFijo.ToString("N2") + "\t" +
                AportacionParaFondo.ToString("N2") + "\t" +
                FondoInicio.ToString("N2") + "\t" +
                InteresesGanados.ToString("N2") + "\t" +
                CargoFondo.ToString("N2") + "\t" +
                FondoFinal.ToString("N2") + "\t" +
                FondoInicioAdicional.ToString("N2") + "\t" +
                InteresesGanadosAdicional.ToString("N2") + "\t" +
                CargoFondoAdicional.ToString("N2") + "\t" +
                FondoFinalAdicional.ToString("N2") + "\t" +
                SumaFondos.ToString("N2");
        }

        #endregion       
    }
}
