using System.Windows;
using System.Windows.Controls;
using WDLocale;

namespace QuateLix.Controls
{
    /// <summary>
    /// One block of a DiskGauge: a category (Category is its locale key, CategoryID its id) with
    /// the bytes and files it holds and how many of them are backed up. It shows the category's
    /// text in the user's language.
    /// </summary>
    public class DiskGaugeContent : Control
    {
        public static readonly DependencyProperty CategoryProperty =
            DependencyProperty.Register("Category", typeof(string), typeof(DiskGaugeContent), new FrameworkPropertyMetadata(string.Empty, OnCategoryChanged));

        public static readonly DependencyProperty UsedCapacityProperty =
            DependencyProperty.Register("UsedCapacity", typeof(long), typeof(DiskGaugeContent), new FrameworkPropertyMetadata(0L));

        public static readonly DependencyProperty FilesProperty =
            DependencyProperty.Register("Files", typeof(long), typeof(DiskGaugeContent), new FrameworkPropertyMetadata(0L));

        public static readonly DependencyProperty FilesBackedUpProperty =
            DependencyProperty.Register("FilesBackedUp", typeof(long), typeof(DiskGaugeContent), new FrameworkPropertyMetadata(0L));

        public static readonly DependencyProperty BytesBackedUpProperty =
            DependencyProperty.Register("BytesBackedUp", typeof(long), typeof(DiskGaugeContent), new FrameworkPropertyMetadata(0L));

        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(DiskGaugeContent), new FrameworkPropertyMetadata(false));

        public static readonly DependencyProperty IsExcludedProperty =
            DependencyProperty.Register("IsExcluded", typeof(bool), typeof(DiskGaugeContent), new FrameworkPropertyMetadata(false));

        private TextBlock _categoryText;

        static DiskGaugeContent()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DiskGaugeContent), new FrameworkPropertyMetadata(typeof(DiskGaugeContent)));
        }

        public string CategoryID { get; set; }

        public string Category
        {
            get { return (string)GetValue(CategoryProperty); }
            set { SetValue(CategoryProperty, value); }
        }

        public long UsedCapacity
        {
            get { return (long)GetValue(UsedCapacityProperty); }
            set { SetValue(UsedCapacityProperty, value); }
        }

        public long Files
        {
            get { return (long)GetValue(FilesProperty); }
            set { SetValue(FilesProperty, value); }
        }

        public long FilesBackedUp
        {
            get { return (long)GetValue(FilesBackedUpProperty); }
            set { SetValue(FilesBackedUpProperty, value); }
        }

        public long BytesBackedUp
        {
            get { return (long)GetValue(BytesBackedUpProperty); }
            set { SetValue(BytesBackedUpProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsExcluded
        {
            get { return (bool)GetValue(IsExcludedProperty); }
            set { SetValue(IsExcludedProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _categoryText = GetTemplateChild("PART_Category") as TextBlock;
            ShowCategory();
        }

        private void ShowCategory()
        {
            if (_categoryText != null)
            {
                _categoryText.Text = string.IsNullOrEmpty(Category) ? string.Empty : LocaleMgr.Instance.LookupString(Category);
            }
        }

        private static void OnCategoryChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DiskGaugeContent)d).ShowCategory();
        }
    }
}
