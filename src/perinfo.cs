/*
 * Holds the signed-in user's details as plain get and set properties with no checks, and every
 * field stays null until it is set. _default fills one at login, including the role codes in
 * Rolelst and the license values Sn, Start and Custom, then stores it in Session under per.
 */
using System;
using System.Collections;
namespace selraria
{
	public class perinfo
	{
		private String sex;
		private	String username;
		private	String userid;
		private String deptname;
		private String deptid;
		private String kqdeptid;
		private String managerdeptid;
		private String managerperid;
		private ArrayList rolelst;//角色
        private String dutytype;
        private String model,sn,start,custom;
		public perinfo()
		{
		
		}
		public String Sex 
		{
			get {  return sex; }
			set {	sex = value;}
		
		}
		public String Username 
		{
			get {  return username; }
			set {	username = value;}
		
		}
		public String Userid 
		{
			get {  return userid; }
			set {	userid = value;}
		
		}
		public String Deptname
		{
			get {  return deptname; }
			set {	deptname = value;}
		
		}
		public String Deptid 
		{
			get {  return deptid; }
			set {	deptid = value;}
		
		}
		public String Kqdeptid
		{
			get {  return kqdeptid; }
			set {	kqdeptid = value;}
		
		}
		public String Managerdeptid 
		{
			get {  return managerdeptid; }
			set {	managerdeptid = value;}
		
		}
		public String Managerperid 
		{
			get {  return managerperid; }
			set {	managerperid = value;}
		
		}
		/// <summary>
		/// In the login code of _default this list receives the info_code string of each of the
		/// user's roles.
		/// </summary>
		public ArrayList Rolelst 
		{
			get {  return rolelst; }
			set {	rolelst = value;}
		
		}
		public String Dutytype 
		{
			get {  return dutytype; }
			set {	dutytype = value;}
		
		}
        public String Model
        {
            get { return model; }
            set { model = value; }
        }
        public string Sn
        {
            get { return sn; }
            set { sn = value; }
        }
        public string Start
        {
            get { return start; }
            set { start = value; }
        }
        public string Custom
        {
            get { return custom; }
            set { custom = value; }
        }
	}
}
