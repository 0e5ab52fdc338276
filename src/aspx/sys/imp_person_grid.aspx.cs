/*
 * Imports people from an uploaded Excel workbook. The file is saved under upfile with a timestamp
 * prefix, and its first sheet is read through the ACE OLE DB provider with a header row. Each data
 * row becomes a t_system_person insert plus a role link, with departments created by name when
 * missing. A failing row is counted and reported by row number instead of stopping the import.
 */
using System;
using System.Data;
using System.IO;
using System.Data.SqlClient;
using System.Configuration;
using System.Data.OleDb;
using System.Management;

namespace selraria.aspx.sys
{
	/// <summary>
	/// imp_person_grid 的摘要说明。
	/// </summary>
	public partial class imp_person_grid : pagebase
	{
		csqlcon con=new csqlcon();
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}

		protected void btn_imp_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Returns without a message when no file was chosen.
				string FilePath=fileup.PostedFile.FileName;
				if(FilePath=="" || FilePath==null)
					return;
				//去掉上传文件的路径，只得到文件名
				FilePath=System.IO.Path.GetFileName(FilePath);
				//获取上传文件的扩展名
				string FileType=System.IO.Path.GetExtension(FilePath);

				//在判断扩展名是否等于.xls
				if(FileType!=".xls" && FileType!=".xlsx")
				{
					// The extension check is case-sensitive, so ".XLS" is rejected.
					ShowMessage("上传文件扩展名必须是xls或xlsx!");
					return;
				}
				//为了不和服务器上的文件重名，给上传的文件重新命名,后缀名不变
				string filename=System.DateTime.Now.ToString("yyyyMMddHHmmss");
				//上传文件的存储路径
				string upFile=Server.MapPath("../../upfile/")+filename+FilePath; 
				//真正执行保存操作
				try
				{
					// The saved name is a yyyyMMddHHmmss timestamp followed by the original name,
					// so two uploads of the same name in the same second share a path.
					fileup.PostedFile.SaveAs(upFile);
				}
				catch
				{
					ShowMessage("上传文件失败，请修改upfile目录的完全访问权限!");
					return;
				}

				//获取真正Excel文件所在硬盘的路径，把句柄赋给OleDbConnection
				string upfilepath="Provider=Microsoft.Ace.OleDb.12.0; Data Source = '"+upFile+"';Extended Properties='Excel 12.0; HDR=Yes; IMEX=1'";
				// HDR=Yes treats the first row as headers; IMEX=1 reads mixed-type columns as
				// text.
				OleDbConnection thisconnection=new OleDbConnection(upfilepath);
				thisconnection.Open();
				//用DataTable存储Excel中表
				DataTable dt=thisconnection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,new object[] {null,null,null,"TABLE"});//获取Excel的架构
				thisconnection.Close();
				// Only the first table returned by the schema query is checked; an empty result
				// throws and is caught by the outer handler.
				if(dt.Rows[0]["TABLE_NAME"].ToString().ToLower()!="sheet1$")
				{
					ShowMessage("Excel工作表名称必须为‘sheet1’");
					return;
				}
				// The connection is closed here; Fill opens it and closes it again around the
				// read.
				OleDbDataAdapter thisadapter=new OleDbDataAdapter("select * from [Sheet1$]",thisconnection);//使用OLE DB查询引擎读取Excel的sheet1的信息
				DataSet thisds=new DataSet();
				try
				{
					thisadapter.Fill(thisds);//得到Excel内容
				}
				catch(Exception e1)
				{
					ShowMessage("上传文件格式错误，请检查Excel工作表名称或有效数据区域!");
					return;
				}
				//将Excel数据导入Sql表中
				if(thisds.Tables[0].Rows.Count>0)
				{
					// Columns map by position: 0 is per_id, 3 is a department name turned into an
					// id, and the rest fill sex, duty, work_time and pwd. A sheet with a different
					// column count makes every row's insert fail.
					string sinsert="";//插入语句

					SqlConnection sqlcon=new SqlConnection(ConfigurationSettings.AppSettings["SqlConn"]);
					sqlcon.Open();
					SqlCommand command=null;
					int Intcol=thisds.Tables[0].Columns.Count;//得到Excel文件的列数
					string str;//临时记录每一行数据
					try
					{
						int t=0;//记录导入条数
						int u=0;//记录导入失败的条数
						string u1 = "";
						string per_id = "";//记录工号 
						for(int i=0;i<thisds.Tables[0].Rows.Count;i++)
						{			
							 sinsert="insert into t_system_person(per_id,per_name,sex,dept_id,duty,work_time,pwd) values(";
							for(int j=0;j<Intcol;j++)
							{
								 str=thisds.Tables[0].Rows[i].ItemArray[j].ToString();
								//更改sql中带单引号的字符
								str=str.Replace("'","''");
								// The id column is always quoted, so an empty cell is inserted as
								// '' rather than null.
								if(j==0)
								{
									sinsert+="'"+str+"'";
									per_id=str;//记录工号 
								}else if(j==3)//部门一定要存在，如果部门不存在，则新增
								{
									// Departments are matched by exact name. A missing one is
									// inserted with parent 0, and its id is taken as the largest
									// id in the table right after.
									int ddeptid=0;
									string s1=string.Format("select id from t_system_department where dept_name='{0}'",str);
									DataTable tb1 = con.getdatatable(s1, "a");
									if(tb1.Rows.Count>0)
									{
										ddeptid=int.Parse(tb1.Rows[0]["id"].ToString());
									}
									else
									{
									
										con.executesql("insert into t_system_department(parent_id,dept_name) values(0,'"+str+"')");

										tb1=con.getdatatable("select max(id) id from t_system_department","b");
										ddeptid=int.Parse(tb1.Rows[0]["id"].ToString());

									}
									//因为单位代码存的是int类型，所以不用单引号引上
									sinsert=sinsert+","+ddeptid;

								}
								else
								{
									//处理空值
									if(str==""||str==null)
										sinsert+=",null";
									else
										sinsert+=",'"+str+"'";
								}
							}

							sinsert+=")";
							// The person insert and the role link with role_id '3' run as one
							// batch through a single ExecuteNonQuery.
							sinsert=sinsert+" insert into t_system_role_user(role_id,per_id) values('3','"+per_id+"') ";//角色为人员

							// t is the 1-based data row number, not counting the header; failed
							// rows add ",n" to u1.
							t+=1;
							try
							{
								command=new SqlCommand(sinsert,sqlcon);
								command.ExecuteNonQuery();
							}
							catch
							{
								u+=1;
								u1=u1+","+t.ToString();								
							}
						}

						string re="";
						// Three outcomes: no failures, every row failed (t equals u), or a partial
						// count with the failing row numbers.
						if(u==0)
						{
							re="数据成功上传"+t+"条,成功率为100%！";
						}
						else if(t==u)
						{
							re="全部数据导入失败，请检查是否导入的数据在系统中是否存在！";
						}
						else
						{
							re="数据成功上传"+(t-u)+"条,有"+u+"条失败！分别在第"+u1+"行,请整理出失败的数据重新导入！";
						}

						ShowMessage(re);

					}//end try
					catch
					{
						ShowMessage("上传失败，请检验Execl文件是否正确或数据是否正确！");
						return;
					}
						finally
					{
						// Runs on every path, so the SQL connection is closed even after the catch
						// returns.
						sqlcon.Close();
						sqlcon.Dispose();
					}
				}
			}
			catch(Exception e1)
			{
				// The exception text is appended to the message shown to the user.
				ShowMessage("Excel文件格式不正确或Excel文件占用,请检查!"+e1.ToString());		
			}
		}
	}
}
