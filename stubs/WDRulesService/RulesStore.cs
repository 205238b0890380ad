// Stand-in for the rules service's store: the rules per user, source and destination, kept in an XML file
// (WDRULES_FILE, else %LOCALAPPDATA%\WDRulesService\rules.xml). The backup service stand-in reads its selections here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace WDRulesService
{
    internal class CategoryRule
    {
        public string User, Source, Destination, UserFolder, DocumentsFolder, PublicFolder;
        public CategoryFlags Categories;
        public List<string> Excluded = new List<string>();
    }

    internal class ItemRule
    {
        public string User, Destination, Path, File;
        public bool Include;

        public bool SameItem(ItemRule other)
        {
            return Same(User, other.User) && Same(Destination, other.Destination) && Same(Path, other.Path) && Same(File, other.File);
        }

        internal static bool Same(string a, string b)
        {
            return string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }

    internal class RulesStore
    {
        public static readonly RulesStore Instance = new RulesStore();

        // Set whenever a rule changes, so that the backup service starts a pass at once.
        public readonly AutoResetEvent Changed = new AutoResetEvent(false);

        private static readonly string[] Blacklist = { "System Volume Information", "$Recycle.Bin", "RECYCLER", "pagefile.sys", "hiberfil.sys", "swapfile.sys", WDBackupService.StoreManifest.RootFolder };

        private static readonly Dictionary<string, CategoryFlags> Extensions = new Dictionary<string, CategoryFlags>(StringComparer.OrdinalIgnoreCase);

        static RulesStore()
        {
            AddExtensions(CategoryFlags.Documents, ".doc .docx .docm .dot .dotx .xls .xlsx .xlsm .ppt .pptx .pps .ppsx .pdf .txt .rtf .odt .ods .odp .wpd .wps .csv .pub .vsd .one .htm .html");
            AddExtensions(CategoryFlags.Mail, ".pst .ost .eml .msg .mbx .dbx .wab .nk2 .emlx");
            AddExtensions(CategoryFlags.Movies, ".avi .mpg .mpeg .mp4 .m4v .mov .wmv .mkv .flv .3gp .vob .asf .divx .mts .m2ts");
            AddExtensions(CategoryFlags.Music, ".mp3 .wav .wma .aac .m4a .flac .ogg .aif .aiff .mid .midi .ra");
            AddExtensions(CategoryFlags.Pictures, ".jpg .jpeg .png .gif .bmp .tif .tiff .raw .cr2 .nef .orf .psd .heic .ico .wmf .emf");
        }

        private static void AddExtensions(CategoryFlags category, string extensions)
        {
            foreach (string extension in extensions.Split(' '))
                Extensions[extension] = category;
        }

        /// <summary>The category of a file by its extension; files of no listed type are Other.</summary>
        public static CategoryFlags Category(string fileName)
        {
            CategoryFlags category;
            return Extensions.TryGetValue(Path.GetExtension(fileName), out category) ? category : CategoryFlags.Other;
        }

        private readonly string _file;
        private readonly List<CategoryRule> _categories = new List<CategoryRule>();
        private readonly List<ItemRule> _items = new List<ItemRule>();
        private readonly List<ItemRule> _cache = new List<ItemRule>();
        private readonly List<string[]> _enabled = new List<string[]>();
        private readonly Dictionary<string, string> _retrieveFolders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private RulesStore()
        {
            _file = Environment.GetEnvironmentVariable("WDRULES_FILE");
            if (string.IsNullOrEmpty(_file))
                _file = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WDRulesService"), "rules.xml");
            if (File.Exists(_file))
                Load(XDocument.Load(_file).Root);
        }

        private void Load(XElement root)
        {
            foreach (XElement e in root.Elements("category"))
            {
                CategoryRule rule = new CategoryRule();
                rule.User = (string)e.Attribute("user");
                rule.Source = (string)e.Attribute("source");
                rule.Destination = (string)e.Attribute("destination");
                rule.Categories = (CategoryFlags)(int)e.Attribute("categories");
                rule.UserFolder = (string)e.Attribute("userFolder");
                rule.DocumentsFolder = (string)e.Attribute("documentsFolder");
                rule.PublicFolder = (string)e.Attribute("publicFolder");
                rule.Excluded.AddRange(e.Elements("excluded").Select(x => x.Value));
                _categories.Add(rule);
            }
            foreach (XElement e in root.Elements("item"))
            {
                ItemRule rule = new ItemRule();
                rule.User = (string)e.Attribute("user");
                rule.Destination = (string)e.Attribute("destination");
                rule.Path = (string)e.Attribute("path");
                rule.File = (string)e.Attribute("file");
                rule.Include = (bool)e.Attribute("include");
                _items.Add(rule);
            }
            foreach (XElement e in root.Elements("enabled"))
                _enabled.Add(new string[] { (string)e.Attribute("user"), (string)e.Attribute("source"), (string)e.Attribute("destination") });
            foreach (XElement e in root.Elements("retrieve"))
                _retrieveFolders[(string)e.Attribute("user")] = (string)e.Attribute("path");
        }

        private void Save()
        {
            XElement root = new XElement("rules",
                _categories.Select(r => new XElement("category",
                    new XAttribute("user", r.User), new XAttribute("source", r.Source), new XAttribute("destination", r.Destination),
                    new XAttribute("categories", (int)r.Categories), new XAttribute("userFolder", r.UserFolder ?? string.Empty),
                    new XAttribute("documentsFolder", r.DocumentsFolder ?? string.Empty), new XAttribute("publicFolder", r.PublicFolder ?? string.Empty),
                    r.Excluded.Select(x => new XElement("excluded", x)))),
                _items.Select(r => new XElement("item",
                    new XAttribute("user", r.User), new XAttribute("destination", r.Destination), new XAttribute("path", r.Path),
                    new XAttribute("file", r.File), new XAttribute("include", r.Include))),
                _enabled.Select(r => new XElement("enabled", new XAttribute("user", r[0]), new XAttribute("source", r[1]), new XAttribute("destination", r[2]))),
                _retrieveFolders.Select(r => new XElement("retrieve", new XAttribute("user", r.Key), new XAttribute("path", r.Value))));

            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            new XDocument(root).Save(_file);
            Changed.Set();
        }

        public void DeleteDestination(string destination)
        {
            lock (this)
            {
                _categories.RemoveAll(r => ItemRule.Same(r.Destination, destination));
                _items.RemoveAll(r => ItemRule.Same(r.Destination, destination));
                _cache.RemoveAll(r => ItemRule.Same(r.Destination, destination));
                _enabled.RemoveAll(r => ItemRule.Same(r[2], destination));
                Save();
            }
        }

        public void SetRetrieveFolder(string user, string path)
        {
            lock (this)
            {
                _retrieveFolders[user] = path;
                Save();
            }
        }

        public void SetCategoryRule(CategoryRule rule)
        {
            lock (this)
            {
                _categories.RemoveAll(r => ItemRule.Same(r.User, rule.User) && ItemRule.Same(r.Source, rule.Source) && ItemRule.Same(r.Destination, rule.Destination));
                _categories.Add(rule);
                Save();
            }
        }

        /// <summary>
        /// The category rule of a user, source and destination. Without one, the source's tally rule (empty
        /// destination) stands in for it implicitly.
        /// </summary>
        public CategoryRule FindCategoryRule(string user, string source, string destination, out bool isExplicit)
        {
            lock (this)
            {
                CategoryRule rule = _categories.FirstOrDefault(r => ItemRule.Same(r.User, user) && ItemRule.Same(r.Source, source) && ItemRule.Same(r.Destination, destination));
                isExplicit = rule != null;
                return rule ?? _categories.FirstOrDefault(r => ItemRule.Same(r.User, user) && ItemRule.Same(r.Source, source) && string.IsNullOrEmpty(r.Destination));
            }
        }

        public CategoryFlags IncludedCategories(string user, string source, string destination, out bool isExplicit)
        {
            CategoryRule rule = FindCategoryRule(user, source, destination, out isExplicit);
            return rule == null ? CategoryFlags.None : rule.Categories;
        }

        public CategoryFlags IncludedCategories(string source)
        {
            lock (this)
            {
                CategoryFlags flags = CategoryFlags.None;
                foreach (CategoryRule rule in _categories.Where(r => ItemRule.Same(r.Source, source)))
                    flags |= rule.Categories;
                return flags;
            }
        }

        public bool IsEnabled(string user, string source, string destination)
        {
            lock (this)
            {
                return _enabled.Any(r => ItemRule.Same(r[0], user) && ItemRule.Same(r[1], source) && ItemRule.Same(r[2], destination));
            }
        }

        /// <summary>
        /// A destination has one plan per user: enabling the category plan of a source, or the file/folder plan
        /// (empty source), disables the other plans of that user on that destination.
        /// </summary>
        public void Enable(string user, string source, string destination, bool enabled)
        {
            lock (this)
            {
                _enabled.RemoveAll(r => ItemRule.Same(r[0], user) && ItemRule.Same(r[2], destination) && (enabled || ItemRule.Same(r[1], source)));
                if (enabled)
                    _enabled.Add(new string[] { user, source, destination });
                Save();
            }
        }

        /// <summary>The enabled plans: user, source (empty = file/folder plan), destination.</summary>
        public List<string[]> EnabledPlans()
        {
            lock (this)
            {
                return _enabled.ToList();
            }
        }

        public bool HasCache
        {
            get { lock (this) return _cache.Count > 0; }
        }

        public void SetItemRule(ItemRule rule, bool useCache)
        {
            lock (this)
            {
                if (useCache)
                {
                    _cache.RemoveAll(r => r.SameItem(rule));
                    _cache.Add(rule);
                }
                else
                {
                    Apply(_items, rule);
                    Save();
                }
            }
        }

        // A rule on a folder replaces the rules below it, so that the whole folder takes its state.
        private static void Apply(List<ItemRule> rules, ItemRule rule)
        {
            rules.RemoveAll(r => r.SameItem(rule) || (string.IsNullOrEmpty(rule.File) && ItemRule.Same(r.User, rule.User)
                && ItemRule.Same(r.Destination, rule.Destination) && IsBelow(r, rule.Path)));
            rules.Add(rule);
        }

        public void ApplyCache(string user)
        {
            lock (this)
            {
                foreach (ItemRule rule in _cache.Where(r => ItemRule.Same(r.User, user)))
                    Apply(_items, rule);
                _cache.RemoveAll(r => ItemRule.Same(r.User, user));
                Save();
            }
        }

        public void RevertCache()
        {
            lock (this)
            {
                _cache.Clear();
            }
        }

        /// <summary>The file/folder rules of a user and destination, with the pending (cached) ones applied if asked.</summary>
        public List<ItemRule> ItemRules(string user, string destination, bool withCache)
        {
            lock (this)
            {
                List<ItemRule> rules = _items.ToList();
                if (withCache)
                {
                    foreach (ItemRule rule in _cache)
                        Apply(rules, rule);
                }
                return rules.Where(r => ItemRule.Same(r.User, user) && ItemRule.Same(r.Destination, destination)).ToList();
            }
        }

        // True when the rule is on a file in the folder or below, or on a folder strictly below it.
        private static bool IsBelow(ItemRule rule, string folder)
        {
            return rule.Path.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && (!string.IsNullOrEmpty(rule.File) || rule.Path.Length > folder.Length);
        }

        /// <summary>
        /// A file takes its own rule, else that of its nearest folder; a folder takes the rule of its nearest
        /// folder, and is reported mixed when a rule below it says otherwise.
        /// </summary>
        public WorkflowResult IsIncluded(string user, string destination, string path, string file)
        {
            return IsIncluded(ItemRules(user, destination, true), path, file);
        }

        public static WorkflowResult IsIncluded(List<ItemRule> rules, string path, string file)
        {
            ItemRule rule = string.IsNullOrEmpty(file) ? null : rules.FirstOrDefault(r => ItemRule.Same(r.Path, path) && ItemRule.Same(r.File, file));
            bool isExplicit = rule != null;
            if (rule == null)
            {
                rule = rules.Where(r => string.IsNullOrEmpty(r.File) && path.StartsWith(r.Path, StringComparison.OrdinalIgnoreCase))
                            .OrderByDescending(r => r.Path.Length).FirstOrDefault();
                isExplicit = rule != null && string.IsNullOrEmpty(file) && ItemRule.Same(rule.Path, path);
            }
            bool isIncluded = rule != null && rule.Include;

            if (string.IsNullOrEmpty(file) && rules.Any(r => IsBelow(r, path) && r.Include != isIncluded))
                return isIncluded ? WorkflowResult.IncludedWithChildrenExcluded : WorkflowResult.ExcludedWithChildrenIncluded;
            if (isIncluded)
                return isExplicit ? WorkflowResult.IncludedExplicit : WorkflowResult.IncludedImplicit;
            return isExplicit ? WorkflowResult.ExcludedExplicit : WorkflowResult.ExcludedImplicit;
        }

        /// <summary>Files and folders that are never backed up: system ones, the backups themselves, and the retrieve folders.</summary>
        public bool IsBlacklisted(string path)
        {
            string name = Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
            if (Blacklist.Any(b => string.Equals(b, name, StringComparison.OrdinalIgnoreCase)))
                return true;
            lock (this)
            {
                string folder = WDIO.VolumeInfo.WithSeparator(path);
                return _retrieveFolders.Values.Any(r => folder.StartsWith(r, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
