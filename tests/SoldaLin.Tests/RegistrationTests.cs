using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SoldaLin;
using Xunit;

public abstract class RegistrationFixture : FreshStart
{
	protected const string Product = "SD Database Utility";

	protected static frmRegistration Open(string product = Product)
	{
		var form = new frmRegistration(product);
		form.Show();
		Application.DoEvents();
		return form;
	}

	protected static TextBox Box(frmRegistration form, string name)
	{
		return Reflect.Get<TextBox>(form, name);
	}

	protected static CheckBox Check(frmRegistration form, string name)
	{
		return Reflect.Get<CheckBox>(form, name);
	}

	protected static void Fill(frmRegistration form, string name, string company)
	{
		Box(form, "textname").Text = name;
		Box(form, "textcompany").Text = company;
		foreach (string box in new[] { "textphone", "textfax", "textmailaddress1", "textmailcity", "textmailstate", "textmailzip", "textmailcountry" })
			Box(form, box).Text = box.Substring(4).ToUpper() + " OF " + name;
		Box(form, "textemail").Text = "jane@customer.example";
		if (!Check(form, "checkaddress").Checked) Reflect.Click(form, "checkaddress");
		Check(form, "checkemail").Checked = false;
		Check(form, "checkfax").Checked = false;
	}

	protected static clsRegistration.tRegistrationData Stored()
	{
		return new clsRegistration(Product).GetRegistrationData();
	}
}

public class RegistrationUserTests : RegistrationFixture
{
	[Fact]
	public void UnregisteredProductSaysSoInTheCaption()
	{
		Assert.Equal("MELLENIA SD Database Utility - UNREGISTERED", Open().Text);
	}

	[Fact]
	public void EmptyRequiredFieldsAreMarkedRedAndNothingIsSaved()
	{
		var form = Open();
		Box(form, "textname").Text = "JANE DOE";
		Reflect.Click(form, "buttonsave");
		Assert.Equal(Color.Red, Reflect.Get<Label>(form, "labelcompany").BackColor);
		Assert.NotEqual(Color.Red, Reflect.Get<Label>(form, "labelname").BackColor);
		Assert.False(File.Exists(clsApplicationFunctions.GetApplicationDataFolderPath() + Product + ".ini"));
	}

	[Fact]
	public void SavedRegistrationIsShownAgainInANewDialog()
	{
		var form = Open();
		Fill(form, "jane doe", "acme");
		using (var dialogs = new Dialogs())
		{
			Reflect.Click(form, "buttonsave");
			Assert.Empty(dialogs.Seen);
		}
		form.Close();

		var again = Open();
		Assert.Equal("JANE DOE", Box(again, "textname").Text);
		Assert.Equal("ACME", Box(again, "textcompany").Text);
		Assert.Equal("MAILCITY OF JANE DOE", Box(again, "textmailcity").Text);
		Assert.True(Check(again, "checkaddress").Checked);
		Assert.False(Check(again, "checkemail").Checked);
		Assert.Equal("2", Stored().stringstatus);
		Assert.Equal(Environment.MachineName, Stored().stringcomputername);
	}

	[Fact]
	public void ShippingCheckboxDecidesWhetherTheShippingAddressIsRequired()
	{
		var form = Open();
		Fill(form, "jane doe", "acme");
		Assert.False(Box(form, "textshipcity").Enabled);
		Reflect.Click(form, "checkaddress");
		Assert.True(Box(form, "textshipcity").Enabled);
		Reflect.Click(form, "buttonsave");
		Assert.Equal(Color.Red, Reflect.Get<Label>(form, "labelshipcity").BackColor);
		Assert.Equal("", Stored().stringstatus);

		Box(form, "textshipaddress1").Text = "1 DOCK ROAD";
		Box(form, "textshipcity").Text = "PORTSIDE";
		Box(form, "textshipstate").Text = "ST";
		Box(form, "textshipzip").Text = "00001";
		Box(form, "textshipcountry").Text = "USA";
		Reflect.Click(form, "buttonsave");
		Assert.Equal("2", Stored().stringstatus);
		form.Close();
		var again = Open();
		Assert.False(Check(again, "checkaddress").Checked);
		Assert.Equal("PORTSIDE", Box(again, "textshipcity").Text);
		Assert.Equal("ST", Box(again, "textshipstate").Text);
		Assert.Equal("USA", Box(again, "textshipcountry").Text);
	}

	[Fact]
	public void WrongLicenseCodesAreRefusedAndCounted()
	{
		var form = Open();
		Fill(form, "jane doe", "acme");
		using (var dialogs = new Dialogs("Yes", "OK:abc", "OK"))
		{
			Reflect.Click(form, "buttonlicense");
			Assert.Contains("Invalid Number of Characters", dialogs.Seen.Last());
		}
		Assert.Equal("1", Stored().stringstatus);
		Assert.Equal("001", Stored().stringinvalidlicensecount);

		Fill(form, "jane doe", "acme");
		using (var dialogs = new Dialogs("Yes", "OK:0123456789abcdef", "OK"))
		{
			Reflect.Click(form, "buttonlicense");
			Assert.Contains("'0123456789ABCDEF' does not match", dialogs.Seen.Last());
		}
		Assert.Equal("1", Stored().stringstatus);
		Assert.Equal("002", Stored().stringinvalidlicensecount);
		Assert.Equal("", Stored().stringlicensecode);
		Assert.EndsWith("- UNREGISTERED", form.Text);
		Assert.True(Reflect.Get<Button>(form, "buttonlicense").Enabled);
	}
}

public class RegistrationAdminTests : RegistrationFixture
{
	private static readonly string FlagFile = clsApplicationFunctions.GetApplicationDataFolderPath() + "regadmin.flagfile";

	public RegistrationAdminTests()
	{
		File.WriteAllText(FlagFile, "");
	}

	private static string Shown(frmRegistration form)
	{
		return Box(form, "textname").Text + "/" + Reflect.Get<Label>(form, "labelrecordnumber").Text;
	}

	/// <summary>
	/// Enter New User, typed fields, then Save; the print prompt is declined.
	/// </summary>
	private static void AddUser(frmRegistration form, string name, string company, string computer)
	{
		Reflect.Click(form, "buttonlicense");
		Fill(form, name, company);
		Box(form, "textapproved").Text = "ADMIN";
		Box(form, "textcomputer").Text = computer;
		using (var dialogs = new Dialogs("No"))
		{
			Reflect.Click(form, "buttonsave");
			Assert.Single(dialogs.Seen);
		}
	}

	[Fact]
	public void NewUserGetsACodeForTheComputerAndIsInserted()
	{
		var form = Open();
		Assert.Equal("MELLENIA SD Database Utility Registration Adminstrator", form.Text);
		Assert.Equal("0 records", Reflect.Get<Label>(form, "labelrecordnumber").Text);
		Reflect.Click(form, "buttonlicense");
		Box(form, "textcomputer").Text = "  pc-one ";
		string code = "";
		Assert.True(new clsRegistration(Product).GenerateCode("PC-ONE", ref code));
		Assert.Equal(16, code.Length);
		Assert.Equal(code, Box(form, "textcode").Text);
		Assert.True(clsStringFunctions.IsDate(Box(form, "textdate").Text));
		Reflect.Click(form, "buttonclose");

		AddUser(form, "JANE DOE", "ACME", "pc-one");
		Assert.Equal("JANE DOE/1 of 1 records", Shown(form));
		Assert.Equal(code, Box(form, "textcode").Text);
		Assert.Equal("PC-ONE", Box(form, "textcomputer").Text);
		Assert.True(Check(form, "checkaddress").Checked);
		Assert.False(Box(form, "textname").Enabled);
		form.Close();

		Assert.Equal("JANE DOE/1 of 1 records", Shown(Open()));
	}

	[Fact]
	public void RecordsAreBrowsedNewestFirst()
	{
		var form = Open();
		AddUser(form, "FIRST USER", "ONE CO", "PC-A");
		AddUser(form, "SECOND USER", "TWO CO", "PC-B");
		Reflect.Click(form, "buttonlast");
		Assert.Equal("FIRST USER/2 of 2 records", Shown(form));
		Reflect.Click(form, "buttonprev");
		Assert.Equal("SECOND USER/1 of 2 records", Shown(form));
		Reflect.Click(form, "buttonnext");
		Assert.Equal("FIRST USER/2 of 2 records", Shown(form));
		Reflect.Click(form, "buttonnext");
		Assert.Equal("FIRST USER/2 of 2 records", Shown(form));
		Reflect.Click(form, "buttonfirst");
		Assert.Equal("SECOND USER/1 of 2 records", Shown(form));
	}

	[Fact]
	public void EditChangesOnlyTheRecordShownAndCloseCancelsAnEdit()
	{
		var form = Open();
		AddUser(form, "FIRST USER", "ONE CO", "PC-A");
		AddUser(form, "SECOND USER", "TWO CO", "PC-B");
		Reflect.Click(form, "buttonlast");
		Reflect.Click(form, "buttonedit");
		Box(form, "textphone").Text = "555-0199";
		using (new Dialogs("No"))
		{
			Reflect.Click(form, "buttonsave");
		}
		Assert.Equal("555-0199", Box(form, "textphone").Text);
		Assert.Equal("FIRST USER/2 of 2 records", Shown(form));
		Reflect.Click(form, "buttonfirst");
		Assert.Equal("PHONE OF SECOND USER", Box(form, "textphone").Text);

		Reflect.Click(form, "buttonedit");
		Box(form, "textname").Text = "NOT SAVED";
		Reflect.Click(form, "buttonclose");
		Assert.Equal("SECOND USER/1 of 2 records", Shown(form));
		Assert.False(Box(form, "textname").Enabled);
		Assert.True(form.Visible);
		form.Close();
		var again = Open();
		Reflect.Click(again, "buttonlast");
		Assert.Equal("555-0199", Box(again, "textphone").Text);
	}

	[Fact]
	public void FindLooksForAContactOrACompany()
	{
		var form = Open();
		AddUser(form, "FIRST USER", "ONE CO", "PC-A");
		AddUser(form, "SECOND USER", "TWO CO", "PC-B");
		using (new Dialogs("OK:first"))
		{
			Reflect.Click(form, "buttonfind");
		}
		Assert.Equal("FIRST USER/2 of 2 records", Shown(form));
		using (new Dialogs("OK:two co"))
		{
			Reflect.Click(form, "buttonfind");
		}
		Assert.Equal("SECOND USER/1 of 2 records", Shown(form));
	}

	[Fact]
	public void InvalidNewUserIsNotSavedAndCloseCancelsTheInsert()
	{
		var form = Open();
		Reflect.Click(form, "buttonlicense");
		Box(form, "textname").Text = "HALF DONE";
		Reflect.Click(form, "buttonsave");
		Assert.Equal(Color.Red, Reflect.Get<Label>(form, "labelapproved").BackColor);
		Assert.Equal(Color.Red, Reflect.Get<Label>(form, "labelcomputer").BackColor);
		Reflect.Click(form, "buttonclose");
		Assert.Equal("/0 records", Shown(form));
		form.Close();
		Assert.Equal("/0 records", Shown(Open()));
	}

	[Fact]
	public void PastedRequestFillsTheFields()
	{
		File.Delete(FlagFile);
		var user = Open();
		Fill(user, "JANE DOE", "ACME");
		Reflect.Click(user, "checkaddress");
		Box(user, "textshipcity").Text = "PORTSIDE";
		Check(user, "checkfax").Checked = true;
		Box(user, "textcomputer").Text = "PC-JANE";
		object[] args = { false, "" };
		Reflect.Call(user, "BuildLicenseTextFileFromScreen", args);
		Clipboard.SetText(File.ReadAllText((string)args[1]).Replace("\n", "\r\n"));
		File.WriteAllText(FlagFile, "");

		var form = Open();
		Reflect.Click(form, "buttonlicense");
		Reflect.Click(form, "buttonpasteregistration");
		Assert.Equal("JANE DOE", Box(form, "textname").Text);
		Assert.Equal("ACME", Box(form, "textcompany").Text);
		Assert.Equal("PC-JANE", Box(form, "textcomputer").Text);
		Assert.Equal("jane@customer.example", Box(form, "textemail").Text);
		Assert.Equal("MAILZIP OF JANE DOE", Box(form, "textmailzip").Text);
		Assert.Equal("PORTSIDE", Box(form, "textshipcity").Text);
		Assert.False(Check(form, "checkaddress").Checked);
		Assert.True(Check(form, "checkfax").Checked);
		Assert.Equal(16, Box(form, "textcode").Text.Length);
	}
}
