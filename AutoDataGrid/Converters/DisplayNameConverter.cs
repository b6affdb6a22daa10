/*
 * Turns identifier-style names into readable labels. A resource lookup runs first, using the
 * passed manager or else the shared static one. If that gives nothing usable, the name itself is
 * split into words.
 */
using System;
using System.Linq;
using System.Resources;
using System.Text;

namespace AutoDataGrid.Converters
{
    public static class DisplayNameConverter
    {
        private static ResourceManager _resourceManager;

        public static ResourceManager ResourceManager
        {
            get => _resourceManager;
            set
            {
                if (_resourceManager != value)
                    _resourceManager = value;
            }
        }

        public static string GetManagedDisplayName(string name, ResourceManager manager = null)
        {
            string value = null;
            if (name != null)
            {
                // An explicitly passed manager takes precedence over the shared one. A null name
                // skips the lookup entirely and yields null.
                if (manager == null)
                    manager = _resourceManager;
                if (manager != null)
                    value = manager.GetString(name);
            }
            return value;
        }

        public static string GetDisplayName(string name, ResourceManager manager = null)
        {
            string value = null;
            if (name != null)
            {
                value = GetManagedDisplayName(name, manager);
                // Whitespace-only resource strings also fall back to splitting the name.
                if (string.IsNullOrWhiteSpace(value))
                {
                    value = name.Replace('_', ' ');
                    // Every capital gets a leading space, so runs of capitals split per letter.
                    // For example, "first_NameID" becomes "first  Name I D", and the trim and
                    // collapse below give "first Name I D".
                    for (char c = 'A'; c <= 'Z'; c++)
                        value = value.Replace(c.ToString(), " " + c);
                    value = value.Trim();
                    while (value.Contains("  "))
                        value = value.Replace("  ", " ");
                }
            }
            return value;
        }
    }

}
