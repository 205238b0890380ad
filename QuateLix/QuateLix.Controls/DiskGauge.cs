using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace QuateLix.Controls
{
    /// <summary>
    /// The capacity gauge of a drive: a bar of the used part of TotalCapacity, with the blocks
    /// (DiskGaugeContent) added to it listed below, the categories among them last.
    /// </summary>
    public class DiskGauge : Control
    {
        public static readonly DependencyProperty TotalCapacityProperty =
            DependencyProperty.Register("TotalCapacity", typeof(long), typeof(DiskGauge), new FrameworkPropertyMetadata(0L, OnCapacityChanged));

        public static readonly DependencyProperty FreeCapacityProperty =
            DependencyProperty.Register("FreeCapacity", typeof(long), typeof(DiskGauge), new FrameworkPropertyMetadata(0L, OnCapacityChanged));

        private readonly List<DiskGaugeContent> _blocks = new List<DiskGaugeContent>();
        private readonly List<bool> _isCategory = new List<bool>();
        private ProgressBar _capacity;
        private Panel _blockPanel;
        private Panel _categoryPanel;

        static DiskGauge()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DiskGauge), new FrameworkPropertyMetadata(typeof(DiskGauge)));
        }

        public long TotalCapacity
        {
            get { return (long)GetValue(TotalCapacityProperty); }
            set { SetValue(TotalCapacityProperty, value); }
        }

        public long FreeCapacity
        {
            get { return (long)GetValue(FreeCapacityProperty); }
            set { SetValue(FreeCapacityProperty, value); }
        }

        /// <summary>
        /// The drive has no volume (set through DiskGaugeStack.IsUnpartitioned).
        /// </summary>
        public bool IsUnpartitioned { get; set; }

        /// <summary>
        /// Every block added, in the order added.
        /// </summary>
        public IEnumerable<DiskGaugeContent> Categories
        {
            get { return _blocks; }
        }

        public void AddContent(DiskGaugeContent content)
        {
            AddContent(content, false);
        }

        /// <summary>
        /// Adds a block; a category goes with the other categories, below the blocks that are none.
        /// </summary>
        public void AddContent(DiskGaugeContent content, bool isCategory)
        {
            _blocks.Add(content);
            _isCategory.Add(isCategory);
            Place(content, isCategory);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _capacity = GetTemplateChild("PART_Capacity") as ProgressBar;
            _blockPanel = GetTemplateChild("PART_Contents") as Panel;
            _categoryPanel = GetTemplateChild("PART_Categories") as Panel;

            for (int i = 0; i < _blocks.Count; i++)
            {
                Place(_blocks[i], _isCategory[i]);
            }
            ShowCapacity();
        }

        private void Place(DiskGaugeContent content, bool isCategory)
        {
            Panel panel = isCategory ? _categoryPanel : _blockPanel;
            if (panel != null && !panel.Children.Contains(content))
            {
                panel.Children.Add(content);
            }
        }

        private void ShowCapacity()
        {
            if (_capacity != null)
            {
                _capacity.Maximum = TotalCapacity;
                _capacity.Value = TotalCapacity - FreeCapacity;
            }
        }

        private static void OnCapacityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DiskGauge)d).ShowCapacity();
        }
    }
}
