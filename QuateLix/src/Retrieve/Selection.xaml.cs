/*
 * A WPF user control that shows the items of a RetrieveLogic instance in a list view and keeps
 * that list in step with it. Setting Information moves the PropertyChanged subscription to the new
 * instance. A "CheckChanged" notification refreshes the list and resets the retrieve counters and
 * status banners. Double-clicking a row toggles its expansion, and the search box applies or
 * clears a filter when Return is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Interaction logic for Selection.xaml
    /// </summary>
    public partial class Selection : UserControl
    {
        private RetrieveLogic _information;

        //
        // Properties
        //

        public RetrieveLogic Information
        {
            get { return _information; }
            set
            {
                // Unsubscribing before the swap stops a replaced instance from still calling this
                // control; assigning the same instance again unsubscribes and resubscribes it, so
                // the handler is never attached twice.
                if (Information != null)
                    Information.PropertyChanged -= OnPropertyChanged;

                _information = value;

                if (Information != null)
                    Information.PropertyChanged += OnPropertyChanged;
            }
        }

        //
        // Constructors
        //

        public Selection()
            : base()
        {
            InitializeComponent();
        }

        //
        // Methods
        //

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        private void OnDoubleClickItem(Object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ListView lv = sender as ListView;
            // Toggling acts only when exactly one row is selected.
            if (lv.SelectedItems.Count != 1)
                return;

            UIElement uiElement = e.MouseDevice.DirectlyOver as System.Windows.UIElement;
            // The container can be null when the row has not been generated, which the null check
            // below covers.
            ListViewItem lvi = lv.ItemContainerGenerator.ContainerFromIndex(lv.SelectedIndex) as ListViewItem;

            if (null != lvi)
            {
                // This requires the double-click to land inside the selected row, so clicks
                // elsewhere in the list do not toggle that row.
                if (uiElement.IsDescendantOf(lvi))
                {
                    RetrieveItem item = lvi.Content as RetrieveItem;
                    if (item != null && item.IsExpandable)
                       item.IsExpanded = !item.IsExpanded;
                }
            }
        }

        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CheckChanged":
                    // Refresh re-reads the items so that changed check states are redrawn.
                    PART_ListView.Items.Refresh();

                    // Results from an earlier retrieve no longer match the new selection, so the
                    // counts, message and banners go back to their initial state.
                    Information.FilesRetrieved = 0;
                    Information.BytesRetrieved = 0;
                    Information.Notification = String.Format(WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_SELECTCONTENTTORETRIEVE"), Information.DestinationLabel);
                    Information.WarningVisiblity = Visibility.Collapsed;
                    Information.SuccessVisiblity = Visibility.Collapsed;
                    break;
            }
        }

        #region EventHandlers
        //
        // EventHandlers
        //

        private void OnSearchKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            switch (e.Key)
            {
                case System.Windows.Input.Key.Return:
                    e.Handled = true;

                    TextBox tb = sender as TextBox;
                    if (tb != null)
                    {
                        // Empty text returns to the list view without applying a filter.
                        if (String.IsNullOrEmpty(tb.Text))
                            Information.IsListView = true;
                        else
                        {
                            if (Information.IsListView)
                                Information.IsListView = false;
                            // Pushing the text into its bound source first means ApplyFilter works
                            // on what was just typed.
                            BindingExpression expression = tb.GetBindingExpression(TextBox.TextProperty);
                            if (expression != null)
                                expression.UpdateSource();
                            Information.ApplyFilter();
                        }
                    }
                    break;
            }
        }

        private void OnSearchClearClick(object sender, RoutedEventArgs e)
        {
            // The filter text is cleared before CancelFilter runs.
            Information.Filter = String.Empty;
            Information.CancelFilter();
        }
        #endregion
    }
}
