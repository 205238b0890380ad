/*
 * Lets the user edit and save the drive label and its inverted-display option on the selected
 * ValraVex drive. Assigning SelectedDrive loads the stored label and inversion, bindings edit
 * them, and OnSaveClicked writes both back. Typed characters from a fixed set are refused by the
 * preview input handler.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using WDDM;
using WDUtilities;
using WDIO;
using WDLocale;
using QuateLix.Controls;

namespace QuateLix.Settings.Device
{
   /// <summary>
   /// Interaction logic for Label.xaml
   /// </summary>
   public partial class Label : UserControl, INotifyPropertyChanged
   {
      #region Properties
      SettingsNotification _information;
      ValraVex _selectedDrive;
      bool _isInvertedDisplay;
      string _label1;
      #endregion
      #region Public Methods
      public Label()
      {
         InitializeComponent();
      }
      public bool IsOnBoarding { get; set; }
      #endregion
      #region IPageItem Members
      public SettingsNotification Information
      {
         get { return this._information; }
         set
         {
            // Picks the onboarding text only if IsOnBoarding is already set when the notification
            // is assigned.
            this._information = value;
            Information.ProgressBarVisiblity = Visibility.Collapsed;
            Information.BarberPoleVisiblity = Visibility.Collapsed;
            Information.NotificationForground = NotificationInformation.TextBrush;
            Information.Notification = LocaleMgr.Instance.LookupString(IsOnBoarding ? "SETTINGS_NOTIFICATION_PERSONALIZEYOURDRIVE" : "SETTINGS_NOTIFICATION_ADVANCEDDRIVESETTINGS_SETLABEL");
            Information.HelpSource = "SETTINGS_INFO_URL_FP_SETS4A";
            Information.ProgressBarMaximum = 100;
            Information.ProgressBarValue = 100;
         }
      }
      public event PropertyChangedEventHandler PropertyChanged;
      protected void OnPropertyChanged(string name)
      {
         PropertyChangedEventHandler handler = PropertyChanged;
         if (null != handler)
         {
            handler(this, new PropertyChangedEventArgs(name));
         }
      }
      #endregion
      #region public properties
      /// <summary>
      /// The SelectedDrive property allows the user to set the disk or selected drive
      /// for this setting page.
      /// </summary>
      /// 
      public ValraVex SelectedDrive
      {
         get { return this._selectedDrive; }
         set
         {
            // A null drive is stored, but the current label and inversion values are left as they
            // were.
            this._selectedDrive = value;
            if (null != this._selectedDrive)
            {
               IsInvertedDisplay = SelectedDrive.IsInvertedLabel;
               // Removes trailing null characters from the label read from the drive before it is
               // shown.
               Label1 = this.SelectedDrive.GetLabel().TrimEnd('\0');
            }
         }
      }

      public Visibility Line1Visibility
      {
         // Computed from the drive each time it is read, but no change notification is raised for
         // it.
         get { return null == SelectedDrive || !SelectedDrive.IsLabelSupported ? Visibility.Collapsed : Visibility.Visible; }
      }

      public bool IsInvertedDisplay
      {
         get { return this._isInvertedDisplay; }
         set
         {
            this._isInvertedDisplay = value;
            OnPropertyChanged("IsInvertedDisplay");
         }
      }

      public string Label1
      {
         get { return this._label1; }
         // Stores the text in upper case, so "abc" typed in is kept and saved as "ABC", and
         // refreshes IsSaveEnabled.
         set
         {
            this._label1 = value.ToUpper();
            OnPropertyChanged("Label1");
            OnPropertyChanged("IsSaveEnabled");
         }
      }

      /// <summary>
      /// Always reads as empty and stores nothing; setting it only makes IsSaveEnabled be read
      /// again.
      /// </summary>
      public string Label2
      {
         get { return string.Empty; }
         set
         {
            OnPropertyChanged("IsSaveEnabled");
         }
      }

      private void OnSaveClicked(object sender, RoutedEventArgs e)
      {
         if (null != SelectedDrive)
         {
            // Writes the current label and inversion flag together, then raises IsLabelSet for
            // bindings.
            SelectedDrive.SetLabel(Label1, IsInvertedDisplay);
            OnPropertyChanged("IsLabelSet");
         }
      }

      public bool IsSaveEnabled
      {
         // Save is allowed whenever the label has at least one character.
         get { return Label1.Length > 0; }
      }
      #endregion
      #region preview text input validate for Invalid chars
      private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
      {
         // On the first character in the set below, the whole input text is rejected with a beep;
         // characters that are not listed pass.
         var inputChars = e.Text.ToCharArray();
         foreach (var c in inputChars)
         {
            switch (c)
            {
               // add invalid chars
               case '!':
               case '"':
               case '#':
               case '$':
               case '%':
               case '&':
               case '(':
               case ')':
               case '.':
               case ':':
               case ';':
               case '=':
               case '?':
               case '@':
               case '[':
               case ']':
               case '^':
               case '{':
               case '}':
               case '~':
                  {
                     e.Handled = true;
                     System.Console.Beep();
                  }
                  break;
            }
            // Stops after one rejected character so the beep sounds only once per input.
            if (e.Handled) break; // ignore at least one invalid char input
         }
      }
      #endregion
   }
}
