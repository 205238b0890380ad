using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using WDDM;
using WDLocale;

namespace QuateLix.Controls
{
    /// <summary>
    /// A drive (or this computer) as a page shows it: its radio button, its partitions to pick
    /// from and its capacity gauge; a locked or unpartitioned drive shows a message in place of
    /// the gauge. The first partition is picked when nothing is.
    /// </summary>
    public partial class DiskGaugeStack : UserControl
    {
        private ValraVex _drive;
        private ICollection<PartitionInfo> _drivePartitions;
        private PartitionInfo _selectedPartition;
        private bool _isLocked;

        public DiskGaugeStack()
        {
            InitializeComponent();
            PART_Partitions.SelectionChanged += OnPartitionsSelectionChanged;
            DrivePartitions = new ObservableCollection<PartitionInfo>();
        }

        #region Properties

        public DriveRadioButton RadioButton
        {
            get { return PART_RadioButton; }
        }

        public ComboBox Partitions
        {
            get { return PART_Partitions; }
        }

        public DiskGauge Gauge
        {
            get { return PART_Gauge; }
        }

        /// <summary>
        /// The drive shown; setting it lists its partitions and shows whether it is locked or has
        /// no partition. Safe to read from any thread.
        /// </summary>
        public ValraVex Drive
        {
            get { return _drive; }
            set
            {
                _drive = value;
                if (value != null)
                {
                    DrivePartitions = value.Partitions;
                    _isLocked = value.IsDriveLocked;
                    IsUnpartitioned = (0 == value.Partitions.Count);
                }
            }
        }

        /// <summary>
        /// The partitions the list offers.
        /// </summary>
        public ICollection<PartitionInfo> DrivePartitions
        {
            get { return _drivePartitions; }
            set
            {
                INotifyCollectionChanged old = _drivePartitions as INotifyCollectionChanged;
                if (old != null)
                {
                    old.CollectionChanged -= OnDrivePartitionsChanged;
                }

                _drivePartitions = value;
                PART_Partitions.ItemsSource = value;

                INotifyCollectionChanged changing = value as INotifyCollectionChanged;
                if (changing != null)
                {
                    changing.CollectionChanged += OnDrivePartitionsChanged;
                }
                SelectFirstPartition();
            }
        }

        /// <summary>
        /// The partition picked in the list. Safe to read from any thread.
        /// </summary>
        public PartitionInfo SelectedPartition
        {
            get { return _selectedPartition; }
        }

        public string FriendlyName
        {
            get { return PART_FriendlyName.Text; }
            set
            {
                PART_FriendlyName.Text = value;
                PART_FriendlyName.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public bool IsLocked
        {
            get { return _isLocked; }
            set
            {
                _isLocked = value;
                SetVisibilityOfMutuallyExclusiveContent();
            }
        }

        public bool IsUnpartitioned
        {
            get { return PART_Gauge.IsUnpartitioned; }
            set
            {
                PART_Gauge.IsUnpartitioned = value;
                SetVisibilityOfMutuallyExclusiveContent();
            }
        }

        public int PartitionAutomationId { get; set; }

        public Visibility PartitionVisibility
        {
            get { return PART_Partitions.Visibility; }
            set { PART_Partitions.Visibility = value; }
        }

        #endregion Properties

        #region Methods

        public void AddPartition(string label, string volume)
        {
            PartitionInfo partition = new PartitionInfo();
            partition.Label = label;
            partition.Volume = volume;
            DrivePartitions.Add(partition);
        }

        /// <summary>
        /// Shows either the gauge, or the message of a locked drive, or that of a drive without
        /// a partition.
        /// </summary>
        public void SetVisibilityOfMutuallyExclusiveContent()
        {
            if (IsLocked)
            {
                PART_Message.Text = string.Format("{0}\n{1}",
                                                  LocaleMgr.Instance.LookupString("HOME_LABEL_DRIVEISLOCKED"),
                                                  LocaleMgr.Instance.LookupString("HOME_LABEL_CLICKTOUNLOCK"));
            }
            else if (IsUnpartitioned)
            {
                PART_Message.Text = LocaleMgr.Instance.LookupString("HOME_LABEL_NOPARTITIONFOUND");
            }

            bool message = IsLocked || IsUnpartitioned;
            PART_Message.Visibility = message ? Visibility.Visible : Visibility.Collapsed;
            PART_Gauge.Visibility = message ? Visibility.Collapsed : Visibility.Visible;
        }

        private void SelectFirstPartition()
        {
            if (PART_Partitions.SelectedIndex < 0 && PART_Partitions.Items.Count > 0)
            {
                PART_Partitions.SelectedIndex = 0;
            }
        }

        private void OnDrivePartitionsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SelectFirstPartition();
        }

        private void OnPartitionsSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            _selectedPartition = PART_Partitions.SelectedItem as PartitionInfo;
        }

        #endregion Methods
    }
}
