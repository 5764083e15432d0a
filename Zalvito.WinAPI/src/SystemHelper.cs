/*
 * Static helpers for the running process, the machine and file associations, reading or writing
 * the Windows registry and process list on each call and keeping no state between calls. The three
 * network methods share one check: each adapter's Id picks a key under HKEY_LOCAL_MACHINE, and the
 * adapter counts as physical only if that key exists and its PnpInstanceID begins with "PCI".
 * GetComputerName and GetComputerMACID return "*" when nothing usable is found and "" when an
 * exception is caught, so callers can tell the two apart.
 */
using System;
using System.Reflection;
using System.Diagnostics;
using System.Collections.Generic;
using static System.Net.NetworkInformation.NetworkInterface;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Zalvito.WinAPI
{
    /// <summary>
    /// Provide a series of static method to handle system resource
    /// </summary>
    public class SystemHelper
    {
        /// <summary>
        /// 启动一次应用程序
        /// </summary>
        /// <param name="path">Uri路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void StartApplicaton(string path = null)
        {
            // With no path given, the entry assembly's own file is launched, which starts another
            // instance of the current program.
            if (path == null)
            {
                path = Assembly.GetEntryAssembly().Location;
            }
            System.Diagnostics.Process.Start(path);
        }
        /// <summary>
        /// 判断是否已经存在一个程序实例
        /// </summary>
        /// <param name="processMainWindowTitle">若为空使用进程数量判断，否则使用主窗口名</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExistsCurrentApplicatonProcess(string processMainWindowTitle = null)
        {
            // Matches by the entry assembly's simple name, so the current process is normally in
            // this array too.
            Process[] ps = Process.GetProcessesByName(Assembly.GetEntryAssembly().GetName().Name);
            if(processMainWindowTitle == null)
            {
                // The current process is counted, so "more than one" means at least one other
                // instance; for example, two running copies give a length of 2 and true.
                return ps.Length > 1;
            }
            else
            {
                Process current = Process.GetCurrentProcess();
                // Excludes the current process by Id, so a window title shared only with the
                // caller still gives false.
                return ps.FirstOrDefault(p => p.MainWindowTitle == processMainWindowTitle && p.Id != current.Id) != null;
            }
        }

        /// <summary>
        /// 获取计算机名
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetComputerName()
        {
            try
            {
                string result = Environment.GetEnvironmentVariable("COMPUTERNAME");
                // An unset variable (null) or a blank one both map to "*".
                if(String.IsNullOrWhiteSpace(result))
                {
                    return "*";
                }
                return result;
            }
            catch
            {
                // Only an exception reaching this point gives the empty string.
                return "";
            }
        }
        /// <summary>
        /// 获取计算机Mac地址
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetComputerMACID()
        {
            try
            {
                //获取所有可用网卡   
                string physic = null;
                // Both candidates are kept so that a PCI adapter with MediaSubType 0 can win over
                // one with MediaSubType 2, whatever order they are enumerated in.
                string virt = null;
                foreach (NetworkInterface n in GetAllNetworkInterfaces())
                {
                    string str= @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + n.Id + @"\Connection";
                    // Opened read-only; adapters with no Connection key are skipped.
                    RegistryKey rk = Registry.LocalMachine.OpenSubKey(str, false);
                    if (rk != null)
                    {
                        string pnpInstanceID = rk.GetValue("PnpInstanceID", String.Empty).ToString();
                        // A missing value reads as 0, so such an adapter falls into the first
                        // branch.
                        int mediaSubType = Convert.ToInt32(rk.GetValue("MediaSubType", 0));
                        // Requires at least four characters, so a bare "PCI" is skipped; Substring
                        // is safe because of the length check.
                        if (pnpInstanceID.Length > 3 &&
                            pnpInstanceID.Substring(0, 3) == "PCI")
                        {
                            if(mediaSubType == 0)
                            {
                                // Each byte becomes two uppercase hex digits, such as 0x0A
                                // becoming "0A", and the parts go to ToSplitString with "-". A
                                // later matching adapter overwrites an earlier one, so the last
                                // match wins.
                                physic = n.GetPhysicalAddress().GetAddressBytes().Select(x => x.ToString("X2")).ToSplitString("-");
                            }
                            else if(mediaSubType == 2)
                            {
                                virt = n.GetPhysicalAddress().GetAddressBytes().Select(x => x.ToString("X2")).ToSplitString("-");
                            }
                        }
                        // The key is closed only on the path that opened it; an exception in
                        // between skips this and ends in the catch below.
                        rk.Close();
                    }
                }
                // A MediaSubType 0 address is chosen first, then a MediaSubType 2 one, and "*" if
                // neither was found.
                if(!String.IsNullOrWhiteSpace(physic))
                {
                    return physic;
                }
                if(!String.IsNullOrWhiteSpace(virt))
                {
                    return virt;
                }
                return "*";
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 获取物理网卡信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<NetworkInterface> GetPhysicsNetworkAdapters()
        {
            List<NetworkInterface> result = new List<NetworkInterface>();
            foreach (NetworkInterface n in GetAllNetworkInterfaces())
            {
                // Uses the same PCI prefix check as GetComputerMACID but ignores MediaSubType, so
                // adapters of either kind are included.
                string str = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + n.Id + @"\Connection";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(str, false);
                if (rk != null)
                {
                    //判断是否为物理网卡
                    string pnpInstanceID = rk.GetValue("PnpInstanceID", String.Empty).ToString();
                    if (pnpInstanceID.Length > 3 &&
                        pnpInstanceID.Substring(0, 3) == "PCI")
                    {
                        result.Add(n);
                    }
                    rk.Close();
                }
            }
            // Unlike GetComputerMACID there is no catch here, so registry or network errors reach
            // the caller; the list is empty if no adapter qualifies.
            return result;
        }
        /// <summary>
        /// 获取物理网卡IP地址
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetPhysicsNetworkCardIP()
        {
            List<string> result = new List<string>();
            foreach (NetworkInterface n in GetAllNetworkInterfaces())
            {
                string str = @"SYSTEM\CurrentControlSet\Control\Network\{4D36E972-E325-11CE-BFC1-08002BE10318}\" + n.Id + @"\Connection";
                RegistryKey rk = Registry.LocalMachine.OpenSubKey(str, false);
                if (rk != null)
                {
                    //判断是否为物理网卡
                    string pnpInstanceID = rk.GetValue("PnpInstanceID", String.Empty).ToString();
                    if (pnpInstanceID.Length > 3 &&
                        pnpInstanceID.Substring(0, 3) == "PCI")
                    {
                        foreach (UnicastIPAddressInformation ip in n.GetIPProperties().UnicastAddresses)
                        {
                            // Only IPv4 addresses are collected; IPv6 entries on the same adapter
                            // are skipped.
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                result.Add(ip.Address.ToString());
                            }
                        }
                    }
                    rk.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 创建应用程序与文件的关联
        /// </summary>
        /// <param name="fileExtension">文件扩展名，如".txt"</param>
        /// <param name="appNickName">应用程序别名</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateAppFileRelation(string fileExtension,string appNickName)
        {
            // A null fileExtension throws here; "txt" and ".txt" both become ".txt".
            if(!fileExtension.StartsWith(@"."))
            {
                fileExtension = "." + fileExtension;
            }
            // For example, appNickName "Viewer" with ".txt" gives the class name "Viewer.txt" and
            // the content type "File For txt".
            string _ApplicationTextNickName = appNickName + fileExtension;//要创建的应用程序的别名
            string _ApplicationTextExtension = "File For " + fileExtension.TrimStart('.');
            string _ModulePath = Process.GetCurrentProcess().MainModule.FileName;
            // Builds "\"<exe path>\" \"%1\"", quoting both the program path and the opened file's
            // path so paths with spaces survive.
            string _CommandLine = "\"" + _ModulePath + @""" ""%1""";

            Microsoft.Win32.RegistryKey ApplicationRegistryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(_ApplicationTextNickName);
            // On first association, the extension key's default value points to the class name,
            // and the class gets a shell\open\command entry that runs this executable.
            if (ApplicationRegistryKey == null)
            {
                Microsoft.Win32.RegistryKey RegistryKeyIDTemp = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(fileExtension);
                RegistryKeyIDTemp.SetValue("", _ApplicationTextNickName);
                RegistryKeyIDTemp.SetValue("Content Type", _ApplicationTextExtension);
                Microsoft.Win32.RegistryKey ApplicationRegistryKeyTemp = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(_ApplicationTextNickName);
                ApplicationRegistryKeyTemp.SetValue("", _ApplicationTextNickName);
                Microsoft.Win32.RegistryKey CommandlineRegistryKeyTemp = ApplicationRegistryKeyTemp.CreateSubKey(@"shell\open\command");
                CommandlineRegistryKeyTemp.SetValue("", _CommandLine);
                CommandlineRegistryKeyTemp.Close();
                ApplicationRegistryKeyTemp.Close();
                RegistryKeyIDTemp.Close();
            }
            else
            {
                // When the class key already exists, only the open command is refreshed; the
                // extension key is not touched, and nothing is written if shell\open\command is
                // missing.
                Microsoft.Win32.RegistryKey CommandlineRegistryKeyTemp = ApplicationRegistryKey.OpenSubKey(@"shell\open\command", true);
                if (CommandlineRegistryKeyTemp != null)
                {
                    // The value is written only when it is absent or differs, which avoids
                    // rewriting an unchanged command.
                    if (CommandlineRegistryKeyTemp.GetValue("") == null || CommandlineRegistryKeyTemp.GetValue("").ToString() != _CommandLine)
                    {
                        CommandlineRegistryKeyTemp.SetValue("", _CommandLine);
                    }
                    CommandlineRegistryKeyTemp.Close();
                }
                ApplicationRegistryKey.Close();
            }
        }
    }
}
