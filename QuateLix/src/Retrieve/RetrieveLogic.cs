/*
 * Runs a stepwise retrieve flow as a bindable model: it lists the backup volumes found on
 * Destination, lets one be chosen, picks where its files go, then shows the volume's files for
 * selection. Assigning CurrentFlow switches steps by setting panel and button visibility and
 * localized texts. The BackupSet property decides which volume is current and, with
 * CurrentMachine, writes the blurb. The destination step builds a BackupSet object held in DataSet
 * from that volume. Its property-change events are forwarded back here to update totals, check
 * state and search notices, and it is disposed whenever replaced.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

using QuateLix.Controls;
using QuateLix.Utilities;

namespace QuateLix.Retrieve
{
  /// <summary>
  /// Raises changes through the inherited OnPropertyChanged(string); the private overload taking a
  /// sender and event args only handles DataSet's events and re-raises some of them under this
  /// object's name.
  /// </summary>
  public class RetrieveLogic : NotificationInformation
  {
    /// <summary>
    /// Signature InitializeBackupVolumes uses to hand its finished volume list to
    /// OnBackupVolumesChanged through a dispatcher.
    /// </summary>
    protected delegate void DelegateBackupVolumesChanged(ObservableCollection<BackupVolume> backups);
    /// <summary>
    /// Steps in their forward order; assigning CurrentFlow runs the setup for the chosen step, and
    /// Flow_NotSet hides every panel and both buttons.
    /// </summary>
    public enum Flow { Flow_NotSet, Flow_SelectVolume, Flow_SelectDestination, Flow_SelectFiles }

    /// <summary>
    /// Starts as an empty BackupVolume, and the BackupSet setter swaps in an empty one for null, so
    /// reads of BackupSet.StorePath or Volume need no null check.
    /// </summary>
    private BackupVolume _backupSet = new BackupVolume();
    private string _filter;
    private bool _isFileSelectionEnabled = true;
    /// <summary>
    /// Starts true; after that the CurrentBackupVolume setter ties it to whether a volume is
    /// current.
    /// </summary>
    private bool _isFlowNextEnabled = true;
    private bool _isFlowBackEnabled;
    private string _textRetrieveAllFilesBlurb;
    private string _textNext;
    private string _textBack;
    private string _message;
    private bool _restoreToOriginalLocation;
    private bool _restoreToOriginalLocationEnabled;
    private bool _isApplyEnabled;
    private bool _isShowOlderFilesChecked;
    private bool _isShowDeletedFilesChecked;
    private bool _isRetrievingFiles;
    private bool _isPartialRetrieveChecked;
    private bool _isListView;

    private Flow _currentFlow;

    private Visibility _selectDestinationVisiblity;
    private Visibility _selectionVisiblity;
    private Visibility _selectVolumeVisiblity;
    private Visibility _buttonBackVisiblity;
    private Visibility _buttonNextVisiblity;

    private long _selectedIndex;
    private long _selectedVolumeIndex;

    private long _bytesSelectedForRetrieve;
    private long _filesSelectedForRetrieve;
    private long _bytesRetrieved;
    private long _filesRetrieved;
    private long _bytesNotRetrieved;
    private long _filesNotRetrieved;
    private long _systemBytes;

    private bool _isSelected;
    protected DataTemplate _listViewNameTemplate;
    private string _currentBackupVolume;
    /// <summary>
    /// Owned here: the DataSet setter unsubscribes and disposes the previous instance whenever any
    /// new value, null included, is assigned.
    /// </summary>
    private BackupSet _dataSet;

    public RetrieveLogic()
      : base()
    {
      NotificationAutomationId = 3999;
      NotificationAutomationName = "RetrieveNotification";
    }

    #region Binding Properties
    public bool IsSelected
    {
      get { return _isSelected; }

      set
      {
        _isSelected = value;
        OnPropertyChanged("IsSelected");
      }
    }

    public long SystemBytes
    {
      get { return _systemBytes; }

      set
      {
        if (value != _systemBytes)
        {
          _systemBytes = value;
          OnPropertyChanged("SystemBytes");
        }
      }
    }

    public long SelectedIndex
    {
      set
      {
        if (value == _selectedIndex)
        {
          return;
        }

        _selectedIndex = value;
        OnPropertyChanged("SelectedIndex");
      }

      get { return _selectedIndex; }
    }

    /// <summary>
    /// Values are compared before storing, so a repeated index raises no change notice; the volume
    /// step writes -1 here to clear the selection.
    /// </summary>
    public long SelectedVolumeIndex
    {
      set
      {
        if (value == _selectedVolumeIndex)
        {
          return;
        }

        _selectedVolumeIndex = value;
        OnPropertyChanged("SelectedVolumeIndex");
      }

      get { return _selectedVolumeIndex; }
    }

    /// <summary>
    /// Written by UpdateTotals, either from the checked items or from the whole data set.
    /// </summary>
    public long FilesSelectedForRetrieve
    {
      get { return _filesSelectedForRetrieve; }

      set
      {
        if (value == _filesSelectedForRetrieve)
        {
          return;
        }

        _filesSelectedForRetrieve = value;
        OnPropertyChanged("FilesSelectedForRetrieve");
      }
    }

    public long BytesSelectedForRetrieve
    {
      get { return _bytesSelectedForRetrieve; }

      set
      {
        if (value == _bytesSelectedForRetrieve)
        {
          return;
        }

        _bytesSelectedForRetrieve = value;
        OnPropertyChanged("BytesSelectedForRetrieve");
      }
    }

    public long FilesRetrieved
    {
      get { return _filesRetrieved; }

      set
      {
        if (value == _filesRetrieved)
        {
          return;
        }

        _filesRetrieved = value;
        OnPropertyChanged("FilesRetrieved");
      }
    }

    public long BytesRetrieved
    {
      get { return _bytesRetrieved; }

      set
      {
        if (value == _bytesRetrieved)
        {
          return;
        }

        _bytesRetrieved = value;
        OnPropertyChanged("BytesRetrieved");
      }
    }

    public long FilesNotRetrieved
    {
      get { return _filesNotRetrieved; }

      set
      {
        if (value == _filesNotRetrieved)
        {
          return;
        }

        _filesNotRetrieved = value;
        OnPropertyChanged("FilesNotRetrieved");
      }
    }

    public long BytesNotRetrieved
    {
      get { return _bytesNotRetrieved; }

      set
      {
        if (value == _bytesNotRetrieved)
        {
          return;
        }

        _bytesNotRetrieved = value;
        OnPropertyChanged("BytesNotRetrieved");
      }
    }

    public Visibility SelectDestinationVisiblity
    {
      get { return _selectDestinationVisiblity; }

      set
      {
        if (value == _selectDestinationVisiblity)
        {
          return;
        }

        _selectDestinationVisiblity = value;
        OnPropertyChanged("SelectDestinationVisiblity");
      }
    }

    public Visibility SelectionVisiblity
    {
      get { return _selectionVisiblity; }

      set
      {
        if (value == _selectionVisiblity)
        {
          return;
        }

        _selectionVisiblity = value;
        OnPropertyChanged("SelectionVisiblity");
      }
    }

    public Visibility SelectVolumeVisiblity
    {
      get { return _selectVolumeVisiblity; }

      set
      {
        if (value == _selectVolumeVisiblity)
        {
          return;
        }

        _selectVolumeVisiblity = value;
        OnPropertyChanged("SelectVolumeVisiblity");
      }
    }

    public Visibility ButtonBackVisiblity
    {
      get { return _buttonBackVisiblity; }

      set
      {
        if (value == _buttonBackVisiblity)
        {
          return;
        }

        _buttonBackVisiblity = value;
        OnPropertyChanged("ButtonBackVisiblity");
      }
    }

    public Visibility ButtonNextVisiblity
    {
      get { return _buttonNextVisiblity; }

      set
      {
        if (value == _buttonNextVisiblity)
        {
          return;
        }

        _buttonNextVisiblity = value;
        OnPropertyChanged("ButtonNextVisiblity");
      }
    }

    public string TextNext
    {
      get { return _textNext; }

      set
      {
        if (value != _textNext)
        {
          _textNext = value;
          OnPropertyChanged("TextNext");
        }
      }
    }

    public string TextBack
    {
      get { return _textBack; }

      set
      {
        if (value != _textBack)
        {
          _textBack = value;
          OnPropertyChanged("TextBack");
        }
      }
    }

    public string Message
    {
      get { return _message; }

      set
      {
        if (value != _message)
        {
          _message = value;
          OnPropertyChanged("Message");
        }
      }
    }

    public bool IsApplyEnabled
    {
      get { return _isApplyEnabled; }

      set
      {
        if (value != _isApplyEnabled)
        {
          _isApplyEnabled = value;
          OnPropertyChanged("IsApplyEnabled");
        }
      }
    }

    public bool IsShowOlderFilesChecked
    {
      get { return _isShowOlderFilesChecked; }

      set
      {
        if (value != _isShowOlderFilesChecked)
        {
          _isShowOlderFilesChecked = value;
          OnPropertyChanged("IsShowOlderFilesChecked");

          // DataSet is null before the destination step; the flag is still kept and passed to the
          // BackupSet constructor when one is built there.
          if (DataSet != null)
          {
            DataSet.ShowVersions = _isShowOlderFilesChecked;
          }
        }
      }
    }

    public bool IsShowDeletedFilesChecked
    {
      get { return _isShowDeletedFilesChecked; }

      set
      {
        if (value != _isShowDeletedFilesChecked)
        {
          _isShowDeletedFilesChecked = value;
          OnPropertyChanged("IsShowDeletedFilesChecked");

          if (DataSet != null)
          {
            DataSet.ShowDeleted = _isShowDeletedFilesChecked;
          }
        }
      }
    }

    public bool IsFileSelectionEnabled
    {
      get { return _isFileSelectionEnabled; }

      set
      {
        if (value != _isFileSelectionEnabled)
        {
          _isFileSelectionEnabled = value;
          OnPropertyChanged("IsFileSelectionEnabled");
        }
      }
    }

    public bool IsRetrievingFiles
    {
      get { return _isRetrievingFiles; }

      set
      {
        if (value != _isRetrievingFiles)
        {
          _isRetrievingFiles = value;
          OnPropertyChanged("IsRetrievingFiles");
        }
      }
    }

    public bool IsFlowNextEnabled
    {
      get { return _isFlowNextEnabled; }

      set
      {
        if (value != _isFlowNextEnabled)
        {
          _isFlowNextEnabled = value;
          OnPropertyChanged("IsFlowNextEnabled");
        }
      }
    }

    public bool IsFlowBackEnabled
    {
      get { return _isFlowBackEnabled; }

      set
      {
        if (value != _isFlowBackEnabled)
        {
          _isFlowBackEnabled = value;
          OnPropertyChanged("IsFlowBackEnabled");
        }
      }
    }

    public bool IsPartialRetrieveChecked
    {
      get { return _isPartialRetrieveChecked; }

      set
      {
        if (value != _isPartialRetrieveChecked)
        {
          _isPartialRetrieveChecked = value;
          OnPropertyChanged("IsPartialRetrieveChecked");

          // Switching between partial and full retrieve changes which totals apply, so the
          // selected counts are recomputed at once.
          UpdateTotals();
        }
      }
    }
    #endregion

    #region Retrieve Backup Files Methods
    public void ApplyFilter()
    {
      // Filters with the current Filter text; Dispatcher.CurrentDispatcher returns the calling
      // thread's dispatcher, creating one if that thread has none, so the data set receives
      // whichever thread called this.
      if (_dataSet != null)
      {
        _dataSet.ApplyFilter(Filter, System.Windows.Threading.Dispatcher.CurrentDispatcher);
      }
    }

    public void CancelFilter()
    {
      if (_dataSet != null)
      {
        _dataSet.CancelFilter();
        // Restores the notice shown on entering the file step, with DestinationLabel filled into
        // the localized format.
        Notification = string.Format(WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_SELECTCONTENTTORETRIEVE"), DestinationLabel);
      }
    }

    public DataTemplate ListViewNameTemplate
    {
      get { return _listViewNameTemplate; }

      set
      {
        _listViewNameTemplate = value;
        OnPropertyChanged("ListViewNameTemplate");
      }
    }

    public bool IsListView
    {
      get => _isListView;
      // No equality check: every assignment re-raises the notice and, with a data set present,
      // resets CurrentView, so assigning true again, as Filter and the DataSet setter do, still
      // returns to the folder items.
      set
      {
        _isListView = value;
        OnPropertyChanged(nameof(IsListView));

        // Without a data set only the flag changes; with one, true shows the folder items and
        // false the search results, each with its own help key and name template.
        if (_dataSet != null)
        {
          if (_isListView)
          {
            CurrentView = _dataSet.FolderItems;
            HelpSource = "RETRIEVE_INFO_URL_FP_RTRV4A";

            // The template is replaced only when the resource exists and is a DataTemplate;
            // otherwise the previous template stays bound.
            if (Application.Current.TryFindResource("RetrieveListViewName") is DataTemplate temp)
            {
              ListViewNameTemplate = temp;
            }
          }
          else
          {
            CurrentView = _dataSet.SearchItems;
            HelpSource = "RETRIEVE_INFO_URL_FP_RTRV4B";

            if (Application.Current.TryFindResource("RetrieveListViewNameSearch") is DataTemplate temp)
            {
              ListViewNameTemplate = temp;
            }
          }
        }
      }
    }

    public bool RestoreToOriginalLocationEnabled
    {
      get { return _restoreToOriginalLocationEnabled; }

      set
      {
        _restoreToOriginalLocationEnabled = value;
        // Disabling the option also clears the choice, so RestoreToOriginalLocation cannot stay
        // true while unavailable; enabling leaves the choice as it was.
        if (!_restoreToOriginalLocationEnabled)
        {
          RestoreToOriginalLocation = false;
        }
        OnPropertyChanged("RestoreToOriginalLocationEnabled");
      }
    }

    public bool RestoreToOriginalLocation
    {
      get { return _restoreToOriginalLocation; }

      set
      {
        _restoreToOriginalLocation = value;
        OnPropertyChanged("RestoreToOriginalLocation");
      }
    }

    /// <summary>
    /// Write-only; the stored volume is read back through BackupSet.
    /// </summary>
    public BackupVolume BackupVolume
    {
      set
      {
        // The machine is taken first, as the blurb that BackupSet writes names it. The set goes
        // through the BackupSet guard, so it can be ignored while a volume is current. A null
        // value leaves CurrentMachine unchanged.
        if (value != null)
        {
          CurrentMachine = value.Machine;
        }

        BackupSet = value;
      }
    }

    public string CurrentBackupVolume
    {
      private set
      {
        _currentBackupVolume = value;
        // Next is enabled exactly when a volume is current, so the flow steps that clear this
        // value also disable Next.
        IsFlowNextEnabled = !string.IsNullOrEmpty(CurrentBackupVolume);
      }

      get { return _currentBackupVolume; }
    }

    public string CurrentMachine { get; set; }
    public BackupVolume BackupSet
    {
      set
      {
        // The value is taken only when no volume is current or the stored volume's Volume differs,
        // ignoring case, from CurrentBackupVolume. Because the assignment below makes the two
        // equal, a later volume is ignored until a flow step clears CurrentBackupVolume: set V1,
        // then V2, and V1 stays.
        if ((_backupSet == null) || (string.IsNullOrEmpty(CurrentBackupVolume)) || (string.Compare(_backupSet.Volume, CurrentBackupVolume, true) != 0))
        {
          _backupSet = value;
          // A null value becomes an empty BackupVolume, which leaves CurrentBackupVolume null and
          // Next disabled.
          if (_backupSet == null)
          {
            _backupSet = new BackupVolume();
          }
          CurrentBackupVolume = _backupSet.Volume;
          // Fills the localized blurb with machine and drive, so machine PC1 and drive C: insert
          // "PC1 (C:)"; CurrentMachine has to be set beforehand, which the BackupVolume setter
          // does.
          TextRetrieveAllFilesBlurb = string.Format(WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_LABEL_RETRIEVEALLFILESBLURB"), string.Format("{0} ({1})", CurrentMachine, _backupSet.DriveName));
          // The data set built for the previous volume is disposed; the destination step builds a
          // new one from this volume.
          DataSet = null;

          OnPropertyChanged("BackupSet");
        }
      }
      get { return _backupSet; }
    }

    public string TextSearch { get; set; }
    public string TextBrowse { get; set; }
    public string TextApply { get; set; }

    public string TextRetrieveWhere { get; set; }
    public string TextOriginalPlace { get; set; }
    public string TextOriginalPlaceBlurb { get; set; }
    public string TextRetrieveContentPlace { get; set; }
    public string TextRetrieveContentPlaceBlurb { get; set; }
    public string TextRetrieveContentLocation { get; set; }
    public string TextRetrieveContentLocationBlurb { get; set; }

    public string TextDataToRetrieve { get; set; }
    public string TextDataRetrieved { get; set; }
    public string TextFiles { get; set; }
    public string TextSize { get; set; }
    public string TextFilesNotRetrieved { get; set; }

    public string TextRetrieveAllFilesBlurb
    {
      get { return _textRetrieveAllFilesBlurb; }
      set
      {
        if (value != _textRetrieveAllFilesBlurb)
        {
          _textRetrieveAllFilesBlurb = value;
          OnPropertyChanged("TextRetrieveAllFilesBlurb");
        }
      }
    }

    public string TextShowOlderFiles { get; set; }
    public string TextShowDeletedFiles { get; set; }

    public string TextView { get; set; }
    public string TextViewFiles { get; set; }
    public string TextPhotos { get; set; }
    public string TextMusic { get; set; }
    public string TextMovies { get; set; }
    public string TextDocuments { get; set; }
    public string TextOther { get; set; }
    public string TextMail { get; set; }

    public string TextLocation { get; set; }
    public string TextStart { get; set; }
    public string TextStop { get; set; }

    public string TextHeaderName { get; set; }
    public string TextHeaderSize { get; set; }
    public string TextHeaderDate { get; set; }

    public string TextVolumeBlurb { get; set; }
    public string TextHeaderBlurb { get; set; }

    public string TextHeaderComputer { get; set; }
    public string TextHeaderVolume { get; set; }

    public string Filter
    {
      set
      {
        _filter = value;

        OnPropertyChanged("Filter");
        // An empty or null filter returns to the folder view through IsListView, leaving the
        // search results.
        if (string.IsNullOrEmpty(_filter))
        {
          IsListView = true;
        }
      }

      get { return _filter; }
    }

    public Flow CurrentFlow
    {
      // No equality check, so assigning the current step again reruns its setup, including resets
      // such as discarding the data set.
      set
      {
        _currentFlow = value;
        switch (_currentFlow)
        {
          // Values outside the enum are stored but change nothing else.
          default:
            {
              break;
            }

          case Flow.Flow_NotSet:
            {
              // CurrentBackupVolume is cleared first so the BackupSet guard accepts the null that
              // follows, resetting the volume to an empty one.
              CurrentBackupVolume = string.Empty;
              BackupSet = null;
              ButtonBackVisiblity = Visibility.Hidden;
              ButtonNextVisiblity = Visibility.Hidden;
              SelectDestinationVisiblity = Visibility.Collapsed;
              SelectVolumeVisiblity = Visibility.Collapsed;
              SelectionVisiblity = Visibility.Collapsed;

              break;
            }

          case Flow.Flow_SelectVolume:
            {
              // Disposes any data set and clears the current volume, which reopens the BackupSet
              // guard for a new pick and disables Next until one is made.
              DataSet = null;
              CurrentBackupVolume = null;
              SelectedVolumeIndex = -1;
              ButtonBackVisiblity = Visibility.Hidden;
              ButtonNextVisiblity = Visibility.Visible;
              SelectDestinationVisiblity = Visibility.Collapsed;
              SelectVolumeVisiblity = Visibility.Visible;
              SelectionVisiblity = Visibility.Collapsed;

              TextNext = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_BUTTON_SELECTDESTINATION");
              Notification = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_SELECTVOLUMETORETRIEVE");
              HelpSource = "RETRIEVE_INFO_URL_FP_RTRV1A";
              break;
            }

          case Flow.Flow_SelectDestination:
            {
              // Restoring to the original place is offered only when the chosen volume equals
              // Source, ignoring case; the same comparison, inverted, is passed to the new
              // BackupSet.
              RestoreToOriginalLocationEnabled = (string.Compare(Source, CurrentBackupVolume, true) == 0);

              // A data set is built only when none exists and the volume has a store path, so
              // stepping back here from the file step keeps the loaded set; BackupSet itself is
              // never null.
              if (DataSet == null && !string.IsNullOrEmpty(BackupSet.StorePath))
              {
                DataSet = new BackupSet(
                  BackupSet.StorePath,
                  BackupSet.Volume,
                  BackupSet.DriveName,
                  (string.Compare(Source, CurrentBackupVolume, true) != 0),
                  IsShowOlderFilesChecked,
                  IsShowDeletedFilesChecked);
              }

              ButtonBackVisiblity = Visibility.Visible;
              ButtonNextVisiblity = Visibility.Visible;
              SelectDestinationVisiblity = Visibility.Visible;
              SelectVolumeVisiblity = Visibility.Collapsed;
              SelectionVisiblity = Visibility.Collapsed;

              TextNext = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_BUTTON_SELECTFILES");
              TextBack = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_BUTTON_CHANGERETRIEVEVOLUME");
              Notification = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_SELECTDESTINATION");
              HelpSource = "RETRIEVE_INFO_URL_FP_RTRV3A";

              // Raised so bindings re-read these two names each time this step is shown.
              OnPropertyChanged("RetrieveLocation");
              OnPropertyChanged("BrowseLocation");

              break;
            }

          case Flow.Flow_SelectFiles:
            {
              // The file step hides Next; HelpSource starts on the folder-view key, and IsListView
              // or a search can change it later.
              ButtonBackVisiblity = Visibility.Visible;
              ButtonNextVisiblity = Visibility.Hidden;
              SelectDestinationVisiblity = Visibility.Collapsed;
              SelectVolumeVisiblity = Visibility.Collapsed;
              SelectionVisiblity = Visibility.Visible;

              HelpSource = "RETRIEVE_INFO_URL_FP_RTRV4A";
              TextBack = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_BUTTON_RESELECTDESTINATION");
              Notification = string.Format(WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_SELECTCONTENTTORETRIEVE"), DestinationLabel);
              break;
            }
        }
      }

      get { return _currentFlow; }
    }

    public BackupSet DataSet
    {
      get { return _dataSet; }

      set
      {
        // The old set is detached before disposal: clearing CurrentView drops its items from
        // bindings, and unsubscribing stops its events from reaching this object.
        if (_dataSet != null)
        {
          CurrentView = null;
          _dataSet.PropertyChanged -= OnPropertyChanged;
          _dataSet.Dispose();
          _dataSet = null;
        }

        _dataSet = value;
        if (_dataSet != null)
        {
          // IsListView is set before subscribing, which shows the new set's folder items and name
          // template.
          IsListView = true;
          _dataSet.PropertyChanged += OnPropertyChanged;
        }
      }
    }

    /// <summary>
    /// Re-raises selected changes from the data set; any other property name is ignored.
    /// </summary>
    private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        default:
          {
            break;
          }

        case "IsExpanded":
          {
            OnPropertyChanged("IsExpanded");
            break;
          }

        case "IsChecked":
          // A check change raises CheckChanged and recomputes totals, since partial totals depend
          // on what is checked.
          OnPropertyChanged("CheckChanged");
          UpdateTotals();
          break;

        case "UpdateTotals":
          UpdateTotals();
          break;

        case "Searching":
          {
            if (_dataSet != null)
            {
              if (_dataSet.Searching)
              {
                Notification = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_SEARCHINGFORFILES");
                HelpSource = "RETRIEVE_INFO_URL_FP_RTRV4A";
              }
              else
              {
                HelpSource = "RETRIEVE_INFO_URL_FP_RTRV4B";
                // When the search ends, the help key moves to the search view and the notice shows
                // the hit count with group separators, 12345 as 12,345 under a culture using
                // commas; zero or less shows the no-files notice.
                long results = _dataSet.SearchResult;
                if (results > 0)
                {
                  Notification = string.Format(WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_LABEL_FILESFOUND"), results.ToString("#,0"));
                }
                else
                {
                  Notification = WDLocale.LocaleMgr.Instance.LookupString("RETRIEVE_NOTIFICATION_NOFILESFOUND");
                }
              }
            }
            break;
          }
      }
    }

    /// <summary>
    /// Replaced as a whole by OnBackupVolumesChanged rather than edited in place, so bindings
    /// follow the change notice to the new collection.
    /// </summary>
    public ObservableCollection<BackupVolume> BackupVolumes
    {
      private set
      {
        _backupVolumes = value;
        OnPropertyChanged("BackupVolumes");
      }

      get { return _backupVolumes; }
    }
    #endregion


    /// <summary>
    /// Both totals stay zero when there is no data set; partial mode counts only checked items
    /// through GetSelectedTotals, otherwise the data set's full totals apply. The setters skip
    /// unchanged values, so repeated calls raise nothing new.
    /// </summary>
    private void UpdateTotals()
    {
      long bytes = 0;
      long files = 0;
      if (DataSet != null)
      {
        if (IsPartialRetrieveChecked)
        {
          DataSet.GetSelectedTotals(out files, out bytes);
        }
        else
        {
          bytes = DataSet.TotalBytes;
          files = DataSet.TotalFiles;
        }
      }

      FilesSelectedForRetrieve = files;
      BytesSelectedForRetrieve = bytes;
    }

    /// <summary>
    /// Holds the data set's FolderItems or SearchItems, or null once a data set is discarded; only
    /// this class assigns it.
    /// </summary>
    public ObservableCollection<RetrieveItem> CurrentView
    {
      private set
      {
        _currentView = value;
        OnPropertyChanged("CurrentView");
      }

      get { return _currentView; }
    }

    protected void OnBackupVolumesChanged(ObservableCollection<BackupVolume> backups)
    {
      BackupVolumes = backups;
    }

    private ObservableCollection<BackupVolume> _backupVolumes = new ObservableCollection<BackupVolume>();
    private ObservableCollection<RetrieveItem> _currentView = new ObservableCollection<RetrieveItem>();



    /// <summary>
    /// Builds one BackupVolume per store of each machine found on Destination. Any exception is
    /// logged and the volumes gathered before it are still published, so a failure gives the caller
    /// a partial or empty list rather than an error.
    /// </summary>
    public void InitializeBackupVolumes()
    {
      ObservableCollection<BackupVolume> backupVolumes = new ObservableCollection<BackupVolume>();

      try
      {
        // Creates the COM class registered under this CLSID and uses it through its IRetrieve
        // interface.
        WDBackupService.IRetrieve retrieve = (WDBackupService.Retrieve)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("279EC379-63FD-4F19-9069-882068B1B074")));
        string[] machines = retrieve.MachinesOnDestination(Destination);

        // A null machine list leaves the collection empty.
        if (machines != null)
        {
          foreach (string machine in machines)
          {
            WDBackupService.IBackupStores stores = retrieve.MachinesStoresOnDestination(Destination, machine);
            ushort storesCount = stores.Count;
            // Stores are read by index from 0 to Count - 1, with a ushort counter matching the
            // Count type.
            for (ushort iStores = 0; iStores < storesCount; iStores++)
            {
              WDBackupService.IBackupStore bs = stores[iStores];
              BackupVolume backup = new BackupVolume();
              backup.Machine = machine;
              backup.DriveName = bs.DriveName;
              backup.StorePath = bs.StorePath;
              backup.Volume = bs.Volume;
              backupVolumes.Add(backup);
            }
          }
        }
      }
      catch (Exception ex)
      {
        ApplicationLog.Instance.LogEvent(ex.ToString());
      }
      // The list goes through the calling thread's dispatcher at Normal priority to
      // OnBackupVolumesChanged, which replaces BackupVolumes and raises its change notice.
      DelegateBackupVolumesChanged dbvc = OnBackupVolumesChanged;
      System.Windows.Threading.Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Normal, dbvc, backupVolumes);
    }

    /// <summary>
    /// Source is matched against the chosen volume to allow restoring to the original place,
    /// Destination is where InitializeBackupVolumes looks for machines, and DestinationLabel fills
    /// the file-step notice.
    /// </summary>
    public string Source { get; set; }
    public string Destination { get; set; }
    public string DestinationLabel { get; set; }
  } ;
} ;
