/*
 * Checks the file and text helpers that run without WPF: CSV export writes header and rows over an
 * existing file, MD5 hashing gives uppercase hex, phone checks accept or refuse whole strings, and
 * an address-book XML file yields one contact per Contact node.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using RENRAREN.Utilities;
using Xunit;

namespace RENRAREN.Tests
{
    // Utils.GetBatExtens reads the extensions through ExtMgr, whose icon field is a WPF control type: not run here.
    public class UtilsTests
    {
        [Fact]
        public void CsvExportReplacesTheFileWithHeaderAndRows()
        {
            string file = Path.GetTempFileName();
            // The file is filled first so the assertion shows the export replaces the old content
            // rather than appending.
            File.WriteAllText(file, "old data that must go");
            try
            {
                Utils.ExportCsvFile(file, new[] { "分机", "姓名" }, new List<Array> { new[] { "801", "李娜" }, new[] { "802", "" } });

                // Every field, the last included, is followed by a comma, and an empty field
                // leaves two commas in a row.
                Assert.Equal("分机,姓名,\n801,李娜,\n802,,\n", File.ReadAllText(file, Encoding.Default));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void LoginSendsThePasswordsUppercaseMd5()
        {
            Assert.Equal("E10ADC3949BA59ABBE56E057F20F883E", Utils.GetMd5Value("123456"));
        }

        [Fact]
        public void ImportedPhoneNumbersMustMatchOneWholeFormat()
        {
            Assert.True(Utils.CheckTelePhone("0571-88888888"));
            Assert.True(Utils.CheckTelePhone("13912345678"));
            // Refused although it holds a number, since the letters around it are not part of any
            // accepted format.
            Assert.False(Utils.CheckTelePhone("tel0571-1234x"));
        }

        [Fact]
        public void AddressBookFileGivesEveryContactWithItsGroup()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<MyNewsLetter><GroupNode Title=\"同事\">"
                + "<Contact Title=\"李娜\"><Phone>13912345678</Phone><ICE>0571-88888888</ICE><Unit>前台</Unit></Contact>"
                + "<Contact Title=\"王强\"><Phone>801</Phone></Contact></GroupNode></MyNewsLetter>");
            try
            {
                var contacts = XmlHelper.ReadAllContens(file);

                // Each contact takes its group name from the enclosing GroupNode's Title.
                Assert.Equal(2, contacts.Count);
                Assert.Equal(new[] { "同事", "李娜", "13912345678", "0571-88888888", "前台" },
                    new[] { contacts[0].GroupName, contacts[0].ContactName, contacts[0].Phone1Value, contacts[0].Phone2Value, contacts[0].RemarkValue });
                // The second contact has no ICE or Unit node, so only its group, name and phone
                // are checked.
                Assert.Equal(new[] { "同事", "王强", "801" }, new[] { contacts[1].GroupName, contacts[1].ContactName, contacts[1].Phone1Value });
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
