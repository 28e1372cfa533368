/*
 * Holds the rows of one calculation table and renders them as text. Each row's own ToString is
 * appended in array order.
 */
using GARVAVIK.Cotizador.Win.Models;

namespace GARVAVIK.Cotizador.Win.Managers
{
    public class InternalTable
    {
        /// <summary>
        /// Gets or sets the filas.
        /// </summary>
        /// <value>
        /// The filas.
        /// </value>
        public InternalRow[] Filas { get; set; }

        #region table

        public override string ToString()
        {
            string output = "";
            // Filas must be set before calling ToString: a null array throws here, and an empty
            // array yields an empty string.
            for (int fila = 0; fila < Filas.Length; fila++)
            {
                output += Filas[fila].ToString();
            }
            return output;
        }

        #endregion
    }
}
