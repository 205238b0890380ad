/*
 * Holds one category's byte and file counts for a backup, plus UI flags for visibility, active and
 * excluded state, and exposes them to WPF through INotifyPropertyChanged and prebuilt one-way
 * Bindings whose source is the instance itself. Each setter raises notifications only when its
 * stored field changes, and it also raises them for any computed property whose getter reads that
 * field. Once IsInitialBackupCompleted is true, the tally getters prefer the backup tallies when
 * they are nonzero. The visibility getters return Collapsed when the byte count they check is
 * zero. Ordering and equality look only at Category.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using WDLocale;
using WDRulesService;

#endregion

namespace QuateLix.Statistics
{
  public class Statistic : IComparable<Statistic>, IEquatable<Statistic>, INotifyPropertyChanged
  {
    #region Constructors

    /// <summary>
    /// Starts inactive and excluded, with the destination visible and both the source and the home
    /// destination collapsed. Each Binding path string must match a property name here, so renaming
    /// a property means updating its string.
    /// </summary>
    public Statistic(CategoryFlags category)
    {
      _isActive = false;
      _isExcluded = true;

      _visibilitySource = Visibility.Collapsed;
      _visibilityDestination = Visibility.Visible;
      _visibilityDestinationHome = Visibility.Collapsed;

      Category = category;
      // The field already defaults to false, so this setter sees no change and raises nothing.
      IsInitialBackupCompleted = false;
      
      BytesTallyBinding = new Binding("BytesTally");
      BytesTallyBinding.Mode = BindingMode.OneWay;
      BytesTallyBinding.Source = this;

      FilesTallyBinding = new Binding("FilesTally");
      FilesTallyBinding.Mode = BindingMode.OneWay;
      FilesTallyBinding.Source = this;

      BytesBackupBinding = new Binding("BytesBackup");
      BytesBackupBinding.Mode = BindingMode.OneWay;
      BytesBackupBinding.Source = this;

      FilesBackupBinding = new Binding("FilesBackup");
      FilesBackupBinding.Mode = BindingMode.OneWay;
      FilesBackupBinding.Source = this;

      VisibilitySourceBinding = new Binding("VisibilitySource");
      VisibilitySourceBinding.Mode = BindingMode.OneWay;
      VisibilitySourceBinding.Source = this;

      VisibilityDestinationBinding = new Binding("VisibilityDestination");
      VisibilityDestinationBinding.Mode = BindingMode.OneWay;
      VisibilityDestinationBinding.Source = this;

      VisibilityDestinationHomeBinding = new Binding("VisibilityDestinationHome");
      VisibilityDestinationHomeBinding.Mode = BindingMode.OneWay;
      VisibilityDestinationHomeBinding.Source = this;

      IsActiveBinding = new Binding("IsActive");
      IsActiveBinding.Mode = BindingMode.OneWay;
      IsActiveBinding.Source = this;

      IsExcludedBinding = new Binding("IsExcluded");
      IsExcludedBinding.Mode = BindingMode.OneWay;
      IsExcludedBinding.Source = this;
    }

    #endregion

    #region Events

    public event PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region Properties

    public bool IsInitialBackupCompleted
    {
      get { return _isInitialBackupCompleted; }

      set
      {
        // Flipping this flag changes what the BytesTally and FilesTally getters return, and
        // through BytesTally the visibility getters too, so their names are raised instead of this
        // property's own.
        if (value != _isInitialBackupCompleted)
        {
          _isInitialBackupCompleted = value;
          OnPropertyChanged("BytesTally");
          OnPropertyChanged("FilesTally");
          OnPropertyChanged("VisibilityDestination");
          OnPropertyChanged("VisibilityDestinationHome");
          OnPropertyChanged("VisibilitySource");
        }
      }
    }

    public Binding IsActiveBinding { get; private set; }

    public bool IsActive
    {
      get { return _isActive; }

      set
      {
        if (value != _isActive)
        {
          _isActive = value;
          OnPropertyChanged("IsActive");
        }
      }
    }

    public Binding IsExcludedBinding { get; private set; }

    public bool IsExcluded
    {
      get { return _isExcluded; }

      set
      {
        if (value != _isExcluded)
        {
          _isExcluded = value;
          OnPropertyChanged("IsExcluded");
        }
      }
    }

    public Visibility VisibilitySource
    {
      get
      {
        // Nothing counted, flag directly as Collapsed
        if (BytesTally <= 0UL)
        { return Visibility.Collapsed; }

        return _visibilitySource;
      }

      set
      {
        if (value != _visibilitySource)
        {
          _visibilitySource = value;
          OnPropertyChanged("VisibilitySource");
        }
      }
    }

    public Visibility VisibilityDestination
    {
      get
      {
        // Nothing counted, flag directly as Collapsed
        if (BytesTally <= 0UL)
        { return Visibility.Collapsed; }

        return _visibilityDestination;
      }

      set
      {
        if (value != _visibilityDestination)
        {
          _visibilityDestination = value;
          OnPropertyChanged("VisibilityDestination");
        }
      }
    }

    public Visibility VisibilityDestinationHome
    {
      get
      {
        // Nothing backed up, flag directly as Collapsed
        if (BytesBackup <= 0UL)
        { return Visibility.Collapsed; }

        return _visibilityDestinationHome;
      }

      set
      {
        if (value != _visibilityDestinationHome)
        {
          _visibilityDestinationHome = value;
          OnPropertyChanged("VisibilityDestinationHome");
        }
      }
    }

    public ulong BytesTally
    {
      get
      {
        // Example: with the flag set, _bytesBackupTally 500 and _bytesTally 2000 give 500; if
        // _bytesBackupTally is 0, the getter falls back to 2000. Without the flag it always
        // returns _bytesTally.
        return IsInitialBackupCompleted && _bytesBackupTally > 0UL ? _bytesBackupTally : _bytesTally;
      }

      set
      {
        // Compares against the raw field, not the getter, so after the switch to backup tallies a
        // new value is stored and announced even though the getter may still return the backup
        // tally.
        if (value != _bytesTally)
        {
          _bytesTally = value;
          OnPropertyChanged("BytesTally");
          // Both destination visibility getters and the source visibility getter read BytesTally,
          // so they may change with it.
          OnPropertyChanged("VisibilityDestination");
          OnPropertyChanged("VisibilityDestinationHome");
          OnPropertyChanged("VisibilitySource");
        }
      }
    }

    public ulong FilesTally
    {
      get
      {
        return IsInitialBackupCompleted && _filesBackupTally > 0UL ? _filesBackupTally : _filesTally;
      }

      set
      {
        if (value != _filesTally)
        {
          _filesTally = value;
          // No visibility getter reads file counts, so only this name is raised.
          OnPropertyChanged("FilesTally");
        }
      }
    }

    public ulong BytesBackup
    {
      get
      {
        return _bytesBackup;
      }

      set
      {
        if (value != _bytesBackup)
        {
          _bytesBackup = value;
          OnPropertyChanged("BytesBackup");
          OnPropertyChanged("VisibilitySource");
          OnPropertyChanged("VisibilityDestination");
          // VisibilityDestinationHome's getter reads BytesBackup and can switch to or from
          // Collapsed here.
          OnPropertyChanged("VisibilityDestinationHome");
        }
      }
    }

    public ulong FilesBackup
    {
      get
      {
        return _filesBackup;
      }

      set
      {
        if (value != _filesBackup)
        {
          _filesBackup = value;
          OnPropertyChanged("FilesBackup");
        }
      }
    }

    public ulong BytesBackupTally
    {
      get
      {
        return _bytesBackupTally;
      }

      set
      {
        if (value != _bytesBackupTally)
        {
          _bytesBackupTally = value;
          // BytesTally's getter may now return this value, so that name is raised rather than this
          // property's own.
          OnPropertyChanged("BytesTally");
        }
      }
    }

    public ulong FilesBackupTally
    {
      get
      {
        return _filesBackupTally;
      }

      set
      {
        if (value != _filesBackupTally)
        {
          _filesBackupTally = value;
          // FilesTally's getter may now return this value, so that name is raised.
          OnPropertyChanged("FilesTally");
        }
      }
    }

    public CategoryFlags Category { get; private set; }

    public Binding BytesTallyBinding { get; private set; }

    public Binding FilesTallyBinding { get; private set; }

    public Binding BytesBackupBinding { get; private set; }

    public Binding FilesBackupBinding { get; private set; }

    public Binding VisibilitySourceBinding { get; private set; }

    public Binding VisibilityDestinationBinding { get; private set; }

    public Binding VisibilityDestinationHomeBinding { get; private set; }

    #endregion

    #region Methods

    protected void OnPropertyChanged(string name)
    {
      // Copying the delegate to a local first keeps a handler removed on another thread between
      // the null check and the call from causing a null invocation.
      PropertyChangedEventHandler handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(name));
      }
    }

    #region IEquatable

    public int CompareTo(Statistic other)
    {
      // Sorts by the Category enum's underlying value. other must not be null, since its Category
      // is read directly.
      return Category.CompareTo(other.Category);
    }

    public bool Equals(Statistic other)
    {
      // Two statistics count as equal when their categories match, whatever their counts or flags.
      return Category.Equals(other.Category);
    }

    #endregion 

    #endregion

    #region Variables

    // User Interface
    protected bool _isExcluded;
    protected bool _isActive;

    protected Visibility _visibilitySource;
    protected Visibility _visibilityDestination;
    protected Visibility _visibilityDestinationHome;

    /// <summary>
    /// Raw counts supplied through the BytesTally and FilesTally setters, used until the initial
    /// backup completes.
    /// </summary>
    protected ulong _bytesTally;
    protected ulong _filesTally;

    /// <summary>
    /// Counts that the tally getters prefer once IsInitialBackupCompleted is true and they are
    /// nonzero.
    /// </summary>
    protected ulong _bytesBackupTally;
    protected ulong _filesBackupTally;

    protected ulong _bytesBackup;
    protected ulong _filesBackup;

    protected bool _isInitialBackupCompleted;

    #endregion
  }
}
