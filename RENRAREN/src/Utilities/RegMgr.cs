/*
 * Keeps a handful of named settings as values under one per-user registry key, opened or created
 * once when the single instance is first built and then held for the process's life. Most values
 * are plain strings written and read back by name, with getters returning null for a missing
 * value. The password is the exception: it is encrypted with Windows DPAPI for the current user
 * before being stored as a binary value, and decrypted on read. Up to five numbered IP values live
 * in slots Ip1 to Ip5.
 */
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// Lazily created singleton that owns HKCU\SOFTWARE\norratro\renraren. GetInstance has no locking,
    /// so two threads calling it for the first time can each build an instance.
    /// </summary>
    internal class RegMgr
    {
        private const string Phone = "Phone";
        private const string User = "User";
        private const string Password = "Password";
        /// <summary>
        /// The registry value name here is the literal text True, so SetCheck and GetCheck read and
        /// write a value called True, not one called Savecheck.
        /// </summary>
        private const string Savecheck = "True";
        private const string Ip = "Ip";
        private const string VersionLicense = "VersionLicense";

        private static RegMgr _mInstance;
        private readonly RegistryKey _renraren;

        public static RegMgr GetInstance()
        {
            if (_mInstance != null)
            {
                return _mInstance;
            }

            _mInstance = new RegMgr();
            return _mInstance;
        }

        public void SetUser(string strUser)
        {
            _renraren.SetValue(User, strUser);
        }

        public string GetUser()
        {
            object user = _renraren.GetValue(User);
            return user?.ToString();
        }

        public void SetPassword(string strPsw)
        {
            // CurrentUser scope with no extra entropy means only the same Windows account can
            // decrypt the stored bytes; a null strPsw makes GetBytes throw before anything is
            // written.
            byte[] protectedPsw = ProtectedData.Protect(Encoding.UTF8.GetBytes(strPsw), null, DataProtectionScope.CurrentUser);
            _renraren.SetValue(Password, protectedPsw, RegistryValueKind.Binary);
        }

        public string GetPassword()
        {
            object password = _renraren.GetValue(Password);
            byte[] protectedPsw = password as byte[];
            // A value that is not binary, such as a plain string stored under Password by other
            // means, is returned as text instead of being decrypted.
            if (protectedPsw == null)
            {
                return password?.ToString();
            }

            try
            {
                return Encoding.UTF8.GetString(ProtectedData.Unprotect(protectedPsw, null, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException)
            {
                // Bytes that DPAPI cannot decrypt, for example ones written under another Windows
                // account, read back as null, the same as a missing value.
                return null;
            }
        }

        public void SetCheck(string strChk)
        {
            _renraren.SetValue(Savecheck, strChk);
        }

        public string GetCheck()
        {
            object isSave = _renraren.GetValue(Savecheck);
            return isSave?.ToString();
        }

        public void SetPhone(string strPhone)
        {
            _renraren.SetValue(Phone, strPhone);
        }

        public string GetPhone()
        {
            object phone = _renraren.GetValue(Phone);
            return phone?.ToString();
        }

        public void SetIp(int index, string strIp)
        {
            // Only slots 1 to 5 exist; an index outside that range is ignored without error, so
            // SetIp(0, x) or SetIp(6, x) writes nothing.
            if (index <= 0 || index > 5)
            {
                return;
            }

            // With invariant formatting the digit text never depends on the thread culture, so
            // index 3 always yields the value name Ip3 in both SetIp and GetIp.
            string keyIndex = index.ToString(CultureInfo.InvariantCulture);
            string keyName = Ip;
            keyName += keyIndex;
            _renraren.SetValue(keyName, strIp);

        }

        public string GetIp(int index)
        {
            if (index <= 0 || index > 5)
            {
                return null;
            }

            string keyIndex = index.ToString(CultureInfo.InvariantCulture);
            string keyName = Ip;
            keyName += keyIndex;
            object ip = _renraren.GetValue(keyName);
            return ip?.ToString();
        }

        public void SetVersionLicense(string strLicense)
        {
            _renraren.SetValue(VersionLicense, strLicense);
        }

        public string GetVersionLicense()
        {
            object license = _renraren.GetValue(VersionLicense);
            // Unlike the other getters, a missing license reads as an empty string, never null.
            return license == null ? string.Empty : license.ToString();
        }

        private RegMgr()
        {
            // The local is named hklm but holds HKEY_CURRENT_USER. If any subkey can't be opened
            // or created, _renraren stays null and every later getter or setter throws
            // NullReferenceException.
            RegistryKey hklm = Registry.CurrentUser;
            // The second argument opens SOFTWARE writable, which the CreateSubKey calls below
            // need; CreateSubKey opens an existing key or creates it.
            RegistryKey software = hklm.OpenSubKey("SOFTWARE", true);
            if (software != null)
            {
                RegistryKey norratro = software.CreateSubKey("norratro");
                if (norratro != null)
                {
                    _renraren = norratro.CreateSubKey("renraren");
                }
            }
        }
    }
}
