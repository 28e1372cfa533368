/*
 * Fills three combo boxes with days 1 to 31, Spanish month names tagged 1 to 12, and the years
 * from 1930 to the current year, and reads or writes a DateTime through their integer Tags. The
 * getter clamps the day to the length of the chosen month. The setter selects the items whose tags
 * match. When the day box loses focus, an overlong day is written back through the setter, so the
 * visible day matches the clamped date.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace GARVAVIK.Cotizador.Win.Controls
{
    /// <summary>
    /// Interaction logic for CustomDatePicker.xaml
    /// </summary>
    public partial class CustomDatePicker : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomDatePicker"/> class.
        /// </summary>
        public CustomDatePicker()
        {
            // InitializeComponent must run before the loops below, because it creates cmbDay,
            // cmbMonth and cmbYear from the XAML.
            this.InitializeComponent();
            for(int i=1;i<=31;i++)
                this.cmbDay.Items.Add(new ComboBoxItem { Tag=i, Content=i });

            // Only the Tag takes part in date arithmetic; the Spanish name in Content is display
            // text.
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag=1, Content = "Enero" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 2, Content = "Febrero" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 3, Content = "Marzo" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 4, Content = "Abril" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 5, Content = "Mayo" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 6, Content = "Junio" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 7, Content = "Julio" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 8, Content = "Agosto" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 9, Content = "Septiembre" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 10, Content = "Octubre" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 11, Content = "Noviembre" });
            this.cmbMonth.Items.Add(new ComboBoxItem { Tag = 12, Content = "Diciembre" });


            // The upper bound is read once, at construction, so the newest selectable year is the
            // one current when the control was built.
            for(int i=1930;i<=DateTime.Now.Year;i++)
                this.cmbYear.Items.Add(new ComboBoxItem { Tag = i, Content = i });

            // Selecting the first item in each box makes SelectedItem non-null, so the casts in
            // SelectedDate and cmbDay_LostFocus do not fail before the user picks anything.
            this.cmbDay.SelectedIndex = 0;
            this.cmbMonth.SelectedIndex = 0;
            this.cmbYear.SelectedIndex = 0;
        }

        /// <summary>
        /// Gets or sets the selected date.
        /// </summary>
        /// <value>
        /// The selected date.
        /// </value>
        public DateTime SelectedDate
        {
            get
            {
                int year = (int)((ComboBoxItem)this.cmbYear.SelectedItem).Tag;
                int month = (int)((ComboBoxItem)this.cmbMonth.SelectedItem).Tag;
                int day = (int)((ComboBoxItem)this.cmbDay.SelectedItem).Tag;

                // The day is clamped instead of letting DateTime throw: day 31 with February of a
                // non-leap year gives DaysInMonth 28, so the result is the 28th.
                return new DateTime(year, month, Math.Min(day, DateTime.DaysInMonth(year, month)));
            }
            set
            {
                
                // The setter scans each list for the matching Tag; if a value's year is outside
                // the list, that box keeps its previous selection.
                for(int i=0;i<this.cmbYear.Items.Count;i++)
                {
                    ComboBoxItem item = this.cmbYear.Items[i] as ComboBoxItem;
                    if ((int)item.Tag == value.Year)
                        this.cmbYear.SelectedIndex = i;
                }

                for (int i = 0; i < this.cmbMonth.Items.Count; i++)
                {
                    ComboBoxItem item = this.cmbMonth.Items[i] as ComboBoxItem;
                    if ((int)item.Tag == value.Month)
                        this.cmbMonth.SelectedIndex = i;
                }
                
                
                for (int i = 0; i < this.cmbDay.Items.Count; i++)
                {
                    ComboBoxItem item = this.cmbDay.Items[i] as ComboBoxItem;
                    if ((int)item.Tag == value.Day)
                        this.cmbDay.SelectedIndex = i;
                }
                
            }
        }

        private void cmbDay_LostFocus(object sender, RoutedEventArgs e)
        {
            int year = (int)((ComboBoxItem)this.cmbYear.SelectedItem).Tag;
            int month = (int)((ComboBoxItem)this.cmbMonth.SelectedItem).Tag;
            int day = (int)((ComboBoxItem)this.cmbDay.SelectedItem).Tag;

            // Only a day beyond the month's end is rewritten: day 30 in a leap-year February
            // becomes 29 through the setter. Changing the month or the year does not run this, but
            // the getter still clamps.
            if (DateTime.DaysInMonth(year, month) < day)
            {
                this.SelectedDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
            }
        }
    }
}
