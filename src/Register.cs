/*
 * Builds a machine registration code and keeps licensing values under
 * HKEY_LOCAL_MACHINE\SOFTWARE\zenrolor. GetRegCode reads the first processor ID, the volume serial
 * of drive C: and the MAC of an IP-enabled adapter through WMI, joins them, and encrypts the
 * result with TripleDES keyed by the Base64 form of the processor ID. The registry helpers write,
 * change, read and test named values in that one key, and they log failures instead of throwing.
 * EncryptString and DecryptString share the same key padding and cipher settings, so text from one
 * reads back through the other when the key is the same.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using Microsoft.Win32;
using System.Net;
using System.Management;
using Zenrolor.Core.Service;
using System.Security.Cryptography;
using ICSharpCode.Core.Services;

namespace Zenrolor.Basic
{
    public class Register
    {
        /// <summary>
        /// 写注册表
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        public static bool SetRegEditData(string strName, string strValue)
        {

            try
            {
                ZenrolorServiceManager.Instance.LoggingService.Debug("授权信息写入注册表...");
                RegistryKey hklm = Registry.LocalMachine;
                // Opening SOFTWARE as writable and then calling CreateSubKey makes the zenrolor
                // key if it is absent; writing to the local machine hive needs administrator
                // rights, and a refusal ends in the catch and returns false.
                RegistryKey software = hklm.OpenSubKey("SOFTWARE", true);
                RegistryKey zenrolor = software.CreateSubKey("zenrolor");
                zenrolor.SetValue(strName, strValue);
                return true;
            }
            catch (Exception err)
            {
                ZenrolorServiceManager.Instance.LoggingService.Error("授权信息写入注册表失败:" + err.Message);
                return false;
            }
           
        }


        /// <summary>
        ///  修改注册表项
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        public static void ModifyRegEditData(string strName, string strValue)
        {
            try
            {
                RegistryKey hklm = Registry.LocalMachine;
                // Unlike SetRegEditData, this only opens the key, so if zenrolor does not exist
                // yet the call fails and is logged without creating anything.
                RegistryKey hksm = hklm.OpenSubKey("SOFTWARE\\zenrolor", true);
                hksm.SetValue(strName, strValue);
            }
            catch (Exception err)
            {
                ZenrolorServiceManager.Instance.LoggingService.Error("修改注册表项失败:" + err.Message);
            }
        }

        /// <summary>
        /// 读取注册表的数据
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static string GetRegData(string strName)
        {
            string reValue = "";
            try
            {
                RegistryKey hklm = Registry.LocalMachine;
                RegistryKey hksm = hklm.OpenSubKey("SOFTWARE\\zenrolor", true);
                // A missing key or value ends in the catch, so the caller gets an empty string and
                // cannot tell it apart from a stored empty value.
                reValue = hksm.GetValue(strName).ToString();
            }
            catch (Exception err)
            {
                ZenrolorServiceManager.Instance.LoggingService.Error("获取注册数据失败:" + err.Message);

            }
            return reValue;
        }


        /// <summary>
        /// 判断指定注册表项是否存在
        /// </summary>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static bool IsExist(string strName)
        {
            try
             {
                 bool _exit = false;
                 string [] subkeyNames;
                 RegistryKey hklm = Registry.LocalMachine;
                 RegistryKey software = hklm.OpenSubKey("SOFTWARE", true);
                 RegistryKey aimdir = software.OpenSubKey("zenrolor", true);
                 // GetValueNames lists the values held directly in the zenrolor key, not its
                 // subkeys, so this tests for a named value, and the == comparison makes the match
                 // case-sensitive.
                 subkeyNames = aimdir.GetValueNames();
                foreach (string keyName in subkeyNames)
                {
                    if (keyName == strName)
                    {
                        _exit = true;
                        return _exit;
                    }
                }
                return _exit;

             }
             catch (Exception err)
             {
                 ZenrolorServiceManager.Instance.LoggingService.Error("判断指定注册表项是否存在:" + err.Message);
                 return false;
             }
        }


        /// <summary>
        /// 获取主机名
        /// </summary>
        /// <returns></returns>
        public static string GetHostName()
        {
            string hostName = Dns.GetHostName();
            return hostName;
        }

        /// <summary>
        /// 获取CpuID
        /// </summary>
        /// <returns></returns>
        public static String GetCpuId()
        {
            ManagementClass mcCpu = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mcCpu.GetInstances();
            String strCpuID = string.Empty;
            // Only the first processor instance is read; on a machine with several sockets the
            // others are skipped.
            foreach (ManagementObject mo in moc)
            {
                strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                break;
            }
            return strCpuID;
        }

        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        public static String GetMainHardDiskId()
        {
            String HDID = string.Empty;
            ManagementClass mcHD = new ManagementClass("win32_logicaldisk");
            ManagementObjectCollection moc = mcHD.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // Matches the logical drive C: by DeviceID; the result stays empty on a machine
                // without a C: drive, and the serial belongs to the volume, not to the physical
                // disk.
                if ((mo["DeviceID"]).ToString() == "C:")
                {
                    HDID = mo["VolumeSerialNumber"].ToString();
                    break;
                }
            }
            return HDID;
        }

        /// <summary>
        /// 获取网卡 ID
        /// </summary>
        /// <returns></returns>
        public static string GetNetWorkAdapterId()
        {
            String mac = string.Empty;
            ManagementClass macManagement = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = macManagement.GetInstances();
            foreach (ManagementObject mo in moc)
            {
                // The loop does not stop at a match, so the MAC of the last IP-enabled adapter in
                // WMI order wins.
                if ((bool)mo["IPEnabled"])
                {
                    mac = mo["MacAddress"].ToString();
                    mo.Dispose();
                }
            }
            // Strips the separators, so 00:1A:2B:3C:4D:5E becomes 001A2B3C4D5E.
            mac = mac.Replace(":", string.Empty);
            return mac;
        }

        /// <summary>
        /// 获取注册码
        /// </summary>
        /// <returns></returns>
        public static string GetRegCode()
        {
            string regHID = GetCpuId();
            // GetCpuId runs once, and its value feeds both the plain text and the key, so the code
            // changes whenever the CPU ID, the volume serial or the MAC changes.
            return EncryptString(regHID + GetMainHardDiskId() + GetNetWorkAdapterId(),EnBase64(regHID));         
        }

       

        //转Base64    
        public static string EnBase64(string s)
        {
            // Encoding.Default is the system ANSI code page on .NET Framework, so for non-ASCII
            // input the bytes, and thus the Base64 text, depend on the machine's language
            // settings.
            return Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(s));
        }
        //base64解码
        public static string DeBase64(string s)
        {
            return System.Text.Encoding.Default.GetString(Convert.FromBase64String(s));
        }


        /// <summary>
    /// 如果字符串長度不足len位，用b在右邊補足，超出則截取前len位
    /// </summary>
    /// <param name="s"></param>
    /// <param name="len"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    public static string splitStringLen(string s, int len,char b)
    {
        // Example with len 24 and b '0': "abc" becomes "abc" followed by 21 zeros, and a
        // 30-character string keeps its first 24 characters; null or empty input returns an empty
        // string instead of padding.
        if (string.IsNullOrEmpty(s)) { return ""; }
        else if (s.Length >= len) { return s.Substring(0, len); }
        else { return s.PadRight(len, b); }
    }


    /// <summary>
    /// TripleDES加密
    /// </summary>
    /// <param name="encryptValue">要加密的內容</param>
    /// <param name="key">加密的Key（為了是加密解密為同一人）</param>
    /// <returns>加密後的結果</returns>
    public static string EncryptString(string encryptValue,string key)
    {
        string results = "加密出错!";
        // ECB with PKCS7 enciphers each 8-byte block on its own and always pads the last block, so
        // 5 input bytes give 8 cipher bytes and 8 input bytes give 16.
        SymmetricAlgorithm sa = SymmetricAlgorithm.Create("TripleDES");
        sa.Mode = CipherMode.ECB;
        // The key text is cut or padded to 24 characters, which gives a 24-byte TripleDES key when
        // they are ASCII; multibyte UTF-8 characters change the byte length, and then assigning
        // the key throws outside the try.
        sa.Key = System.Text.Encoding.UTF8.GetBytes(splitStringLen(key, 24,'0'));
        sa.Padding = PaddingMode.PKCS7;
        ICryptoTransform ct = sa.CreateEncryptor();
        byte[] b = System.Text.Encoding.UTF8.GetBytes(encryptValue);
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
        try
        {
            cs.Write(b, 0, b.Length);
            cs.FlushFinalBlock();
            results = Convert.ToBase64String(ms.ToArray());
        }
        catch (System.Exception ex)
        {
            results = ex.ToString();
        }
        finally
        {
            cs.Close();
            cs.Dispose();
            ms.Close();
            ms.Dispose();
            sa.Clear();
            ct.Dispose();

        }
        results = Convert.ToBase64String(ms.ToArray());
        return results;
    }

    /// <summary>
    /// TripleDES解密
    /// </summary>
    /// <param name="decryptString"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string DecryptString(string decryptString,string key)
    {
        string results = "解密字符失败!";
        SymmetricAlgorithm sa = SymmetricAlgorithm.Create("TripleDES");
        sa.Mode = CipherMode.ECB;
        sa.Key = System.Text.Encoding.UTF8.GetBytes(splitStringLen(key, 24, '0'));
        sa.Padding = PaddingMode.PKCS7;
        ICryptoTransform ct = sa.CreateDecryptor();
        // The input must be Base64 text from EncryptString; text that is not valid Base64 throws
        // here, before the try, and reaches the caller.
        byte[] byt = Convert.FromBase64String(decryptString);
        MemoryStream ms = new MemoryStream();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
        try
        {
            cs.Write(byt, 0, byt.Length);
            // A wrong key or damaged data usually fails the PKCS7 padding check here, and the
            // catch then returns the exception text in place of the plain text.
            cs.FlushFinalBlock();
            results = System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        catch (Exception ex)
        {
            results = ex.ToString();
        }
        finally
        {
            
            ms.Close();
            cs.Close();
            ms.Dispose();
            cs.Dispose();
            ct.Dispose();
            sa.Clear();

        }
        return results;
    }

    }
}
