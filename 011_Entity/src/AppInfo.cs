/*
 * Holds an application's name, version string, install time and update time as plain read-write
 * properties over private fields, with no validation.
 */
using System;

namespace Entity
{
    public class AppInfo
    {
        private string name;
        private string version;
        private DateTime installDate;
        private DateTime updateDate;

        public string Name { get => name; set => name = value; }
        public string Version { get => version; set => version = value; }
        public DateTime InstallDate { get => installDate; set => installDate = value; }
        public DateTime UpdateDate { get => updateDate; set => updateDate = value; }
    }
}
