/*
 * Wraps one SqlConnection, built from the SqlConn application setting, behind helpers that fill
 * DataSets, tables and views, run commands, and return readers and scalars, plus an MD5 helper.
 * Each instance owns its own connection, and each helper closes it when done. The reader methods
 * are the exception: on success they leave the connection open for the caller to close.
 */
using System;
using System.Data ;
using System.Data.SqlClient;
using System.Configuration; //for Configurationsettings

namespace selraria
{
	/// <summary>
	/// sql连接与操作类
	/// </summary>
	public class csqlcon
	{
		public SqlConnection sqlcon=new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]);

		
		public csqlcon()
		{}

		public DataSet getdataset(string sql)
		{
			try
			{
				// SqlDataAdapter.Fill opens a closed connection itself and closes it again, so no
				// Open is needed here.
				SqlDataAdapter sda=new SqlDataAdapter(sql,sqlcon);
				DataSet ds=new DataSet();
				sda.Fill(ds);
				return(ds);
			}
			catch(Exception err)
			{
				throw err;
			}
			finally
			{
				sqlcon.Close();
			}

		}

		public DataTable getdatatable(string sql,string strtable)
		{
			try
			{
				SqlDataAdapter sda=new SqlDataAdapter(sql,sqlcon);
				DataSet ds=new DataSet();
				sda.Fill(ds,strtable);
				return(ds.Tables[strtable]);
			}
			catch(Exception err)
			{
				throw err;
			}
			finally
			{
				sqlcon.Close();
			}

		}

		public DataView getdataview(string sql,string strtable)
		{
			try
			{
				SqlDataAdapter sda=new SqlDataAdapter(sql,sqlcon);
				DataSet ds=new DataSet();
				sda.Fill(ds,strtable);
				return(ds.Tables[strtable].DefaultView);
			}
			catch(Exception err)
			{
				throw err;
			}
			finally
			{
				sqlcon.Close();
			}

		}

		public DataView getdataview(string sql,string strtable,params SqlParameter[] parms)
		{
			try
			{
				SqlDataAdapter sda=new SqlDataAdapter(sql,sqlcon);
				// Parameters are added to the adapter's select command before Fill runs it.
				sda.SelectCommand.Parameters.AddRange(parms);
				DataSet ds=new DataSet();
				sda.Fill(ds,strtable);
				return(ds.Tables[strtable].DefaultView);
			}
			finally
			{
				sqlcon.Close();
			}
		}

		public void executesql(string sql)
		{
			try
			{
				
				SqlCommand sqlcom=new SqlCommand(sql,sqlcon);
				sqlcon.Open();
				sqlcom.ExecuteNonQuery();
				

			}
			catch(Exception err)
			{
				throw err;
			}
			finally
			{
				sqlcon.Close();
			}
		}

		public void executesql(string sql,params SqlParameter[] parms)
		{
			try
			{
				SqlCommand sqlcom=new SqlCommand(sql,sqlcon);
				sqlcom.Parameters.AddRange(parms);
				sqlcon.Open();
				sqlcom.ExecuteNonQuery();
			}
			finally
			{
				sqlcon.Close();
			}
		}

		public SqlDataReader getdatareader(string sql)
		{
			try
			{
				SqlCommand sqlcom = new SqlCommand(sql,sqlcon);
				sqlcon.Open();
				// The connection stays open for the returned reader; the caller must close the
				// reader or sqlcon, or the next Open on this instance throws.
				return sqlcom.ExecuteReader();
			}
			catch(Exception err)
			{
				sqlcon.Close();
				throw err;
			}
		}

		public SqlDataReader getdatareader(string sql,params SqlParameter[] parms)
		{
			SqlCommand sqlcom = new SqlCommand(sql,sqlcon);
			sqlcom.Parameters.AddRange(parms);
			// Open happens outside the try, so a failure to open is thrown without reaching the
			// Close call.
			sqlcon.Open();
			try
			{
				return sqlcom.ExecuteReader();
			}
			catch
			{
				sqlcon.Close();
				throw;
			}
		}

		public int sql_excutescan(string sql)
		{
			int result=0;
			try
			{
				SqlCommand sqlcom=new SqlCommand(sql,sqlcon);
				sqlcon.Open();
				// A null scalar, returned when the query yields no row, converts to 0.
				result=Convert.ToInt32(sqlcom.ExecuteScalar());
			}
			catch(Exception)
			{
				// Any failure, including a DBNull result that Convert cannot turn into an int,
				// makes the method return 1.
				result=1;
			}
			finally
			{
				sqlcon.Close();
			}
			return result;
		}

		public string md5(string str,Int32 code)
		{
            // Code 16 returns characters 8 to 23 of the lowercased 32-character MD5 hex digest,
            // code 32 returns the whole digest, and any other code returns 32 zeros.
            if (code == 16)
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower().Substring(8, 16);
            }
            else if (code == 32)
            {
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "MD5").ToLower();
            }
            else return "00000000000000000000000000000000";
			
		}

		
	}
	
}
