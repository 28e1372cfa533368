using System;
using System.Linq;
using System.Windows.Controls;

using GARVAVIK.Cotizador.Win.Controls;

namespace GARVAVIK.Cotizador.Win.Models
{
    /// <summary>
    /// Util class has methods to help with controls and parameters extraction.
    /// </summary>
    public static class Util
    {
        #region Get

        /// <summary>
        /// Get text from the specified text box.
        /// </summary>
        /// <param name="textBox">Text Box to read from.</param>
        /// <returns>Trimed text of the text box.</returns>
        public static string GetText(this TextBox textBox)
        {
            // Null or empty text gives string.Empty; any other text is trimmed.
            return string.IsNullOrEmpty(textBox.Text) ? string.Empty : textBox.Text.Trim();
        }

        /// <summary>
        /// Get double from the specified text box.
        /// </summary>
        /// <param name="textBox">Text Box to read from.</param>
        /// <returns>Double equal to the text box or 0 value if fails (Ex. invalid number, empty text box, etc).</returns>
        public static double GetDouble(TextBox textBox)
        {
            double number = 0;
            // Parses with the current culture, unlike the invariant parsing of configured values.
            // The same text can therefore read differently on another machine.
            Double.TryParse(textBox.Text, out number);
            return number;
        }

        /// <summary>
        /// Get bool value from combo box.
        /// </summary>
        /// <param name="comboBox">Combo box to get string from.</param>
        /// <returns>Value of the combo box.</returns>
        public static bool GetBool(this ComboBox comboBox)
        {
            // The Tag must be exactly the type cast to, since a boxed int will not unbox as
            // double. A combo with no selection throws here.
            ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
            return (bool)item.Tag;
        }

        /// <summary>
        /// Get int value from combo box.
        /// </summary>
        /// <param name="comboBox">Combo box to get string from.</param>
        /// <returns>Value of the combo box.</returns>
        public static int GetInt(ComboBox comboBox)
        {
            // Suits LoadItemsValue lists, whose Tags are int. LoadItemsKeyValue lists need
            // GetDouble.
            ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
            return (int)item.Tag;
        }

        /// <summary>
        /// Get double value from combo box.
        /// </summary>
        /// <param name="comboBox">Combo box to get string from.</param>
        /// <returns>Value of the combo box.</returns>
        public static double GetDouble(this ComboBox comboBox)
        {
            ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
            return (double)item.Tag;
        }

        /// <summary>
        /// Get a saving mode from combo box.
        /// </summary>
        /// <param name="comboBox">Combo box to get string from.</param>
        /// <returns>Value of the combo box.</returns>
        public static SavingModeEnum GetSavingMode(this ComboBox comboBox)
        {
            ComboBoxItem item = comboBox.SelectedItem as ComboBoxItem;
            return (SavingModeEnum)item.Tag;
        }

        /// <summary>
        /// Get date from date picker.
        /// </summary>
        /// <param name="datePicker">Date picker to get the date from.</param>
        /// <returns>Value of date picker.</returns>
        public static DateTime GetDate(DatePicker datePicker)
        {
            // Without a selection this returns today's date with no time part.
            return datePicker.SelectedDate.HasValue ? datePicker.SelectedDate.Value : DateTime.Now.Date;
        }

        /// <summary>
        /// Get date from custom date picker.
        /// </summary>
        /// <param name="datePicker">Date picker to get the date from.</param>
        /// <returns>Value of date picker.</returns>
        public static DateTime GetDate(CustomDatePicker datePicker)
        {
            // This value is already clamped to a valid day by the picker.
            return datePicker.SelectedDate;
        }

        /// <summary>
        /// Find the index of the item that contains the specified value.
        /// </summary>
        /// <param name="comboBox">Comboo box reference.</param>
        /// <param name="value">Value to search.</param>
        /// <returns>Index of the value, 0 if doesn't found.</returns>
        public static int GetIndex(ComboBox comboBox, int value)
        {
            // The first match wins. A miss also returns 0, which looks the same as a match at the
            // first item.
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                ComboBoxItem item = comboBox.Items[i] as ComboBoxItem;
                if ((int)item.Tag == value)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Find the index of the item that contains the specified multiple.
        /// </summary>
        /// <param name="comboBox">Combo box reference.</param>
        /// <param name="value">Multiple to search.</param>
        /// <returns>Index of the multiple, 0 if doesn't found.</returns>
        public static int GetIndex(this ComboBox comboBox, double value)
        {
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                ComboBoxItem item = comboBox.Items[i] as ComboBoxItem;
                // Exact double comparison, so the value must come from the same source as the
                // Tags.
                if ((double)item.Tag == value)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Find the index of the item that contains the specified bool.
        /// </summary>
        /// <param name="comboBox">Combo box reference.</param>
        /// <param name="value">bool to search.</param>
        /// <returns>Index of the bool, 0 if doesn't found.</returns>
        public static int GetIndex(this ComboBox comboBox, bool value)
        {
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                ComboBoxItem item = comboBox.Items[i] as ComboBoxItem;
                if ((bool)item.Tag == value)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same search rules as the other GetIndex overloads, for SavingModeEnum Tags.
        /// </summary>
        public static int GetIndex(this ComboBox comboBox, SavingModeEnum value)
        {
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                ComboBoxItem item = comboBox.Items[i] as ComboBoxItem;
                if ((SavingModeEnum)item.Tag == value)
                {
                    return i;
                }
            }

            return 0;
        }
        #endregion
    }
}
