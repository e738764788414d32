/*
 * Checks the registry-backed settings of RegMgr, and the caller-region lookup when no database is
 * present. Before the registry test writes anything, it records what already exists so that its
 * finally block can restore it.
 */
using Microsoft.Win32;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void RegMgrKeepsTheServerIpAndLicence()
        {
            // Mono keeps its own registry under ~/.mono/registry; whatever this test creates there it removes.
            var cu = Registry.CurrentUser;
            var key = cu.OpenSubKey(@"SOFTWARE\norratro\renraren");
            object oldIp = key?.GetValue("Ip1"), oldLicence = key?.GetValue("VersionLicense");
            // Records the highest key level this test will create: the parent key if it is
            // missing, the child key if only that is missing, or null when both exist and only the
            // values need restoring.
            string made = cu.OpenSubKey(@"SOFTWARE\norratro") == null ? @"SOFTWARE\norratro"
                : key == null ? @"SOFTWARE\norratro\renraren" : null;
            try
            {
                var reg = RegMgr.GetInstance();
                reg.SetIp(1, "192.0.2.7");
                reg.SetIp(6, "192.0.2.8");
                reg.SetVersionLicense("licence-text");

                Assert.Equal("192.0.2.7", reg.GetIp(1));
                // Writing slot 6 leaves nothing readable there.
                Assert.Null(reg.GetIp(6));
                Assert.Equal("licence-text", reg.GetVersionLicense());
            }
            finally
            {
                if (made != null)
                {
                    cu.DeleteSubKeyTree(made);
                }
                else
                {
                    var k = cu.OpenSubKey(@"SOFTWARE\norratro\renraren", true);
                    // With false as its second argument, DeleteValue does not throw when the value
                    // is absent.
                    if (oldIp == null) k.DeleteValue("Ip1", false); else k.SetValue("Ip1", oldIp);
                    if (oldLicence == null) k.DeleteValue("VersionLicense", false); else k.SetValue("VersionLicense", oldLicence);
                }
            }
        }

        [Fact]
        public void CallerRegionIsUnknownWithoutItsDatabase()
        {
            Assert.Equal("未知", ReadAccessDb.ReadDataByReader("0755123"));
        }
    }
}
