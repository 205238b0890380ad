/*
 * Shows an About dialog that lists version details of the running assembly's components and of
 * files found under two Program Files (x86) folders. Construction adds the localized link texts,
 * and OnInitialized gathers FileVersionInfo lists. Each entry is then queued through the
 * Dispatcher at Background priority to OnAddComponentInfo, which inserts it into
 * SmartWareComponents in sorted order and skips exact duplicates. Selecting rows copies them to
 * the clipboard, and the two hyperlinks open the license file and a support page.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using WDLocale;
using WDUtilities;

namespace QuateLix.Dialogs
{
    /// <summary>
    /// Displays information about the application.
    /// </summary>
    public partial class AboutDlg : DialogWindow
    {
        public class SmartWareComponentInfo
        {
            public string Name { get; set; }
            public string Version { get; set; }

            public SmartWareComponentInfo(string name, string version)
            {
                this.Name = name;
                this.Version = version;
            }

            public override string ToString()
            {
                // A tab separates name and version and a CRLF ends the row, so several rows joined
                // together paste as separate lines.
                return string.Format("{0}\t{1}\r\n", Name, Version);
            }
        }

        public class SyncComponentInfoComparer : IComparer<SmartWareComponentInfo>
        {
            public int Compare(SmartWareComponentInfo x, SmartWareComponentInfo y)
            {
                // Orders by name and version joined with no separator, so ("Abc", "1.0") sorts by
                // the key "Abc1.0"; two items with the same name and version compare as 0.
                return string.Format("{0}{1}", x.Name, x.Version).CompareTo(string.Format("{0}{1}", y.Name, y.Version));
            }
        }

        public delegate void DelegateAddComponentInfo(SmartWareComponentInfo info);

        /// <summary>
        /// Gets or sets an ObservableCollection of SmartWare related components and their associated version numbers.
        /// </summary>
        public SortableObservableCollection<SmartWareComponentInfo> SmartWareComponents { get; private set; }

        /// <summary>
        /// Gets or sets the product name.
        /// </summary>
        public string ProductName = string.Empty;

        DelegateAddComponentInfo AddComponentInfo;

        /// <summary>
        /// Initializes a new instance of the AboutDlg class.
        /// </summary>
        public AboutDlg()
        {
            SmartWareComponents = new SortableObservableCollection<SmartWareComponentInfo>();
            InitializeComponent();
            // The same localized string is the EULA link text here and the license file name in
            // OnViewEULA.
            PART_EULA.Inlines.Add(LocaleMgr.Instance.LookupString("INSTALL_LABEL_USEAGREE"));
            PART_Support.Inlines.Add(LocaleMgr.Instance.LookupString("ABOUT_HYPERLINK_SUPPORT"));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            try
            {
                // The delegate must be wired before GetComponentInfo queues calls to it through
                // the Dispatcher.
                AddComponentInfo += new DelegateAddComponentInfo(OnAddComponentInfo);

                // Craft some, sort some, search some ...
                GetComponentInfo();

            }
            catch (Exception ex)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<Exception>(WindowHelper.ShowException), ex);
            }
        }

        /// <summary>
        /// Start the async process of collecting File/Version info for our components and adding them to the UI
        /// </summary>
        void GetComponentInfo()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();
            List<FileVersionInfo> assemblyInfo = ComponentInfo.GetComponentInfo(assembly);
            string programFilesX86 = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
            var widiPath = System.IO.Path.Combine(programFilesX86, @"ObsaVio\MelveVel");
            var quickViewPath = System.IO.Path.Combine(programFilesX86, @"ObsaVio\ValraVex Manager");
            string[] additionalPaths = { widiPath, quickViewPath };
            assemblyInfo = GetAdditionalComponentInfo(additionalPaths, assemblyInfo);
            DoAddComponentInfo(assemblyInfo);
        }

        List<FileVersionInfo> GetAdditionalComponentInfo(string[] additionalPaths, List<FileVersionInfo> components)
        {
            // results and components are the same list object, so AddRange grows the caller's list
            // in place and the method returns that same list.
            List<FileVersionInfo> results = components;
            foreach (string path in additionalPaths)
            {
                List<FileVersionInfo> lstComponents = ComponentInfo.GetComponentInfo(path);
                try
                {
                    // If AddRange throws, as it does for a null list, that folder is skipped and
                    // the loop goes on to the next path.
                    components.AddRange(lstComponents);
                }
                catch { }
            }
            return results;
        }

        void DoAddComponentInfo(List<FileVersionInfo> components)
        {
            foreach (FileVersionInfo info in components)
            {
                SmartWareComponentInfo item = new SmartWareComponentInfo(info.FileDescription, info.FileVersion);
                // Each item is posted on its own at Background priority, so rows reach
                // OnAddComponentInfo one at a time on the UI thread, after higher-priority work.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, AddComponentInfo, item);
            }
        }

        protected void OnAddComponentInfo(SmartWareComponentInfo info)
        {
            try
            {
                lock (SmartWareComponents)
                {
                    var comparer = new SyncComponentInfoComparer();
                    // A negative result is taken as the bitwise complement of the insertion point,
                    // so inserting at ~idx keeps the list sorted; a non-negative result means an
                    // equal name and version is already listed, and the item is dropped.
                    int idx = SmartWareComponents.BinarySearch(info, comparer);
                    if (idx < 0)
                        SmartWareComponents.Insert(~idx, info);
                }
            }
            catch (Exception ex)
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action<Exception>(WindowHelper.ShowException), ex);
            }
        }

        void OnSmartSareComponents_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Copy data to Clipboard when selection change
            string clipboardData = string.Empty;
            // Only newly selected rows are used. The text grows on each pass and is written each
            // time, so the clipboard ends up holding all added rows, e.g. "A\t1\r\nB\t2\r\n"; with
            // no added rows the clipboard is left alone.
            foreach (SmartWareComponentInfo selectedItem in e.AddedItems.OfType<SmartWareComponentInfo>())
            {
                clipboardData += selectedItem.ToString();
                Clipboard.SetText(clipboardData);
            }
        }

        void OnApply(Object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        /// <summary>
        /// Invoked to view the precaptured EULA.
        /// </summary>
        private void OnViewEULA(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The path is LocaleDir, a backslash, then the localized file name; Process.Start
            // hands it to the shell, which opens it with the associated program.
            string licenseLocation = string.Format("{0}\\{1}", LocaleMgr.Instance.LocaleDir, LocaleMgr.Instance.LookupString("INSTALL_LABEL_USEAGREE"));
            Process.Start(licenseLocation);
        }

        private void OnRequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // The language goes on as an extra query parameter, e.g. "&swlang=ENU" for English
            // (United States); setting Handled keeps the Hyperlink from navigating as well.
            string url = e.Uri.AbsoluteUri + "&swlang=" + CultureInfo.CurrentCulture.ThreeLetterWindowsLanguageName;
            Process.Start(new System.Diagnostics.ProcessStartInfo(url));
            e.Handled = true;
        }
    }
}
