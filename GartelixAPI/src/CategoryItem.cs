using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using Tanagra.Utility;
using Tanagra.Interop;
using Tanagra.DataClad;
using Tanagra.DataClad.DataAccess;
using Tanagra.DataClad.Utility;
using System.Security.AccessControl;


namespace Gartelix.API
{
	/// <summary>
	/// One category row together with its tally state and its SQLite manifest file. Tally events
	/// arrive from the command's callbacks and are passed on to the registered handlers.
	/// </summary>
	public class CategoryItem
	{
		#region Private members

		private ProcessingRules.ProcessingRuleRow mRow;
		private bool mEnabled;
		private FSTally2Command mCommand;
		private string mManifestFile;
		private IManifest mManifestHandle;
		private bool mTallying;
		private string[] mExtensionFilters;
        private FSTally2Info mTallyInfo = new FSTally2Info(0, 0);
		private	bool mTallyFileName;
        private CategoryItem[] mTallyExcludeItems;
        private int mRevisionCount;
        private bool mRevisionFlag;


        private event EventHandler notifyHandler;
        private event EventHandler completedHandler;
        private event EventHandler cancelledHandler;

		#endregion

		public bool Tallying
		{
			get { return mTallying; }
			set { mTallying = value; }
		}

		public ProcessingRules.ProcessingRuleRow Row
		{
			get { return mRow; }
			set { mRow = value; }
		}

		public bool Enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool IsDBOpen
		{
            get { return (mManifestHandle != null);  }
		}

		/// <summary>
		/// This is slow when you tally file names
		/// </summary>
		public bool TallyFileName
		{
			get {return mTallyFileName;}
			set {mTallyFileName = value;} 
		}

		private System.Diagnostics.Stopwatch tallyTime = new System.Diagnostics.Stopwatch();

		public FSTally2Info TallyInfo
		{
			get { return mTallyInfo; }
		}

        public bool RevisionEnabled
        {
            get { return mRevisionFlag; }
            set { mRevisionFlag = value; }
        }

        public int RevisionCount
        {
            get { return mRevisionCount; }
            set { mRevisionCount = value; }
        }

		public CategoryItem(ProcessingRules.ProcessingRuleRow row, string manifestPath)
		{
			mTallying = false;

			#region Convert XML ProcessingRule to private data type
            mRow = row;
			mEnabled = mRow.Enabled;
			
			mCommand = null;

            // The file is named after GetFriendlyName, for example MY_PICTURES.db3. Unknown IDs
            // use the ID itself as the file name.
            mManifestFile = Path.Combine(manifestPath, GetFriendlyName(row.ID) + ".db3");
			mManifestHandle = null;
            
			mTallyFileName = false;
            mTallyExcludeItems = null;

			#endregion    
            mRevisionFlag = false;
            mRevisionCount = 1;
		}

		/// <summary>
		/// The finalizer closes any manifest connection that is still open.
		/// </summary>
		~CategoryItem()
		{
			if (mManifestHandle != null)
			{
				mManifestHandle.CloseDbConnection();
				mManifestHandle = null;
			}
		}

        public CategoryItem[] TallyExcludeItems
        {
            get {return mTallyExcludeItems;}
            set {mTallyExcludeItems = value;}
        }

		#region Handler Callbacks

		public void AddNotifyHandler(EventHandler notify)
		{
			notifyHandler += notify;
		}

		public void RemoveNotifyHandler(EventHandler notify)
		{
			notifyHandler -= notify;
		}

		public void AddCompletedHandler(EventHandler completed)
		{
			completedHandler += completed;
		}

		public void RemoveCompletedHandler(EventHandler completed)
		{
			completedHandler -= completed;
		}

		public void AddCancelledHandler(EventHandler cancelled)
		{
			cancelledHandler += cancelled;
		}

		public void RemoveCancelledHandler(EventHandler cancelled)
		{
			cancelledHandler -= cancelled;
		}

		#endregion

		#region Tally Work-related methods

		/// <summary>
		/// Starts a Tally Async command using the data in the rule
		/// </summary>
        public void StartTally(ProcessingRules rules)
		{
            ProcessingRules.ProcessingRuleRow tallyRow = this.Row;
			bool bInitTally = true;


            // Get the extension filters of the rule
			mExtensionFilters = ProcessingRulesHelper.GetFilters(tallyRow);
			// A filter of "*.*" in first place turns filtering off. Any other filters after it are
			// then ignored too.
			if (mExtensionFilters != null && mExtensionFilters.Length > 0 && mExtensionFilters[0] == "*.*")
			{
				// We can unfilter this for a "slightly" quicker tally.
				mExtensionFilters = null;
			}

            
			// Setup the appropriate paths
			string[] pathList = GetPathList();
			if (pathList == null || pathList.Length == 0)
			{
				// We cannot tally this - bail
				return;
			}
			
			string firstPath = pathList[0];
            // Only the first path is checked for read access. GetPathList has already dropped
            // unreadable paths.
            if (!IOPermissions.HasPermission(firstPath, FileSystemRights.Read))
			{
				// We cannot tally this - bail
				return;
			}

			// Setup the tally
            FSTally2 tally = new FSTally2(bInitTally);

			// Create the tally command but don't start it yet.
			mCommand = new FSTally2Command(null, 
				tally, 
				pathList, 
				true,										// SubFolders
                mExtensionFilters, 					  			// Extension filters
				null,										// Exception (meaning the same as Filter, above)
                ProcessingRulesHelper.ExclusionPathsForRules(rules),
				Blacklist.Instance,							// Use our default & user Blacklist
				bInitTally
			);

			// Assign callbacks
			mCommand.Notify += new FSTally2Command.Tally2ProgressEventHandler(mCommand_Notify);
			mCommand.Completed += new EventHandler(mCommand_Completed);
			mCommand.Cancelled += new EventHandler(mCommand_Cancelled);

			// The previous connection is closed and the handle is cleared, so IsDBOpen reports
			// false unless TallyFileName opens a new one.
			if (mManifestHandle != null)
			{
				mManifestHandle.CloseDbConnection();
				mManifestHandle = null;
			}

			if (mTallyFileName)
			{
				mManifestHandle = SqlManifestFactory.Instance.GetManifest(mManifestFile, "sqlite", true);
				tally.OnFileTallied(new FSTally2Node.FileInfoDelegate(fileInfoHandler));
			}

			tallyTime.Reset();
			tallyTime.Start();
			mCommand.Start();
			// mTallying is set after Start, so a fast completion callback could be overwritten
			// back to true.
			mTallying = true;
		}

		/// <summary>
		/// This method exists to allow a runnning tally to abort early.
		/// </summary>
		public void CancelTally()
		{
			if (mTallying && mCommand != null)
			{
				mCommand.Cancel();
			}
		}

		/// <summary>
		/// This method takes a ProcessingRule object and resolves any paths into an array of 
		/// properly enumerated paths (e.g. a virtual folder like *Special:MyComputer is
		/// enumerated into a value like "C:, P']
		/// </summary>
		public string[] GetPathList()
		{
			string[] retVal = null;
			PathSpec[] rulePaths = null;

            rulePaths = ProcessingRulesHelper.GetPathsForRule(Row);
			ArrayList specialPath = new ArrayList();

			foreach (PathSpec path in rulePaths)
			{
				try
				{
					bool add = true;
					string specialPathVal = SpecialPaths.GetSpecialPath(path.Path);
                    if (false == IOPermissions.HasPermission(specialPathVal, FileSystemRights.Read))
					{
						//If we do not have permission to view this path - skip
						continue;
					}

					if (specialPath.Contains(specialPathVal))
					{
						//This path is already in our list, skip
						continue;
					}

					//Copy the list so we can remove from our main list if required
					ArrayList tmp = (ArrayList)specialPath.Clone();
					foreach (string s in tmp)
					{
						//If the current path contains s, remove it.
						if (IsSameOrUnder(s, specialPathVal))
						{	
							specialPath.Remove(s);
						}
						else if (IsSameOrUnder(specialPathVal, s))
						{	
							//If the specialPath value already exists
							//in our list, skip this item
							add = false;
							break;
						}
					}

					//if the value should be added in, add it.
					if (add)
					{
						specialPath.Add(SpecialPaths.GetSpecialPath(path.Path));
					}

					//Fill our return value
					retVal = (string[])specialPath.ToArray(typeof(string));
				}
				catch (ArgumentException)
				{
					//If the path was invalid, SpecialPaths will throw an error
					//Since we dont care about these paths, just skip them.
				}
			}
			return retVal;
		}

		private static bool IsSameOrUnder(string child, string parent)
		{
			char[] seps = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
			string c = child.TrimEnd(seps);
			string p = parent.TrimEnd(seps);
			return string.Equals(c, p, StringComparison.OrdinalIgnoreCase)
				|| c.StartsWith(p + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
		}

		#endregion

        /// <summary>
        /// Shows hundredths of a second. For example, 1h 2m 3.456s gives "01:02:03.45". Whole days
        /// are not shown.
        /// </summary>
        public string ElapsedTime()
        {
            TimeSpan ts = tallyTime.Elapsed;
            string elapsedTime = String.Format("{0:00}:{1:00}:{2:00}.{3:00}",
                ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);
            return elapsedTime;
        }

		#region Private Helper/Callback methods

		/// <summary>
		/// Helper method to give back somewhat friendlier names for the categories.
		/// </summary>
		public string GetFriendlyName(string guid)
		{
			string retVal;

			// The comparison is case-sensitive, so the ID casing in the rules file must match
			// exactly.
			switch (guid)
			{
                case "D3426A11-4DA5-43bd-946B-B66F6907C30A":
					retVal = "MY_COMPUTER";
					break;
				case "213D358D-D0C0-40E9-86D9-914ADD631CDE":
					retVal = "MY_DOCUMENT";
					break;
				case "3D39CBB5-8CC3-422e-BC5F-BC8346F52BDD":
					retVal = "MY_PICTURES";
					break;
				case "F5C85849-26D2-4942-8382-9A3532E8ED59":
					retVal = "DESKTOP";
					break;
				case "7C1D9506-70B4-41c3-B1BC-7363EB1BD071":
					retVal = "IE_FAVORITES";
					break;
				case "82DFDF34-B909-46D9-A24F-2977D3F4D4A7":
					retVal = "RSS_NEWS";
					break;
				case "53626F3D-382A-4fbf-9B4E-D5161555E963":
					retVal = "OUTLOOK";
					break;
				case "73C40A35-1431-4A67-9A6A-177EE099444F":
					retVal = "OUTLOOK_CONTACT";
					break;
				case "79E5B59F-E2CB-4A70-919E-30BE4999A449":
					retVal = "OUTLOOK_EMAIL_IPOD";
					break;
				case "24E2DABF-597E-42b1-8F35-29852558CA72":
					retVal = "OUTLOOK_EXPRESS";
					break;
				case "8FA9D762-2301-4A4C-AB57-58CA500FB529":
					retVal = "WINDOW_MAIL";
					break;
				case "9D497816-F451-4319-BC8A-A29F54D13A88":
					retVal = "WORD_PROCESSING";
					break;
				case "C9C76660-0E60-4549-B310-0D71C586C5F6":
					retVal = "FINANCIAL_FILES";
					break;
				case "FB056C24-BBCE-4790-8112-0080980430A0":
					retVal = "BOOKMARKS";
					break;
				case "891FD160-92B3-4c13-BCDB-6688053906FF":
					retVal = "MUSIC";
					break;
				case "5DE283E7-7E31-4c19-800A-0EDF9CEE3664":
					retVal = "PICTURES";
					break;
				case "631E23D7-B381-44d5-8201-4204FE508CF3":
					retVal = "VIDEO";
					break;
                case "07DE00DA-6918-44F5-9ECA-628A3B3A6F81":
					retVal = "RECENT_PICTURES";
					break;
                case "22F9C564-21B7-420F-9876-D514C00CDD00":
					retVal = "TAG";
					break;
                
				default:
					retVal = guid;
					break;
			}

			return retVal;
		}

		private void mCommand_Notify(object sender, FSTally2Command.Tally2ProgressEventArgs args)
		{
            mTallyInfo.TotalFiles = args.Tally.TotalFiles;
            mTallyInfo.TotalBytes = args.Tally.TotalBytes;

			// Re-raise the notify event.
			if (notifyHandler != null)
			{
				notifyHandler(this, args);
			}
		}

		private void mCommand_Completed(object sender, EventArgs e)
		{
			tallyTime.Stop();
			mTallying = false;

			lock(this)
			{
				mCommand = null;
			}

			// Re-raise the completed event.
			if (completedHandler != null)
			{
				completedHandler(this, e);
			}
		}

		private void mCommand_Cancelled(object sender, EventArgs e)
		{
			tallyTime.Stop();
			mTallying = false;

			lock(this)
			{
				mCommand = null;
			}

            // Re-raise the cancelled event.
			if (cancelledHandler != null)
			{
				cancelledHandler(this, e);
			}
		}

		// Used to add files to the Manifest DB if Tally FileNames was enabled.
		private void fileInfoHandler(FileInfo fi)
		{
			// Add the FileInfo to the DB here
			if (mExtensionFilters != null)
			{
                                for (int i=0; i < mExtensionFilters.Length; i++)

				{
					string curFilter = mExtensionFilters[i];
					// A filter matches when it equals the file extension after leading '*' are
					// removed, ignoring case. For example, "*.jpg" matches ".JPG".
					if (string.Compare(curFilter.TrimStart(new char[] {'*'}), fi.Extension, true) == 0)
					{
						// If the extension matches, add it.
                        AddFileInstance(fi);
					}
				}
				// If we don't find any filter matches - we ignore the file
			}
			else
			{
				// If there are no filters, add the Instance
                AddFileInstance(fi);
			}
		}

		private void AddFileInstance(FileInfo fi)
		{
			StoreFileInstance fileInstance =
				new StoreFileInstance(fi.Name,
									"0", fi.Attributes,
									fi.CreationTimeUtc, fi.LastAccessTimeUtc,
									fi.Length, new Int64());
			mManifestHandle.AddFileInstance(fi.DirectoryName, fileInstance);
		}


		#endregion

		/// <summary>
		/// Counts from the database are added to TallyInfo rather than replacing it, so calling
		/// this twice counts the files twice.
		/// </summary>
		public bool OpenDB()
		{
			bool retVal = true;
			try
			{
				mManifestHandle = SqlManifestFactory.Instance.GetManifest(mManifestFile, "sqlite", false);
			}
			catch (Exception)
			{
				retVal = false;
			}

			if (retVal)
			{
				mTallyInfo.TotalFiles += mManifestHandle.CalculateFileCount("");
				mTallyInfo.TotalBytes += mManifestHandle.CalculateTotalFileSize("", false);
			}
			return retVal;
		}

		/// <summary>
		/// Both enumerate methods need a database opened by OpenDB or a file-name tally, or they
		/// throw.
		/// </summary>
		public string[] EnumerateFolders(string path)
		{
			if (mManifestHandle.DirectoryExists(path))
			{
				return mManifestHandle.EnumDirectoriesForDirectory(path);
			}
			return new string[0];
		}

		public string[] EnumerateFiles(string path)
		{
			return mManifestHandle.EnumFilesForDirectory(path);
		}
	}
}
