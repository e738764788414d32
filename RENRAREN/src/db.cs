/*
 * Static helpers for an Access database file named switch.mdb in the application's base directory,
 * opened through the Jet OLE DB provider. Each call opens its own connection from connectionstring
 * and runs the given SQL text exactly as passed. Failures are handled in different ways. OpenDB,
 * CloseDB and Execute let exceptions propagate. ExecuteNonQuery and ExecuteReid return 0, and
 * Executestring returns null, so a 0 from the first two may mean a failure.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Windows;

namespace RENRAREN
{
    class db
    {
        public static string Lujing = AppDomain.CurrentDomain.SetupInformation.ApplicationBase;//当前运行程序的路径
        /// <summary>
        /// The file name is appended directly to Lujing, so that path is expected to end with a
        /// directory separator.
        /// </summary>
        public static string connectionstring = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Lujing + @"switch.mdb;";
        public static string djdj="";

        /// <summary>
        /// Returns a connection that is already open. The caller owns it and must close it, as
        /// Execute does through CloseDB.
        /// </summary>
        public static OleDbConnection OpenDB()
        {
            try
            {
                OleDbConnection conn = new OleDbConnection(connectionstring);
                conn.Open();
                return conn;
            }
            catch
            {
                throw; //抛出异常
            }
        }

        public static void CloseDB(OleDbConnection oConn)
        {
            try
            {
                oConn.Close();
            }
            catch
            {
                throw; //抛出异常
            }
        }

        /// <summary>
        /// Fills a new DataSet with every result table the command produces, using a connection
        /// opened and closed within this call.
        /// </summary>
        public static DataSet Execute(string strCommandString)
        {
            try
            {
                OleDbConnection conn = OpenDB();
                DataSet ds = new DataSet();
                OleDbDataAdapter da = new OleDbDataAdapter(strCommandString, conn);
                da.Fill(ds);
                db.CloseDB(conn);
                return ds;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 执行strCommandString的SQL语句,返回影响行数
        /// </summary>
        /// <param name="strCommandString">要执行的sql语句</param>
        /// <returns>返回影响行数</returns>
        public static int ExecuteNonQuery(string strCommandString)
        {
            int ret;
            OleDbConnection conn = null;
            try
            {
                conn = new OleDbConnection(connectionstring);
                OleDbCommand command = new OleDbCommand();
                conn.Open();
                command.Connection = conn;
                command.CommandText = strCommandString;
                ret = command.ExecuteNonQuery();
                return ret;
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }
     

        public static int ExecuteReid(string strCommandString)
        {
            int res = 0;
            OleDbConnection conn = null;
            OleDbCommand command = null;
            try
            {
                conn = new OleDbConnection(connectionstring);
                command = new OleDbCommand();
                conn.Open();
                command.Connection = conn;
                command.CommandText = strCommandString;
                // The scalar is turned into text and then parsed. If there is no row, the null
                // result throws; if the value is not numeric, the parse throws. Either way the
                // method returns 0.
                res = Convert.ToInt32(command.ExecuteScalar().ToString());
                return res;
            }
            catch
            {
                return 0;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }

        public static string Executestring(string strCommandString)
        {
            string res = "";
            OleDbConnection conn = null; ;
            OleDbCommand command = null;
            try
            {
                conn = new OleDbConnection(connectionstring);
                command = new OleDbCommand();
                conn.Open();
                command.Connection = conn;
                command.CommandText = strCommandString;
                // If there is no row, the null scalar throws here and the method returns null. A
                // database null value converts to an empty string instead.
                res = command.ExecuteScalar().ToString();
                return res;
            }
            catch
            {
                return null;
            }
            finally
            {
                if (conn != null)
                    conn.Close();
            }
        }
    }
}
