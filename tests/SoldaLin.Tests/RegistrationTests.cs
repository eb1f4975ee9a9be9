/*
 * Drives the product registration dialog in its two roles and checks both the screen and what is
 * stored. Without regadmin.flagfile a user fills in contact and address fields and saves them to
 * the product's INI file, read back here through clsRegistration. With the flag file an
 * administrator keeps numbered records that outlast the dialog, browses, finds and edits them, and
 * hands out license codes tied to a computer name. The mail and print tests catch sent messages
 * with MailCatcher and draw the printed letter onto bitmaps. Dialog answers come from the Dialogs
 * helper, and controls are reached by reflection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SoldaLin;
using Xunit;

public abstract class RegistrationFixture : FreshStart
{
	/// <summary>
	/// Also names the INI file in the application data folder that Stored reads.
	/// </summary>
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

	/// <summary>
	/// Fills every required user field; each address box gets its own text built from its name, so
	/// textmailcity with name X gets MAILCITY OF X, which later tests expect back upper-cased.
	/// </summary>
	protected static void Fill(frmRegistration form, string name, string company)
	{
		Box(form, "textname").Text = name;
		Box(form, "textcompany").Text = company;
		foreach (string box in new[] { "textphone", "textfax", "textmailaddress1", "textmailcity", "textmailstate", "textmailzip", "textmailcountry" })
			Box(form, box).Text = box.Substring(4).ToUpper() + " OF " + name;
		Box(form, "textemail").Text = "jane@customer.example";
		// Clicked only when not yet checked, since a click toggles it; checked, the mailing
		// address also serves as the shipping address.
		if (!Check(form, "checkaddress").Checked) Reflect.Click(form, "checkaddress");
		Check(form, "checkemail").Checked = false;
		Check(form, "checkfax").Checked = false;
	}

	protected static clsRegistration.tRegistrationData Stored()
	{
		// A new clsRegistration reads the INI file on each call, so this shows what the dialog
		// last saved.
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
		// No INI file at all shows that the refused save wrote nothing.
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
		// Status 2 follows a save without a license; a refused license leaves 1, and IsRegistered
		// needs 3.
		Assert.Equal("2", Stored().stringstatus);
		// The computer name stored is this machine's own.
		Assert.Equal(Environment.MachineName, Stored().stringcomputername);
	}

	[Fact]
	public void ShippingCheckboxDecidesWhetherTheShippingAddressIsRequired()
	{
		var form = Open();
		Fill(form, "jane doe", "acme");
		// The shipping boxes are disabled while the mailing address serves for shipping, and
		// enabled once the box is cleared.
		Assert.False(Box(form, "textshipcity").Enabled);
		Reflect.Click(form, "checkaddress");
		Assert.True(Box(form, "textshipcity").Enabled);
		Reflect.Click(form, "buttonsave");
		Assert.Equal(Color.Red, Reflect.Get<Label>(form, "labelshipcity").BackColor);
		// The stored status stays empty: the refused save wrote nothing.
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
		// Answers in order: Yes to the question, OK with the text abc to the code prompt, OK to
		// the error message.
		using (var dialogs = new Dialogs("Yes", "OK:abc", "OK"))
		{
			Reflect.Click(form, "buttonlicense");
			Assert.Contains("Invalid Number of Characters", dialogs.Seen.Last());
		}
		Assert.Equal("1", Stored().stringstatus);
		// The invalid count is kept as three digits: the first refusal gives 001, the second 002.
		Assert.Equal("001", Stored().stringinvalidlicensecount);

		Fill(form, "jane doe", "acme");
		using (var dialogs = new Dialogs("Yes", "OK:0123456789abcdef", "OK"))
		{
			Reflect.Click(form, "buttonlicense");
			// A code of the right length that is not this computer's is upper-cased and reported
			// as not matching.
			Assert.Contains("'0123456789ABCDEF' does not match", dialogs.Seen.Last());
		}
		Assert.Equal("1", Stored().stringstatus);
		Assert.Equal("002", Stored().stringinvalidlicensecount);
		// A refused code is not kept, and the license button stays enabled for another try.
		Assert.Equal("", Stored().stringlicensecode);
		Assert.EndsWith("- UNREGISTERED", form.Text);
		Assert.True(Reflect.Get<Button>(form, "buttonlicense").Enabled);
	}
}

public class RegistrationAdminTests : RegistrationFixture
{
	/// <summary>
	/// When this file exists the dialog takes the administrator role; each test in this class
	/// starts by writing it.
	/// </summary>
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
		// In the administrator role this button starts a new entry.
		Reflect.Click(form, "buttonlicense");
		Fill(form, name, company);
		Box(form, "textapproved").Text = "ADMIN";
		Box(form, "textcomputer").Text = computer;
		// The only dialog after Save is the print prompt, answered No.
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
		// Spaces and case do not matter: the code shown for the typed name equals GenerateCode's
		// for PC-ONE, since it trims and upper-cases both the product and the computer name.
		Box(form, "textcomputer").Text = "  pc-one ";
		string code = "";
		Assert.True(new clsRegistration(Product).GenerateCode("PC-ONE", ref code));
		Assert.Equal(16, code.Length);
		Assert.Equal(code, Box(form, "textcode").Text);
		Assert.True(clsStringFunctions.IsDate(Box(form, "textdate").Text));
		// Close drops this unsaved entry; the count becomes 1 only after AddUser below.
		Reflect.Click(form, "buttonclose");

		AddUser(form, "JANE DOE", "ACME", "pc-one");
		Assert.Equal("JANE DOE/1 of 1 records", Shown(form));
		Assert.Equal(code, Box(form, "textcode").Text);
		Assert.Equal("PC-ONE", Box(form, "textcomputer").Text);
		Assert.True(Check(form, "checkaddress").Checked);
		// After Save the record is shown read-only until Edit is pressed.
		Assert.False(Box(form, "textname").Enabled);
		form.Close();

		// A new dialog reads the same record back.
		Assert.Equal("JANE DOE/1 of 1 records", Shown(Open()));
	}

	[Fact]
	public void RecordsAreBrowsedNewestFirst()
	{
		var form = Open();
		AddUser(form, "FIRST USER", "ONE CO", "PC-A");
		AddUser(form, "SECOND USER", "TWO CO", "PC-B");
		// Records are numbered newest first: 2 of 2 is the first one added, and Next at the last
		// record stays there.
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
		// Edit then Save changes only the record shown; the other record keeps its phone text.
		Assert.Equal("555-0199", Box(form, "textphone").Text);
		Assert.Equal("FIRST USER/2 of 2 records", Shown(form));
		Reflect.Click(form, "buttonfirst");
		Assert.Equal("PHONE OF SECOND USER", Box(form, "textphone").Text);

		Reflect.Click(form, "buttonedit");
		Box(form, "textname").Text = "NOT SAVED";
		// Close during an edit drops the change and keeps the dialog open, showing the record as
		// stored.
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
		// Find matches text in a contact or company name regardless of case: first finds FIRST
		// USER, two co finds TWO CO.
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
		// Nothing was inserted: no name and still 0 records, in this dialog and after reopening.
		Assert.Equal("/0 records", Shown(form));
		form.Close();
		Assert.Equal("/0 records", Shown(Open()));
	}

	[Fact]
	public void PastedRequestFillsTheFields()
	{
		// The flag file is removed so the dialog opens in the user role, where
		// BuildLicenseTextFileFromScreen writes the request to a file whose path comes back in the
		// second argument; the flag is written again for the admin role.
		File.Delete(FlagFile);
		var user = Open();
		Fill(user, "JANE DOE", "ACME");
		Reflect.Click(user, "checkaddress");
		Box(user, "textshipcity").Text = "PORTSIDE";
		Check(user, "checkfax").Checked = true;
		Box(user, "textcomputer").Text = "PC-JANE";
		object[] args = { false, "" };
		Reflect.Call(user, "BuildLicenseTextFileFromScreen", args);
		// Line ends are made \r\n before the text goes on the clipboard.
		Clipboard.SetText(File.ReadAllText((string)args[1]).Replace("\n", "\r\n"));
		File.Delete((string)args[1]);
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
		// The paste also restores the check boxes: a separate shipping address and register by
		// fax.
		Assert.False(Check(form, "checkaddress").Checked);
		Assert.True(Check(form, "checkfax").Checked);
		// A code is generated for the pasted computer name.
		Assert.Equal(16, Box(form, "textcode").Text.Length);
	}
}

public class RegistrationMailAndPrintTests : RegistrationFixture
{
	[Fact]
	public void UserRequestIsMailedAndMarkedSent()
	{
		var form = Open();
		Fill(form, "JANE DOE", "ACME");
		Check(form, "checkemail").Checked = true;
		using (var mail = new MailCatcher())
		using (var dialogs = new Dialogs("Yes", "OK"))
		{
			Reflect.Click(form, "buttonsave");
			Assert.Contains("has been sent successfully", dialogs.Seen.Last());
			string message = mail.Messages.Single();
			Assert.Contains("Subject: SD Database Utility Registration - JANE DOE (ACME)", message);
			Assert.Contains("sddatabase@vendor.example", message);
			Assert.Contains("SD DATABASE UTILITY SINGLE-USER REGISTRATION REQUEST", message);
			Assert.Contains("Contact:  JANE DOE", message);
		}
		// Status 2 follows the mailed request.
		Assert.Equal("2", Stored().stringstatus);
	}

	/// <summary>
	/// Without a MailCatcher the known product's send fails; an unknown product's name is reported
	/// instead.
	/// </summary>
	[Theory]
	[InlineData("SD Database Utility", "An error occurred while sending")]
	[InlineData("Other Product", "Unknown Product: Other Product")]
	public void RequestThatCannotBeMailedIsReported(string product, string report)
	{
		var form = Open(product);
		Fill(form, "JANE DOE", "ACME");
		Check(form, "checkemail").Checked = true;
		using (var dialogs = new Dialogs("Yes", "OK"))
		{
			Reflect.Click(form, "buttonsave");
			Assert.Contains(report, dialogs.Seen.Last());
		}
	}

	[Fact]
	public void LicenseIsMailedToTheCustomerWithACopyAndPrinted()
	{
		File.WriteAllText(clsApplicationFunctions.GetApplicationDataFolderPath() + "regadmin.flagfile", "");
		var form = Open();
		Reflect.Click(form, "buttonlicense");
		Fill(form, "JANE DOE", "ACME");
		Box(form, "textapproved").Text = "ADMIN";
		Box(form, "textcomputer").Text = "PC-JANE";
		Check(form, "checkemail").Checked = true;
		string code = Box(form, "textcode").Text;
		var pages = new List<Bitmap>();
		var more = new List<bool>();
		// Answers questions Yes and messages OK; at the print dialog it draws the pages itself and
		// then cancels.
		Func<string, string> answer = seen =>
		{
			if (!seen.StartsWith("Print:")) return seen.Contains("Do you want") ? "Yes" : "OK";
			// The letter is drawn as the print dialog's printer would draw it: a page six lines
			// high, then the rest.
			var font = Reflect.Get<Font>(form, "fprint");
			foreach (int height in new[] { 6, 100 })
			{
				var page = new Bitmap(850, 1100);
				using (Graphics g = Graphics.FromImage(page))
				{
					g.Clear(Color.White);
					// The margin bounds are sized from the form's print font height, so the first
					// pass gives a page six lines high and the second one with room for 100 lines.
					var args = new System.Drawing.Printing.PrintPageEventArgs(g, new Rectangle(50, 50, 750, (int)(height * font.GetHeight(g)) - 1), new Rectangle(0, 0, 850, 1100), null);
					Reflect.Call(form, "printDocument1_PrintPage", form, args);
					more.Add(args.HasMorePages);
				}
				pages.Add(page);
			}
			return "Cancel";
		};
		using (var mail = new MailCatcher())
		using (var dialogs = new Dialogs(answer))
		{
			Reflect.Click(form, "buttonsave");
			// Two messages: the license to the customer first, then a copy to the vendor address,
			// both carrying the same code.
			Assert.Equal(2, mail.Messages.Count);
			Assert.Contains("To: jane@customer.example", mail.Messages[0]);
			Assert.Contains("Subject: SD Database Utility License", mail.Messages[0]);
			Assert.Contains("License Code:  " + code, mail.Messages[0]);
			Assert.Contains("To: sddatabase@vendor.example", mail.Messages[1]);
			Assert.Contains("Subject: SD Database Utility License Sent as Requested", mail.Messages[1]);
			Assert.Contains("License Code:  " + code, mail.Messages[1]);
			Assert.Contains("Print:", dialogs.Seen.Last());
		}
		// The first page asks for another page and the second ends the letter; the first holds
		// exactly six lines and the rest over 20.
		Assert.Equal(new[] { true, false }, more);
		Assert.Equal(6, TextLines(pages[0]));
		Assert.True(TextLines(pages[1]) > 20);
		// The mailed license is also inserted as record 1 of 1.
		Assert.Equal("JANE DOE/1 of 1 records", Box(form, "textname").Text + "/" + Reflect.Get<Label>(form, "labelrecordnumber").Text);
	}

	/// <summary>
	/// The number of bands of rows with ink in them: one a line of text.
	/// </summary>
	private static int TextLines(Bitmap page)
	{
		int bands = 0;
		bool inband = false;
		for (int y = 0; y < page.Height; y++)
		{
			bool ink = false;
			// A row has ink where any pixel's red value is under 128, as black text on the white
			// page has.
			for (int x = 0; x < page.Width && !ink; x += 1) ink = page.GetPixel(x, y).R < 128;
			if (ink && !inband) bands++;
			// A band ends at the first blank row, so lines separated by at least one white row
			// count separately.
			inband = ink;
		}
		return bands;
	}
}
