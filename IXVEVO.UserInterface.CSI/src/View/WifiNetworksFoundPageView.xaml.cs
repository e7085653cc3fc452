/*
 * Code-behind for a user control that resizes each GridView column to fit its content whenever the
 * list selection changes. The selection handler finds the list's GridView and passes it to
 * ResetColumnWidths.
 */
using IXVEVO.UserInterface.CSI.Localization;
using System.Windows;
using System.Windows.Controls;

namespace IXVEVO.UserInterface.CSI.View
{
    /// <summary>
    /// Interaction logic for WifiNetworksFoundPageView.xaml
    /// </summary>
    public partial class WifiNetworksFoundPageView : UserControl
    {
        public WifiNetworksFoundPageView()
        {
            InitializeComponent();
        }

        private void ListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender != null)
            {
                ListView lv = sender as ListView;
                if (lv != null)
                {
                    GridView gv = lv.View as GridView;
                    if (gv != null)
                    {
                        ResetColumnWidths(gv);
                    }
                }
            }
        }

        public void ResetColumnWidths(GridView gridView)
        {

            if (gridView != null)
            {
                foreach (var column in gridView.Columns)
                {
                    // Setting a width to NaN only re-runs auto-sizing when the value actually
                    // changes. So an already auto-sized column is first pinned to its rendered
                    // width, then set back to NaN to force a new measure.
                    if (double.IsNaN(column.Width))
                        column.Width = column.ActualWidth;
                    column.Width = double.NaN;
                }
            }
        }

    }
}
