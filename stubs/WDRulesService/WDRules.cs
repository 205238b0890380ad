// Stand-in for the WDRulesService COM rules engine: keeps the backup rules that RulesEngineProxy sets and answers them back.
using System;
using System.IO;
using System.Runtime.InteropServices;
using WDCollections;

namespace WDRulesService
{
    public enum WorkflowResult
    {
        Success,
        Failed,
        Enabled,
        Disabled,
        IncludedExplicit,
        IncludedImplicit,
        ExcludedExplicit,
        ExcludedImplicit,
        IncludedWithChildrenExcluded,
        ExcludedWithChildrenIncluded
    }

    [Flags]
    public enum CategoryFlags
    {
        None = 0,
        Documents = 1,
        Mail = 2,
        Movies = 4,
        Music = 8,
        Other = 16,
        Pictures = 32,
        All = Documents | Mail | Movies | Music | Other | Pictures
    }

    [ComVisible(true)]
    public interface IWDRules
    {
        WorkflowResult ExecuteRule(string ruleName, WDDictionary args);
        WorkflowResult IsBlacklisted(string sourcePath, string sourceFile, uint checkType);
        CategoryFlags GetIncludedCategories(string sourceVolume);
    }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class WDRules : IWDRules
    {
        public WorkflowResult ExecuteRule(string ruleName, WDDictionary args)
        {
            RulesStore store = RulesStore.Instance;
            string user = args.Text("User") ?? string.Empty;
            string destination = args.Text("Destination") ?? string.Empty;
            // No source, or an empty one, names the file/folder plan of the destination.
            string source = args.Text("Source") ?? string.Empty;

            switch (ruleName)
            {
                case "DeleteDestinationRules":
                    store.DeleteDestination(destination);
                    return WorkflowResult.Success;

                case "SetRetrieveFolder":
                    store.SetRetrieveFolder(user, args.Text("Source Path"));
                    return WorkflowResult.Success;

                case "IsCategoryIncludedByUser":
                    {
                        bool isExplicit;
                        CategoryFlags included = store.IncludedCategories(user, source, destination, out isExplicit);
                        bool isIncluded = 0 != ((int)included & args.Number("Category"));
                        if (isExplicit)
                            return isIncluded ? WorkflowResult.IncludedExplicit : WorkflowResult.ExcludedExplicit;
                        return isIncluded ? WorkflowResult.IncludedImplicit : WorkflowResult.ExcludedImplicit;
                    }

                case "SetCategoryRule":
                    {
                        CategoryRule rule = new CategoryRule();
                        rule.User = user;
                        rule.Source = args.Text("Source Path");
                        rule.Destination = destination;
                        rule.Categories = args.Flag("Include") ? (CategoryFlags)args.Number("Included Categories") : CategoryFlags.None;
                        rule.UserFolder = args.Text("Current User Folder");
                        rule.DocumentsFolder = args.Text("Documents & Settings Folder");
                        rule.PublicFolder = args.Text("Public Folder Folder");
                        foreach (string key in new string[] { "Application Data Folder", "Local Application Data Folder", "Program Files Folder",
                            "Program Files (x86) Folder", "System Root Folder", "Internet Cache Folder", "Local Temp Folder", "Root Temp Folder", "Program Data Folder" })
                        {
                            if (!string.IsNullOrEmpty(args.Text(key)))
                                rule.Excluded.Add(args.Text(key));
                        }
                        store.SetCategoryRule(rule);
                        return WorkflowResult.Success;
                    }

                case "IsBackupEnabledByUser":
                    return store.IsEnabled(user, source, destination) ? WorkflowResult.Enabled : WorkflowResult.Disabled;

                case "EnableBackupByUser":
                    store.Enable(user, source, destination, args.Flag("Enabled"));
                    return WorkflowResult.Success;

                case "IsIncludedByUser":
                    return store.IsIncluded(user, destination, args.Text("Source Path"), args.Has("Source File") ? args.Text("Source File") : null);

                case "SetFileFolderRule":
                case "CacheSetFileFolderRule":
                    {
                        ItemRule rule = new ItemRule();
                        rule.User = user;
                        rule.Destination = destination;
                        rule.Path = args.Text("Source Path");
                        rule.File = args.Text("Source File") ?? string.Empty;
                        rule.Include = args.Flag("Include");
                        store.SetItemRule(rule, ruleName == "CacheSetFileFolderRule");
                        return WorkflowResult.Success;
                    }

                case "CacheFileFolderApply":
                    store.ApplyCache(user);
                    return WorkflowResult.Success;

                case "CacheFileFolderRevert":
                    store.RevertCache();
                    return WorkflowResult.Success;

                case "CanFileFolderApplyOrRevert":
                    return store.HasCache ? WorkflowResult.Enabled : WorkflowResult.Disabled;
            }

            return WorkflowResult.Failed;
        }

        public WorkflowResult IsBlacklisted(string sourcePath, string sourceFile, uint checkType)
        {
            string path = string.IsNullOrEmpty(sourceFile) ? sourcePath : Path.Combine(sourcePath, sourceFile);
            return RulesStore.Instance.IsBlacklisted(path) ? WorkflowResult.Enabled : WorkflowResult.Disabled;
        }

        public CategoryFlags GetIncludedCategories(string sourceVolume)
        {
            return RulesStore.Instance.IncludedCategories(sourceVolume);
        }
    }
}
