using System;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace SoldaLin
{
	/// <summary>
	/// One product's registration: the local registration kept in an INI file, the license code,
	/// the registration administrator's role and the license e-mail.
	/// </summary>
	public class clsRegistration
	{
		public struct tRegistrationData
		{
			public string stringcontact;
			public string stringcompany;
			public string stringphone;
			public string stringfax;
			public string stringemail;
			public string stringlicensecode;
			public string stringcomputername;
			public string stringregistrationdate;
			public string stringmailaddress1;
			public string stringmailaddress2;
			public string stringmailaddress3;
			public string stringmailcity;
			public string stringmailstate;
			public string stringmailzip;
			public string stringmailcountry;
			public string stringshipaddress1;
			public string stringshipaddress2;
			public string stringshipaddress3;
			public string stringshipcity;
			public string stringshipstate;
			public string stringshipzip;
			public string stringshipcountry;
			public string stringmailaddressisshipaddress;
			public string stringregisterbyemail;
			public string stringregisterbyfax;
			public string stringstatus;
			public string stringinvalidlicensecount;
			public string stringprintdate;
			public string stringprintcount;
		}

		private string stringproduct;

		public clsRegistration(string stringProduct)
		{
			stringproduct = stringProduct;
		}

		private string GetINIFilePath()
		{
			return clsApplicationFunctions.GetApplicationDataFolderPath() + stringproduct + ".ini";
		}

		/// <summary>
		/// Reads the INI file; a field it does not hold is "".
		/// </summary>
		public tRegistrationData GetRegistrationData()
		{
			object objdata = new tRegistrationData();
			foreach (FieldInfo fi in typeof(tRegistrationData).GetFields())
			{
				fi.SetValue(objdata, "");
			}
			if (File.Exists(GetINIFilePath()))
			{
				foreach (string stringline in File.ReadAllLines(GetINIFilePath()))
				{
					int intequals = stringline.IndexOf('=');
					FieldInfo fi = (intequals > 0) ? typeof(tRegistrationData).GetField(stringline.Substring(0, intequals)) : null;
					if (fi != null)
					{
						fi.SetValue(objdata, stringline.Substring(intequals + 1));
					}
				}
			}
			return (tRegistrationData)objdata;
		}

		public void SaveRegistrationData(tRegistrationData tdata)
		{
			clsApplicationFunctions.VerifyAndCreateAppDataFolders();
			var sb = new StringBuilder("[" + stringproduct + "]" + Environment.NewLine);
			foreach (FieldInfo fi in typeof(tRegistrationData).GetFields())
			{
				sb.AppendLine(fi.Name + "=" + (fi.GetValue(tdata) ?? ""));
			}
			File.WriteAllText(GetINIFilePath(), sb.ToString());
		}

		/// <summary>
		/// True only for status "3" with the code generated for this computer.
		/// </summary>
		public bool IsRegistered()
		{
			tRegistrationData tdata = GetRegistrationData();
			string stringcode = "";
			return (tdata.stringstatus == "3"
				&& GenerateCode(clsApplicationFunctions.GetThisComputerName(), ref stringcode)
				&& tdata.stringlicensecode == stringcode);
		}

		/// <summary>
		/// A 16-character upper-case code hashed from the product and the computer name, whatever
		/// the name's case and surrounding spaces; false for an empty name.
		/// </summary>
		public bool GenerateCode(string stringcomputername, ref string stringcode)
		{
			if (stringcomputername.Trim().Length == 0)
			{
				return false;
			}
			using (SHA256 sha = SHA256.Create())
			{
				byte[] bahash = sha.ComputeHash(Encoding.UTF8.GetBytes(stringproduct.Trim().ToUpper() + "|" + stringcomputername.Trim().ToUpper()));
				stringcode = BitConverter.ToString(bahash, 0, 8).Replace("-", "");
			}
			return true;
		}

		/// <summary>
		/// True where regadmin.flagfile stands in the application data folder.
		/// </summary>
		public bool IsRegAdmin()
		{
			return File.Exists(clsApplicationFunctions.GetApplicationDataFolderPath() + "regadmin.flagfile");
		}

		/// <summary>
		/// Sends through the SMTP server named in the program's .config file.
		/// </summary>
		public bool SendLicenseEMail(string stringfrom, string stringto, string stringsubject, string stringbody)
		{
			try
			{
				using (var smtp = new SmtpClient())
				using (var msg = new MailMessage(stringfrom, stringto, stringsubject, stringbody))
				{
					smtp.Send(msg);
				}
				return true;
			}
			catch (Exception ex)
			{
				clsDebugFunctions.LineOut("SendLicenseEMail " + stringto, ex);
				return false;
			}
		}
	}
}
