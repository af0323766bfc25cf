/*
 * Loads the changelog embedded in the assembly, parses it line by line into one AvailableVersion
 * per version heading, and feeds a version picker whose selection decides which category tabs are
 * shown. The constructor makes the window its own DataContext, builds the XAML controls and then
 * runs the parser. The parser fills ListAvailableVersions, sorts it and selects the first entry.
 * Each selection runs Combo_Version_SelectionChanged, which shows only the tabs whose list has
 * entries, while the grids read those lists through bindings on the combo's selected item.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace GalneLix
{
    /// <summary>
    /// Logica di interazione per ViewChangelog_01.xaml
    /// </summary>
    public partial class ViewChangelog_01 : Window
    {
        #region Class

        /// <summary>
        /// One parsed version block: its number, the 1-based file lines it spans, and the bullet
        /// texts of each category with the "- " marker removed.
        /// </summary>
        public class AvailableVersion
        {
            #region Properties

            public System.Version Version { get; set; }
            /// <summary>
            /// Both start on the heading line; the end moves to the line before the next heading
            /// once that heading is read, or is set after the loop for the last block.
            /// </summary>
            public int LineNumberStart { get; set; }
            public int LineNumberEnd { get; set; }

            /// <summary>
            /// Every version gets all six lists created empty, so the selection handler can read
            /// Count without null checks.
            /// </summary>
            public List<string> ListAdded { get; set; }
            public List<string> ListChanged { get; set; }
            public List<string> ListDeprecated { get; set; }
            public List<string> ListRemoved { get; set; }
            public List<string> ListFixed { get; set; }
            public List<string> ListSecurity { get; set; }

            #endregion
        }

        /// <summary>
        /// Capture-group indexes of regexVersion: 0 is the whole match, 1 the full version text, 2
        /// to 6 its parts, 7 the date; only Major, Minor and Patch are read here.
        /// </summary>
        private enum VerMatchType
        {
            CompleteLine = 0,
            SemVerLite = 1,
            Major = 2,
            Minor = 3,
            Patch = 4,
            Prerelease = 5,
            Metadata = 6,
            Date = 7
        }

        #endregion

        #region Properties

        /// <summary>
        /// ReadAvailableVersion fills this list, replaces it with a sorted copy and refreshes the
        /// combo box's binding to it.
        /// </summary>
        public List<AvailableVersion> ListAvailableVersions { get; set; } = new List<AvailableVersion>();

        #endregion

        #region Constructor

        public ViewChangelog_01()
        {
            // The DataContext is set first so the bindings created in InitializeComponent resolve
            // against this window.
            DataContext = this;
            InitializeComponent();

            // This call must come after InitializeComponent, because it sets
            // Combo_Version.SelectedIndex and the named controls exist only after that call.
            ReadAvailableVersion();
        }

        #endregion

        #region Private Methods

        private void ReadAvailableVersion()
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            // The name is the class namespace plus the file name, here GalneLix.CHANGELOG.md, so
            // moving the class to another namespace changes which resource is looked up.
            var resourceName = $"{GetType().Namespace}.CHANGELOG.md";
            using (var stream = executingAssembly.GetManifestResourceStream(resourceName))
            {
                using (var reader = new System.IO.StreamReader(stream))
                {
                    string line;
                    int lineNumber = 0;
                    // Holds the last section name read; a new version heading does not clear it.
                    string sectionType = null;
                    // Matches a heading such as "## [1.4.0] - " followed by three dash-separated
                    // digit runs; leading spaces are allowed, and major, minor and patch reject
                    // leading zeros.
                    Regex regexVersion = new Regex(@"^[ ]*## \[((0|[1-9]\d*)\.(0|[1-9]\d*)\.(0|[1-9]\d*)(?:-((?:0|[1-9]\d*|\d*[a-zA-Z-][0-9a-zA-Z-]*)(?:\.(?:0|[1-9]\d*|\d*[a-zA-Z-][0-9a-zA-Z-]*))*))?(?:\+([0-9a-zA-Z-]+(?:\.[0-9a-zA-Z-]+)*))?)\] - (\d*-\d*-\d*)", RegexOptions.Multiline);
                    // The name must end the line, so any text or trailing spaces after it make the
                    // line a regular row.
                    Regex regexSectionType = new Regex(@"^[ ]*### (Added|Changed|Deprecated|Removed|Fixed|Security)$", (RegexOptions.Multiline));


                    while ((line = reader.ReadLine()) != null)
                    {
                        lineNumber++;
                        var matchVersion = regexVersion.Match(line);
                        if (matchVersion.Success)
                        {
                            if (ListAvailableVersions.Count > 0)
                            {
                                ListAvailableVersions.Last().LineNumberEnd = lineNumber - 1;
                            }


                            // System.Version takes major, minor and patch, leaving out any
                            // prerelease or build suffix, and compares by component, so 1.10.0
                            // later sorts above 1.9.0.
                            ListAvailableVersions.Add(new AvailableVersion
                            {
                                Version = new System.Version(int.Parse(matchVersion.Groups[(int)VerMatchType.Major].Value), int.Parse(matchVersion.Groups[(int)VerMatchType.Minor].Value), int.Parse(matchVersion.Groups[(int)VerMatchType.Patch].Value)),
                                LineNumberStart = lineNumber,
                                LineNumberEnd = lineNumber,
                                ListAdded = new List<string>(),
                                ListChanged = new List<string>(),
                                ListDeprecated = new List<string>(),
                                ListRemoved = new List<string>(),
                                ListFixed = new List<string>(),
                                ListSecurity = new List<string>()
                            });
                        }
                        else
                        {
                            // Lines before the first version heading are skipped.
                            if (ListAvailableVersions.Count > 0)
                            {
                                var matchSection = regexSectionType.Match(line);
                                if (matchSection.Success)
                                {
                                    sectionType = matchSection.Groups[1].Value;
                                }
                                else // Regular row
                                {
                                    // Only bullets that start at column 0 with "- " are kept, so
                                    // "- Fixed timeout" is stored as "Fixed timeout"; indented or
                                    // "*" bullets are not kept.
                                    if (!string.IsNullOrEmpty(line) && line.StartsWith("- "))
                                    {
                                        line = line.Substring(2);

                                        // Bullets read while sectionType is still null match no
                                        // case and are dropped.
                                        switch (sectionType)
                                        {
                                            case "Added":
                                                ListAvailableVersions.Last().ListAdded.Add(line);
                                                break;

                                            case "Changed":
                                                ListAvailableVersions.Last().ListChanged.Add(line);
                                                break;

                                            case "Deprecated":
                                                ListAvailableVersions.Last().ListDeprecated.Add(line);
                                                break;

                                            case "Removed":
                                                ListAvailableVersions.Last().ListRemoved.Add(line);
                                                break;

                                            case "Fixed":
                                                ListAvailableVersions.Last().ListFixed.Add(line);
                                                break;

                                            case "Security":
                                                ListAvailableVersions.Last().ListSecurity.Add(line);
                                                break;
                                        }
                                    }
                                }

                            }
                        }
                    }
                    if (ListAvailableVersions.Last().LineNumberEnd == ListAvailableVersions.Last().LineNumberStart)
                    {
                        ListAvailableVersions.Last().LineNumberEnd = lineNumber;
                    }

                    // Riordino secondo la versione
                    ListAvailableVersions = ListAvailableVersions.OrderBy(o => o.Version).ToList();
                    // The property raises no change notice, so the combo's binding is read again
                    // to take the sorted list.
                    System.Windows.Data.BindingOperations.GetBindingExpression(Combo_Version, ItemsControl.ItemsSourceProperty)?.UpdateTarget();


                    // After the ascending sort, index 0 is the lowest version, and the selection
                    // change runs the handler that sets up the tabs.
                    Combo_Version.SelectedIndex = 0;
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Only tab visibility and column width are set here; the grid rows come from the XAML
        /// bindings on Combo_Version.SelectedItem.
        /// </summary>
        private void Combo_Version_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var availableVersion = (sender as ComboBox).SelectedItem as AvailableVersion;
            // A null selection leaves every tab as it was.
            if (availableVersion != null)
            {
                if (availableVersion.ListAdded.Count > 0)
                {
                    Tab_Added.Visibility = Visibility.Visible;
                    // SizeToCells fits the single column to the newly bound rows instead of
                    // keeping the width left by the previous version.
                    Tab_Added_Data.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
                }
                else
                {
                    Tab_Added.Visibility = Visibility.Collapsed;
                }

                if (availableVersion.ListChanged.Count > 0)
                {
                    Tab_Changed.Visibility = Visibility.Visible;
                    Tab_Changed_Data.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
                }
                else
                {
                    Tab_Changed.Visibility = Visibility.Collapsed;
                }

                if (availableVersion.ListDeprecated.Count > 0)
                {
                    Tab_Deprecated.Visibility = Visibility.Visible;
                    Tab_Deprecated_Data.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
                }
                else
                {
                    Tab_Deprecated.Visibility = Visibility.Collapsed;
                }

                if (availableVersion.ListFixed.Count > 0)
                {
                    Tab_Fixed.Visibility = Visibility.Visible;
                    Tab_Fixed_Data.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
                }
                else
                {
                    Tab_Fixed.Visibility = Visibility.Collapsed;
                }

                if (availableVersion.ListRemoved.Count > 0)
                {
                    Tab_Removed.Visibility = Visibility.Visible;
                    Tab_Removed_Data.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
                }
                else
                {
                    Tab_Removed.Visibility = Visibility.Collapsed;
                }

                if (availableVersion.ListSecurity.Count > 0)
                {
                    Tab_Security.Visibility = Visibility.Visible;
                    Tab_Security_Data.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.SizeToCells);
                }
                else
                {
                    Tab_Security.Visibility = Visibility.Collapsed;
                }
            }

        }

        #endregion
    }
}
