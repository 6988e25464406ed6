// Stands in for PCLAppConfig: AppSettings holds the <appSettings><add key="..." value="..."/></appSettings>
// entries of the App.config file beside the app (AppContext.BaseDirectory), read on first use; a missing key
// reads as null. Tests may change an entry (AppSettings["key"] = value) or set the whole collection.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Xml.Linq;

namespace PCLAppConfig
{
    public static class ConfigurationManager
    {
        static NameValueCollection _appSettings;

        public static NameValueCollection AppSettings
        {
            get => _appSettings ??= Load(Path.Combine(AppContext.BaseDirectory, "App.config"));
            set => _appSettings = value;
        }

        static NameValueCollection Load(string file)
        {
            var settings = new NameValueCollection();
            if (File.Exists(file))
                foreach (var add in XDocument.Load(file).Root?.Element("appSettings")?.Elements("add") ?? [])
                    settings[(string)add.Attribute("key")] = (string)add.Attribute("value");
            return settings;
        }
    }
}
