/*
 * Shows a Windows Forms registration screen for one product and works in one of two modes, picked
 * by cregistration.IsRegAdmin(). A regular user fills in contact and address fields that are
 * loaded from and saved back through clsRegistration. That user can e-mail or print a request
 * built as a temporary text file, and can enter a 16-character license code that is checked
 * against one generated for this computer. A registration administrator instead browses, searches,
 * edits and inserts rows of a RegistrationData table through an OLE DB connection that is opened
 * in the constructor and closed on FormClosing. The current 1-based record position and the record
 * count are kept in form fields. Most handlers end by calling EnableRegistrationControls,
 * SetFormCaption, ResetScreenData and PopulateData in some order, so the buttons, the caption and
 * the fields reflect the latest saved state.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Printing;
using System.Data.OleDb;

namespace SoldaLin
{
    public class frmRegistration : Form
    {
        #region Class Variables and Constructor

        // Declare Designer Controls

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Each label is paired with a text box below. VerifyScreenData turns a label red when its
        /// box is empty, and TestForText or ClearAllBackcolors puts the normal color back by
        /// copying labelsummary's background.
        /// </summary>
        private System.Windows.Forms.Label labelcomputer;
        private System.Windows.Forms.Label labelphone;
        private System.Windows.Forms.Label labelmailaddress2;
        private System.Windows.Forms.Label labelmailaddress1;
        private System.Windows.Forms.Label labelemail;
        private System.Windows.Forms.Label labelfax;
        private System.Windows.Forms.Label labelmailcountry;
        private System.Windows.Forms.Label labelmailzip;
        private System.Windows.Forms.Label labelmailstate;
        private System.Windows.Forms.Label labelmailcity;
        private System.Windows.Forms.Label labelmailaddress3;
        /// <summary>
        /// In administrator mode, every change to this box regenerates textcode and textdate
        /// through textcomputer_TextChanged. In regular mode the box is disabled, and
        /// SaveLocalLicenseData stores this machine's name instead of its text.
        /// </summary>
        private System.Windows.Forms.TextBox textcomputer;
        private System.Windows.Forms.TextBox textphone;
        private System.Windows.Forms.TextBox textfax;
        private System.Windows.Forms.TextBox textmailcity;
        private System.Windows.Forms.TextBox textmailaddress3;
        private System.Windows.Forms.TextBox textmailaddress2;
        private System.Windows.Forms.TextBox textmailaddress1;
        private System.Windows.Forms.TextBox textemail;
        private System.Windows.Forms.TextBox textmailcountry;
        private System.Windows.Forms.TextBox textmailzip;
        private System.Windows.Forms.TextBox textmailstate;
        private System.Windows.Forms.TextBox textshipcountry;
        private System.Windows.Forms.TextBox textshipzip;
        private System.Windows.Forms.TextBox textshipstate;
        private System.Windows.Forms.TextBox textshipcity;
        private System.Windows.Forms.TextBox textshipaddress3;
        private System.Windows.Forms.TextBox textshipaddress2;
        private System.Windows.Forms.TextBox textshipaddress1;
        private System.Windows.Forms.Label labelshipcountry;
        private System.Windows.Forms.Label labelshipzip;
        private System.Windows.Forms.Label labelshipstate;
        private System.Windows.Forms.Label labelshipcity;
        private System.Windows.Forms.Label labelshipaddress3;
        private System.Windows.Forms.Label labelshipaddress2;
        private System.Windows.Forms.Label labelshipaddress1;
        /// <summary>
        /// ResetScreenData starts with this box checked and checkfax unchecked. SaveFields offers
        /// to send e-mail only while this box is checked, and the request text gets a "Register by
        /// E-Mail" line only then.
        /// </summary>
        private System.Windows.Forms.CheckBox checkemail;
        private System.Windows.Forms.CheckBox checkfax;
        private System.Windows.Forms.Label labeldate;
        private System.Windows.Forms.Label labelcode;
        private System.Windows.Forms.TextBox textdate;
        private System.Windows.Forms.TextBox textcode;
        /// <summary>
        /// When checked, the shipping boxes are disabled, VerifyScreenData skips them, and the
        /// request text gets a single "same as mailing" line instead of seven shipping lines.
        /// </summary>
        private System.Windows.Forms.CheckBox checkaddress;
        /// <summary>
        /// The caption and the action depend on the mode. SetLicenseCaption and SetLicense make it
        /// enter a license code for a regular user and start a new blank record for the
        /// administrator.
        /// </summary>
        private System.Windows.Forms.Button buttonlicense;
        private System.Windows.Forms.Button buttonsave;
        private System.Windows.Forms.TextBox textcompany;
        private System.Windows.Forms.TextBox textname;
        private System.Windows.Forms.Label labelcompany;
        private System.Windows.Forms.Label labelname;
        private System.Windows.Forms.Button buttonedit;
        private System.Windows.Forms.Button buttonclose;
        private System.Windows.Forms.Button buttonfind;
        private System.Windows.Forms.Button buttonfirst;
        private System.Windows.Forms.Button buttonprev;
        private System.Windows.Forms.Button buttonlast;
        private System.Windows.Forms.Button buttonnext;
        private System.Windows.Forms.Label labelrecordnumber;
        private System.Windows.Forms.TextBox textapproved;
        private System.Windows.Forms.Label labelapproved;
        /// <summary>
        /// Printed page by page from srprint and fprint. PrintLicense must set both before it calls
        /// Print, because printDocument1_PrintPage reads them.
        /// </summary>
        private System.Drawing.Printing.PrintDocument printDocument1;
        private System.Windows.Forms.Label labelcustomerid;
        /// <summary>
        /// Hidden box that holds the CustomerID of the row shown. The UPDATE in
        /// SaveAdminLicenseData uses its text as the key of the row it rewrites.
        /// </summary>
        private System.Windows.Forms.TextBox textcustomerid;
        private System.Windows.Forms.Button buttonupdate;
        private System.Windows.Forms.Button buttonpasteregistration;
        /// <summary>
        /// Its BackColor is the reference color that is restored to labels once their fields pass
        /// validation.
        /// </summary>
        private System.Windows.Forms.Label labelsummary;

        // Declare private variables

        private static string stringproduct;
        /// <summary>
        /// Created in the constructor from the product name. Almost every method asks it
        /// IsRegAdmin() to choose a path, and regular-user data goes in and out through
        /// GetRegistrationData and SaveRegistrationData.
        /// </summary>
        private clsRegistration cregistration;

        // Declare public variables

        public string stringProduct
        {
            // Backed by a static field, so the product name is shared by every instance of this
            // form. Constructing another frmRegistration, or setting this property, changes it for
            // all open instances.
            get
            {
                return stringproduct;
            }
            set
            {
                stringproduct = value;
            }
        }

        /// <summary>
        /// Setting this swaps the object that every later IsRegAdmin, IsRegistered,
        /// GetRegistrationData and SaveRegistrationData call reaches. The constructor already
        /// showed or hid controls for the old object's mode, and this setter does not redo that.
        /// </summary>
        public clsRegistration RegistrationClass
        {
            get
            {
                return cregistration;
            }
            set
            {
                cregistration = value;
            }
        }
        

        // Declare Form Variables

        clsRegistration.tRegistrationData tdata;
        /// <summary>
        /// Number of RegistrationData rows for this product, refreshed by UpdateRecordCount. It
        /// stays 0 for a regular user and whenever the connection is not open.
        /// EnableRegistrationControls and the navigation buttons rely on it.
        /// </summary>
        int intrecordcount;
        /// <summary>
        /// 1-based position of the displayed row in the list ordered by CustomerID descending. A
        /// value of 0 means none is chosen yet, and DisplayScreenFromDataReader turns 0 into 1
        /// before it reads.
        /// </summary>
        int intrecordnumber;
        /// <summary>
        /// Created and opened only in administrator mode. For a regular user it stays null, so any
        /// code that touches it must be reachable only from administrator paths.
        /// </summary>
        OleDbConnection conndb;
        /// <summary>
        /// True while an existing row is being changed. SaveFields then issues an UPDATE rather
        /// than an INSERT, and buttonclose acts as cancel.
        /// </summary>
        bool boolediting;
        /// <summary>
        /// True after the administrator starts a new record with buttonlicense. While either this
        /// flag or boolediting is set, edit and new-record are both disabled, so the two are not
        /// set together through the buttons.
        /// </summary>
        bool boolinserting;
        /// <summary>
        /// Reader over the temporary license text. PrintLicense opens it and
        /// printDocument1_PrintPage consumes it line by line. Its position carries over from one
        /// page to the next, which is how each page continues where the last stopped.
        /// </summary>
        StreamReader srprint;
        /// <summary>
        /// Monospaced font used both to measure the line height and to draw each line. PrintLicense
        /// creates it and disposes of it.
        /// </summary>
        Font fprint;


        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: Dispose
        // DESCRIPTION: c#
        //---------------------------------------------------------------------------------------
        //    INPUT: disposing true/false
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on an explicit Dispose(true), not from a finalizer. The
            // base call then releases the form and its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: InitializeComponent
        // DESCRIPTION: c#
        //---------------------------------------------------------------------------------------
        //---------------------------------------------------------------------------------------
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmRegistration));
            this.labelcomputer = new System.Windows.Forms.Label();
            this.labelphone = new System.Windows.Forms.Label();
            this.labelmailaddress2 = new System.Windows.Forms.Label();
            this.labelmailaddress1 = new System.Windows.Forms.Label();
            this.labelemail = new System.Windows.Forms.Label();
            this.labelfax = new System.Windows.Forms.Label();
            this.labelmailcountry = new System.Windows.Forms.Label();
            this.labelmailzip = new System.Windows.Forms.Label();
            this.labelmailstate = new System.Windows.Forms.Label();
            this.labelmailcity = new System.Windows.Forms.Label();
            this.labelmailaddress3 = new System.Windows.Forms.Label();
            this.textcomputer = new System.Windows.Forms.TextBox();
            this.textphone = new System.Windows.Forms.TextBox();
            this.textfax = new System.Windows.Forms.TextBox();
            this.textmailcity = new System.Windows.Forms.TextBox();
            this.textmailaddress3 = new System.Windows.Forms.TextBox();
            this.textmailaddress2 = new System.Windows.Forms.TextBox();
            this.textmailaddress1 = new System.Windows.Forms.TextBox();
            this.textemail = new System.Windows.Forms.TextBox();
            this.textmailcountry = new System.Windows.Forms.TextBox();
            this.textmailzip = new System.Windows.Forms.TextBox();
            this.textmailstate = new System.Windows.Forms.TextBox();
            this.textshipcountry = new System.Windows.Forms.TextBox();
            this.textshipzip = new System.Windows.Forms.TextBox();
            this.textshipstate = new System.Windows.Forms.TextBox();
            this.textshipcity = new System.Windows.Forms.TextBox();
            this.textshipaddress3 = new System.Windows.Forms.TextBox();
            this.textshipaddress2 = new System.Windows.Forms.TextBox();
            this.textshipaddress1 = new System.Windows.Forms.TextBox();
            this.labelshipcountry = new System.Windows.Forms.Label();
            this.labelshipzip = new System.Windows.Forms.Label();
            this.labelshipstate = new System.Windows.Forms.Label();
            this.labelshipcity = new System.Windows.Forms.Label();
            this.labelshipaddress3 = new System.Windows.Forms.Label();
            this.labelshipaddress2 = new System.Windows.Forms.Label();
            this.labelshipaddress1 = new System.Windows.Forms.Label();
            this.checkemail = new System.Windows.Forms.CheckBox();
            this.checkfax = new System.Windows.Forms.CheckBox();
            this.labeldate = new System.Windows.Forms.Label();
            this.labelcode = new System.Windows.Forms.Label();
            this.textdate = new System.Windows.Forms.TextBox();
            this.textcode = new System.Windows.Forms.TextBox();
            this.checkaddress = new System.Windows.Forms.CheckBox();
            this.buttonlicense = new System.Windows.Forms.Button();
            this.buttonsave = new System.Windows.Forms.Button();
            this.textcompany = new System.Windows.Forms.TextBox();
            this.textname = new System.Windows.Forms.TextBox();
            this.labelcompany = new System.Windows.Forms.Label();
            this.labelname = new System.Windows.Forms.Label();
            this.buttonedit = new System.Windows.Forms.Button();
            this.buttonclose = new System.Windows.Forms.Button();
            this.buttonfind = new System.Windows.Forms.Button();
            this.buttonfirst = new System.Windows.Forms.Button();
            this.buttonprev = new System.Windows.Forms.Button();
            this.buttonlast = new System.Windows.Forms.Button();
            this.buttonnext = new System.Windows.Forms.Button();
            this.labelrecordnumber = new System.Windows.Forms.Label();
            this.textapproved = new System.Windows.Forms.TextBox();
            this.labelapproved = new System.Windows.Forms.Label();
            this.printDocument1 = new System.Drawing.Printing.PrintDocument();
            this.labelcustomerid = new System.Windows.Forms.Label();
            this.textcustomerid = new System.Windows.Forms.TextBox();
            this.buttonupdate = new System.Windows.Forms.Button();
            this.buttonpasteregistration = new System.Windows.Forms.Button();
            this.labelsummary = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelcomputer
            // 
            this.labelcomputer.Location = new System.Drawing.Point(316, 78);
            this.labelcomputer.Name = "labelcomputer";
            this.labelcomputer.Size = new System.Drawing.Size(116, 20);
            this.labelcomputer.TabIndex = 4;
            this.labelcomputer.Text = "Registered Computer:";
            // 
            // labelphone
            // 
            this.labelphone.Location = new System.Drawing.Point(10, 109);
            this.labelphone.Name = "labelphone";
            this.labelphone.Size = new System.Drawing.Size(116, 20);
            this.labelphone.TabIndex = 6;
            this.labelphone.Text = "Phone:";
            // 
            // labelmailaddress2
            // 
            this.labelmailaddress2.Location = new System.Drawing.Point(10, 189);
            this.labelmailaddress2.Name = "labelmailaddress2";
            this.labelmailaddress2.Size = new System.Drawing.Size(116, 20);
            this.labelmailaddress2.TabIndex = 10;
            this.labelmailaddress2.Text = "Mail Address 2:";
            // 
            // labelmailaddress1
            // 
            this.labelmailaddress1.Location = new System.Drawing.Point(10, 169);
            this.labelmailaddress1.Name = "labelmailaddress1";
            this.labelmailaddress1.Size = new System.Drawing.Size(116, 20);
            this.labelmailaddress1.TabIndex = 9;
            this.labelmailaddress1.Text = "Mail Address 1:";
            // 
            // labelemail
            // 
            this.labelemail.Location = new System.Drawing.Point(10, 149);
            this.labelemail.Name = "labelemail";
            this.labelemail.Size = new System.Drawing.Size(116, 20);
            this.labelemail.TabIndex = 8;
            this.labelemail.Text = "E-Mail Address:";
            // 
            // labelfax
            // 
            this.labelfax.Location = new System.Drawing.Point(10, 129);
            this.labelfax.Name = "labelfax";
            this.labelfax.Size = new System.Drawing.Size(116, 20);
            this.labelfax.TabIndex = 7;
            this.labelfax.Text = "Fax:";
            // 
            // labelmailcountry
            // 
            this.labelmailcountry.Location = new System.Drawing.Point(10, 289);
            this.labelmailcountry.Name = "labelmailcountry";
            this.labelmailcountry.Size = new System.Drawing.Size(116, 20);
            this.labelmailcountry.TabIndex = 15;
            this.labelmailcountry.Text = "Mail Country:";
            // 
            // labelmailzip
            // 
            this.labelmailzip.Location = new System.Drawing.Point(10, 269);
            this.labelmailzip.Name = "labelmailzip";
            this.labelmailzip.Size = new System.Drawing.Size(116, 20);
            this.labelmailzip.TabIndex = 14;
            this.labelmailzip.Text = "Mail Zip/Postal Code:";
            // 
            // labelmailstate
            // 
            this.labelmailstate.Location = new System.Drawing.Point(10, 249);
            this.labelmailstate.Name = "labelmailstate";
            this.labelmailstate.Size = new System.Drawing.Size(116, 20);
            this.labelmailstate.TabIndex = 13;
            this.labelmailstate.Text = "Mail State/Region:";
            // 
            // labelmailcity
            // 
            this.labelmailcity.Location = new System.Drawing.Point(10, 229);
            this.labelmailcity.Name = "labelmailcity";
            this.labelmailcity.Size = new System.Drawing.Size(116, 20);
            this.labelmailcity.TabIndex = 12;
            this.labelmailcity.Text = "Mail City:";
            // 
            // labelmailaddress3
            // 
            this.labelmailaddress3.Location = new System.Drawing.Point(10, 209);
            this.labelmailaddress3.Name = "labelmailaddress3";
            this.labelmailaddress3.Size = new System.Drawing.Size(116, 20);
            this.labelmailaddress3.TabIndex = 11;
            this.labelmailaddress3.Text = "Mail Address 3:";
            // 
            // textcomputer
            // 
            this.textcomputer.Location = new System.Drawing.Point(425, 75);
            this.textcomputer.MaxLength = 64;
            this.textcomputer.Name = "textcomputer";
            this.textcomputer.Size = new System.Drawing.Size(187, 20);
            this.textcomputer.TabIndex = 17;
            this.textcomputer.TextChanged += new System.EventHandler(this.textcomputer_TextChanged);
            this.textcomputer.Leave += new System.EventHandler(this.textcomputer_Leave);
            // 
            // textphone
            // 
            this.textphone.Location = new System.Drawing.Point(132, 106);
            this.textphone.MaxLength = 32;
            this.textphone.Name = "textphone";
            this.textphone.Size = new System.Drawing.Size(174, 20);
            this.textphone.TabIndex = 3;
            this.textphone.Leave += new System.EventHandler(this.textphone_Leave);
            // 
            // textfax
            // 
            this.textfax.Location = new System.Drawing.Point(132, 126);
            this.textfax.MaxLength = 32;
            this.textfax.Name = "textfax";
            this.textfax.Size = new System.Drawing.Size(174, 20);
            this.textfax.TabIndex = 4;
            this.textfax.Leave += new System.EventHandler(this.textfax_Leave);
            // 
            // textmailcity
            // 
            this.textmailcity.Location = new System.Drawing.Point(132, 226);
            this.textmailcity.MaxLength = 64;
            this.textmailcity.Name = "textmailcity";
            this.textmailcity.Size = new System.Drawing.Size(174, 20);
            this.textmailcity.TabIndex = 9;
            this.textmailcity.Leave += new System.EventHandler(this.textmailcity_Leave);
            // 
            // textmailaddress3
            // 
            this.textmailaddress3.Location = new System.Drawing.Point(132, 206);
            this.textmailaddress3.MaxLength = 64;
            this.textmailaddress3.Name = "textmailaddress3";
            this.textmailaddress3.Size = new System.Drawing.Size(174, 20);
            this.textmailaddress3.TabIndex = 8;
            this.textmailaddress3.Leave += new System.EventHandler(this.textmailaddress3_Leave);
            // 
            // textmailaddress2
            // 
            this.textmailaddress2.Location = new System.Drawing.Point(132, 186);
            this.textmailaddress2.MaxLength = 64;
            this.textmailaddress2.Name = "textmailaddress2";
            this.textmailaddress2.Size = new System.Drawing.Size(174, 20);
            this.textmailaddress2.TabIndex = 7;
            this.textmailaddress2.Leave += new System.EventHandler(this.textmailaddress2_Leave);
            // 
            // textmailaddress1
            // 
            this.textmailaddress1.Location = new System.Drawing.Point(132, 166);
            this.textmailaddress1.MaxLength = 64;
            this.textmailaddress1.Name = "textmailaddress1";
            this.textmailaddress1.Size = new System.Drawing.Size(174, 20);
            this.textmailaddress1.TabIndex = 6;
            this.textmailaddress1.Leave += new System.EventHandler(this.textmailaddress1_Leave);
            // 
            // textemail
            // 
            this.textemail.Location = new System.Drawing.Point(132, 146);
            this.textemail.MaxLength = 64;
            this.textemail.Name = "textemail";
            this.textemail.Size = new System.Drawing.Size(174, 20);
            this.textemail.TabIndex = 5;
            this.textemail.Leave += new System.EventHandler(this.textemail_Leave);
            // 
            // textmailcountry
            // 
            this.textmailcountry.Location = new System.Drawing.Point(132, 286);
            this.textmailcountry.MaxLength = 64;
            this.textmailcountry.Name = "textmailcountry";
            this.textmailcountry.Size = new System.Drawing.Size(174, 20);
            this.textmailcountry.TabIndex = 13;
            this.textmailcountry.Leave += new System.EventHandler(this.textmailcountry_Leave);
            // 
            // textmailzip
            // 
            this.textmailzip.Location = new System.Drawing.Point(132, 266);
            this.textmailzip.MaxLength = 32;
            this.textmailzip.Name = "textmailzip";
            this.textmailzip.Size = new System.Drawing.Size(174, 20);
            this.textmailzip.TabIndex = 12;
            this.textmailzip.Leave += new System.EventHandler(this.textmailzip_Leave);
            // 
            // textmailstate
            // 
            this.textmailstate.Location = new System.Drawing.Point(132, 246);
            this.textmailstate.MaxLength = 64;
            this.textmailstate.Name = "textmailstate";
            this.textmailstate.Size = new System.Drawing.Size(174, 20);
            this.textmailstate.TabIndex = 11;
            this.textmailstate.Leave += new System.EventHandler(this.textmailstate_Leave);
            // 
            // textshipcountry
            // 
            this.textshipcountry.Location = new System.Drawing.Point(438, 303);
            this.textshipcountry.MaxLength = 64;
            this.textshipcountry.Name = "textshipcountry";
            this.textshipcountry.Size = new System.Drawing.Size(174, 20);
            this.textshipcountry.TabIndex = 29;
            this.textshipcountry.Leave += new System.EventHandler(this.textshipcountry_Leave);
            // 
            // textshipzip
            // 
            this.textshipzip.Location = new System.Drawing.Point(438, 283);
            this.textshipzip.MaxLength = 32;
            this.textshipzip.Name = "textshipzip";
            this.textshipzip.Size = new System.Drawing.Size(174, 20);
            this.textshipzip.TabIndex = 28;
            this.textshipzip.Leave += new System.EventHandler(this.textshipzip_Leave);
            // 
            // textshipstate
            // 
            this.textshipstate.Location = new System.Drawing.Point(438, 263);
            this.textshipstate.MaxLength = 64;
            this.textshipstate.Name = "textshipstate";
            this.textshipstate.Size = new System.Drawing.Size(174, 20);
            this.textshipstate.TabIndex = 27;
            this.textshipstate.Leave += new System.EventHandler(this.textshipstate_Leave);
            // 
            // textshipcity
            // 
            this.textshipcity.Location = new System.Drawing.Point(438, 243);
            this.textshipcity.MaxLength = 64;
            this.textshipcity.Name = "textshipcity";
            this.textshipcity.Size = new System.Drawing.Size(174, 20);
            this.textshipcity.TabIndex = 26;
            this.textshipcity.Leave += new System.EventHandler(this.textshipcity_Leave);
            // 
            // textshipaddress3
            // 
            this.textshipaddress3.Location = new System.Drawing.Point(438, 223);
            this.textshipaddress3.MaxLength = 64;
            this.textshipaddress3.Name = "textshipaddress3";
            this.textshipaddress3.Size = new System.Drawing.Size(174, 20);
            this.textshipaddress3.TabIndex = 25;
            this.textshipaddress3.Leave += new System.EventHandler(this.textshipaddress3_Leave);
            // 
            // textshipaddress2
            // 
            this.textshipaddress2.Location = new System.Drawing.Point(438, 203);
            this.textshipaddress2.MaxLength = 64;
            this.textshipaddress2.Name = "textshipaddress2";
            this.textshipaddress2.Size = new System.Drawing.Size(174, 20);
            this.textshipaddress2.TabIndex = 24;
            this.textshipaddress2.Leave += new System.EventHandler(this.textshipaddress2_Leave);
            // 
            // textshipaddress1
            // 
            this.textshipaddress1.Location = new System.Drawing.Point(438, 183);
            this.textshipaddress1.MaxLength = 64;
            this.textshipaddress1.Name = "textshipaddress1";
            this.textshipaddress1.Size = new System.Drawing.Size(174, 20);
            this.textshipaddress1.TabIndex = 23;
            this.textshipaddress1.Leave += new System.EventHandler(this.textshipaddress1_Leave);
            // 
            // labelshipcountry
            // 
            this.labelshipcountry.Location = new System.Drawing.Point(316, 306);
            this.labelshipcountry.Name = "labelshipcountry";
            this.labelshipcountry.Size = new System.Drawing.Size(116, 20);
            this.labelshipcountry.TabIndex = 40;
            this.labelshipcountry.Text = "Ship Country:";
            // 
            // labelshipzip
            // 
            this.labelshipzip.Location = new System.Drawing.Point(316, 286);
            this.labelshipzip.Name = "labelshipzip";
            this.labelshipzip.Size = new System.Drawing.Size(116, 20);
            this.labelshipzip.TabIndex = 39;
            this.labelshipzip.Text = "Ship Zip/Postal Code:";
            // 
            // labelshipstate
            // 
            this.labelshipstate.Location = new System.Drawing.Point(316, 266);
            this.labelshipstate.Name = "labelshipstate";
            this.labelshipstate.Size = new System.Drawing.Size(116, 20);
            this.labelshipstate.TabIndex = 38;
            this.labelshipstate.Text = "Ship State/Region:";
            // 
            // labelshipcity
            // 
            this.labelshipcity.Location = new System.Drawing.Point(316, 246);
            this.labelshipcity.Name = "labelshipcity";
            this.labelshipcity.Size = new System.Drawing.Size(116, 20);
            this.labelshipcity.TabIndex = 37;
            this.labelshipcity.Text = "Ship City:";
            // 
            // labelshipaddress3
            // 
            this.labelshipaddress3.Location = new System.Drawing.Point(316, 226);
            this.labelshipaddress3.Name = "labelshipaddress3";
            this.labelshipaddress3.Size = new System.Drawing.Size(116, 20);
            this.labelshipaddress3.TabIndex = 36;
            this.labelshipaddress3.Text = "Ship Address 3:";
            // 
            // labelshipaddress2
            // 
            this.labelshipaddress2.Location = new System.Drawing.Point(316, 206);
            this.labelshipaddress2.Name = "labelshipaddress2";
            this.labelshipaddress2.Size = new System.Drawing.Size(116, 20);
            this.labelshipaddress2.TabIndex = 35;
            this.labelshipaddress2.Text = "Ship Address 2:";
            // 
            // labelshipaddress1
            // 
            this.labelshipaddress1.Location = new System.Drawing.Point(316, 186);
            this.labelshipaddress1.Name = "labelshipaddress1";
            this.labelshipaddress1.Size = new System.Drawing.Size(116, 20);
            this.labelshipaddress1.TabIndex = 34;
            this.labelshipaddress1.Text = "Ship Address 1:";
            // 
            // checkemail
            // 
            this.checkemail.Location = new System.Drawing.Point(319, 105);
            this.checkemail.Name = "checkemail";
            this.checkemail.Size = new System.Drawing.Size(167, 19);
            this.checkemail.TabIndex = 18;
            this.checkemail.Text = "E-Mail Registration Request";
            this.checkemail.UseVisualStyleBackColor = true;
            // 
            // checkfax
            // 
            this.checkfax.Location = new System.Drawing.Point(319, 131);
            this.checkfax.Name = "checkfax";
            this.checkfax.Size = new System.Drawing.Size(167, 19);
            this.checkfax.TabIndex = 20;
            this.checkfax.Text = "Fax Registration Request";
            this.checkfax.UseVisualStyleBackColor = true;
            // 
            // labeldate
            // 
            this.labeldate.Location = new System.Drawing.Point(316, 58);
            this.labeldate.Name = "labeldate";
            this.labeldate.Size = new System.Drawing.Size(103, 20);
            this.labeldate.TabIndex = 51;
            this.labeldate.Text = "Registration Date: ";
            // 
            // labelcode
            // 
            this.labelcode.Location = new System.Drawing.Point(316, 38);
            this.labelcode.Name = "labelcode";
            this.labelcode.Size = new System.Drawing.Size(103, 20);
            this.labelcode.TabIndex = 50;
            this.labelcode.Text = "Registration Code:";
            // 
            // textdate
            // 
            this.textdate.Location = new System.Drawing.Point(425, 55);
            this.textdate.MaxLength = 64;
            this.textdate.Name = "textdate";
            this.textdate.Size = new System.Drawing.Size(187, 20);
            this.textdate.TabIndex = 16;
            // 
            // textcode
            // 
            this.textcode.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textcode.Location = new System.Drawing.Point(425, 35);
            this.textcode.MaxLength = 64;
            this.textcode.Name = "textcode";
            this.textcode.Size = new System.Drawing.Size(187, 20);
            this.textcode.TabIndex = 15;
            // 
            // checkaddress
            // 
            this.checkaddress.Location = new System.Drawing.Point(319, 158);
            this.checkaddress.Name = "checkaddress";
            this.checkaddress.Size = new System.Drawing.Size(293, 19);
            this.checkaddress.TabIndex = 22;
            this.checkaddress.Text = "Shipping Address Same as Mailing Address";
            this.checkaddress.UseVisualStyleBackColor = true;
            this.checkaddress.Click += new System.EventHandler(this.checkaddress_Click);
            // 
            // buttonlicense
            // 
            this.buttonlicense.Location = new System.Drawing.Point(153, 338);
            this.buttonlicense.Name = "buttonlicense";
            this.buttonlicense.Size = new System.Drawing.Size(108, 25);
            this.buttonlicense.TabIndex = 35;
            this.buttonlicense.Text = "Enter License Code";
            this.buttonlicense.UseVisualStyleBackColor = true;
            this.buttonlicense.Click += new System.EventHandler(this.buttonlicense_Click);
            // 
            // buttonsave
            // 
            this.buttonsave.Location = new System.Drawing.Point(390, 338);
            this.buttonsave.Name = "buttonsave";
            this.buttonsave.Size = new System.Drawing.Size(108, 25);
            this.buttonsave.TabIndex = 30;
            this.buttonsave.Text = "Save Registration";
            this.buttonsave.UseVisualStyleBackColor = true;
            this.buttonsave.Click += new System.EventHandler(this.buttonsave_Click);
            // 
            // textcompany
            // 
            this.textcompany.Location = new System.Drawing.Point(132, 78);
            this.textcompany.MaxLength = 64;
            this.textcompany.Name = "textcompany";
            this.textcompany.Size = new System.Drawing.Size(174, 20);
            this.textcompany.TabIndex = 2;
            this.textcompany.Leave += new System.EventHandler(this.textcompany_Leave);
            // 
            // textname
            // 
            this.textname.Location = new System.Drawing.Point(132, 58);
            this.textname.MaxLength = 64;
            this.textname.Name = "textname";
            this.textname.Size = new System.Drawing.Size(174, 20);
            this.textname.TabIndex = 1;
            this.textname.Leave += new System.EventHandler(this.textname_Leave);
            // 
            // labelcompany
            // 
            this.labelcompany.Location = new System.Drawing.Point(10, 78);
            this.labelcompany.Name = "labelcompany";
            this.labelcompany.Size = new System.Drawing.Size(116, 20);
            this.labelcompany.TabIndex = 60;
            this.labelcompany.Text = "Company";
            // 
            // labelname
            // 
            this.labelname.Location = new System.Drawing.Point(10, 58);
            this.labelname.Name = "labelname";
            this.labelname.Size = new System.Drawing.Size(116, 20);
            this.labelname.TabIndex = 59;
            this.labelname.Text = "Contact Name: ";
            // 
            // buttonedit
            // 
            this.buttonedit.Location = new System.Drawing.Point(319, 338);
            this.buttonedit.Name = "buttonedit";
            this.buttonedit.Size = new System.Drawing.Size(46, 25);
            this.buttonedit.TabIndex = 37;
            this.buttonedit.Text = "Edit";
            this.buttonedit.UseVisualStyleBackColor = true;
            this.buttonedit.Visible = false;
            this.buttonedit.Click += new System.EventHandler(this.buttonedit_Click);
            // 
            // buttonclose
            // 
            this.buttonclose.Location = new System.Drawing.Point(504, 338);
            this.buttonclose.Name = "buttonclose";
            this.buttonclose.Size = new System.Drawing.Size(108, 25);
            this.buttonclose.TabIndex = 38;
            this.buttonclose.Text = "Close Registration";
            this.buttonclose.UseVisualStyleBackColor = true;
            this.buttonclose.Click += new System.EventHandler(this.buttonclose_Click);
            // 
            // buttonfind
            // 
            this.buttonfind.Location = new System.Drawing.Point(267, 338);
            this.buttonfind.Name = "buttonfind";
            this.buttonfind.Size = new System.Drawing.Size(46, 25);
            this.buttonfind.TabIndex = 36;
            this.buttonfind.Text = "Find";
            this.buttonfind.UseVisualStyleBackColor = true;
            this.buttonfind.Visible = false;
            this.buttonfind.Click += new System.EventHandler(this.buttonfind_Click);
            // 
            // buttonfirst
            // 
            this.buttonfirst.Location = new System.Drawing.Point(13, 338);
            this.buttonfirst.Name = "buttonfirst";
            this.buttonfirst.Size = new System.Drawing.Size(25, 25);
            this.buttonfirst.TabIndex = 31;
            this.buttonfirst.Text = "|<";
            this.buttonfirst.UseVisualStyleBackColor = true;
            this.buttonfirst.Visible = false;
            this.buttonfirst.Click += new System.EventHandler(this.buttonfirst_Click);
            // 
            // buttonprev
            // 
            this.buttonprev.Location = new System.Drawing.Point(41, 338);
            this.buttonprev.Name = "buttonprev";
            this.buttonprev.Size = new System.Drawing.Size(25, 25);
            this.buttonprev.TabIndex = 32;
            this.buttonprev.Text = "<";
            this.buttonprev.UseVisualStyleBackColor = true;
            this.buttonprev.Visible = false;
            this.buttonprev.Click += new System.EventHandler(this.buttonprev_Click);
            // 
            // buttonlast
            // 
            this.buttonlast.Location = new System.Drawing.Point(101, 338);
            this.buttonlast.Name = "buttonlast";
            this.buttonlast.Size = new System.Drawing.Size(25, 25);
            this.buttonlast.TabIndex = 34;
            this.buttonlast.Text = ">|";
            this.buttonlast.UseVisualStyleBackColor = true;
            this.buttonlast.Visible = false;
            this.buttonlast.Click += new System.EventHandler(this.buttonlast_Click);
            // 
            // buttonnext
            // 
            this.buttonnext.Location = new System.Drawing.Point(71, 338);
            this.buttonnext.Name = "buttonnext";
            this.buttonnext.Size = new System.Drawing.Size(25, 25);
            this.buttonnext.TabIndex = 33;
            this.buttonnext.Text = ">";
            this.buttonnext.UseVisualStyleBackColor = true;
            this.buttonnext.Visible = false;
            this.buttonnext.Click += new System.EventHandler(this.buttonnext_Click);
            // 
            // labelrecordnumber
            // 
            this.labelrecordnumber.Location = new System.Drawing.Point(12, 315);
            this.labelrecordnumber.Name = "labelrecordnumber";
            this.labelrecordnumber.Size = new System.Drawing.Size(141, 20);
            this.labelrecordnumber.TabIndex = 70;
            this.labelrecordnumber.Text = "Record 1234 of 1234";
            this.labelrecordnumber.Visible = false;
            // 
            // textapproved
            // 
            this.textapproved.Location = new System.Drawing.Point(425, 15);
            this.textapproved.MaxLength = 64;
            this.textapproved.Name = "textapproved";
            this.textapproved.Size = new System.Drawing.Size(187, 20);
            this.textapproved.TabIndex = 14;
            this.textapproved.Visible = false;
            this.textapproved.Leave += new System.EventHandler(this.textapproved_Leave);
            // 
            // labelapproved
            // 
            this.labelapproved.Location = new System.Drawing.Point(316, 18);
            this.labelapproved.Name = "labelapproved";
            this.labelapproved.Size = new System.Drawing.Size(103, 20);
            this.labelapproved.TabIndex = 71;
            this.labelapproved.Text = "Approved By: ";
            this.labelapproved.Visible = false;
            // 
            // printDocument1
            // 
            this.printDocument1.PrintPage += new System.Drawing.Printing.PrintPageEventHandler(this.printDocument1_PrintPage);
            this.printDocument1.QueryPageSettings += new System.Drawing.Printing.QueryPageSettingsEventHandler(this.printDocument1_QueryPageSettings);
            this.printDocument1.EndPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_EndPrint);
            this.printDocument1.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.printDocument1_BeginPrint);
            // 
            // labelcustomerid
            // 
            this.labelcustomerid.Location = new System.Drawing.Point(10, 38);
            this.labelcustomerid.Name = "labelcustomerid";
            this.labelcustomerid.Size = new System.Drawing.Size(116, 20);
            this.labelcustomerid.TabIndex = 74;
            this.labelcustomerid.Text = "Customer ID:";
            this.labelcustomerid.Visible = false;
            // 
            // textcustomerid
            // 
            this.textcustomerid.Location = new System.Drawing.Point(132, 38);
            this.textcustomerid.Name = "textcustomerid";
            this.textcustomerid.Size = new System.Drawing.Size(174, 20);
            this.textcustomerid.TabIndex = 0;
            this.textcustomerid.Visible = false;
            // 
            // buttonupdate
            // 
            this.buttonupdate.BackColor = System.Drawing.Color.Yellow;
            this.buttonupdate.Location = new System.Drawing.Point(132, 7);
            this.buttonupdate.Name = "buttonupdate";
            this.buttonupdate.Size = new System.Drawing.Size(174, 25);
            this.buttonupdate.TabIndex = 75;
            this.buttonupdate.Text = "Required: Download Update";
            this.buttonupdate.UseVisualStyleBackColor = false;
            this.buttonupdate.Visible = false;
            this.buttonupdate.Click += new System.EventHandler(this.buttonupdate_Click);
            // 
            // buttonpasteregistration
            // 
            this.buttonpasteregistration.Location = new System.Drawing.Point(12, 7);
            this.buttonpasteregistration.Name = "buttonpasteregistration";
            this.buttonpasteregistration.Size = new System.Drawing.Size(114, 25);
            this.buttonpasteregistration.TabIndex = 0;
            this.buttonpasteregistration.Text = "Paste Registration";
            this.buttonpasteregistration.UseVisualStyleBackColor = true;
            this.buttonpasteregistration.Visible = false;
            this.buttonpasteregistration.Click += new System.EventHandler(this.buttonpasteregistration_Click);
            // 
            // labelsummary
            // 
            this.labelsummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelsummary.Location = new System.Drawing.Point(10, 18);
            this.labelsummary.Name = "labelsummary";
            this.labelsummary.Size = new System.Drawing.Size(116, 17);
            this.labelsummary.TabIndex = 0;
            this.labelsummary.Text = "Summary:";
            // 
            // frmRegistration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(624, 388);
            this.Controls.Add(this.buttonpasteregistration);
            this.Controls.Add(this.buttonupdate);
            this.Controls.Add(this.labelcustomerid);
            this.Controls.Add(this.textcustomerid);
            this.Controls.Add(this.textapproved);
            this.Controls.Add(this.labelapproved);
            this.Controls.Add(this.labelrecordnumber);
            this.Controls.Add(this.buttonlast);
            this.Controls.Add(this.buttonnext);
            this.Controls.Add(this.buttonprev);
            this.Controls.Add(this.buttonfirst);
            this.Controls.Add(this.buttonfind);
            this.Controls.Add(this.buttonclose);
            this.Controls.Add(this.buttonedit);
            this.Controls.Add(this.labelcompany);
            this.Controls.Add(this.labelname);
            this.Controls.Add(this.textcompany);
            this.Controls.Add(this.textname);
            this.Controls.Add(this.buttonsave);
            this.Controls.Add(this.buttonlicense);
            this.Controls.Add(this.checkaddress);
            this.Controls.Add(this.textdate);
            this.Controls.Add(this.textcode);
            this.Controls.Add(this.labeldate);
            this.Controls.Add(this.labelcode);
            this.Controls.Add(this.checkfax);
            this.Controls.Add(this.checkemail);
            this.Controls.Add(this.textshipcountry);
            this.Controls.Add(this.textshipzip);
            this.Controls.Add(this.textshipstate);
            this.Controls.Add(this.textshipcity);
            this.Controls.Add(this.textshipaddress3);
            this.Controls.Add(this.textshipaddress2);
            this.Controls.Add(this.textshipaddress1);
            this.Controls.Add(this.labelshipcountry);
            this.Controls.Add(this.labelshipzip);
            this.Controls.Add(this.labelshipstate);
            this.Controls.Add(this.labelshipcity);
            this.Controls.Add(this.labelshipaddress3);
            this.Controls.Add(this.labelshipaddress2);
            this.Controls.Add(this.labelshipaddress1);
            this.Controls.Add(this.textmailcountry);
            this.Controls.Add(this.textmailzip);
            this.Controls.Add(this.textmailstate);
            this.Controls.Add(this.textmailcity);
            this.Controls.Add(this.textmailaddress3);
            this.Controls.Add(this.textmailaddress2);
            this.Controls.Add(this.textmailaddress1);
            this.Controls.Add(this.textemail);
            this.Controls.Add(this.textfax);
            this.Controls.Add(this.textphone);
            this.Controls.Add(this.textcomputer);
            this.Controls.Add(this.labelmailcountry);
            this.Controls.Add(this.labelmailzip);
            this.Controls.Add(this.labelmailstate);
            this.Controls.Add(this.labelmailcity);
            this.Controls.Add(this.labelmailaddress3);
            this.Controls.Add(this.labelmailaddress2);
            this.Controls.Add(this.labelmailaddress1);
            this.Controls.Add(this.labelemail);
            this.Controls.Add(this.labelfax);
            this.Controls.Add(this.labelphone);
            this.Controls.Add(this.labelcomputer);
            this.Controls.Add(this.labelsummary);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.Name = "frmRegistration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MELLENIA Registration - ";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmRegistration_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Handler for the hidden yellow update button.
        /// </summary>
        private void buttonupdate_Click(object sender, EventArgs e)
        {
            bool boolclose = false;
            if (boolclose)
            {
                Close();
            }
        }

        /// <summary>
        /// Full path of the Jet database file. The constructor assigns it before the connection
        /// string is built from it.
        /// </summary>
        string stringnetworkfile = "";
        /// <summary>
        /// Jet OLE DB connection string for the database file above. The constructor builds it and
        /// OpenDatabaseConnection uses it, and error messages about opening or closing repeat it.
        /// </summary>
        string stringconnection = "";


        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: frmRegistration
        // DESCRIPTION: constructor
        //---------------------------------------------------------------------------------------
        //    INPUT: stringProduct
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        public frmRegistration(string stringProduct)
        {
            // Must run first, because every later call reads or writes the designer controls that
            // it creates.
            InitializeComponent();
            // Stored in the static field before clsRegistration is created and before
            // SetFormCaption builds the caption from it.
            stringproduct = stringProduct;
            cregistration = new clsRegistration(stringproduct);

            // Shows or hides the administrator-only controls once for the life of the form. Later
            // calls only enable or disable them.
            DisplayRegAdminControls(cregistration.IsRegAdmin());
            // At this point intrecordcount is still 0, so an administrator first gets the
            // no-records button state. PopulateData below recounts and sets the buttons again.
            EnableRegistrationControls();

            SetFormCaption();
            ResetScreenData();
            // The caption must be set after IsRegAdmin is known. Only the button caption changes
            // here; the click always goes to SetLicense, which repeats the same mode test.
            SetLicenseCaption();

            // The connection string is built from this path, so the path must be assigned first.
            // OpenDatabaseConnection does nothing for a regular user, and conndb then stays null.
            stringnetworkfile = "\\\\fileserver.example\\midcomfiles\\BrivoLio Data Files\\Registration\\MCDB.mdb";
            stringconnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + stringnetworkfile + ";Persist Security Info=False";
            OpenDatabaseConnection();
            // Fills the screen from the database for the administrator or from clsRegistration for
            // a regular user, and then sets the buttons.
            PopulateData();
        }


        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: frmRegistration_FormClosing
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.Windows.Forms.FormClosingEventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void frmRegistration_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Runs for any close, whether from buttonclose or from the window's close box, so the
            // administrator's connection is always released here.
            CloseDatabaseConnection();
        }
        #endregion

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonlicense_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonlicense_Click(object sender, EventArgs e)
        {
            // SetLicense branches on the mode: license code entry for a regular user, or a blank
            // new record for the administrator.
            SetLicense();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonsave_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonsave_Click(object sender, EventArgs e)
        {
            clsDebugFunctions.LineOut("buttonsave_Click");
            // All saving, validation and send prompts live in SaveFields; this handler only logs
            // and forwards.
            SaveFields();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonclose_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonclose_Click(object sender, EventArgs e)
        {
            // For a regular user this button always closes the form, with no cancel step.
            if (!cregistration.IsRegAdmin()) // regular?
            {
                Close();
                return;
            }

            // While editing, this button acts as cancel. The flag is cleared first because
            // EnableEntryFields and EnableRegistrationControls read it. ResetScreenData then
            // throws away the unsaved text, and PopulateData reads the same position again from
            // the table.
            if (boolediting)
            {
                boolediting = false;
                EnableEntryFields(boolediting);
                EnableRegistrationControls();
                UpdateRecordCount();
                ResetScreenData();
                SetFormCaption();
                PopulateData();
                ClearAllBackcolors();
                return;
            }

            // Cancels a new record the same way. boolediting is already false here, so
            // EnableEntryFields locks the fields. intrecordnumber was not changed by SetLicense,
            // so the row shown before the insert comes back.
            if (boolinserting)
            {
                boolinserting = false;
                EnableEntryFields(boolediting);
                EnableRegistrationControls();
                ResetScreenData();
                UpdateRecordCount();
                SetFormCaption();
                PopulateData();
                ClearAllBackcolors();
                return;
            }

            // Administrator with nothing pending: close the form, which also closes the connection
            // through FormClosing.
            Close();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonfind_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonfind_Click(object sender, EventArgs e)
        {
            // Prompts for text and jumps to the first matching row in the same order that
            // navigation uses.
            FindMatchingRecord();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonedit_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonedit_Click(object sender, EventArgs e)
        {
            // Only unlocks the fields and sets the buttons. Nothing is written until buttonsave is
            // used, and buttonclose discards the changes.
            boolediting = true;
            EnableEntryFields(boolediting);
            EnableRegistrationControls();
            UpdateRecordCount();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonfirst_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonfirst_Click(object sender, EventArgs e)
        {
            // 0 is turned into 1 by DisplayScreenFromDataReader, so this shows the first row,
            // which is the one with the highest CustomerID.
            intrecordnumber = 0;
            PopulateData();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonprev_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonprev_Click(object sender, EventArgs e)
        {
            // From record 1 this drops to 0, which DisplayScreenFromDataReader shows as record 1
            // again, so the first row acts as the lower bound. Example: from 3, one click shows 2.
            if (intrecordnumber > 0)
            {
                intrecordnumber--;
                PopulateData();
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonnext_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonnext_Click(object sender, EventArgs e)
        {
            // The count is refreshed first, so rows added by another computer become reachable.
            // Example: with 5 rows and record 5 shown, 5 < 5 is false and nothing changes; with
            // record 4 shown, record 5 is loaded.
            UpdateRecordCount();
            if (intrecordnumber < intrecordcount)
            {
                intrecordnumber++;
                PopulateData();
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: buttonlast_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void buttonlast_Click(object sender, EventArgs e)
        {
            // Sets the position to the count. For example, 12 rows give record 12, which is the
            // row with the lowest CustomerID.
            UpdateRecordCount();
            intrecordnumber = intrecordcount;
            PopulateData();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: DisplayRegAdminControls
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: bool boolenable
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void DisplayRegAdminControls(bool boolenable)
        {
            // Code, computer and date accept typing only in administrator mode; for a regular user
            // they are read-only displays of stored values.
            textcode.Enabled = boolenable;
            textcomputer.Enabled = boolenable;
            textdate.Enabled = boolenable;

            // Navigation, find, edit, approval and paste controls are hidden in the designer and
            // revealed here only for the administrator.
            buttonfirst.Visible = boolenable;
            buttonprev.Visible = boolenable;
            buttonnext.Visible = boolenable;
            buttonlast.Visible = boolenable;

            labelrecordnumber.Visible = boolenable;

            buttonfind.Visible = boolenable;
            buttonedit.Visible = boolenable;

            labelapproved.Visible = boolenable;
            textapproved.Visible = boolenable;

            buttonpasteregistration.Visible = boolenable;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: EnableRegistrationControls
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void EnableRegistrationControls()
        {
            clsDebugFunctions.LineOut("EnableRegistrationControls");
            // A regular user gets buttonlicense only while unregistered. buttonsave is not touched
            // in this branch, so it keeps whatever SaveFields last set.
            if (!cregistration.IsRegAdmin()) // regular?
            {
                buttonclose.Enabled = true;
                if (!cregistration.IsRegistered())
                {
                    buttonlicense.Enabled = true;
                }
                else
                {
                    buttonlicense.Enabled = false;
                }
            }
            else // registation administrator
            {
                buttonclose.Enabled = true;
                // While editing or inserting, only save, paste and close stay active, so the
                // administrator cannot move to another record or start a search while text is
                // unsaved.
                if (boolediting)
                {
                    buttonsave.Enabled = true;
                    buttonpasteregistration.Enabled = true;
                    buttonlicense.Enabled = false;
                    buttonfind.Enabled = false;
                    buttonedit.Enabled = false;
                    buttonfirst.Enabled = false;
                    buttonprev.Enabled = false;
                    buttonnext.Enabled = false;
                    buttonlast.Enabled = false;
                }
                else if (boolinserting)
                {
                    buttonsave.Enabled = true;
                    buttonpasteregistration.Enabled = true;
                    buttonlicense.Enabled = false;
                    buttonfind.Enabled = false;
                    buttonedit.Enabled = false;
                    buttonfirst.Enabled = false;
                    buttonprev.Enabled = false;
                    buttonnext.Enabled = false;
                    buttonlast.Enabled = false;
                }
                else if (intrecordcount == 0)
                {
                    buttonsave.Enabled = false;
                    buttonpasteregistration.Enabled = false;
                    buttonlicense.Enabled = true;
                    buttonfind.Enabled = false;
                    buttonedit.Enabled = false;
                    buttonfirst.Enabled = false;
                    buttonprev.Enabled = false;
                    buttonnext.Enabled = false;
                    buttonlast.Enabled = false;
                }
                else
                {
                    // Normal browsing state: every button except save and paste is active.
                    buttonsave.Enabled = false;
                    buttonpasteregistration.Enabled = false;
                    buttonlicense.Enabled = true;
                    buttonfind.Enabled = true;
                    buttonedit.Enabled = true;
                    buttonfirst.Enabled = true;
                    buttonprev.Enabled = true;
                    buttonnext.Enabled = true;
                    buttonlast.Enabled = true;
                }
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: EnableShippingControls
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: bool boolEnable
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void EnableShippingControls(bool boolEnable)
        {
            // Enables or disables the seven shipping boxes together. Callers pass
            // !checkaddress.Checked, so the boxes can be used only when shipping differs from
            // mailing.
            clsDebugFunctions.LineOut("EnableShippingControls: " + boolEnable.ToString());
            textshipaddress1.Enabled = boolEnable;
            textshipaddress2.Enabled = boolEnable;
            textshipaddress3.Enabled = boolEnable;
            textshipcity.Enabled = boolEnable;
            textshipstate.Enabled = boolEnable;
            textshipzip.Enabled = boolEnable;
            textshipcountry.Enabled = boolEnable;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: checkaddress_Click
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void checkaddress_Click(object sender, EventArgs e)
        {
            // For a CheckBox, Checked has already flipped when Click is raised, so the new state
            // decides whether the shipping boxes are usable.
            EnableShippingControls(!checkaddress.Checked);
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: DisplayScreenFromINIFile
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void DisplayScreenFromINIFile()
        {
            clsDebugFunctions.LineOut("DisplayScreenFromINIFile");
            // The loaded data is kept in tdata, so SaveLocalLicenseData later updates the same
            // object. Fields that this form does not show, such as counters, status and print
            // date, keep their loaded values when saved.
            tdata = cregistration.GetRegistrationData();
            // All values are shown in upper case, which matches how the save methods store them.
            textname.Text = tdata.stringcontact.ToUpper();
            clsDebugFunctions.LineOut("Name: " + textname.Text);
            textcompany.Text = tdata.stringcompany.ToUpper();
            textphone.Text = tdata.stringphone.ToUpper();
            textfax.Text = tdata.stringfax.ToUpper();
            textemail.Text = tdata.stringemail.ToUpper();
            textcode.Text = tdata.stringlicensecode.ToUpper();
            textcomputer.Text = tdata.stringcomputername.ToUpper();
            textdate.Text = tdata.stringregistrationdate.ToUpper();
            textmailaddress1.Text = tdata.stringmailaddress1.ToUpper();
            textmailaddress2.Text = tdata.stringmailaddress2.ToUpper();
            textmailaddress3.Text = tdata.stringmailaddress3.ToUpper();
            textmailcity.Text = tdata.stringmailcity.ToUpper();
            textmailcountry.Text = tdata.stringmailcountry.ToUpper();
            textmailstate.Text = tdata.stringmailstate.ToUpper();
            textmailzip.Text = tdata.stringmailzip.ToUpper();
            textshipaddress1.Text = tdata.stringshipaddress1.ToUpper();
            textshipaddress2.Text = tdata.stringshipaddress2.ToUpper();
            textshipaddress3.Text = tdata.stringshipaddress3.ToUpper();
            textshipcity.Text = tdata.stringshipcity.ToUpper();
            textshipstate.Text = tdata.stringshipcountry.ToUpper();
            textshipcountry.Text = tdata.stringshipstate.ToUpper();
            textshipzip.Text = tdata.stringshipzip.ToUpper();

            // Only an exact "N", in any case, clears a box, and every other value checks it.
            // Example: "n" gives unchecked and "Y" gives checked.
            if (tdata.stringmailaddressisshipaddress.ToUpper().CompareTo("N") == 0)
            {
                checkaddress.Checked = false;
            }
            else
            {
                checkaddress.Checked = true;
            }
            // The shipping boxes follow the loaded checkbox state, so a stored separate address
            // becomes editable.
            EnableShippingControls(!checkaddress.Checked);

            // Same "N"-only test as above, for the e-mail request flag that SaveLocalLicenseData
            // writes as "Y" or "N".
            if (tdata.stringregisterbyemail.ToUpper().CompareTo("N") == 0)
            {
                checkemail.Checked = false;
            }
            else
            {
                checkemail.Checked = true;
            }

            if (tdata.stringregisterbyfax.ToUpper().CompareTo("N") == 0)
            {
                checkfax.Checked = false;
            }
            else
            {
                checkfax.Checked = true;
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: TestForText
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: txtControl
        //           lbl
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private bool TestForText(TextBox txtControl, Label lbl)
        {
            // Text that is only whitespace counts as missing. Example: "   " trims to length 0, so
            // the label turns red and false is returned.
            if (txtControl.Text.Trim().Length == 0)
            {
                if (txtControl.Text.Length == 0)
                {
                    txtControl.Text = "";
                }
                lbl.BackColor = Color.Red;
                return false;
            }
            else
            {
                // A filled box restores its label to labelsummary's background, which clears a red
                // left by an earlier failed check.
                lbl.BackColor = labelsummary.BackColor;
                return true;
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: VerifyScreenData
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private bool VerifyScreenData()
        {
            // Every check runs even after one fails, so all missing fields turn red at once rather
            // than one per attempt.
            bool boolvalid = true;

            if (!TestForText(textname, labelname))
            {
                boolvalid = false;
            }
            if (!TestForText(textcompany, labelcompany))
            {
                boolvalid = false;
            }
            if (!TestForText(textphone, labelphone))
            {
                boolvalid = false;
            }
            if (!TestForText(textfax, labelfax))
            {
                boolvalid = false;
            }
            if (!TestForText(textemail, labelemail))
            {
                boolvalid = false;
            }
            if (!TestForText(textmailaddress1, labelmailaddress1))
            {
                boolvalid = false;
            }
            if (!TestForText(textmailcity, labelmailcity))
            {
                boolvalid = false;
            }
            if (!TestForText(textmailstate, labelmailstate))
            {
                boolvalid = false;
            }
            if (!TestForText(textmailzip, labelmailzip))
            {
                boolvalid = false;
            }
            if (!TestForText(textmailcountry, labelmailcountry))
            {
                boolvalid = false;
            }

            // Shipping fields are required only when they differ from mailing. Otherwise their
            // labels are reset, so a red left from an earlier attempt disappears.
            if (!checkaddress.Checked)
            {
                if (!TestForText(textshipaddress1, labelshipaddress1))
                {
                    boolvalid = false;
                }
                if (!TestForText(textshipcity, labelshipcity))
                {
                    boolvalid = false;
                }
                if (!TestForText(textshipstate, labelshipstate))
                {
                    boolvalid = false;
                }
                if (!TestForText(textshipzip, labelshipzip))
                {
                    boolvalid = false;
                }
                if (!TestForText(textshipcountry, labelshipcountry))
                {
                    boolvalid = false;
                }
            }
            else
            {
                labelshipaddress1.BackColor = labelsummary.BackColor;
                labelshipcity.BackColor = labelsummary.BackColor;
                labelshipstate.BackColor = labelsummary.BackColor;
                labelshipzip.BackColor = labelsummary.BackColor;
                labelshipcountry.BackColor = labelsummary.BackColor;
            }

            // The administrator must also fill in the approver and the computer name, and the
            // computer name is what the license code is generated from.
            if (cregistration.IsRegAdmin())
            {
                if (!TestForText(textapproved, labelapproved))
                {
                    boolvalid = false;
                }

                if (!TestForText(textcomputer, labelcomputer))
                {
                    boolvalid = false;
                }
            }

            return boolvalid;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: PopulateData
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void PopulateData()
        {
            clsDebugFunctions.LineOut("PopulateData");
            // The administrator view is locked after each load until Edit or a new record unlocks
            // it. In regular mode the fields keep the enabled state set in the designer.
            if (cregistration.IsRegAdmin())
            {
                DisplayScreenFromDataReader();
                EnableEntryFields(false);
            }
            else
            {
                DisplayScreenFromINIFile();
            }
            // Button states depend on the record count and on the flags, so they are set after the
            // display has refreshed the count.
            EnableRegistrationControls();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: ClearAllBackcolors
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void ClearAllBackcolors()
        {
            // Resets every label that VerifyScreenData may color. It is used after an edit or
            // insert is cancelled, so no red is left on the browsing screen.
            labelname.BackColor = labelsummary.BackColor;
            labelcompany.BackColor = labelsummary.BackColor;
            labelphone.BackColor = labelsummary.BackColor;
            labelfax.BackColor = labelsummary.BackColor;
            labelemail.BackColor = labelsummary.BackColor;
            labelmailaddress1.BackColor = labelsummary.BackColor;
            labelmailcity.BackColor = labelsummary.BackColor;
            labelmailstate.BackColor = labelsummary.BackColor;
            labelmailzip.BackColor = labelsummary.BackColor;
            labelmailcountry.BackColor = labelsummary.BackColor;
            labelshipaddress1.BackColor = labelsummary.BackColor;
            labelshipcity.BackColor = labelsummary.BackColor;
            labelshipstate.BackColor = labelsummary.BackColor;
            labelshipzip.BackColor = labelsummary.BackColor;
            labelshipcountry.BackColor = labelsummary.BackColor;
            labelapproved.BackColor = labelsummary.BackColor;
            labelcomputer.BackColor = labelsummary.BackColor;
        }


        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: GetQueryIntRecordCount
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: stringquery
        //           cnn
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private int GetQueryIntRecordCount(string stringquery, OleDbConnection cnn)
        {
            // Runs the given query on the given connection and reads column TableRecordCount from
            // the first row. It returns 0 when there is no row, or when the query or the parse
            // throws after MsgOut has reported it.
            int intcount = 0;
            string strqry = stringquery;

            try
            {
                using (OleDbCommand cmd = new OleDbCommand(strqry, cnn))
                {
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.IsClosed)
                        {
                            if (dr.Read())
                            {
                                // NumberStyles.Any accepts signs, group separators and similar
                                // decorations. For example, "1,234" parses to 1234 under a culture
                                // that uses ',' for thousands.
                                intcount = int.Parse(dr["TableRecordCount"].ToString(), System.Globalization.NumberStyles.Any);
                            }
                            dr.Close();
                        }
                    }
                }
            }
            catch (Exception theException)
            {
                clsDebugFunctions.MsgOut("GetQueryIntRecordCount", strqry, theException);
            }

            return intcount;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: DisplayScreenFromDataReader
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void DisplayScreenFromDataReader()
        {
            // Rows are read in descending CustomerID order, so position 1 is the highest key.
            // FindMatchingRecord uses the same query, so the positions from the two agree.
            string strqry = "SELECT * FROM RegistrationData WHERE ProductName = ? ORDER BY CustomerID DESC;";
            int intcnt = 0;

            // Refreshes intrecordcount so that the label and the bounds used by the navigation
            // buttons match the table.
            UpdateRecordCount();

            // With no rows, only the label changes and the fields keep what they held, which after
            // ResetScreenData is blank.
            if (intrecordcount == 0)
            {
                labelrecordnumber.Text = "0 records";
                return;
            }

            // A failed open leaves conndb created but closed, and the screen is then left as it
            // is.
            if (conndb.State != ConnectionState.Open)
                return;

            // Turns "none chosen" into the first row; buttonfirst and buttonprev rely on this to
            // show record 1.
            if (intrecordnumber == 0)
            {
                intrecordnumber = 1;
            }

            try
            {
                OleDbCommand cmd = new OleDbCommand(strqry, conndb);
                cmd.Parameters.AddWithValue("ProductName", stringproduct);
                using (OleDbDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.IsClosed)
                    {
                        bool boolkeepreading = true;
                        // Rows are counted until the wanted position. Example: for record 3 the
                        // first two rows are skipped, the third fills the form, and the loop
                        // stops. If the position is past the last row, nothing is filled.
                        while (dr.Read() && (boolkeepreading != false))
                        {
                            intcnt++;
                            if (intcnt == intrecordnumber)
                            {
                                textname.Text = dr["RegisteredUserName"].ToString().ToUpper();
                                textcompany.Text = dr["CompanyName"].ToString().ToUpper();
                                textcode.Text = dr["LicenseCode"].ToString().ToUpper();
                                textdate.Text = dr["RegistrationDate"].ToString().ToUpper();
                                textcomputer.Text = dr["RegisteredComputerName"].ToString().ToUpper();
                                textphone.Text = dr["PhoneNumber"].ToString().ToUpper();
                                textfax.Text = dr["FaxNumber"].ToString().ToUpper();
                                textemail.Text = dr["EmailAddress"].ToString().ToUpper();
                                textmailaddress1.Text = dr["MailingAddress1"].ToString().ToUpper();
                                textmailaddress2.Text = dr["MailingAddress2"].ToString().ToUpper();
                                textmailaddress3.Text = dr["MailingAddress3"].ToString().ToUpper();
                                textmailcity.Text = dr["MailingCity"].ToString().ToUpper();
                                textmailstate.Text = dr["MailingState"].ToString().ToUpper();
                                textmailzip.Text = dr["MailingZip"].ToString().ToUpper();
                                textmailcountry.Text = dr["MailingCountry"].ToString().ToUpper();

                                // Flag columns are tested by their text form, and only the exact
                                // text "True" checks a box.
                                if (dr["boolRegisterByEMail"].ToString().CompareTo("True") == 0)
                                {
                                    checkemail.Checked = true;
                                }
                                else
                                {
                                    checkemail.Checked = false;
                                }
                                if (dr["boolRegisterByFax"].ToString().CompareTo("True") == 0)
                                {
                                    checkfax.Checked = true;
                                }
                                else
                                {
                                    checkfax.Checked = false;
                                }
                                if (dr["boolMailingIsShipping"].ToString().CompareTo("True") == 0)
                                {
                                    checkaddress.Checked = true;
                                }
                                else
                                {
                                    checkaddress.Checked = false;
                                }
                                // The shipping boxes are set before their text is filled.
                                // EnableEntryFields(false) in PopulateData then disables them all
                                // anyway.
                                EnableShippingControls(!checkaddress.Checked);

                                textshipaddress1.Text = dr["ShippingAddress1"].ToString().ToUpper();
                                textshipaddress2.Text = dr["ShippingAddress2"].ToString().ToUpper();
                                textshipaddress3.Text = dr["ShippingAddress3"].ToString().ToUpper();
                                textshipcity.Text = dr["ShippingCity"].ToString().ToUpper();
                                textshipstate.Text = dr["ShippingState"].ToString().ToUpper();
                                textshipzip.Text = dr["ShippingZip"].ToString().ToUpper();
                                textshipcountry.Text = dr["ShippingCountry"].ToString().ToUpper();
                                textapproved.Text = dr["LicenseApprovedBy"].ToString().ToUpper();
                                // Example label: "3 of 12 records".
                                labelrecordnumber.Text = intrecordnumber.ToString() + " of " + intrecordcount.ToString() + " records";
                                // The key goes into the hidden box for a later UPDATE of this row.
                                textcustomerid.Text = dr["CustomerID"].ToString();
                                boolkeepreading = false;
                            }
                        }
                    }
                }
            }
            catch (Exception theException)
            {
                clsDebugFunctions.MsgOut("DisplayScreenFromDataReader", strqry, theException);
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: GetRecordCount
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private int GetRecordCount()
        {
            // Counts rows for the current product only. It returns 0 when the connection is not
            // open or when the query fails.
            int intreccnt = 0;
            string strqry = "SELECT Count(*) As TableRecordCount FROM RegistrationData "
                                + " WHERE ProductName = ?;";
            if (conndb.State == ConnectionState.Open)
            {
                // intrecordcount is cleared before the query; UpdateRecordCount then assigns the
                // returned value over it.
                intrecordcount = 0;
                try
                {
                    using (OleDbCommand cmd = new OleDbCommand(strqry, conndb))
                    {
                        cmd.Parameters.AddWithValue("ProductName", stringproduct);
                        using (OleDbDataReader dr = cmd.ExecuteReader())
                        {
                            if (!dr.IsClosed)
                            {
                                if (dr.Read())
                                {
                                    intreccnt = int.Parse(dr["TableRecordCount"].ToString(), System.Globalization.NumberStyles.Any);
                                }
                                dr.Close();
                            }
                        }
                    }
                }
                catch (Exception theException)
                {
                    clsDebugFunctions.MsgOut("GetRecordCount", strqry, theException);
                }
            }
            return intreccnt;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: UpdateRecordCount
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void UpdateRecordCount()
        {
            // A regular user has no database, so the count is left at its current value.
            if (!cregistration.IsRegAdmin())
                return;

            intrecordcount = GetRecordCount();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SetFormCaption
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void SetFormCaption()
        {
            // The caption is rebuilt from the start each time, so repeated calls never stack
            // suffixes. It is a fixed prefix, then the product name, then a suffix for the
            // administrator, for unregistered, or for registered.
            clsDebugFunctions.LineOut("SetFormCaption");
            bool boolregistered = false;

            this.Text = "MELLENIA " + stringproduct;

            if (cregistration.IsRegAdmin())
            {
                this.Text = this.Text + " Registration Adminstrator";
                return;
            }

            boolregistered = cregistration.IsRegistered();
            if (boolregistered == false)
            {
                this.Text = this.Text + " - UNREGISTERED";
            }
            else
            {
                this.Text = this.Text + " Registration";
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SetLicenseCaption
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void SetLicenseCaption()
        {
            // Only the caption changes with the mode; SetLicense decides what a click does.
            if (cregistration.IsRegAdmin())
            {
                buttonlicense.Text = "Enter New User";
            }
            else
            {
                buttonlicense.Text = "Enter License Code";
            }
        }

        #region Database Functions

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: OpenDatabaseConnection
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void OpenDatabaseConnection()
        {
            // Only the administrator connects. A failed open is reported and swallowed, which
            // leaves conndb created but closed, so callers check State before they use it.
            if (cregistration.IsRegAdmin())
            {
                conndb = new OleDbConnection(stringconnection);
                try
                {
                    conndb.Open();
                }
                catch (Exception theException)
                {
                    clsDebugFunctions.MsgOut("OpenDatabaseConnection:Error Opening Database", stringconnection, theException);
                }
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: CloseDatabaseConnection
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void CloseDatabaseConnection()
        {
            // Only an open connection is closed. The mode test comes first because conndb is null
            // for a regular user.
            if (cregistration.IsRegAdmin())
            {
                if (conndb.State == ConnectionState.Open)
                {
                    try
                    {
                        conndb.Close();
                    }
                    catch (Exception theException)
                    {
                        clsDebugFunctions.MsgOut("CloseDatabaseConnection:Error Closing Database", stringconnection, theException);
                    }
                }
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: EnterLicenseCode
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void EnterLicenseCode()
        {
            // Prompts a regular user for a license code and compares it with one generated for
            // this computer. On a match it stores the code, the date and a success status;
            // otherwise it counts the failed attempt. It then reloads the screen and reports the
            // result.
            string stringlicense = "";
            string stringactualcode = "";
            string stringresult = "";

            // Does nothing unless buttonlicense is usable, which EnableRegistrationControls allows
            // for a regular user only while unregistered.
            if (buttonlicense.Enabled == true
                && buttonlicense.Visible == true)
            {
                // Fresh data is loaded, so the counter and status below are changed on the latest
                // saved copy.
                tdata = cregistration.GetRegistrationData();
                if (cregistration.IsRegistered() == false)
                {
                    stringresult = "Do you have a " + stringproduct + " License Code?";
                    if (MessageBox.Show(stringresult, stringproduct, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                        == DialogResult.Yes)
                    {
                        stringresult = "";
                        // The input is upper-cased before the comparison, so a code typed in lower
                        // case still matches.
                        stringlicense = clsApplicationFunctions.InputBox("Enter or Paste the " + stringproduct + " License Code:",
                            "MELLENIA " + stringproduct + " License Code", "").ToUpper();
                        stringactualcode = "";

                        // An empty input, whether from cancel or from nothing typed, writes
                        // nothing and shows no message, but the screen is still refreshed below.
                        if (stringlicense.Length > 0)
                        {
                            // A code must be exactly 16 characters; any other length counts as a
                            // failed attempt.
                            if (stringlicense.Length == 16)
                            {
                                // The expected code is generated from this computer's name, not
                                // from the text box. If generation fails, the attempt is counted
                                // as a failure too.
                                if (cregistration.GenerateCode(clsApplicationFunctions.GetThisComputerName(), ref stringactualcode))
                                {
                                    if (stringactualcode.CompareTo(stringlicense) != 0)
                                    {
                                        stringresult = "License Code Error:\r\n\r\nThe License Code you have entered '" + stringlicense
                                            + "' does not match the Registration Information submitted to MELLENIA.\r\n"
                                            + "Verify the License Code and try again.";
                                        // Invalid attempts are counted as a three-digit string,
                                        // with "0" prefixed before parsing. Example: "004" becomes
                                        // "0004", 4 + 1 = 5, and "005" is stored. The code and
                                        // date are cleared and the status is set to "1".
                                        tdata.stringinvalidlicensecount = string.Format("{0:000}", int.Parse("0" + tdata.stringinvalidlicensecount) + 1);
                                        tdata.stringlicensecode = "";
                                        tdata.stringregistrationdate = "";
                                        tdata.stringstatus = "1";
                                        cregistration.SaveRegistrationData(tdata);
                                    }
                                    else
                                    {
                                        // On a match the generated code and the current time are
                                        // stored with status "3". IsRegistered then governs
                                        // buttonlicense and the caption.
                                        stringresult = "License and Registration Successful !!";
                                        tdata.stringlicensecode = stringactualcode;
                                        tdata.stringregistrationdate = System.DateTime.Now.ToString();
                                        tdata.stringstatus = "3";
                                        cregistration.SaveRegistrationData(tdata);
                                    }
                                }
                                else
                                {
                                    stringresult = "Check License Error: Unable to read Registration Data.";
                                    tdata.stringinvalidlicensecount = string.Format("{0:000}", int.Parse("0" + tdata.stringinvalidlicensecount) + 1);
                                    tdata.stringlicensecode = "";
                                    tdata.stringregistrationdate = "";
                                    tdata.stringstatus = "1";
                                    cregistration.SaveRegistrationData(tdata);
                                }
                            }
                            else
                            {
                                stringresult = "License Code Error: Invalid Number of Characters Entered.";
                                tdata.stringinvalidlicensecount = string.Format("{0:000}", int.Parse("0" + tdata.stringinvalidlicensecount) + 1);
                                tdata.stringlicensecode = "";
                                tdata.stringregistrationdate = "";
                                tdata.stringstatus = "1";
                                cregistration.SaveRegistrationData(tdata);
                            }
                        }

                        // The screen is reloaded from the saved data after any entry, so it shows
                        // the new code or the cleared one.
                        PopulateData();
                    }
                    else
                    {
                        stringresult = "";
                    }
                }
                else
                {
                    // Already registered: only a confirmation message is shown.
                    stringresult = "The " + stringproduct + " License is valid.";
                }
            }
            // A message appears only when a branch set text. Choosing No, or entering nothing,
            // stays silent.
            if (stringresult.Length > 0)
            {
                clsDebugFunctions.MsgOut(stringproduct, stringresult);
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SaveAdminLicenseData
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private bool SaveAdminLicenseData(bool boolupdate)
        {
            // Writes the screen to RegistrationData, either as a new row or, when boolupdate is
            // true, over the row whose CustomerID is in textcustomerid. It returns false after
            // reporting any exception.
            bool boolsaveok = false;

            try
            {
                string strqry = "";
                // The command is created with empty text; the SQL is assigned below once the
                // branch is known.
                using (OleDbCommand cmd = new OleDbCommand(strqry, conndb))
                {
                    if (boolupdate == false)
                    {
                        strqry = "INSERT INTO RegistrationData ";
                        strqry += "( ";
                        strqry += " [RegisteredComputerName], [RegistrationDate], [LicenseCode], ";
                        strqry += " [ProductName], [RegisteredUserName], [CompanyName], ";
                        strqry += " [PhoneNumber], [FaxNumber], [EmailAddress], ";
                        strqry += " [MailingAddress1], [MailingAddress2], [MailingAddress3], ";
                        strqry += " [MailingCity], [MailingState], [MailingZip], ";
                        strqry += " [MailingCountry], [boolMailingIsShipping], [ShippingAddress1], ";
                        strqry += " [ShippingAddress2], [ShippingAddress3], [ShippingCity], ";
                        strqry += " [ShippingState], [ShippingZip], [ShippingCountry], ";
                        strqry += " [boolRegisterByEmail], [boolRegisterByFax], [boolRegisterByPhone], ";
                        strqry += " [LicenseApprovedBy], [Notes] ";
                        strqry += " ) ";
                        strqry += "VALUES( ";
                        // 29 placeholders, one for each column listed above.
                        strqry += " ?,?,?,?,?,?,?,?,?,?, ";
                        strqry += " ?,?,?,?,?,?,?,?,?,?, ";
                        strqry += " ?,?,?,?,?,?,?,?,? ";
                        strqry += " ); ";
                    }
                    else
                    {
                        // An update leaves the computer name, date, code and product as stored.
                        // Only contact, address, flags, approver and notes are written, which is
                        // 25 values plus the key.
                        strqry = "UPDATE RegistrationData SET ";
                        strqry += " [RegisteredUserName] = ?, ";
                        strqry += " [CompanyName] = ?, ";
                        strqry += " [PhoneNumber] = ?, [FaxNumber] = ?, [EmailAddress] = ?, ";
                        strqry += " [MailingAddress1] = ?, [MailingAddress2] = ?, [MailingAddress3] = ?, ";
                        strqry += " [MailingCity] = ?, [MailingState] = ?, [MailingZip] = ?, ";
                        strqry += " [MailingCountry] = ?, [boolMailingIsShipping] = ?, [ShippingAddress1] = ?, ";
                        strqry += " [ShippingAddress2] = ?, [ShippingAddress3] = ?, [ShippingCity] = ?, ";
                        strqry += " [ShippingState] = ?, [ShippingZip] = ?, [ShippingCountry] = ?, ";
                        strqry += " [boolRegisterByEmail] = ?, [boolRegisterByFax] = ?, [boolRegisterByPhone] = ?, ";
                        strqry += " [LicenseApprovedBy] = ?, ";
                        strqry += " [Notes] = ? ";
                        strqry = strqry + " WHERE CustomerID = ? ";
                        strqry += " ; ";
                    }

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = strqry;

                    // OLE DB binds "?" by position, not by name, so the AddWithValue calls must
                    // follow the column order of the SQL. Insert: 4 leading values + 24 shared +
                    // Notes = 29. Update: 24 shared + Notes + CustomerID = 26.
                    if (boolupdate == false)
                    {
                        cmd.Parameters.AddWithValue("RegisteredComputerName", textcomputer.Text.ToUpper());
                        cmd.Parameters.AddWithValue("RegistrationDate", textdate.Text.ToUpper());
                        cmd.Parameters.AddWithValue("LicenseCode", textcode.Text.ToUpper());
                        // The product is stored in upper case, while the queries filter with
                        // stringproduct as given, so the two match only as the database's
                        // comparison allows.
                        cmd.Parameters.AddWithValue("ProductName", stringproduct.ToUpper());
                    }

                    cmd.Parameters.AddWithValue("RegisteredUserName", textname.Text.ToUpper());
                    cmd.Parameters.AddWithValue("CompanyName", textcompany.Text.ToUpper());
                    cmd.Parameters.AddWithValue("PhoneNumber", textphone.Text.ToUpper());
                    cmd.Parameters.AddWithValue("FaxNumber", textfax.Text.ToUpper());
                    cmd.Parameters.AddWithValue("EmailAddress", textemail.Text.ToUpper());
                    cmd.Parameters.AddWithValue("MailingAddress1", textmailaddress1.Text.ToUpper());
                    cmd.Parameters.AddWithValue("MailingAddress2", textmailaddress2.Text.ToUpper());
                    cmd.Parameters.AddWithValue("MailingAddress3", textmailaddress3.Text.ToUpper());
                    cmd.Parameters.AddWithValue("MailingCity", textmailcity.Text.ToUpper());
                    cmd.Parameters.AddWithValue("MailingState", textmailstate.Text.ToUpper());
                    cmd.Parameters.AddWithValue("MailingZip", textmailzip.Text.ToUpper());
                    cmd.Parameters.AddWithValue("MailingCountry", textmailcountry.Text.ToUpper());
                    cmd.Parameters.AddWithValue("boolMailingIsShipping", clsStringFunctions.BoolToYesNoString(checkaddress.Checked));
                    cmd.Parameters.AddWithValue("ShippingAddress1", textshipaddress1.Text.ToUpper());
                    cmd.Parameters.AddWithValue("ShippingAddress2", textshipaddress2.Text.ToUpper());
                    cmd.Parameters.AddWithValue("ShippingAddress3", textshipaddress3.Text.ToUpper());
                    cmd.Parameters.AddWithValue("ShippingCity", textshipcity.Text.ToUpper());
                    cmd.Parameters.AddWithValue("ShippingState", textshipstate.Text.ToUpper());
                    cmd.Parameters.AddWithValue("ShippingZip", textshipzip.Text.ToUpper());
                    cmd.Parameters.AddWithValue("ShippingCountry", textshipcountry.Text.ToUpper());
                    cmd.Parameters.AddWithValue("boolRegisterByEmail", clsStringFunctions.BoolToYesNoString(checkemail.Checked));
                    cmd.Parameters.AddWithValue("boolRegisterByFax", clsStringFunctions.BoolToYesNoString(checkfax.Checked));
                    // Phone registration is always stored as "0"; the form has no control for it.
                    cmd.Parameters.AddWithValue("boolRegisterByPhone", "0");
                    cmd.Parameters.AddWithValue("LicenseApprovedBy", textapproved.Text.ToUpper());
                    if (boolupdate == false)
                    {
                        // Notes record when and on which computer the row was made, using a
                        // 12-hour clock with AM/PM.
                        cmd.Parameters.AddWithValue("Notes", "Created " + System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt")
                            + " on " + clsApplicationFunctions.GetThisComputerName());
                    }
                    else
                    {
                        cmd.Parameters.AddWithValue("Notes", "Updated " + System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss tt")
                            + " on " + clsApplicationFunctions.GetThisComputerName());
                        // Added last because "WHERE CustomerID = ?" is the last placeholder.
                        cmd.Parameters.AddWithValue("CustomerID", textcustomerid.Text);
                    }

                    cmd.ExecuteNonQuery();
                    boolsaveok = true;
                }
            }
            catch (Exception theException)
            {
                clsDebugFunctions.MsgOut("SaveAdminLicenseData", "Unable to save license to database", theException);
                boolsaveok = false;
            }
            return boolsaveok;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SaveLocalLicenseData
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void SaveLocalLicenseData()
        {
            // Copies the screen into tdata, which DisplayScreenFromINIFile loaded earlier, and
            // saves it through clsRegistration. Status, counters and print date in tdata are not
            // touched here.
            clsDebugFunctions.LineOut("SaveLocalLicenseData");
            tdata.stringcontact = textname.Text.ToUpper();
            tdata.stringcompany = textcompany.Text.ToUpper();
            tdata.stringphone = textphone.Text.ToUpper();
            tdata.stringfax = textfax.Text.ToUpper();
            tdata.stringemail = textemail.Text.ToUpper();
            tdata.stringlicensecode = textcode.Text.ToUpper();
            // The saved computer name is always this machine's, whatever the disabled box shows.
            tdata.stringcomputername = clsApplicationFunctions.GetThisComputerName();
            tdata.stringregistrationdate = textdate.Text.ToUpper();
            tdata.stringmailaddress1 = textmailaddress1.Text.ToUpper();
            tdata.stringmailaddress2 = textmailaddress2.Text.ToUpper();
            tdata.stringmailaddress3 = textmailaddress3.Text.ToUpper();
            tdata.stringmailcity = textmailcity.Text.ToUpper();
            tdata.stringmailcountry = textmailcountry.Text.ToUpper();
            tdata.stringmailstate = textmailstate.Text.ToUpper();
            tdata.stringmailzip = textmailzip.Text.ToUpper();
            tdata.stringshipaddress1 = textshipaddress1.Text.ToUpper();
            tdata.stringshipaddress2 = textshipaddress2.Text.ToUpper();
            tdata.stringshipaddress3 = textshipaddress3.Text.ToUpper();
            tdata.stringshipcity = textshipcity.Text.ToUpper();
            tdata.stringshipcountry = textshipstate.Text.ToUpper();
            tdata.stringshipstate = textshipcountry.Text.ToUpper();
            tdata.stringshipzip = textshipzip.Text.ToUpper();
            // Flags are stored as "Y" or "N", which DisplayScreenFromINIFile reads back by testing
            // only for "N".
            if (checkaddress.Checked)
            {
                tdata.stringmailaddressisshipaddress = "Y";
            }
            else
            {
                tdata.stringmailaddressisshipaddress = "N";
            }
            if (checkemail.Checked)
            {
                tdata.stringregisterbyemail = "Y";
            }
            else
            {
                tdata.stringregisterbyemail = "N";
            }
            if (checkfax.Checked)
            {
                tdata.stringregisterbyfax = "Y";
            }
            else
            {
                tdata.stringregisterbyfax = "N";
            }
            cregistration.SaveRegistrationData(tdata);
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: ResetScreenData
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void ResetScreenData()
        {
            // Clears every field and sets the defaults: e-mail checked, fax unchecked, and a
            // separate shipping address, so the shipping boxes become enabled. It runs before each
            // reload, so values from the previous record do not linger.
            clsDebugFunctions.LineOut("ResetScreenData");
            textname.Text = "";
            textcompany.Text = "";
            textcode.Text = "";
            textdate.Text = "";
            textcomputer.Text = "";
            textphone.Text = "";
            textfax.Text = "";
            textemail.Text = "";
            textmailaddress1.Text = "";
            textmailaddress2.Text = "";
            textmailaddress3.Text = "";
            textmailcity.Text = "";
            textmailstate.Text = "";
            textmailzip.Text = "";
            textmailcountry.Text = "";
            // These defaults are what a new administrator record starts with after SetLicense, and
            // what a regular user sees if nothing is stored.
            checkemail.Checked = true;
            checkfax.Checked = false;
            checkaddress.Checked = false;
            EnableShippingControls(!checkaddress.Checked);

            textshipaddress1.Text = "";
            textshipaddress2.Text = "";
            textshipaddress3.Text = "";
            textshipcity.Text = "";
            textshipstate.Text = "";
            textshipzip.Text = "";
            textshipcountry.Text = "";
            textapproved.Text = "";
            textcustomerid.Text = "";
            labelrecordnumber.Text = "";
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SaveFields()
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void SaveFields()
        {
            // Validates and saves the screen, then offers e-mail and printing. A regular user's
            // data goes through clsRegistration; the administrator's goes into the table as an
            // INSERT or UPDATE.
            clsDebugFunctions.LineOut("SaveFields");

            if (!cregistration.IsRegAdmin())
            {
                // The buttons are disabled while verifying, saving and showing the prompts. They
                // are switched back on below.
                buttonclose.Enabled = false;
                buttonsave.Enabled = false;
                buttonlicense.Enabled = false;
                // On failure, the red labels left by VerifyScreenData show what is missing, and
                // nothing is saved.
                if (VerifyScreenData() == true)
                {
                    SaveLocalLicenseData();
                    if (checkemail.Checked)
                    {
                        // true is passed so that SendRegistrationEMail does not call SaveFields
                        // again. It then reloads the screen from the saved data, so checkfax below
                        // reflects the stored flag.
                        if (PromptToConfirmEMailRegistration())
                        {
                            SendRegistrationEMail(true);
                        }
                    }
                    if (checkfax.Checked)
                    {
                        if (PromptToConfirmPrintRegistration())
                        {
                            PrintRegistration(true);
                        }
                    }
                    // Runs whether or not either prompt was accepted. UpdateRegistrationToSent
                    // itself acts only while unregistered.
                    UpdateRegistrationToSent();
                    EnableRegistrationControls();
                    SetFormCaption();
                    ResetScreenData();
                    PopulateData();
                }
                // The buttons are re-enabled whether or not verification passed.
                buttonclose.Enabled = true;
                buttonsave.Enabled = true;
                buttonlicense.Enabled = true;
                this.Refresh();
                return;
            }

            // registration admin
            buttonsave.Enabled = false;
            buttonclose.Enabled = false;
            buttonlicense.Enabled = false;
            buttonpasteregistration.Enabled = false;
            // The administrator's required fields include the approver and the computer name.
            if (VerifyScreenData())
            {
                // buttonsave is enabled only while editing or inserting, so this branch is the
                // normal one. boolediting selects UPDATE when true and INSERT when false.
                if (boolediting || boolinserting)
                {
                    SaveAdminLicenseData(boolediting);
                    // The flags are cleared before the prompts, so the fields are locked while
                    // mailing or printing.
                    boolediting = false;
                    EnableEntryFields(boolediting);
                    boolinserting = false;
                    if (checkemail.Checked)
                    {
                        if (PromptToConfirmEMailRegistration())
                        {
                            SendRegistrationEMail(true);
                        }
                    }
                    // The administrator is always offered printing, whatever checkfax says, while
                    // e-mail still needs checkemail.
                    if (PromptToConfirmPrintRegistration())
                    {
                        PrintRegistration(true);
                    }
                }
                // The count is refreshed after the save, so a new row is counted. The position is
                // unchanged, so PopulateData shows whatever row is now at that position.
                EnableRegistrationControls();
                UpdateRecordCount();
                SetFormCaption();
                PopulateData();
            }
            else
            {
                // Invalid data keeps the editing or inserting state. The buttons are restored so
                // the user can fix the red fields and save again, or cancel.
                buttonclose.Enabled = true;
                buttonsave.Enabled = true;
                buttonlicense.Enabled = false;
                buttonpasteregistration.Enabled = true;
                this.Refresh();
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SendRegistrationEMail()
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void SendRegistrationEMail(bool boolskipsave)
        {
            // A regular user's mail is built only after VerifyScreenData passes. With boolskipsave
            // true it does not re-enter SaveFields, which is how SaveFields calls it. The
            // administrator path sends the screen as it is, without validating.
            string stringlicensefile = "";
            if (!cregistration.IsRegAdmin())
            {
                if (VerifyScreenData())
                {
                    if (!boolskipsave)
                    {
                        SaveFields();
                    }
                    // IsRegAdmin() is false in this branch, so the request layout is built.
                    // SendEMail deletes the file after reading it.
                    BuildLicenseTextFileFromScreen(cregistration.IsRegAdmin(), ref stringlicensefile);
                    SendEMail(cregistration.IsRegAdmin(), stringlicensefile);
                    UpdateRegistrationToSent();
                    EnableRegistrationControls();
                    SetFormCaption();
                    ResetScreenData();
                    // Afterwards the screen, the caption and the buttons are rebuilt from the
                    // saved data.
                    PopulateData();
                }
            }
            else
            {
                BuildLicenseTextFileFromScreen(cregistration.IsRegAdmin(), ref stringlicensefile);
                SendEMail(cregistration.IsRegAdmin(), stringlicensefile);
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: PrintRegistration()
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void PrintRegistration(bool boolskipsave)
        {
            // Same flow as SendRegistrationEMail, except that the temporary file goes to the
            // printer, and PrintLicense deletes it.
            string stringlicensefile = "";
            if (!cregistration.IsRegAdmin())
            {
                if (VerifyScreenData())
                {
                    if (!boolskipsave)
                    {
                        SaveFields();
                    }
                    BuildLicenseTextFileFromScreen(cregistration.IsRegAdmin(), ref stringlicensefile);
                    PrintLicense(stringlicensefile);
                    UpdateRegistrationToSent();
                    EnableRegistrationControls();
                    SetFormCaption();
                    ResetScreenData();
                    PopulateData();
                }
            }
            else
            {
                BuildLicenseTextFileFromScreen(cregistration.IsRegAdmin(), ref stringlicensefile);
                PrintLicense(stringlicensefile);
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SetLicense
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: 
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void SetLicense()
        {
            // A regular user must have every required field filled in before a code can be
            // entered.
            if (!cregistration.IsRegAdmin())
            {
                if (VerifyScreenData())
                {
                    EnterLicenseCode();
                    EnableRegistrationControls();
                    SetFormCaption();
                    ResetScreenData();
                    PopulateData();
                }
            }
            else
            {
                // Administrator: begins a new record. The flag is set first so that
                // EnableRegistrationControls shows the insert state, and the cleared screen leaves
                // textcustomerid empty for the INSERT.
                boolinserting = true;
                ResetScreenData();
                EnableEntryFields(boolinserting);
                EnableRegistrationControls();
                textname.Focus();
            }

        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: BuildLicenseTextFileFromScreen
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: 
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void BuildLicenseTextFileFromScreen(bool boolforregadmin, ref string stringfile)
        {
            // Each call creates a new temporary file. The path is returned through stringfile for
            // sending or printing, and SendEMail or PrintLicense deletes the file when done.
            string stringfilename = Path.GetTempFileName();
            // Opening a StreamWriter on the path replaces the empty file that GetTempFileName
            // created.
            StreamWriter sw = new StreamWriter(stringfilename);
            string stringout = "";

            // The administrator version is a license for the customer, with the code and a contact
            // footer. The regular version is a request with the details of where to send it.
            if (boolforregadmin == true)
            {
                stringout = "MELLENIA " + stringproduct.ToUpper() + " SINGLE-USER CLIENT LICENSE AND REGISTRATION ";
            }
            else
            {
                stringout = "MELLENIA " + stringproduct.ToUpper() + " SINGLE-USER REGISTRATION REQUEST ";
            }
            WriteStringToFile(stringout, sw);

            // An underline of asterisks as long as the heading; a 40-character heading gets 40
            // asterisks.
            stringout = new string('*', stringout.Length);
            WriteStringToFile(stringout, sw);

            // Each field line is "Label:  value" with two spaces. buttonpasteregistration_Click
            // matches these labels with one trailing space and trims the rest, so both must change
            // together.
            stringout = "Contact:  " + textname.Text;
            WriteStringToFile(stringout, sw);

            // In regular mode this box shows the stored computer name, not necessarily this
            // machine's.
            stringout = "Computer:  " + textcomputer.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Company:  " + textcompany.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Phone:  " + textphone.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Fax:  " + textfax.Text;
            WriteStringToFile(stringout, sw);

            stringout = "E-Mail:  " + textemail.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Mail Address 1:  " + textmailaddress1.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Mail Address 2:  " + textmailaddress2.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Mail Address 3:  " + textmailaddress3.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Mail City:  " + textmailcity.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Mail State (Region):  " + textmailstate.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Mail Zip (Postal Code):  " + textmailzip.Text;
            WriteStringToFile(stringout, sw);

            stringout = "Mail Country:  " + textmailcountry.Text;
            WriteStringToFile(stringout, sw);

            // A separate shipping block is written only when shipping differs from mailing.
            // Otherwise one fixed line is written, and the paste handler recognizes that line too.
            if (checkaddress.Checked == false)
            {
                stringout = "Ship Address 1:  " + textshipaddress1.Text;
                WriteStringToFile(stringout, sw);

                stringout = "Ship Address 2:  " + textshipaddress2.Text;
                WriteStringToFile(stringout, sw);

                stringout = "Ship Address 3:  " + textshipaddress3.Text;
                WriteStringToFile(stringout, sw);

                stringout = "Ship City:  " + textshipcity.Text;
                WriteStringToFile(stringout, sw);

                stringout = "Ship State (Region):  " + textshipstate.Text;
                WriteStringToFile(stringout, sw);

                stringout = "Ship Zip (Postal Code):  " + textshipzip.Text;
                WriteStringToFile(stringout, sw);

                stringout = "Ship Country:  " + textshipcountry.Text;
                WriteStringToFile(stringout, sw);
            }
            else
            {
                stringout = "Shipping Address:  Same as Mailing Address";
                WriteStringToFile(stringout, sw);
            }

            // Only the chosen methods are written, which is why the paste handler can only turn
            // these checks on.
            if (checkemail.Checked)
            {
                stringout = "Register by E-Mail:  Yes";
                WriteStringToFile(stringout, sw);
            }

            if (checkfax.Checked)
            {
                stringout = "Register by Fax:  Yes";
                WriteStringToFile(stringout, sw);
            }

            // WriteLine adds its own line break after "\n", so this produces blank lines when read
            // back, and the paste handler skips empty lines.
            stringout = "\n";
            WriteStringToFile(stringout, sw);

            if (boolforregadmin == true)
            {
                stringout = "Approved By:  " + textapproved.Text;
                WriteStringToFile(stringout, sw);

                // The date written is the time the file is built, not the value in textdate.
                stringout = "Registration Date:  " + System.DateTime.Now.ToString();
                WriteStringToFile(stringout, sw);

                stringout = "****************************";
                WriteStringToFile(stringout, sw);

                // In administrator mode textcode holds the code generated from textcomputer.
                stringout = "License Code:  " + textcode.Text;
                WriteStringToFile(stringout, sw);

                stringout = "****************************";
                WriteStringToFile(stringout, sw);

                stringout = "NOTE: THIS IS A NON-TRANSFERABLE SINGLE-USER CLIENT LICENSE FOR THE MELLENIA";
                WriteStringToFile(stringout, sw);

                stringout = stringproduct.ToUpper();
                WriteStringToFile(stringout, sw);

                stringout = "AS SET FORTH IN THE LICENSE AGREEMENT.";
                WriteStringToFile(stringout, sw);

                stringout = "MELLENIA CUSTOMER CONTACT INFORMATION";
                WriteStringToFile(stringout, sw);

                stringout = "If you have questions concerning these terms and conditions, or if you would like";
                WriteStringToFile(stringout, sw);

                stringout = "to contact MELLENIA for any reason, please use any of the following:";
                WriteStringToFile(stringout, sw);

                stringout = "\n";
                WriteStringToFile(stringout, sw);

                stringout = "Voice:  555-010-0100";
                WriteStringToFile(stringout, sw);

                stringout = "Fax:  555-010-0101";
                WriteStringToFile(stringout, sw);

                stringout = "Northfield Software Supply";
                WriteStringToFile(stringout, sw);

                stringout = "100 Example Avenue";
                WriteStringToFile(stringout, sw);

                stringout = "PO Box 100";
                WriteStringToFile(stringout, sw);

                stringout = "Springfield, State 00000 USA";
                WriteStringToFile(stringout, sw);

                stringout = "E-Mail:  sales@vendor.example";
                WriteStringToFile(stringout, sw);

                stringout = "Web:  http://www.vendor.example";
                WriteStringToFile(stringout, sw);
            }
            else
            {
                stringout = stringproduct + " Registration Date:  " + System.DateTime.Now.ToString();
                WriteStringToFile(stringout, sw);

                stringout = "Fax to:  555-010-0101";
                WriteStringToFile(stringout, sw);

                stringout = " -or-";
                WriteStringToFile(stringout, sw);

                stringout = "Mail to:";
                WriteStringToFile(stringout, sw);

                stringout = "Northfield Software Supply";
                WriteStringToFile(stringout, sw);

                stringout = "Attn: " + stringproduct + " Registration";
                WriteStringToFile(stringout, sw);

                stringout = "PO Box 100";
                WriteStringToFile(stringout, sw);

                stringout = "Springfield, ST 00000";
                WriteStringToFile(stringout, sw);

                stringout = "555-010-0100";
                WriteStringToFile(stringout, sw);

                stringout = "\n";
                WriteStringToFile(stringout, sw);

                stringout = "Please contact MELLENIA at 555-010-0100 if you have any questions";
                WriteStringToFile(stringout, sw);

                stringout = "or if you need any additional information regarding the";
                WriteStringToFile(stringout, sw);

                stringout = stringproduct + " Registration.";
                WriteStringToFile(stringout, sw);
            }

            // The writer is closed before the path is handed back, so the reader in SendEMail or
            // PrintLicense sees the whole content.
            sw.Close();
            stringfile = stringfilename;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: WriteStringToFile
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void WriteStringToFile(string stringout, StreamWriter sw)
        {
            // Flushes after every line, so the file holds everything written so far even if a
            // later step throws before sw.Close.
            sw.WriteLine(stringout);
            sw.Flush();
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: PrintLicense
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void PrintLicense(string stringfile)
        {
            // The reader and the font are fields because printDocument1_PrintPage, raised from
            // inside Print, needs them, so they must be set before Print is called.
            srprint = new StreamReader(stringfile);
            fprint = new System.Drawing.Font("Courier New", 10);
            try
            {
                // PrintDialog lets the user pick the printer. Printing happens only on OK, but the
                // file is removed either way in finally.
                PrintDialog pd = new PrintDialog();
                pd.Document = printDocument1;
                pd.UseEXDialog = true;
                // Name shown for the job in the print queue.
                printDocument1.DocumentName = "BRIVOLIO " + stringproduct + " Registration";
      
                if (pd.ShowDialog() == DialogResult.OK)
                {
                    printDocument1.Print();
                }
            }
            catch (Exception theException)
            {
                clsDebugFunctions.MsgOut("PrintLicense", "stringfile = " + stringfile, theException);
            }
            finally
            {
                // The reader, the font and the file are released also when the dialog or
                // printing throws.
                srprint.Close();
                fprint.Dispose();
                File.Delete(stringfile);
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: SendEMail
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void SendEMail(bool boolforregadmin, string stringfile)
        {
            
            // Rebuilds the file content with "\n" line ends, deletes the file, then sends mail
            // whose sender and recipient depend on the product name and the mode.
            string stringsave = "";
            try
            {
                using (StreamReader sr = new StreamReader(stringfile))
                {
                    string stringline;
                    // ReadLine strips the line break, so each line is joined again with "\n" only.
                    while ((stringline = sr.ReadLine()) != null)
                    {
                        stringsave = stringsave + stringline + "\n";
                    }
                    sr.Close();
                }
                // The file is deleted as soon as it has been read, before any sending.
                File.Delete(stringfile);
                stringsave.Replace("\n", "\n<br>");

                string stringfromemail = "";
                string stringtoemail = "";
                string stringsubject = "";
                string stringbody = stringsave;

                // The product name is lower-cased before the comparison, so any casing of the two
                // known names matches. Any other product only gets an "Unknown Product" message.
                if (stringproduct.ToLower().CompareTo("sd database utility") == 0)
                {
                    // Administrator: the license goes to the customer's address from textemail.
                    // Only if that succeeds does a copy, prefixed with a note, go to the product
                    // mailbox. Failures are reported, not thrown.
                    if (boolforregadmin == true)
                    {
                        // send it to customer
                        stringfromemail = "sddatabase@vendor.example";
                        stringtoemail = textemail.Text;
                        stringsubject = stringproduct + " License";

                        if (cregistration.SendLicenseEMail(stringfromemail, stringtoemail, stringsubject, stringbody))
                        {
                            clsDebugFunctions.MsgOut("Send License E-Mail", stringproduct + " License to " + stringtoemail + " e-mail sent successfully.");
                            // send confirmation to brivolio
                            stringfromemail = "sddatabase@vendor.example";
                            stringtoemail = "sddatabase@vendor.example";
                            stringsubject = stringproduct + " License Sent as Requested";
                            string stringlogbody = "The following " + stringproduct + " License was sent as requested:\r\n\r\n";
                            stringlogbody = stringlogbody + stringbody;
                            if (!cregistration.SendLicenseEMail(stringfromemail, stringtoemail, stringsubject, stringlogbody))
                            {
                                clsDebugFunctions.MsgOut("Send License E-Mail", "Unable to send RegAdmin Confirmation E-Mail as Requested");
                            }
                        }
                        else
                        {
                            clsDebugFunctions.MsgOut("Send License EMail", "Unable to send RegAdmin E-Mail as Requested");
                        }
                    }
                    else // customer
                    {
                        // Regular user: the request is sent from the user's own address to the
                        // product mailbox, with the name and company in the subject.
                        stringfromemail = textemail.Text;
                        stringtoemail = "sddatabase@vendor.example";
                        stringsubject = stringproduct + " Registration - " + textname.Text + " (" + textcompany.Text + ")";
                        if (cregistration.SendLicenseEMail(stringfromemail, stringtoemail, stringsubject, stringbody))
                        {
                            clsDebugFunctions.MsgOut("Send License EMail", "Your " + stringproduct + " Registration e-mail has been sent successfully.");
                        }
                        else
                        {
                            clsDebugFunctions.MsgOut("Send License EMail", "An error occurred while sending your Registration via E-Mail.\r\nPlease verify your e-mail address and internet connection,\r\nor select another registration method.");
                        }
                    }
                }
                else if (stringproduct.ToLower().CompareTo("roadwarrior file utility") == 0)
                {
                    // Same routing as the branch above, with the other product's mailbox.
                    if (boolforregadmin == true)
                    {
                        // send it to customer
                        stringfromemail = "roadwarrior@vendor.example";
                        stringtoemail = textemail.Text;
                        stringsubject = stringproduct + " License";

                        if (cregistration.SendLicenseEMail(stringfromemail, stringtoemail, stringsubject, stringbody))
                        {
                            clsDebugFunctions.MsgOut("Send License E-Mail", stringproduct + " License to " + stringtoemail + " e-mail sent successfully.");
                            // send confirmation to brivolio
                            stringfromemail = "roadwarrior@vendor.example";
                            stringtoemail = "roadwarrior@vendor.example";
                            stringsubject = stringproduct + " License Sent as Requested";
                            string stringlogbody = "The following " + stringproduct + " License was sent as requested:\r\n\r\n";
                            stringlogbody = stringlogbody + stringbody;
                            if (!cregistration.SendLicenseEMail(stringfromemail, stringtoemail, stringsubject, stringlogbody))
                            {
                                clsDebugFunctions.MsgOut("Send License E-Mail", "Unable to send RegAdmin Confirmation E-Mail as Requested");
                            }
                        }
                        else
                        {
                            clsDebugFunctions.MsgOut("Send License EMail", "Unable to send RegAdmin E-Mail as Requested");
                        }
                    }
                    else // customer
                    {
                        stringfromemail = textemail.Text;
                        stringtoemail = "roadwarrior@vendor.example";
                        stringsubject = stringproduct + " Registration - " + textname.Text + " (" + textcompany.Text + ")";
                        if (cregistration.SendLicenseEMail(stringfromemail, stringtoemail, stringsubject, stringbody))
                        {
                            clsDebugFunctions.MsgOut("Send License EMail", "Your " + stringproduct + " Registration e-mail has been sent successfully.");
                        }
                        else
                        {
                            clsDebugFunctions.MsgOut("Send License EMail", "An error occurred while sending your Registration via E-Mail.\r\nPlease verify your e-mail address and internet connection,\r\nor select another registration method.");
                        }
                    }
                }
                else
                {
                    clsDebugFunctions.MsgOut("Send License E-Mail", "Unknown Product: " + stringproduct);
                }
            }
            catch (Exception theException)
            {
                // A failure reading the file ends here, and so does any exception thrown while
                // sending.
                clsDebugFunctions.MsgOut("Send License E-Mail", "Unable to read " + stringfile, theException);
            }
        }

        #endregion

        #region Print Functions
        private void printDocument1_BeginPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
        }

        private void printDocument1_EndPrint(object sender, System.Drawing.Printing.PrintEventArgs e)
        {
        }

        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            float linesPerPage = 0;
            int count = 0;
            float linefrompage;
            float xpos;
            float ypos;
            string line;

            xpos = e.MarginBounds.Left;
            ypos = e.MarginBounds.Top;
            line = null;
            for (linesPerPage = e.MarginBounds.Height / fprint.GetHeight(e.Graphics); count < linesPerPage; count++)
            {
                line = srprint.ReadLine();
                if (line == null) break;
                // Each line is placed count line-heights below the top margin.
                linefrompage = ypos + (count * fprint.GetHeight(e.Graphics));
                e.Graphics.DrawString(line, fprint, Brushes.Black, xpos, linefrompage, new StringFormat());
            }
            // line is null only when the file has run out, so that is the condition that ends
            // printing.
            if (line != null)
                e.HasMorePages = true;
        }

        private void printDocument1_QueryPageSettings(object sender, System.Drawing.Printing.QueryPageSettingsEventArgs e)
        {
        }
        #endregion

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: UpdateRegistrationToSent
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void UpdateRegistrationToSent()
        {
            // For an unregistered regular user only, records the send time, adds one to the
            // three-digit print count and sets status "2". Example: "009" becomes "0009", giving
            // 10, and "010" is stored. A save that both e-mails and prints calls this three times.
            clsDebugFunctions.LineOut("UpdateRegistrationToSent");
            if (!cregistration.IsRegAdmin())
            {
                tdata = cregistration.GetRegistrationData();
                if (cregistration.IsRegistered() == false)
                {
                    tdata.stringprintdate = System.DateTime.Now.ToString();
                    tdata.stringprintcount = string.Format("{0:000}", int.Parse("0" + tdata.stringprintcount) + 1);
                    tdata.stringstatus = "2";
                    cregistration.SaveRegistrationData(tdata);
                }
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: FindMatchingRecord
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void FindMatchingRecord()
        {
            // Searches the same ordered list that DisplayScreenFromDataReader walks, so the
            // position found can be shown directly.
            int intfound = 0;
            // Reachable only in administrator mode, where buttonfind is visible and conndb exists.
            if (conndb.State != ConnectionState.Open)
            {
                MessageBox.Show("Database Error");
                return;
            }

            UpdateRecordCount();
            if (intrecordcount == 0)
            {
                MessageBox.Show("No records to Look for");
            }

            string stringsearchfor = clsApplicationFunctions.InputBox("Contact or Company to Search For:",
                "MELLENIA " + stringproduct + " License Search", "").ToUpper();
            // Nothing happens for empty input or when nothing matches; the record shown stays.
            if (stringsearchfor.Length > 0)
            {
                string strqry = "SELECT * FROM RegistrationData WHERE ProductName = ? ORDER BY CustomerID DESC;";
                try
                {
                    int intcnt = 0;
                    OleDbCommand cmd = new OleDbCommand(strqry, conndb);
                    cmd.Parameters.AddWithValue("ProductName", stringproduct);
                    using (OleDbDataReader dr = cmd.ExecuteReader())
                    {
                        if (!dr.IsClosed)
                        {
                            bool boolkeepreading = true;
                            // Stops at the first match, which is the matching row with the highest
                            // CustomerID. Example: a match on the fourth row read sets position 4.
                            while (dr.Read() && (boolkeepreading != false))
                            {
                                intcnt++;
                                // The typed text is upper-cased, and matching is a case-sensitive
                                // Contains. Matches only succeed against values that were stored
                                // in upper case, which every save path on this form does. The
                                // contact and the company are both searched, as the prompt says.
                                if (
                                    dr["RegisteredUserName"].ToString().Contains(stringsearchfor)
                                    || dr["CompanyName"].ToString().Contains(stringsearchfor)
                                    )
                                {
                                    intfound = intcnt;
                                    boolkeepreading = false;
                                }
                            }
                        }
                    }
                }
                catch (Exception theException)
                {
                    clsDebugFunctions.MsgOut("FindMatchingRecord", strqry, theException);
                }

                if (intfound > 0)
                {
                    intrecordnumber = intfound;
                    PopulateData();
                }
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: EnableEntryFields
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT:
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void EnableEntryFields(bool boolenable)
        {
            // Code and date never accept typing here; in administrator mode
            // textcomputer_TextChanged produces them from the computer name.
            textname.Enabled = boolenable;
            textcompany.Enabled = boolenable;
            textcode.Enabled = false;
            textdate.Enabled = false;
            textcomputer.Enabled = boolenable;
            textphone.Enabled = boolenable;
            textfax.Enabled = boolenable;
            textemail.Enabled = boolenable;
            textmailaddress1.Enabled = boolenable;
            textmailaddress2.Enabled = boolenable;
            textmailaddress3.Enabled = boolenable;
            textmailcity.Enabled = boolenable;
            textmailstate.Enabled = boolenable;
            textmailzip.Enabled = boolenable;
            textmailcountry.Enabled = boolenable;
            checkemail.Enabled = boolenable;
            checkfax.Enabled = boolenable;
            checkaddress.Enabled = boolenable;
            // Disabling locks every shipping box; enabling opens them only when shipping differs
            // from mailing.
            if (boolenable == false)
            {
                textshipaddress1.Enabled = boolenable;
                textshipaddress2.Enabled = boolenable;
                textshipaddress3.Enabled = boolenable;
                textshipcity.Enabled = boolenable;
                textshipstate.Enabled = boolenable;
                textshipzip.Enabled = boolenable;
                textshipcountry.Enabled = boolenable;
            }
            else
            {
                EnableShippingControls(!checkaddress.Checked);
            }
            textapproved.Enabled = boolenable;
            textcustomerid.Enabled = boolenable;
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: textcomputer_TextChanged
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void textcomputer_TextChanged(object sender, EventArgs e)
        {
            // Administrator only: every change clears the code and date. If a name is present, it
            // generates the code from the trimmed upper-case name and stamps the current time. A
            // failed generation, or a result that is not 16 characters, leaves both empty.
            // Assignments made in code raise this too when they change the text.
            if (cregistration.IsRegAdmin())
            {
                textcode.Text = "";
                textdate.Text = "";
                if (textcomputer.Text.Trim().Length > 0)
                {
                    string stringresult = "";
                    bool boolresult = cregistration.GenerateCode(textcomputer.Text.ToUpper().Trim(), ref stringresult);
                    if (boolresult && stringresult.Length == 16)
                    {
                        textcode.Text = stringresult;
                        textdate.Text = System.DateTime.Now.ToString();
                    }
                }
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: UppercaseTextbox
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Windows.Forms.TextBox? textin
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void UppercaseTextbox(TextBox textin)
        {
            // Assigns only when there is text, so empty boxes are not rewritten. The Leave
            // handlers below call it so that values are upper case as the user moves on.
            if (textin.Text.Length > 0)
            {
                textin.Text = textin.Text.ToUpper();
            }
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: textname_Leave
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void textname_Leave(object sender, EventArgs e)
        {
            // The save methods upper-case again, so values are stored in upper case even when a
            // box never lost focus.
            UppercaseTextbox(textname);
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: textcompany_Leave
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void textcompany_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textcompany);
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: textphone_Leave
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void textphone_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textphone);
        }

        //---------------------------------------------------------------------------------------
        //   F U N C T I O N     NAME: textfax_Leave
        // DESCRIPTION: 
        //---------------------------------------------------------------------------------------
        //    INPUT: System.Object? sender, System.EventArgs? e
        //   OUTPUT:
        //---------------------------------------------------------------------------------------
        private void textfax_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textfax);
        }

        private void textemail_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textemail);
        }

        private void textmailaddress1_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textmailaddress1);
        }

        private void textmailaddress2_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textmailaddress2);
        }

        private void textmailaddress3_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textmailaddress3);
        }

        private void textmailcity_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textmailcity);
        }

        private void textmailstate_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textmailstate);
        }

        private void textmailzip_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textmailzip);
        }

        private void textmailcountry_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textmailcountry);
        }

        private void textapproved_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textapproved);
        }

        /// <summary>
        /// Upper-casing here raises textcomputer_TextChanged when the text changes. The code stays
        /// the same, because generation already upper-cases the name, but the date is refreshed.
        /// </summary>
        private void textcomputer_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textcomputer);
        }

        private void textshipaddress1_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textshipaddress1);
        }

        private void textshipaddress2_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textshipaddress2);
        }

        private void textshipaddress3_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textshipaddress3);
        }

        private void textshipcity_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textshipcity);
        }

        private void textshipstate_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textshipstate);
        }

        private void textshipzip_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textshipzip);
        }

        private void textshipcountry_Leave(object sender, EventArgs e)
        {
            UppercaseTextbox(textshipcountry);
        }


        /// <summary>
        /// Fills the form from clipboard text laid out like the output of
        /// BuildLicenseTextFileFromScreen. Lines are split on "\r", "\n" is dropped and blanks are
        /// skipped. A line that starts with a known label fills the matching box. Example: "Mail
        /// City:  ABC" starts with "Mail City: ", and the rest " ABC" trims to "ABC".
        /// </summary>
        private void buttonpasteregistration_Click(object sender, EventArgs e)
        {
            string stringclip = "";
            // Clipboard content that is not text only produces a message.
            if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
            {
                stringclip = Clipboard.GetDataObject().GetData(DataFormats.Text).ToString();

                string[] stringlines = stringclip.Split('\r');
                foreach (string stringcurrentline in stringlines)
                {
                    string stringsource = "";
                    string stringtest = "";
                    string stringtr = stringcurrentline.Replace("\n", "").Trim();
                    if (stringtr.Length > 0)
                    {
                        clsDebugFunctions.LineOut(stringtr);

                        // Each label is tested on its own; a line that matches none, such as a
                        // heading, changes nothing.
                        stringtest = "Contact: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textname.Text = stringsource;
                        }

                        stringtest = "Computer: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            // Filling this box raises textcomputer_TextChanged, so the code and
                            // date are generated for the pasted name.
                            textcomputer.Text = stringsource;
                        }
                        stringtest = "Company: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textcompany.Text = stringsource;
                        }
                        stringtest = "Phone: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textphone.Text = stringsource;
                        }
                        stringtest = "Fax: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textfax.Text = stringsource;
                        }
                        stringtest = "E-Mail: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textemail.Text = stringsource;
                        }
                        stringtest = "Mail Address 1: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textmailaddress1.Text = stringsource;
                        }
                        stringtest = "Mail Address 2: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textmailaddress2.Text = stringsource;
                        }
                        stringtest = "Mail Address 3: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textmailaddress3.Text = stringsource;
                        }
                        stringtest = "Mail City: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textmailcity.Text = stringsource;
                        }
                        stringtest = "Mail State (Region): ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textmailstate.Text = stringsource;
                        }
                        stringtest = "Mail Zip (Postal Code): ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textmailzip.Text = stringsource;
                        }
                        stringtest = "Mail Country: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textmailcountry.Text = stringsource;
                        }
                        // Only sets the same-address state; a text without this line never clears
                        // a check set earlier.
                        stringtest = "Shipping Address:  Same as Mailing Address";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            checkaddress.Checked = true;
                            EnableShippingControls(!checkaddress.Checked);
                        }
                        stringtest = "Ship Address 1: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textshipaddress1.Text = stringsource;
                        }
                        stringtest = "Ship Address 2: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textshipaddress2.Text = stringsource;
                        }
                        stringtest = "Ship Address 3: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textshipaddress3.Text = stringsource;
                        }
                        stringtest = "Ship City: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textshipcity.Text = stringsource;
                        }
                        stringtest = "Ship State (Region): ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textshipstate.Text = stringsource;
                        }
                        stringtest = "Ship Zip (Postal Code): ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textshipzip.Text = stringsource;
                        }
                        stringtest = "Ship Country: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            stringsource = stringtr.Substring(stringtest.Length, stringtr.Length - stringtest.Length);
                            stringsource = stringsource.Trim();
                            textshipcountry.Text = stringsource;
                        }
                        // These lines are written only when the method was chosen, so their
                        // presence sets the check and their absence leaves it as it was.
                        stringtest = "Register by E-Mail: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            checkemail.Checked = true;
                        }
                        stringtest = "Register by Fax: ";
                        if (stringtr.IndexOf(stringtest) == 0)
                        {
                            checkfax.Checked = true;
                        }
                    }
                }
            }
            else
            {
                clsDebugFunctions.MsgOut("Paste Registration", "The clipboad does not contain any text");
            }
        }

        /// <summary>
        /// Yes is the default button, and true is returned only for Yes. SaveFields calls this
        /// before sending e-mail.
        /// </summary>
        public bool PromptToConfirmEMailRegistration()
        {
            string stringmessage = "Do you want to E-Mail the Registration as Requested?";
            if (MessageBox.Show(stringmessage, stringProduct, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same pattern as the e-mail prompt; SaveFields calls it before printing, with the product
        /// name as the title.
        /// </summary>
        public bool PromptToConfirmPrintRegistration()
        {
            string stringmessage = "Do you want to Print the Registration as Requested?";
            if (MessageBox.Show(stringmessage, stringProduct, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1)
                == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
