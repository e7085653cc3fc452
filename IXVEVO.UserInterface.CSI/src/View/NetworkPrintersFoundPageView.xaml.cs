/*
 * WPF user control code-behind that refits list column widths whenever the selection changes. The
 * selection handler takes the sender's GridView, if the sender is a ListView that has one, and
 * passes it to ResetColumnWidths, which sets every column back to auto width so it is measured
 * again against the current rows.
 */
using System.Windows.Controls;
using System;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for NetworkPrintersFoundPageView.xaml
    /// </summary>
    public partial class NetworkPrintersFoundPageView : UserControl
    {
        public NetworkPrintersFoundPageView()
        {
            InitializeComponent();
        }

        // for resizing the widths of the columns
        // while this pattern is included with the GridView, it won't autosize widths
        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                var view = sender as ListView;
                if (view != null)
                {
                    var gridView = view.View as System.Windows.Controls.GridView;
                    if (gridView != null)
                    {
                        ResetColumnWidths(gridView);
                    }
                }
            }
        }

        /// <summary>
        /// Public and null-tolerant: a null gridView leaves everything unchanged.
        /// </summary>
        public void ResetColumnWidths(System.Windows.Controls.GridView gridView)
        {
            if (gridView != null)
            {
                foreach (GridViewColumn c in gridView.Columns)
                {
                    // An auto column first gets its measured width, so the following switch back
                    // to NaN is a real change and forces a new measurement.
                    if (double.IsNaN(c.Width))
                        c.Width = c.ActualWidth;
                    // Fixed widths are not kept: a column set to 120 also ends as NaN, which means
                    // auto width.
                    c.Width = Double.NaN;
                }
            }
        }
    }
}
