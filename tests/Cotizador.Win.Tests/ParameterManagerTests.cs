/*
 * Checks that ParameterManager gives an 11 by 6 cancellation matrix whose sampled cells and all-1
 * last row match fixed numbers, and that LoadValue returns two known numbers by key; the Settings
 * collection keeps it from running alongside the tests that rewrite the config file.
 */
using GARVAVIK.Cotizador.Win.Managers;
using Xunit;

namespace GARVAVIK.Cotizador.Win.Tests
{
    [Collection("Settings")]
    public class ParameterManagerTests
    {
        [Fact]
        public void LoadCancelationMatrix_ReadsElevenRowsOfSixPlanColumns()
        {
            double[,] matrix = new ParameterManager().LoadCancelationMatrix();

            Assert.Equal(11, matrix.GetLength(0));
            Assert.Equal(6, matrix.GetLength(1));
            Assert.Equal(0.70, matrix[0, 0]);
            Assert.Equal(0.45, matrix[0, 5]);
            Assert.Equal(1, matrix[4, 0]);
            Assert.Equal(0.90, matrix[9, 5]);
            for (int column = 0; column < 6; column++)
                Assert.Equal(1, matrix[10, column]);
        }

        [Fact]
        public void LoadValue_ParsesSettingsInInvariantCulture()
        {
            ParameterManager manager = new ParameterManager();

            Assert.Equal(80.60, manager.LoadValue("MinWageAmmount"));
            Assert.Equal(152000, manager.LoadValue("Art151Deductible"));
        }
    }
}
