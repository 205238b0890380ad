/*
 * Builds the set of backup categories from the default rule file and drives tallying and backup
 * setup for all of them. The constructor loads the blacklist, reads DefaultRules.xml into one
 * shared ProcessingRules set and wraps each visible, usable rule row in a CategoryItem. Those
 * items share the rule rows, so toggling a row's Enabled or Action flags here changes what later
 * calls see. StartAllTally and CreateConfigForItem rely on this: they switch excluded categories
 * to Exclude, let the tally or rule copy read the set, then switch them back.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Collections;
using Tanagra.Utility;
using Tanagra.Interop;
using Tanagra.DataClad;
using Tanagra.DataClad.Providers;
using Tanagra.DataClad.UI;
using Tanagra.DataClad.Utility;

namespace Gartelix.API
{
	public class CategoryList : IEnumerable
	{
		/// <summary>
		/// Every CategoryItem's Row is a row of this set, so edits made through setExclude or
		/// CreateConfigForItem are seen by all items and by later tallies.
		/// </summary>
		private ProcessingRules categoryRules;
		private XMLSettings.Settings mRegisteredProviders;

		/// <summary>
		/// Holds only visible rows that pass isRuleUsable; it stays null when the rule file has no
		/// rows or none qualify.
		/// </summary>
		private CategoryItem[] categoryList;
        private string onBoardingDataPath;

		public CategoryItem this[int pos]
		{
			get { return categoryList[pos]; }
		}

		public int Count
		{
			get { return categoryList.Length; }
		}

		public CategoryList()
		{
			#region Get Blacklist
			
			// Read in the blacklist text file.  We need to filter it out.
			string[] blackList = Blacklist.LoadFromFile(ConfigManager.Instance.PathToConfig(@"config\blacklist.txt"));
			// The blacklist singleton is filled before any item exists because
			// CategoryItem.StartTally hands Blacklist.Instance to each tally command.
			Blacklist.Instance.Set(blackList);

			#endregion

            #region Create Categories

            categoryRules = new ProcessingRules();
            categoryRules.ReadXml(ConfigManager.Instance.PathToConfig(@"config\DefaultRules.xml"));
            ProcessingRulesHelper.UpdateFilterToProviderRule(categoryRules, true);
            
            // Create/Open the tally manifest store
            onBoardingDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                ConfigManager.Instance.GetAppDataSubDir());

            // The result is ApplicationData, then the app's subfolder, then "tally". Each
            // CategoryItem puts its .db3 manifest here, so the folder is created up front.
            onBoardingDataPath = Path.Combine(onBoardingDataPath, @"tally");
            if (!Directory.Exists(onBoardingDataPath))
            {
                Directory.CreateDirectory(onBoardingDataPath);
            }

            // Create the available categories and set their default values and enabled flags
            categoryList = null;
            // Drive rows are added by AddDrivesToRule only after this loop, so they never become
            // CategoryItems, yet they are still in categoryRules for later tallies and rule
            // copies.
            if (categoryRules.ProcessingRule.Count > 0)
            {
                ArrayList tempCategories = new ArrayList();
                foreach (ProcessingRules.ProcessingRuleRow row in categoryRules.ProcessingRule)
                {
                    // A row with no Hidden value counts as visible.
                    if (row.IsHiddenNull() || row.Hidden == false)
                    {
                        if (isRuleUsable(row))
                        {
                            tempCategories.Add(new CategoryItem(row, onBoardingDataPath));
                        }
                    }
                }

                if (tempCategories.Count > 0)
                {
                    categoryList = (CategoryItem[])tempCategories.ToArray(typeof(CategoryItem));
                }
            }

            // Add all the hard drives back in
            ProcessingRulesHelper.AddDrivesToRule(categoryRules, "52D09E46-4370-4106-87AC-5025ACFF808F",
                false, AppSettingsManager.Instance.AppSettings["RuleType"]);


			#endregion

			#region Get Registered Providers file

			if (mRegisteredProviders == null)
			{
				string registeredProvidersPath = ConfigManager.Instance.PathToConfig(@"providers\RegisteredProviders.xml");
				mRegisteredProviders = RegisteredProvider.LoadRegisteredProviderSettings(registeredProvidersPath);
			}

			#endregion
		}

		#region Interface Implementations

		public IEnumerator GetEnumerator()
		{
			// Enumerates the CategoryItem array directly, so items come in rule-file order.
			return categoryList.GetEnumerator();
		}

		#endregion

		public void StartAllTally()
		{
            CategoryItem[] items;
			foreach (CategoryItem item in categoryList)
			{
                items = item.TallyExcludeItems;
                if (items != null && items.Length > 0)
                {
                    // The excluded categories' rows are enabled and set to Exclude in the shared
                    // set. This makes the exclusion paths that StartTally reads from categoryRules
                    // when it builds its command include those folders.
                    setExclude(items, true, "Exclude");
                }

				item.StartTally(categoryRules);

                // StartTally has already built its command, so the rows can be reverted here. They
                // end disabled with action Include, whatever they held before.
                if (items != null && items.Length > 0)
                {
                    // reset the enabled flags and actions
                    setExclude(items, false, "Include");
                }
			}
		}

		public void StopAllTally()
		{
			foreach (CategoryItem item in categoryList)
			{
				// Only running items are cancelled; each one raises its own cancelled event when
				// its command stops.
				if (item.Tallying)
				{
					item.CancelTally();
				}
			}
		}

		public bool OpenAllTallyDB()
		{
			bool retVal = true;
			foreach (CategoryItem item in categoryList)
			{
				// Every item is tried even after one fails, and the result is false if any OpenDB
				// failed. Each successful OpenDB also adds the manifest's stored file count and
				// byte total to that item's TallyInfo.
				if (!item.OpenDB())
				{
					retVal = false;
				}
			}
			return retVal;
		}

		public ConfigBuilder CreateConfigForItem(CategoryItem item, string backupPath)
		{
			ConfigBuilder builder = new ConfigBuilder();
			ProcessingRules.ProcessingRuleRow row = item.Row;
			// The row is enabled only while CopyHack copies the shared set, so the copy has this
			// category enabled while categoryRules is left with the row disabled.
			row.Enabled = true;
			// Hack to fix Categories - make Category a "first class citizen"
			ProcessingRules tempRule = ProcessingRulesHelper.CopyHack(categoryRules);
			row.Enabled = false;
			
			builder.SetCustomRules(tempRule);
			// The row's Description goes through GetFriendlyName, which returns any string it
			// doesn't recognise unchanged.
			builder.SetName(item.GetFriendlyName(row.Description));
			builder.SetBackupPath(backupPath);
			builder.RevisionEnabled = item.RevisionEnabled;
			builder.RevisionCount = item.RevisionCount;

			return builder;
		}

        public ConfigBuilder CreateConfigForItem(CategoryItem item, string backupPath, CategoryItem[] excludeItems)
        {
            ConfigBuilder builder = new ConfigBuilder();
            ProcessingRules.ProcessingRuleRow row = item.Row;
            row.Enabled = true;
            if (excludeItems != null && excludeItems.Length > 0)
            {
                // Same switch as in StartAllTally: excluded categories are marked Exclude only for
                // the copy, then left disabled with action Include.
                setExclude(excludeItems, true, "Exclude");
            }

            ProcessingRules tempRule = ProcessingRulesHelper.CopyHack(categoryRules);
            row.Enabled = false;
            if (excludeItems != null && excludeItems.Length > 0)
            {
                setExclude(excludeItems, false, "Include");
            }

            builder.SetCustomRules(tempRule);
            builder.SetName(item.GetFriendlyName(row.Description));
            builder.SetBackupPath(backupPath);
            builder.RevisionEnabled = item.RevisionEnabled;
            builder.RevisionCount = item.RevisionCount;

            return builder;
        }

		/// <summary>
		/// A rule is usable only if its Action is exactly "Include" (case-sensitive). The listed
		/// IDs also need their target present; any other ID passes.
		/// </summary>
		private bool isRuleUsable(ProcessingRules.ProcessingRuleRow row)
		{
			if (string.Compare(row.Action, "Include") != 0)
			{
				return false;
			}
			bool retVal = false;
			string path = string.Empty;

			// Outlook, Outlook contacts and Outlook e-mail need an installed Outlook profile
			if ( (string.Compare(row.ID, "53626F3D-382A-4fbf-9B4E-D5161555E963", true) == 0) ||
                 (string.Compare(row.ID, "73C40A35-1431-4A67-9A6A-177EE099444F", true) == 0) ||
                 (string.Compare(row.ID, "79E5B59F-E2CB-4A70-919E-30BE4999A449", true) == 0)               )
			{
                // Both checks must succeed: Outlook must be installed and a current profile must
                // be found.
                if (OLUtility.IsOutlookInstalled())
                {
                    if (OLUtility.GetOutlookInfo(OLUtility.OLProfile.Current) != null)
                    {
                        retVal = true;
                    }
                }
			}
			else if (string.Compare(row.ID, "24E2DABF-597E-42b1-8F35-29852558CA72", true) == 0)
			{
				Win32Native.OSType operatingSystem = Win32Native.GetOSVersion();  

                // This branch reports usable only when the OS is not Vista and at least one of the
                // rule's resolved paths exists as a directory.
                if (operatingSystem != Win32Native.OSType.Vista)
				{
					try
					{
						foreach (ProcessingRules.PathRow pathRow in row.GetPathRows())
						{
							path = SpecialPaths.GetSpecialPath(pathRow.Path_text);
							if (Directory.Exists(path))
							{
								retVal = true;
								break;
							}
						}
					}
					catch (Exception e)
					{
						// A failure while resolving paths is logged and leaves the rule unusable.
						DBG.ERROR("### QuickPickListView::AddRow() - Error getting/adding Outlook Express folder - " + e.ToString());
					}
				}
			}
            else if (string.Compare(row.ID, "8FA9D762-2301-4A4C-AB57-58CA500FB529", true) == 0)
            {
                Win32Native.OSType operatingSystem = Win32Native.GetOSVersion();

                // The reverse of the branch above: this rule can only be usable on Vista.
                if (operatingSystem == Win32Native.OSType.Vista)
                {
                    try
                    {
                        foreach (ProcessingRules.PathRow pathRow in row.GetPathRows())
                        {
                            path = SpecialPaths.GetSpecialPath(pathRow.Path_text);
                            if (Directory.Exists(path))
                            {
                                retVal = true;
                                break;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        DBG.ERROR("### QuickPickListView::AddRow() - Error getting/adding Windows Mail folder - " + e.ToString());
                    }
                }
            }
			else if (string.Compare(row.ID, "FB056C24-BBCE-4790-8112-0080980430A0", true) == 0)
			{
				// Usable as soon as any resolved path exists; the loop stops at the first match.
				try
				{
					// The best way to make sure this will work is to use the final Path value.
					foreach (ProcessingRules.PathRow pathRow in row.GetPathRows())
					{
						path = SpecialPaths.GetSpecialPath(pathRow.Path_text);
						if (Directory.Exists(path))
						{
							retVal = true;
							break;
						}
					}
				}
				catch (Exception e)
				{
					DBG.ERROR("### QuickPickListView::AddRow() - Error getting/adding Netscape or Firefox folder - " + e.ToString());
				}
			}
			else
			{
				retVal = true;
			}


			return retVal;
		}

        private void setExclude(CategoryItem[] excludeItems, bool enabled, string action)
        {
            for (int i = 0; i < excludeItems.Length; i++)
            {
                // The row objects are the shared rows in categoryRules, so the change is seen
                // everywhere.
                ProcessingRules.ProcessingRuleRow row = excludeItems[i].Row;
                row.Enabled = enabled;
                row.Action = action;
            }
        }
	}
}
