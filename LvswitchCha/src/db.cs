/*
 * Static helpers for an OLE DB (Jet) database file named switch.mdb, plus a lookup of a local IPv4
 * address. Execute, ExecuteNonQuery and ExecuteReid each open their own connection from the shared
 * connectionstring and close it before returning, so no connection is held between calls. OpenDB
 * and CloseDB are a pair: a connection from OpenDB stays open until passed to CloseDB.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Net;
 namespace LvswitchCha 
{
    class db
    {
        #region 连接字符串并返回连接实例
        /// <summary>
        /// Data Source is a relative file name, so the file is resolved against the process's
        /// current directory.
        /// </summary>
        public static string connectionstring = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=switch.mdb;";
        public static OleDbConnection OpenDB()
        {
            try
            {
                OleDbConnection oConn = new OleDbConnection(connectionstring);
                // Returned already open, so the caller owns closing it.
                oConn.Open();
                return oConn;
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region 关闭数据库连接
        
        public static void CloseDB(OleDbConnection oConn)
        {
            try
            {
                oConn.Close();
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region 获取数据DateSet

        public static DataSet Execute(string strCommandString)
        {
            try
            {
                OleDbConnection oConn = OpenDB();
                DataSet oDS = new DataSet();
                OleDbDataAdapter oDA = new OleDbDataAdapter(strCommandString, oConn);
                // Fill adds one DataTable per result set the command returns.
                oDA.Fill(oDS);
                CloseDB(oConn);
                return oDS;
            }
            catch
            {
                throw;
            }
        }
        #endregion
        #region 更新、删除、新增数据库信息

        public static int ExecuteNonQuery(string strCommandString)
        {
            int returnInt = 0;
            OleDbConnection oconn = null;
            OleDbCommand oComm = null;

            try
            {
                oconn = new OleDbConnection(connectionstring);
                oComm = new OleDbCommand();

                oconn.Open();
                oComm.Connection = oconn;
                oComm.CommandText = strCommandString;
                // Returns the number of affected rows reported by the provider.
                returnInt = oComm.ExecuteNonQuery();

                return returnInt;
            }
            catch
            {
                // Any failure yields 0, which callers cannot tell apart from a statement that
                // affected zero rows.
                return 0;
            }
            finally
            {
                // Runs after both the success return and the catch return, so the connection is
                // closed either way.
                if (oconn != null)
                {
                    oconn.Close();
                }
            }
        }
        #endregion

        #region 更新、删除、新增数据库信息

        public static int ExecuteReid(string strCommandString)
        {
            int returnInt = 0;
            OleDbConnection oconn = null;
            OleDbCommand oComm = null;

            try
            {
                oconn = new OleDbConnection(connectionstring);
                oComm = new OleDbCommand();

                oconn.Open();
                oComm.Connection = oconn;
                oComm.CommandText = strCommandString;
                // The scalar goes through ToString before conversion: a result of 42 becomes "42"
                // and then 42. A null result or non-numeric text throws here and ends in the
                // catch's 0.
                returnInt = Convert.ToInt32(oComm.ExecuteScalar().ToString());

                return returnInt;
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (oconn != null)
                {
                    oconn.Close();
                }
            }
        }
        #endregion
        #region 获取客户端IP
        /// <summary>
        /// 获取客户端的IP
        /// </summary>
        /// <returns>返回IP值</returns>
        public static string GetAddressIP()
        {
            string AddressIP = string.Empty;
            foreach (IPAddress _IPAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {

                // InterNetwork is the IPv4 family. The loop keeps overwriting, so the last IPv4
                // address in the host entry wins, and an empty string is returned when there is
                // none.
                if (_IPAddress.AddressFamily.ToString() == "InterNetwork")
                {
                    AddressIP = _IPAddress.ToString();
                }
            }
            return AddressIP;
} 
        #endregion
    }
}
