/*
 * Writes a temporary configuration file next to the test binaries and reads it through an
 * ApplicationCfgBase subclass. The first test checks that a database section is saved without its
 * plain connection string, is read back with a rebuilt one, and that plain values round-trip. The
 * second checks that plug entries are read by the position of their attributes. Each test instance
 * gets its own random file name and deletes that file in Dispose.
 */
using System;
using System.IO;
using PeldaLin.IEDP.AppConfigService;
using PeldaLin.IEDP.AppSections;
using Xunit;

namespace PeldaLin.Tests
{
    public class ConfigTests : IDisposable
    {
        // ApplicationCfg and SystemCfg bind fixed file names; this opens another file the same way.
        private class FileCfg : ApplicationCfgBase
        {
            /// <summary>
            /// GetConfig binds this instance to the given file name inside the base directory.
            /// </summary>
            public FileCfg(string name) { GetConfig(name); }
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so no two tests share a file.
        /// </summary>
        private readonly string name = "cfgtest-" + Guid.NewGuid().ToString("N") + ".config";
        private string FilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

        public void Dispose()
        {
            File.Delete(FilePath);
        }

        [Fact]
        public void ConnectionStringIsStoredEncryptedAndReadBackPointingAtTheDataFolder()
        {
            File.WriteAllText(FilePath, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration></configuration>");
            var cfg = new FileCfg(name);
            var section = new DataBaseSection();
            section.DataBaseProvider = DBDriver.SQLite;
            section.DataBaseType = DataBaseType.SQLite;
            section.ConnectionString = "Data Source=somewhere.db;Version=3";
            cfg.AddSection("DataBaseSection", section);
            cfg.SetValue("ModuleIconFilePath", "Icons");

            string text = File.ReadAllText(FilePath);
            Assert.DoesNotContain("somewhere.db", text);

            // A second instance reads the file back, so these values come from disk and not from
            // the first instance's memory.
            var again = new FileCfg(name);
            DataBaseSection read = again.GetCustomSection<DataBaseSection>("DataBaseSection");
            Assert.Equal(DBDriver.SQLite, read.DataBaseProvider);
            // Although "somewhere.db" was stored, the connection string read back points at
            // Data\IDP.DB under the base directory, with "Version=3;" and a trailing semicolon.
            Assert.Equal("Data Source=" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Data\IDP.DB") + ";Version=3;",
                read.ConnectionString);
            Assert.Equal("Icons", again.GetValue("ModuleIconFilePath"));
            // A missing key gives the type's default, 0, instead of throwing.
            Assert.Equal(0, again.GetValue<int>("NoSuchKey"));
        }

        [Fact]
        public void PlugSectionIsReadByAttributePosition()
        {
            File.WriteAllText(FilePath,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><configSections>" +
                "<section name=\"PulgSection\" type=\"PeldaLin.IEDP.AppSections.PulgSection, PeldaLin.IEDP\"/>" +
                "</configSections><PulgSection>" +
                "<Plug id=\"M01\" path=\"A.dll\" class=\"A.Screen\" args=\"x\"/>" +
                "<Plug class=\"B.Screen\" id=\"ignored\" path=\"B.dll\" args=\"\"/>" +
                "</PulgSection></configuration>");
            // The second Plug lists class first, so reading by position makes "B.Screen" its id
            // and "ignored" its path.
            PulgSection plugs = new FileCfg(name).GetCustomSection<PulgSection>();
            Assert.Equal("A.dll", plugs.GetPulgPath("M01"));
            Assert.Equal("A.Screen", plugs.GetPlugClassName("M01"));
            Assert.Equal("x", plugs.GetPlugClassArgs("M01"));
            // id, path, class, args are taken by position, whatever the attributes are named
            Assert.Equal("ignored", plugs.GetPulgPath("B.Screen"));
            Assert.Equal("B.dll", plugs.GetPlugClassName("B.Screen"));
        }
    }
}
