/*
 * Looks up a phone prefix's location name in a bundled Access database through the Jet OLE DB
 * provider. ReadDataByReader picks a query by prefix length and returns the first MobileArea
 * match. If the file is missing, nothing matches or an error is raised, it returns the
 * unknown-location text instead.
 */
using System;
using System.Data.OleDb;
using System.IO;

namespace RENRAREN.Utilities
{
    public class ReadAccessDb
    {
        private const string StrUnknowLocation = "未知";
        private const string LocationMobileSql = @"SELECT Top 1 MobileArea FROM list where MobileNumber=?";
        private const string LocationTelSql = @"SELECT Top 1 MobileArea FROM list where AreaCode=? or AreaCode=?"; 
        private const string DbFile = @"Templates\mobile.mdb";
        private const string Userpwd = ";Jet OLEDB:Database Password=YOUR_DB_PASSWORD;Persist Security Info=False;";
        private const string AreaKey = "MobileArea";

        public static string ReadDataByReader(string prefixNum)
        {
            var exeUrl = AppDomain.CurrentDomain.BaseDirectory;
            var connstring = "Provider=Microsoft.Jet.OleDb.4.0;Data Source=" + exeUrl + DbFile;
            OleDbConnection oleDbConnection = null;

            try
            {
                // A missing file returns the unknown text without opening a connection; the
                // finally block still runs, but the connection is null.
                if(!File.Exists(exeUrl + DbFile))
                {
                    return StrUnknowLocation;
                }

                oleDbConnection = new OleDbConnection(connstring + Userpwd);

                oleDbConnection.Open();//打开数据连接

                var oleDbCommand = oleDbConnection.CreateCommand();

                // Seven characters are treated as a mobile prefix. Anything else is treated as an
                // area code and matched both whole and by its first three characters, so "0755"
                // matches AreaCode '0755' or '075'.
                if(prefixNum.Length == 7)
                {
                    oleDbCommand.CommandText = LocationMobileSql;
                    oleDbCommand.Parameters.AddWithValue("@MobileNumber", prefixNum);
                }
                else
                {
                    var areaPrefix = prefixNum.Substring(0, 3);
                    oleDbCommand.CommandText = LocationTelSql;
                    // OLE DB binds ? placeholders by position, so the full prefix must be added
                    // before the three-character one. Input shorter than three characters makes
                    // Substring throw, which the catch logs.
                    oleDbCommand.Parameters.AddWithValue("@AreaCode", prefixNum);
                    oleDbCommand.Parameters.AddWithValue("@AreaPrefix", areaPrefix);
                }
                var dataReader = oleDbCommand.ExecuteReader();

                while(dataReader != null && dataReader.Read())
                {
                    return dataReader[AreaKey].ToString();
                }

                if(dataReader != null)
                {
                    dataReader.Close();//关闭datareader连接
                }
            }
            catch(Exception ex)
            {
                Logger.Error(ex);
            }
            finally
            {
                if(oleDbConnection != null)
                {
                    oleDbConnection.Close();
                }
            }

            return StrUnknowLocation;
        }
    }
}
