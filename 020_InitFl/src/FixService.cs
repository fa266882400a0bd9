/*
 * Reads an update directory from a vendor registry key under the local machine hive, then makes
 * sure a Windows service and its assistant executable live there and that the service starts
 * automatically and is running. If WMI finds no service with the given name, missing executables
 * are written from embedded resources and the service executable is installed through
 * AssemblyInstaller. If the service exists, replacement executables found beside the running
 * application are moved into the update directory. In both cases the service is then queried again
 * so its start mode and running state can be adjusted.
 */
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
        /// <summary>
        /// Failures in the registry read, install, copy and service-control steps are swallowed,
        /// but the WMI query and the resource writes sit outside any try block, so their exceptions
        /// reach the caller.
        /// </summary>
        public static void ChkServiceSt()
        {
            // Stays empty when the key or value is missing or unreadable, which skips all later
            // work.
            string updateServerDir = string.Empty;
            RegistryKey registryKey = null;
            RegistryKey registryKey2 = null;
            try
            {
                RegistryKey localMachine = Registry.LocalMachine;
                registryKey = localMachine.OpenSubKey("SOFTWARE\\ZQTINSTALLCOMPS");
                if (registryKey != null)
                {
                    registryKey2 = registryKey.OpenSubKey("{0754D9C4-894C-4C23-ABB8-0D07A4554B04}");
                    if (registryKey2 != null)
                    {
                        string updateDestDir = registryKey2.GetValue("UpdateDestDir") as string;
                        if (!string.IsNullOrEmpty(updateDestDir))
                        {
                            // Example: an UpdateDestDir of C:\App\Dest gives
                            // C:\App\Dest\..\UpdateServer, a sibling folder; Path.Combine does not
                            // resolve the "..".
                            updateServerDir = Path.Combine(updateDestDir, "..", "UpdateServer");
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Either key may still be null if an open returned nothing or threw.
                if (registryKey2 != null)
                {
                    registryKey2.Close();
                }
                if (registryKey != null)
                {
                    registryKey.Close();
                }
            }
            if (!string.IsNullOrEmpty(updateServerDir))
            {
                string srvPath = Path.Combine(updateServerDir, "TellafenUpdateSrv.exe");
                string assistantPath = Path.Combine(updateServerDir, "UpdateAssistantSrv.exe");
                // The same searcher is run again at several points, so each result shows the
                // service state at that moment, such as after the install below.
                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher("select * from Win32_Service where Name='tellafenSRV'");
                int count = managementObjectSearcher.Get().Count;
                if (count == 0)
                {
                    // Existing files are left as they are and are not overwritten with the
                    // embedded copies.
                    if (!File.Exists(srvPath))
                    {
                        using (FileStream fileStream = new FileStream(srvPath, FileMode.Create))
                        {
                            fileStream.Write(Resource1.TellafenUpdateSrv, 0, Resource1.TellafenUpdateSrv.Length);
                        }
                    }
                    if (!File.Exists(assistantPath))
                    {
                        using (FileStream fileStream = new FileStream(assistantPath, FileMode.Create))
                        {
                            fileStream.Write(Resource1.UpdateAssistantSrv, 0, Resource1.UpdateAssistantSrv.Length);
                        }
                    }
                    string[] commandLine = new string[]
                    {
                        "/LogFile=ist.log"
                    };
                    // The same savedState table is passed to Install, Commit and Rollback so the
                    // rollback can undo what the install recorded.
                    AssemblyInstaller assemblyInstaller = null;
                    Hashtable savedState = new Hashtable();
                    try
                    {
                        assemblyInstaller = new AssemblyInstaller(srvPath, commandLine);
                        assemblyInstaller.UseNewContext = true;
                        assemblyInstaller.Install(savedState);
                        assemblyInstaller.Commit(savedState);
                    }
                    catch
                    {
                        // If the constructor threw, nothing was installed and there is nothing to
                        // roll back.
                        if (assemblyInstaller != null)
                        {
                            assemblyInstaller.Rollback(savedState);
                        }
                    }
                }
                else
                {
                    // Files beside the running application act as replacements; each is deleted
                    // after a successful copy, so it is applied only once.
                    string shippedSrvPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TellafenUpdateSrv.exe");
                    string shippedAssistantPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateAssistantSrv.exe");
                    if (File.Exists(shippedSrvPath))
                    {
                        foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                        {
                            try
                            {
                                // The service is stopped and given four seconds before its
                                // executable is overwritten, because Windows locks the file of a
                                // running process. The service is not restarted here; the loop
                                // further down starts it again.
                                managementObject.InvokeMethod("StopService", null);
                                Thread.Sleep(4000);
                                File.Copy(shippedSrvPath, srvPath, true);
                                File.Delete(shippedSrvPath);
                            }
                            catch
                            {
                            }
                        }
                    }
                    // The assistant is copied without stopping anything first.
                    if (File.Exists(shippedAssistantPath))
                    {
                        try
                        {
                            File.Copy(shippedAssistantPath, assistantPath, true);
                            File.Delete(shippedAssistantPath);
                        }
                        catch
                        {
                        }
                    }
                }
                // A fresh query is needed so a service installed just above is included.
                ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();
                if (managementObjectCollection.Count != 0)
                {
                    using (ManagementObjectCollection.ManagementObjectEnumerator enumerator = managementObjectCollection.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            ManagementObject managementObject = (ManagementObject)enumerator.Current;
                            try
                            {
                                // Win32_Service reports the automatic start mode as "Auto", while
                                // ChangeStartMode expects "Automatic".
                                if (!managementObject["StartMode"].Equals("Auto"))
                                {
                                    managementObject.InvokeMethod("ChangeStartMode", new object[]
                                    {
                                        "Automatic"
                                    });
                                }
                                // Started is a boolean property, so Equals(false) is true only for
                                // a stopped service.
                                if (managementObject["Started"].Equals(false))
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
