using Microsoft.Win32;
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Management;
using System.Threading;

namespace InitFl
{
    public class FixService
    {
        public static void ChkServiceSt()
        {
            string text = string.Empty;
            RegistryKey registryKey = null;
            RegistryKey registryKey2 = null;
            try
            {
                RegistryKey localMachine = Registry.LocalMachine;
                registryKey = localMachine.OpenSubKey("SOFTWARE\\ZQTINSTALLCOMPS");
                bool flag = registryKey != null;
                if (flag)
                {
                    registryKey2 = registryKey.OpenSubKey("{0754D9C4-894C-4C23-ABB8-0D07A4554B04}");
                    bool flag2 = registryKey2 != null;
                    if (flag2)
                    {
                        string text2 = registryKey2.GetValue("UpdateDestDir") as string;
                        bool flag3 = !string.IsNullOrEmpty(text2);
                        if (flag3)
                        {
                            // Points at a sibling of the update folder without normalising it,
                            // e.g. "C:\Suite\Update" gives "C:\Suite\Update\..\UpdateServer".
                            text = Path.Combine(text2, "..", "UpdateServer");
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                bool flag4 = registryKey2 != null;
                if (flag4)
                {
                    registryKey2.Close();
                }
                bool flag5 = registryKey != null;
                if (flag5)
                {
                    registryKey.Close();
                }
            }
            // An empty path means the registry key or value was missing or reading it threw, and
            // then nothing is checked, installed or started.
            bool flag6 = string.IsNullOrEmpty(text);
            if (!flag6)
            {
                string text3 = Path.Combine(text, "TellafenUpdateSrv.exe");
                string text4 = Path.Combine(text, "UpdateAssistantSrv.exe");
                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_Service where Name='tellafenSRV'");
                int count = managementObjectSearcher.Get().Count;
                bool flag7 = count == 0;
                if (flag7)
                {
                    // Existing files are kept as they are; the built-in copies are written only
                    // where a file is absent.
                    bool flag8 = !File.Exists(text3);
                    if (flag8)
                    {
                        using (FileStream fileStream = new FileStream(text3, FileMode.Create))
                        {
                            fileStream.Write(Resource1.TellafenUpdateSrv, 0, Resource1.TellafenUpdateSrv.Length);
                        }
                    }
                    bool flag9 = !File.Exists(text4);
                    if (flag9)
                    {
                        using (FileStream fileStream = new FileStream(text4, FileMode.Create))
                        {
                            fileStream.Write(Resource1.UpdateAssistantSrv, 0, Resource1.UpdateAssistantSrv.Length);
                        }
                    }
                    string[] commandLine = new string[]
                    {
                        "/LogFile=ist.log"
                    };
                    AssemblyInstaller assemblyInstaller = null;
                    Hashtable savedState = new Hashtable();
                    try
                    {
                        assemblyInstaller = new AssemblyInstaller(text3, commandLine);
                        assemblyInstaller.UseNewContext = true;
                        // Install and Commit share one state table, which Rollback needs in order
                        // to undo a partial install; any failure is swallowed after the rollback.
                        assemblyInstaller.Install(savedState);
                        assemblyInstaller.Commit(savedState);
                    }
                    catch
                    {
                        bool flag19 = assemblyInstaller != null;
                        if (flag19)
                        {
                            assemblyInstaller.Rollback(savedState);
                        }
                    }
                }
                else
                {
                    string text5 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TellafenUpdateSrv.exe");
                    string text6 = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateAssistantSrv.exe");
                    bool flag10 = File.Exists(text5);
                    if (flag10)
                    {
                        // Only the first matching service finds the shipped copy still present;
                        // for any later match the copy throws and is ignored.
                        foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                        {
                            try
                            {
                                managementObject.InvokeMethod("StopService", null);
                                // Waits for the service process to exit and release its
                                // executable, so the overwrite below does not fail on a locked
                                // file.
                                Thread.Sleep(4000);
                                File.Copy(text5, text3, true);
                                // The shipped copy is deleted after a successful copy, so a later
                                // run does not replace the service again from the same file.
                                File.Delete(text5);
                            }
                            catch
                            {
                            }
                        }
                    }
                    // The helper is replaced without stopping anything, and a failed copy, such as
                    // one onto a locked file, is silently skipped.
                    bool flag11 = File.Exists(text6);
                    if (flag11)
                    {
                        try
                        {
                            File.Copy(text6, text4, true);
                            File.Delete(text6);
                        }
                        catch
                        {
                        }
                    }
                }
                // Queried again rather than reusing the earlier count, so a service installed just
                // above is found and started in the same run.
                ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                bool flag12 = managementObjectCollection.Count == 0;
                if (!flag12)
                {
                    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject managementObject = (ManagementObject)enumerator.Current;
                            // One service failing to change mode or start does not stop the
                            // remaining matches from being handled.
                            try
                            {
                                // WMI reports the start mode as "Auto", but ChangeStartMode
                                // expects "Automatic", so the two strings differ on purpose.
                                bool flag14 = !managementObject["StartMode"].Equals("Auto");
                                if (flag14)
                                {
                                    managementObject.InvokeMethod("ChangeStartMode", new object[]
                                    {
                                        "Automatic"
                                    });
                                }
                                // Started is a boxed bool, so it is compared through Equals
                                // instead of a cast.
                                bool flag15 = managementObject["Started"].Equals(false);
                                if (flag15)
                                {
                                    managementObject.InvokeMethod("StartService", null);
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }
    }
}
