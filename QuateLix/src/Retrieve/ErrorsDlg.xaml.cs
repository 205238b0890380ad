/*
 * Dialog that holds a collection of per-file error records for its markup to show; each record
 * keeps file, directory, byte count, date and an error key.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using WDLocale;
using QuateLix.Dialogs;

namespace QuateLix.Retrieve
{
    /// <summary>
    /// Interaction logic for ErrorsDlg.xaml
    /// </summary>
    public partial class ErrorsDlg : DialogWindow
    {
        /// <summary>
        /// Starts as an empty collection, so the list is not null unless a caller assigns null
        /// through Errors.
        /// </summary>
        private ObservableCollection<Error> _errors = new ObservableCollection<Error>();


        /// <summary>
        /// The setter replaces the whole collection and raises no change notification itself, so
        /// filling the existing collection is the way bindings see new entries.
        /// </summary>
        public ObservableCollection<Error> Errors
        {
            get 
            { 
                return (_errors); 
            }
            set
            {
                _errors = value;
            }
        }


        /// <summary>
        /// Read-only from outside once built, since every property has a private setter.
        /// </summary>
        public class Error
        {
            public string File
            {
                get;
                private set;
            }


            public DateTime Date
            {
                get;
                private set;
            }


            public int ErrorKey
            {
                get;
                private set;
            }

            public long Bytes
            {
                get;
                private set;
            }

            public string Directory
            {
                get;
                private set;
            }

            public Error(string file, string directory, long bytes, DateTime date, int errorKey)
            {
                File = file;
                // The date is stored in local time; a date of Unspecified kind is treated as UTC
                // by ToLocalTime.
                Date = date.ToLocalTime();
                ErrorKey = errorKey;
                Bytes = bytes;
                Directory = directory;
            }
        }

        public ErrorsDlg()
        {
            InitializeComponent();
        }
    }
}
