/*
 * Runs a user-chosen command file against a serial device and logs each step to the list box. The
 * Open button, the Run button and the Enter key in the combo box all lead to DoRun, which saves
 * the recent-file list and then calls DoProgram. DoProgram reads the file's non-blank lines into a
 * 1-based array, lists them, and carries out each command in order through a switch.
 * serialPort1_DataReceived appends incoming bytes to bacomportbuffer. DoProgram empties that
 * buffer before each send and then polls its length in 100 ms steps to detect a reply. Activated
 * performs an update check once per form instance, and Load restores the last file and the recent
 * list from application settings.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.IO.Ports;

namespace SoldaLin
{
	public partial class frmKit6k
	{
		/// <summary>
		/// The designer code builds the controls first; the combo box is then emptied here and
		/// refilled by Load from the saved settings.
		/// </summary>
		public frmKit6k()
		{
			InitializeComponent();

			//.. initialize the pull down box
			comboBoxCMDfilename.Text = "";
			comboBoxCMDfilename.Items.Clear();
		}

		/// <summary>
		/// Set in Load to a title that includes the application version.
		/// </summary>
		public string stringmessagetitle = "";

		/// <summary>
		/// Full path of the command file being run; DoRun sets it, ReadAllLinesFromCMDFile opens
		/// it, and LOAD resolves its hex file names against this file's folder.
		/// </summary>
		public string stringcurrentCMDfilename = "";
		public string stringcurrentCMDsteps = "";
		/// <summary>
		/// Used 1-based: slot 0 stays empty, and command n is stored at index n.
		/// </summary>
		public string[] stringcommands;
		/// <summary>
		/// Number of commands stored in stringcommands; DoProgram's loop runs from 1 up to this
		/// value.
		/// </summary>
		public int intcommandcount = 0;
		/// <summary>
		/// Counts non-blank hex lines sent during one DoProgram run. It is zeroed only at the start
		/// of the run, so a second LOAD in the same file continues the numbering.
		/// </summary>
		public int inthexcount = 0;
		/// <summary>
		/// Raw text of the saved LastUpdateCheck setting, read in Activated.
		/// </summary>
		private string stringlastupdatecheck = "";

		//.. delegates
		public delegate void DataCOMAcquired(object sender);
		//.. local vars


		private bool boolworking = false;
		/// <summary>
		/// Activated fires every time the form regains focus, so this flag limits the startup
		/// update check to the first activation.
		/// </summary>
		private bool boolactivated = false;

		/// <summary>
		/// Port number from the last valid COM command; OpenSerialPort turns it into a name such as
		/// "COM3".
		/// </summary>
		public int intcurrentcomport = 0;
		/// <summary>
		/// Shared between the receive handler, which appends to it, and DoProgram, which empties it
		/// before each send and treats any length above zero as a reply.
		/// </summary>
		private byte[] bacomportbuffer = new byte[0];

		/// <summary>
		/// On the first activation only, decides whether the automatic update check is due and runs
		/// it with the controls disabled.
		/// </summary>
		private void frmKit6k_Activated(object sender, EventArgs e)
		{
			clsDebugFunctions.LineOut("ACTIVATED ...");
			if ((boolactivated == false))
			{
				boolactivated = true;

				// Disabling the controls also sets boolworking, so FormClosing refuses to close
				// the form while the network check runs.
				EnableControls(false, 0);

				bool boolshutdown = false;
				// If the flag file exists in the application data folder, the automatic check is
				// skipped altogether.
				if ((SkipInitialUpdateFlagFileExists() == false))
				{
					//.. Is Time to Perform the First Updates Check?
					bool boolstartupcheck = false;
					stringlastupdatecheck = clsApplicationFunctions.GetAppSetting("LastUpdateCheck", "");
					// A missing or unparsable setting forces a check. Otherwise a check runs only
					// when more than 168 hours (7 days) have passed: a check saved at 09:00
					// becomes due at 09:00 seven days later.
					if ((clsStringFunctions.IsDate(stringlastupdatecheck)))
					{
						DateTime datedefaulted = clsStringFunctions.ReturnValidDateTime(stringlastupdatecheck);
					    if ((DateTime.Now > datedefaulted.AddHours(168)))
						{ boolstartupcheck = true; }
					}
					else
					{
						boolstartupcheck = true;
					}
					// The && short-circuits, so the network is contacted only when a check is due.
					// The silent call passes an empty install URL and returns true when the remote
					// version is newer, which reveals the label.
					if (((boolstartupcheck == true) && (CheckForApplicationUpdate(true, "http://updates.example/SupportDocs/kit6k-version.txt", "", ref boolshutdown) == true)))
					{ label_updateavailable.Visible = true; }
				}
				if ((boolshutdown == true))
				{
					this.Close();
					return;
				}
				// Re-enabling the controls clears boolworking, so the form can be closed again.
				EnableControls(true, 0);
			}
		}


		/// <summary>
		/// Cancels the close request while boolworking is true. DoProgram pumps messages with
		/// DoEvents, so a close can arrive in the middle of a run.
		/// </summary>
		private void frmKit6k_FormClosing(object sender, FormClosingEventArgs e)
		{
			clsDebugFunctions.LineOut("CLOSING ...");
			if ((boolworking == true))
			{
				clsDebugFunctions.LineOut(" .. Busy = Ignoring!");
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Builds "COM" plus the number (for example 3 gives "COM3") and compares it,
		/// case-sensitively, with each name the system reports. The result is false when no ports
		/// exist or none matches.
		/// </summary>
		private bool IsCOMPortValid(int intcomport)
		{
			bool boolret = false;
			foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
			{
				string stringcurrcom = "COM" + intcomport.ToString();
				if ((stringcurrcom.CompareTo(s) == 0))
				{
					boolret = true;
					break;
				}
			}

			return boolret;
		}

		/// <summary>
		/// Creates the application data folders before any setting is read, sets the title, and
		/// restores the last command file and the recent list.
		/// </summary>
		private void frmKit6k_Load(object sender, EventArgs e)
		{

			clsApplicationFunctions.VerifyAndCreateAppDataFolders();

			clsDebugFunctions.LineOut("LOADING ...");

			// The title is kept in stringmessagetitle as well as shown on the form.
			stringmessagetitle = "KIT6K Utility " + clsApplicationFunctions.GetApplicationVersionString();
			this.Text = stringmessagetitle;
			AddToList("NORTHWIND " + this.Text);

			//.. Recall last CMD File name
			string stringlastfile = clsApplicationFunctions.GetAppSetting("LastFile", "");
            string stringlistfile = clsApplicationFunctions.GetAppSetting("LastFileList", "");

            // The recent list is restored only when a last file name was saved; otherwise the
            // combo box stays empty.
            if ((stringlastfile.Trim().Length > 0))
			{
                stringcurrentCMDfilename = stringlastfile;
                comboBoxCMDfilename.Text = stringlastfile;
                ComboBoxSetListFromStringItems(comboBoxCMDfilename, stringlistfile);
                AddToList("LAST FILE: " + stringlastfile);
			}
			else
			{
				AddToList("SELECT CMD FILE");
			}


			AddToList("");

		}


		/// <summary>
		/// A file picked in the dialog is uppercased and run at once through DoRun, without
		/// pressing Run.
		/// </summary>
		private void buttonopen_Click(object sender, EventArgs e)
		{
			clsDebugFunctions.LineOut("<OPEN>");

			string stringfile = "";
			if (BrowseForOpenFile(ref stringfile))
			{
				DoRun(stringfile.ToUpper());
			}
		}

/**************************************************************************
***************************************************************************
              EnableControls
***************************************************************************
***************************************************************************/
		public void EnableControls(bool boolenable, int intsection)
		{
			// boolworking is always the inverse of boolenable, whatever the section. Only section
			// 0 changes the controls.
			boolworking = !boolenable;
			clsDebugFunctions.LineOut("EnableControls:" + boolenable.ToString() + ", Section:" + intsection.ToString());
			if ((intsection == 0))
			{
				buttoncheckupdates.Enabled = boolenable;
                buttonopen.Enabled = boolenable;
                buttonrun.Enabled = boolenable;
                comboBoxCMDfilename.Enabled = boolenable;
            }
		}


/**************************************************************************
***************************************************************************
              Application and Forms Functions
***************************************************************************
***************************************************************************/

		private bool SkipInitialUpdateFlagFileExists()
		{
			// The flag file name is appended directly to the folder path that
			// GetApplicationDataFolderPath returns.
			var fioflagfile = new FileInfo(clsApplicationFunctions.GetApplicationDataFolderPath() + "skipautoupdate.flagfile");
			return (fioflagfile.Exists);
		}

		/// <summary>
		/// The ref argument is cleared first, so it stays "" when the method returns false. True
		/// requires a non-cancelled dialog and a file that still exists at the chosen path.
		/// </summary>
		private bool BrowseForOpenFile(ref string stringCMDfiletoopen)
		{
			string strmodname = "BrowseForOpenFile";
			bool boolretval = false;
			string stringdefaultpath = ""; 
			string stringCurrtopath = "";

			stringCMDfiletoopen = "";

			try
			{
				//.. When the last filename is Blank then use the default path.
				try
				{
					// Falls back to the C: drive root if the Documents folder cannot be resolved.
					stringdefaultpath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				}
				catch
				{
					stringdefaultpath = "C:\\";
				}

				stringCurrtopath = stringcurrentCMDfilename;
				// Reset clears any state left by an earlier use of the dialog before the
				// properties below are set.
				openFileDialog1.Reset();
				//.. check to see if file request gave us a path and file name
				if ((stringCurrtopath.Length > 0))
				{
					//.. if so, determine file name from file path request
					var fioInforequest = new FileInfo(stringCurrtopath);
					// Opens in the remembered file's folder with that file preselected. A
					// remembered file that no longer exists falls back to the default folder.
					if ((fioInforequest.Exists))
					{
						openFileDialog1.InitialDirectory = fioInforequest.DirectoryName;
						openFileDialog1.FileName = fioInforequest.Name;
					}
					else
					{
						openFileDialog1.InitialDirectory = stringdefaultpath;
						openFileDialog1.FileName = "";
					}
				}
				else
				{
					openFileDialog1.InitialDirectory = stringdefaultpath;
					openFileDialog1.FileName = "";
				}
				openFileDialog1.Title = "Select CMD File to Open";
				openFileDialog1.Filter = "CMD File (*.CMD)|*.CMD|All Files (*.*)|*.*";
				openFileDialog1.FilterIndex = 1;
				// The dialog itself rejects names that do not exist; the later Exists test checks
				// again after the dialog closes.
				openFileDialog1.CheckFileExists = true;
				openFileDialog1.AddExtension = true;

				// Any result other than Cancel is treated as a choice.
				if ((openFileDialog1.ShowDialog() != DialogResult.Cancel))
				{
					//.. if a valid file was chosen, return the fully qualified path
					string stringvalidatefilename = openFileDialog1.FileName;
					var fioInfovalidate = new FileInfo(stringvalidatefilename);
					if ((fioInfovalidate.Exists))
					{
						boolretval = true;
						stringCMDfiletoopen = openFileDialog1.FileName;
					}

				}

			}
			catch (Exception ex)
			{
				// Errors are reported through MsgOut, and the method returns false with an empty
				// path.
				clsDebugFunctions.MsgOut(strmodname, ex);
			}

			return boolretval;
		}

		/// <summary>
		/// Strips CR, LF and NUL so that each call adds exactly one row, and uppercases the text.
		/// Once the list holds more than 1000 rows, the next call clears it first, so the 1002nd
		/// call leaves a single row.
		/// </summary>
		public void AddToList(string stringtoadd)
		{
			//.. remove crlf
			string stringConverted = stringtoadd.Replace("\r", "").Replace("\n", "").Replace("\0", "");

			//.. check size
			if ((listBox1.Items.Count > 1000))
			{
				clsDebugFunctions.LineOut("Clearing ListBox, >1000 Items ...");
				listBox1.Items.Clear();
			}

			//.. Add to list
			listBox1.Items.Add(stringConverted.ToUpper());
			clsDebugFunctions.LineOut(stringConverted.ToUpper());

			// Selecting the newest row scrolls it into view.
			listBox1.SelectedIndex = listBox1.Items.Count - 1;
			// An immediate repaint is needed because DoProgram holds the UI thread during long
			// sends.
			listBox1.Refresh();

		}

		/// <summary>
		/// Fills stringcommands from index 1 up, skipping blank lines and trimming the rest. Index
		/// 0 is never used, so at most 99 commands fit in the 100 slots; a 100th stops the reading
		/// with an error, and the count stays at the commands read. intcommandcount is not reset
		/// here; DoProgram zeroes it first. The result is always false.
		/// </summary>
		public bool ReadAllLinesFromCMDFile()
		{
			string strmodname = "ReadAllLinesFromCMDFile";
			bool boolretval = false; string stringinputline = "";
			stringcommands = new string[100];

			try
			{
				// Opens whatever path is in stringcurrentCMDfilename at the time of the call;
				// DoRun sets it before DoProgram runs.
				using (var sr = new StreamReader(stringcurrentCMDfilename))
				{
					while ((sr.Peek() >= 0))
					{
						stringinputline = sr.ReadLine();
						if ((stringinputline.Trim().Length > 0))
						{
							// Writing at intcommandcount + 1 puts the first command at index 1.
							// The lines "", "  COM 3 " and "MCON x" are stored as [1]="COM 3" and
							// [2]="MCON x", giving a count of 2.
							stringcommands[intcommandcount + 1] = stringinputline.Trim();
							intcommandcount++;
						}
					}

					sr.Close();
				}
			}
			catch (Exception ex)
			{
				// On an exception (a missing file, for example) the error is reported, and any
				// commands read so far stay stored and counted.
				clsDebugFunctions.MsgOut(strmodname, ex);
			}

			return boolretval;
		}

		/// <summary>
		/// Echoes the command count and each stored command numbered from 1 into the list. It
		/// always returns false.
		/// </summary>
		public bool ListAllLinesFromCMDFile()
		{
			string strmodname = "ListAllLinesFromCMDFile";
			bool boolretval = false;

			try
			{
				if ((intcommandcount == 0))
				{
					AddToList(stringcurrentCMDfilename + ": 0 Commands Found");
				}
				else
				{

					int intindex = 0;
					AddToList(stringcurrentCMDfilename + " has " + intcommandcount + " Commands ...");
					for (intindex = 1; (intindex <= intcommandcount); intindex++)
					{
						AddToList("Command " + intindex + ":  " + stringcommands[intindex]);
					}
				}
			}
			catch (Exception ex)
			{
				clsDebugFunctions.MsgOut(strmodname, ex);
			}

			return boolretval;
		}

/**************************************************************************
***************************************************************************
              Serial Port Functions
***************************************************************************
***************************************************************************/
		private void OpenSerialPort(SerialPort sspport)
		{
			//.. Set and open relevant serial port
			try
			{
				// SerialPort refuses a PortName change while the port is open, so an open port is
				// closed first.
				if ((sspport.IsOpen))
				{
					sspport.Close();
				}
				// The "0" format writes the number without separators, so 12 becomes "COM12".
				sspport.PortName = "COM" + intcurrentcomport.ToString("0");

				//.. kit6k options
				sspport.BaudRate = 57600;
				sspport.Parity = Parity.None;
				sspport.DataBits = 8;
				sspport.StopBits = StopBits.One;
				// This size also caps the receive buffer kept in serialPort1_DataReceived.
				sspport.ReadBufferSize = 4096;
				sspport.DtrEnable = true;
				sspport.RtsEnable = true;
				// With a threshold of 1, DataReceived is raised as soon as any byte is available.
				sspport.ReceivedBytesThreshold = 1;
				sspport.Handshake = Handshake.XOnXOff;
				if ((sspport.IsOpen == false))
				{
					sspport.Open();
					// Discards any input left over from before the open, so the first reply is not
					// mixed with old bytes.
					sspport.DiscardInBuffer();
				}
			}
			catch (Exception ex)
			{
				string stringTargetedPort = "Error Opening Port " + sspport.PortName;
				clsDebugFunctions.LineOut("OpenSerialPort() " + stringTargetedPort, ex);
				// The error is logged and rethrown, so DoProgram's outer catch ends the whole run.
				throw;
			}
		}

		/// <summary>
		/// Drops DTR and RTS, discards pending input and closes the port. Errors are only logged,
		/// so a close never ends a run.
		/// </summary>
		private void CloseSerialPort(SerialPort sspport)
		{
			//.. Close all open ports
			try
			{
				if ((sspport.IsOpen))
				{
					sspport.DtrEnable = false;
					sspport.RtsEnable = false;
					sspport.DiscardInBuffer();
					sspport.DiscardInBuffer();
					if ((sspport.BytesToRead > 0))
					{
						sspport.ReadExisting();
					}
					sspport.Close();
				}
			}
			catch (Exception ex)
			{
				string stringTargetedPort = "Error Closing Port " + sspport.PortName;
				clsDebugFunctions.LineOut("CloseSerialPort() " + stringTargetedPort, ex);
			}
		}

		/// <summary>
		/// SerialPort raises this event on a worker thread. The handler reads every available byte
		/// and appends it to bacomportbuffer. If the total exceeds ReadBufferSize (4096), the
		/// buffer is emptied: 4000 buffered bytes plus 200 new ones give 4200, so everything is
		/// dropped. Any exception is swallowed.
		/// </summary>
		private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
		{
			try
			{
				int intbytesavailable = serialPort1.BytesToRead;

				//.. define a place to store the received characters
				var bacharreceived = new byte[intbytesavailable];

				//.. get a byte array of the received characters
				serialPort1.Read(bacharreceived, 0, intbytesavailable);

				// When earlier bytes are still waiting, the new ones are appended after them, so a
				// reply that arrives in several pieces accumulates in order.
				if ((bacomportbuffer.Length > 0))
				{
					//.. make a copy of what is Currently in the serial port buffer
					var bacomportbuffercopy = new byte[bacomportbuffer.Length];
                    bacomportbuffer.CopyTo(bacomportbuffercopy, 0);

					//.. resize the buffer to accommodate any received characters
					bacomportbuffer = new byte[intbytesavailable + bacomportbuffer.Length];

					//.. retrieve the merged buffer values
					bacomportbuffer = clsStringFunctions.ByteArrayConcatenate(bacomportbuffercopy, bacharreceived);
				}
				else
				{
					//.. resize the buffer to accommodate any received characters
					bacomportbuffer = new byte[intbytesavailable];

					//.. retrieve the merged buffer values
					bacharreceived.CopyTo(bacomportbuffer, 0);
				}

				// The cap keeps the buffer from growing without bound when nobody empties it.
				if ((bacomportbuffer.Length > serialPort1.ReadBufferSize))
				{
					bacomportbuffer = new byte[0];
				}
			}
			catch
			{

			}
		}


/**************************************************************************
***************************************************************************
              DoProgram & Related Functions
***************************************************************************
***************************************************************************/

		public void DoProgram()
		{
			// Runs the loaded command file line by line. COM opens the port and waits for a
			// banner. MCON and FILL send rewritten commands and wait for a reply. LOAD streams a
			// hex file. QUIT ends the run early. A handler stops the run by setting
			// intcommandindex to intcommandcount, so the loop's increment then leaves the loop.
			string strmodname = "DoProgram";
			bool boolcommportopen = false;
			byte[] bacommandbuffer;
			int intTotalWaits = 0;
			string stringcommand = "";
			int intbannersendcount = 0;
			bool boolhavebanner = false;
			bool boolhaveloadcommand = false;
			bool boolhavefillcommand = false;

			try
			{

				// Both counters are zeroed because ReadAllLinesFromCMDFile appends from the
				// current count and the LOAD code keeps counting hex lines.
				intcommandcount = 0;
				inthexcount = 0;

				ReadAllLinesFromCMDFile();
				ListAllLinesFromCMDFile();
				// A file with no commands only produces the listing and the closing messages;
				// nothing is sent.
				if ((intcommandcount > 0))
				{
                    for (int intcommandindex = 1; intcommandindex <= intcommandcount; intcommandindex++)
					{
						//.. Give all other threads a chance to run
						System.Threading.Thread.Sleep(200);
						// Keeps the window repainting and responsive between commands, because
						// this loop runs on the UI thread.
						Application.DoEvents();

						AddToList("");
						AddToList("Executing Command # " + intcommandindex + " :  " + stringcommands[intcommandindex]);
						// Splits on single spaces, so the argument must follow the keyword after
						// exactly one space. If a COM or LOAD line has no argument, reading index
						// 1 throws, and the outer catch ends the run.
						string[] stringcommand_split = stringcommands[intcommandindex].Split(' ');

						if ((stringcommand_split[0].Trim().Length > 0))
						{
							//.. Appraise available commands
							switch ((stringcommand_split[0].ToUpper()))
							{
								// Checks that the port exists, reopens it, sends the character
								// from Chr(13), and waits about one second for any reply.
								case "COM":
									AddToList("USE COM" + stringcommand_split[1]);
									if ((IsCOMPortValid(clsStringFunctions.ReturnValidInt(stringcommand_split[1])) == true))
									{
										intcurrentcomport = clsStringFunctions.ReturnValidInt(stringcommand_split[1]);

										//.. Close and Open Port if needed
										if ((boolcommportopen == true))
										{
											CloseSerialPort(serialPort1);
											boolcommportopen = false;
										}
										OpenSerialPort(serialPort1);
										boolcommportopen = true;

										//.. Send PCN to request Controller
										bacommandbuffer = clsStringFunctions.StringToByteArray(clsStringFunctions.Chr(13));
										// Emptying the buffer before the write means that only
										// bytes arriving after this send count as the reply.
										bacomportbuffer = new byte[0];

										// GetUpperBound(0) + 1 is the array length, so the whole
										// buffer is written.
										serialPort1.Write(bacommandbuffer, 0, bacommandbuffer.GetUpperBound(0) + 1);

										intTotalWaits = 0;
										// Polls up to 10 times at 100 ms each and stops early as
										// soon as any byte has arrived.
										while ((intTotalWaits < 10 && bacomportbuffer.Length <= 0))
										{
											intTotalWaits++;
											Application.DoEvents();
											System.Threading.Thread.Sleep(100);
											Application.DoEvents();
										}
										if ((bacomportbuffer.Length <= 0))
										{
                                            // On the first silent banner, the index is decremented
                                            // so the loop's increment repeats the same COM line on
                                            // a freshly opened port. intbannersendcount is never
                                            // reset, so only one such retry happens per run.
                                            if ((0 == intbannersendcount))
                                            {
                                                intbannersendcount = intbannersendcount + 1;
                                                intcommandindex = intcommandindex - 1;
                                                AddToList("NO RESPONSE TO BANNER REQUEST, RETRYING PLEASE WAIT ");
                                                if ((boolcommportopen == true))
                                                {
                                                    CloseSerialPort(serialPort1);
                                                    boolcommportopen = false;
                                                }

                                            }
                                            else
											{
												AddToList("NO RESPONSE TO 2ND BANNER REQUEST");
												clsDebugFunctions.MsgOut(strmodname, "THE PROCESSOR DID NOT RESPOND, CHECK ALL CONNECTIONS");
												intcommandindex = intcommandcount;
											}
										}
										else
										{
											// Recorded so that LOAD can check that a COM command
											// got a reply earlier in the run.
											boolhavebanner = true;
											AddToList(clsStringFunctions.ByteArrayToString(bacomportbuffer));
											bacomportbuffer = new byte[0];
										}

									}
									else
									{
										AddToList("INVALID COM PORT SETTING: " + stringcommands[intcommandindex]);
										AddToList("IGNORE ALL REMAINING COMMANDS");

										clsDebugFunctions.MsgOut(strmodname, "INVALID COM PORT SETTING: " + stringcommands[intcommandindex]);
										// An unknown port name stops the run.
										intcommandindex = intcommandcount;
									}
									break;
								// Uppercases the line and then replaces "MCON " with "W ", so
								// "mcon 1 2" is sent as "W 1 2" followed by the Chr(13) character.
								case "MCON":
									AddToList("SEND MCON COMMAND: " + stringcommands[intcommandindex]);
									bacomportbuffer = new byte[0];
									stringcommand = stringcommands[intcommandindex].ToUpper().Replace("MCON ", "W ");
									bacommandbuffer = clsStringFunctions.StringToByteArray(stringcommand + clsStringFunctions.Chr(13));
									serialPort1.Write(bacommandbuffer, 0, bacommandbuffer.GetUpperBound(0) + 1);

									intTotalWaits = 0;
									while ((intTotalWaits < 10 && bacomportbuffer.Length <= 0))
									{
										intTotalWaits++;
										Application.DoEvents();
										System.Threading.Thread.Sleep(100);
										Application.DoEvents();
									}
									if ((bacomportbuffer.Length <= 0))
									{
										AddToList("NO RESPONSE TO COMMAND");
										clsDebugFunctions.MsgOut(strmodname, "THE PROCESSOR DID NOT RESPOND, CHECK ALL CONNECTIONS");
										intcommandindex = intcommandcount;
									}
									else
									{
										// LOAD refuses to run unless an MCON reply has been seen.
										boolhaveloadcommand = true;
										AddToList(clsStringFunctions.ByteArrayToString(bacomportbuffer));
										bacomportbuffer = new byte[0];
									}
									break;
								// Same send-and-wait pattern as MCON, with "FILL " rewritten to "F
								// ".
								case "FILL":
									AddToList("SEND FILL COMMAND: " + stringcommands[intcommandindex]);
									bacomportbuffer = new byte[0];
									stringcommand = stringcommands[intcommandindex].ToUpper().Replace("FILL ", "F ");
									bacommandbuffer = clsStringFunctions.StringToByteArray(stringcommand + clsStringFunctions.Chr(13));
									serialPort1.Write(bacommandbuffer, 0, bacommandbuffer.GetUpperBound(0) + 1);

									intTotalWaits = 0;
									while ((intTotalWaits < 10 && bacomportbuffer.Length <= 0))
									{
										intTotalWaits++;
										Application.DoEvents();
										System.Threading.Thread.Sleep(100);
										Application.DoEvents();
									}
									if ((bacomportbuffer.Length <= 0))
									{
										AddToList("NO RESPONSE TO COMMAND");
										clsDebugFunctions.MsgOut(strmodname, "THE PROCESSOR DID NOT RESPOND, CHECK ALL CONNECTIONS");
										intcommandindex = intcommandcount;
									}
									else
									{
										// LOAD asks for confirmation unless a FILL reply has been
										// seen.
										boolhavefillcommand = true;
										AddToList(clsStringFunctions.ByteArrayToString(bacomportbuffer));
										bacomportbuffer = new byte[0];
									}
									break;
								// LOAD requires a banner from COM and a reply to MCON; without a
								// FILL reply, the user decides whether to go on. The file name is
								// resolved against the command file's folder, so "LOAD prog.hex"
								// in C:\X\A.CMD looks for C:\X\prog.hex.
								case "L":
								case "LOAD":
									AddToList("WRITE FILE: " + stringcommand_split[1]);
									if ((boolhavebanner == true))
									{
										if ((boolhaveloadcommand == false))
										{
											AddToList("ERROR: CMD FILE MUST HAVE 'MCON' COMMAND BEFORE LOADING!");
											clsDebugFunctions.MsgOut(strmodname, "ERROR: CMD FILE MUST HAVE 'MCON' COMMAND BEFORE LOADING!");
											intcommandindex = intcommandcount;
										}
										else
										{
											//.. only change if finding invalid commands
											bool boolcontinue_loading = true;
											if ((boolhavefillcommand == false))
											{
												AddToList("ERROR: CMD FILE MUST HAVE 'FILL' COMMAND BEFORE LOADING!");
												boolcontinue_loading = clsDebugFunctions.MsgOutYes(strmodname, "ERROR: 'FILL' COMMAND NOT FOUND, CONTINUE??");
												if ((boolcontinue_loading == false))
												{
													intcommandindex = intcommandcount;
												}
											}
											// Continues when FILL was seen or when the user
											// answered yes to the prompt.
											if ((boolhavefillcommand == true || boolcontinue_loading == true))
											{
												var fioInfo = new FileInfo(stringcurrentCMDfilename);
												string stringCurrpath = fioInfo.DirectoryName + "\\";
												AddToList("LOOKING FOR '" + stringCurrpath + stringcommand_split[1] + "'");
												var fioInfoLoadHexFile = new FileInfo(stringCurrpath + stringcommand_split[1]);
												if ((fioInfoLoadHexFile.Exists))
												{
													//.. "Good Stuff"
													AddToList("");
													AddToList("'" + stringCurrpath + stringcommand_split[1] + "' FOUND, PLEASE WAIT ..");
													AddToList("");

													AddToList("WRITING " + stringcommand_split[1] + ".HEX, LINE# 0");
													// The single "L" command plus the Chr(13) character
													// is sent before the file contents.
													stringcommand = "L";
													bacommandbuffer = clsStringFunctions.StringToByteArray(stringcommand + clsStringFunctions.Chr(13));
													serialPort1.Write(bacommandbuffer, 0, bacommandbuffer.GetUpperBound(0) + 1);

													using (var sr = new StreamReader(fioInfoLoadHexFile.FullName))
													{
														while ((sr.Peek() >= 0))
														{
															string strin = sr.ReadLine();
															if ((strin.Trim().Length > 0))
															{
																inthexcount++;
																// The buffer is emptied before each line, so the
																// wait after the file sees only bytes that arrive
																// after the last line starts.
																bacomportbuffer = new byte[0];
																for (int intbytepos = 0; intbytepos < strin.Length; intbytepos++)
																{
																	// Sends the line one character at a time. ReadLine
																	// strips line terminators, so none are sent.
																	serialPort1.Write(strin.Substring(intbytepos, 1));
																}
																// Overwrites the last list row instead of calling
																// AddToList, so progress stays on one line without
																// uppercasing or the 1000-row check.
																listBox1.Items[listBox1.Items.Count - 1] = "WRITING " + stringcommand_split[1] + " LINE# " + inthexcount.ToString();
															}
														}
														sr.Close();
													}

													// A single wait follows the whole file, not each
													// line.
													intTotalWaits = 0;
													while ((intTotalWaits < 10 && bacomportbuffer.Length <= 0))
													{
														intTotalWaits++;
														Application.DoEvents();
														System.Threading.Thread.Sleep(100);
														Application.DoEvents();
													}
													if ((bacomportbuffer.Length <= 0))
													{
														AddToList("NO RESPONSE TO COMMAND");
														clsDebugFunctions.MsgOut(strmodname, "THE PROCESSOR DID NOT RESPOND, CHECK ALL CONNECTIONS");
														intcommandindex = intcommandcount;
													}
													else
													{
														AddToList(clsStringFunctions.ByteArrayToString(bacomportbuffer));
														bacomportbuffer = new byte[0];
													}


												}
												else
												{
													AddToList("UNABLE TO LOCATE FILE TO BE LOADED..");
													clsDebugFunctions.MsgOut(strmodname, "UNABLE TO LOCATE '" + stringCurrpath + stringcommand_split[1] + "'");
													intcommandindex = intcommandcount;
												}
											}
										}
									}
									else
									{
										AddToList("ERROR: CMD FILE MUST HAVE 'COM' COMMAND BEFORE LOADING!");
										clsDebugFunctions.MsgOut(strmodname, "ERROR: CMD FILE MUST HAVE 'COM' COMMAND BEFORE LOADING!");
										intcommandindex = intcommandcount;
									}
									break;
								// Every remaining command is skipped.
								case "QUIT":
								case "QU":
								case "Q":
								case "E":
									AddToList("QUIT COMMAND, IGNORE ALL REMAINING COMMANDS");
									intcommandindex = intcommandcount;
									break;
								// Blocks the UI thread for one second and then pumps messages.
								case "WA":
								case "WAIT":
									AddToList("WAIT COMMAND, SLEEP 1 SECOND");
									System.Threading.Thread.Sleep(1000);
									Application.DoEvents();
									break;
								// The speed argument is only echoed: OpenSerialPort always uses
								// 57600. The argument is the text after the first token.
								case "SP":
									AddToList("BAUD RATE COMMAND IGNORED (FIXED AT 57600): " + stringcommands[intcommandindex].Substring(stringcommand_split[0].Length).Trim());
									break;
								// These keywords are recognised but only logged; the run
								// continues.
								case "RUN":
								case "DIR":
								case "LOCK":
								case "UNLOCK":
								case "CLS":
								case "TERM":
								case "SO":
								case "DTR":
								case "KIT5K":
									AddToList(stringcommand_split[0] + " COMMAND IGNORED");
									break;
								// An unknown keyword is logged, and the run continues with the
								// next line.
								default:
									AddToList("UNRECOGNIZED COMMAND: " + stringcommands[intcommandindex]);
									break;
							}

						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception, including a failed port open, ends the run here. The closing
				// messages and the port close below still run.
				clsDebugFunctions.MsgOut(strmodname, ex);
			}

			AddToList("");
			AddToList("PROCESSING COMPLETE");
			AddToList("");

			// Closes the port after every run, including runs that ended through the catch.
			if ((boolcommportopen == true))
			{
				CloseSerialPort(serialPort1);
				boolcommportopen = false;
			}
		}

		/// <summary>
		/// Runs the uppercased text in the combo box. Empty text only writes a debug line, and a
		/// missing file is reported in the list without running anything.
		/// </summary>
		private void buttonrun_Click(object sender, System.EventArgs e)
		{
			clsDebugFunctions.LineOut("<RUN>");

            string stringfile = comboBoxCMDfilename.Text.ToUpper();
            if((stringfile.Length == 0))
			{
				clsDebugFunctions.LineOut("Enter CMD File to RUN");
			}
			else
			{
				var fileInfo1 = new FileInfo(stringfile);
				if ((fileInfo1.Exists == false))
				{
					AddToList("Unable to locate '" + stringfile + "'");
					clsDebugFunctions.LineOut("Unable to locate '" + stringfile + "'");
				}
				else
				{
					stringcurrentCMDfilename = stringfile.ToUpper();
					DoRun(stringfile);
				}
			}
		}

        /// <summary>
        /// Records the file and updates the saved recent list and LastFile before running, so the
        /// choice is kept even when the run fails. The controls stay disabled while DoProgram
        /// blocks.
        /// </summary>
        private void DoRun(string stringfiletorun)
        {
            stringcurrentCMDfilename = stringfiletorun;
            comboBoxCMDfilename.Text = stringcurrentCMDfilename;

            ComboBoxUpdateListMostRecentItem(comboBoxCMDfilename, stringcurrentCMDfilename);

            clsDebugFunctions.LineOut("Open '" + stringcurrentCMDfilename + "'");
            clsApplicationFunctions.SaveAppSetting("LastFile", stringcurrentCMDfilename);

            AddToList("SELECTED FILE: " + stringcurrentCMDfilename);
            EnableControls(false, 0);
            DoProgram();
            EnableControls(true, 0);
            comboBoxCMDfilename.Text = stringcurrentCMDfilename;
            // Focus returns to the Run button after the run.
            buttonrun.Select();

        }

        /// <summary>
        /// Enter in the combo box runs the same code as the Run button; the null arguments are
        /// never read.
        /// </summary>
        private void comboBoxCMDfilename_KeyDown(object sender, KeyEventArgs e)
        {
                if ((e.KeyCode == Keys.Enter))
 			   {
				   buttonrun_Click(null, null);
			   }
        }

		/// <summary>
		/// Runs a non-silent check that may prompt the user to install, and closes the form if the
		/// user accepted.
		/// </summary>
		private void buttoncheckupdates_Click(object sender, EventArgs e)
		{
			clsDebugFunctions.LineOut("<CHECK UPDATES>");

			//.. Start the Update Process
			bool boolshutdown = false;
			CheckForApplicationUpdate(false, "http://updates.example/SupportDocs/kit6k-version.txt", "http://updates.example/SupportDocs/kit6k-setup.", ref boolshutdown);
			if ((boolshutdown == true))
			{
				this.Close();
			}
		}

		/// <summary>
		/// Fetches the remote version text and compares its four numeric fields with the executing
		/// assembly's version. Returns true when the remote version is newer. boolshutdownprogram
		/// becomes true only in non-silent mode, after the user accepts the install prompt. Any
		/// failure returns false.
		/// </summary>
		public bool CheckForApplicationUpdate(bool boolsilent, string stringversionfile, string stringinstallfile, ref bool boolshutdownprogram)
		{
			bool boolretval = false;
			System.Net.HttpWebResponse objResponse = null;
			try
			{
				// The time is saved before the request, so a failed check also restarts the 7-day
				// interval used in Activated.
				clsApplicationFunctions.SaveAppSetting("LastUpdateCheck", DateTime.Now.ToString());

				// Repaints the form before the blocking network call.
				this.Refresh();

				var objUri = new Uri(stringversionfile);
				var objRequest = System.Net.WebRequest.Create(objUri);
				// Sends the current user's Windows credentials with the request.
				objRequest.Credentials = System.Net.CredentialCache.DefaultCredentials;

				// For HTTP error status codes GetResponse throws a WebException, which the catch
				// below handles.
				objResponse = (System.Net.HttpWebResponse)objRequest.GetResponse();

				//.. make sure all went well
				if ((objResponse.StatusDescription.ToLower().CompareTo("ok") != 0))
				{
					// A status description other than "ok" (compared case-insensitively) returns
					// false; the user sees a message only when the check is not silent.
					if ((boolsilent == false))
					{
						clsDebugFunctions.MsgOut("CheckForApplicationUpdate", "StatusDescription = " + objResponse.StatusDescription);
						return false;
					}
					else if ((objResponse.StatusDescription.ToLower().CompareTo("ok") != 0))
					{
						if ((boolsilent == true))
						{
							clsDebugFunctions.LineOut("CheckForApplicationUpdate, StatusDescription = " + objResponse.StatusDescription);
							return false;
						}
					}
				}

				//.. it did.  so build a string of the result
				Stream objStream = objResponse.GetResponseStream();

                var objReader = new StreamReader(objStream);
                string stringremoteversion = objReader.ReadToEnd();

                //.. now parse the version file
                bool boolupdateavailable = false;

                string[] stringremoteversionnumbers = stringremoteversion.Split('.');
                int intremotemajor = int.Parse(stringremoteversionnumbers[0], System.Globalization.NumberStyles.Any);
                int intremoteminor = int.Parse(stringremoteversionnumbers[1], System.Globalization.NumberStyles.Any);
                int intremotebuild = int.Parse(stringremoteversionnumbers[2], System.Globalization.NumberStyles.Any);
                int intremoterevision = int.Parse(stringremoteversionnumbers[3], System.Globalization.NumberStyles.Any);

                //.. check whether the remote version is newer than this one
                Version versionlocal = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
                if ((intremotemajor != versionlocal.Major))
                {
                    boolupdateavailable = (intremotemajor > versionlocal.Major);
                }
                else if ((intremoteminor != versionlocal.Minor))
                {
                    boolupdateavailable = (intremoteminor > versionlocal.Minor);
                }
                else if ((intremotebuild != versionlocal.Build))
                {
                    boolupdateavailable = (intremotebuild > versionlocal.Build);
                }
                else
                {
                    boolupdateavailable = (intremoterevision > versionlocal.Revision);
                }
                objReader.Close();
				objStream.Close();
				objResponse.Close();

                //.. trap for case where update is required but need to see an alert
                //.. and trap for case where update is required but we need to quietly get out
                bool booldoupdate = true;

                if ((boolupdateavailable == true && boolsilent == false))
                {
                    string strargument = "There is a newer version of the application available - do you want to download and install it at this time?" 
						+ "\r\n\r\nFollow the prompts in the web browser as necessary to download and install the updated application."
                        + "  A reboot may be necessary if files to be updated are in use during the install.";

                    if (booldoupdate == true)
                    {
                        if ((System.Windows.Forms.MessageBox.Show(strargument, "Check for Application Update", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1) == DialogResult.Yes))
                        {
                            string stringurlinstall = stringinstallfile + intremotemajor + "." + intremoteminor + "." + intremotebuild + "." + intremoterevision + ".msi";
                            // Opens the URL in Internet Explorer and sets the shutdown flag, so
                            // the caller closes the form.
                            Process.Start("iexplore.exe", stringurlinstall);
                            clsDebugFunctions.LineOut("Check For Application Update, Shutting down the program....");
                            boolshutdownprogram = true;
                        }
                    }
                    boolretval = true;
                }
				else if ((boolupdateavailable == true && boolsilent != false))
				{
					// In silent mode a newer version is only logged; the caller decides what to
					// show.
					clsDebugFunctions.LineOut("Check For Application Update, There is a newer version available.");
					boolretval = true;
				}
				else
				{
					if ((boolsilent == false))
					{
						// The up-to-date message appears only when the user asked for the check.
						clsDebugFunctions.MsgOut("Check For Application Update", "Your version is up to date.");
					}
					boolretval = false;
				}
			}
			catch (Exception ex)
			{
				// Errors show a message box with both URLs when not silent; otherwise they are
				// only logged.
				if ((boolsilent == false))
				{
					clsDebugFunctions.MsgOut("Check For Application Update\r\n\r\nstringversionfile: " + stringversionfile + "\r\n\r\nstringinstallfile: " + stringinstallfile, ex);
				}
				else
				{
					clsDebugFunctions.LineOut("CheckForApplicationUpdate, stringversionfile = " + stringversionfile + "\r\nstringinstallfile = " + stringinstallfile, ex);
				}
				boolretval = false;
			}
			finally
			{
				// Also on an early return or a version file that cannot be parsed.
				if ((objResponse != null))
				{
					objResponse.Close();
				}
			}

			return (boolretval);
		}

        /// <summary>
        /// Moves the target path to the top of the recent list, rebuilds the comma-separated text,
        /// reloads comboBoxCMDfilename from it (whatever cbolist was passed), and saves it as
        /// LastFileList.
        /// </summary>
        private void ComboBoxUpdateListMostRecentItem(ComboBox cbolist, string stringtargetitem)
        {
            int intidx = 0;
 			string stringlistcsv = "";

 			for (intidx = 0; (intidx <= cbolist.Items.Count - 1); intidx++)
 			{
				 stringlistcsv = stringlistcsv + cbolist.Items[intidx];
				 if ((intidx < cbolist.Items.Count - 1)) {
 					stringlistcsv = stringlistcsv + ",";
 				}

 			}

			 //.. build an updated list

			//.. first delete it wherever it is in the list
			for (intidx = 0; (intidx <= cbolist.Items.Count - 1); intidx++)
			{
				// Matches items case-insensitively against the target path.
				if ((cbolist.Items[intidx].ToString().ToUpper().CompareTo(stringtargetitem.ToUpper()) == 0))
				{
					cbolist.Items.Remove(stringtargetitem);
				}
			}
            //.. delete any items that are beyond the first 30
			for (intidx = 0; (intidx <= cbolist.Items.Count - 1); intidx++)
			{
				if ((intidx > 30))
				{
					cbolist.Items.Remove(cbolist.Items[intidx].ToString());
				}
			}

            //.. insert target item at top of list
			cbolist.Items.Insert(0, stringtargetitem);

			//.. finally, convert the list back into a CSV string for the save
			stringlistcsv = "";
			// Joins the items with commas and no spaces. A path containing a comma is split into
			// separate items when the list is reloaded.
			for (intidx = 0; (intidx <= cbolist.Items.Count - 1); intidx++)
			{
				stringlistcsv = stringlistcsv + cbolist.Items[intidx];
				if ((intidx < cbolist.Items.Count - 1))
				{
					stringlistcsv = stringlistcsv + ",";
				}
			}

            //.. update the dropdown
            ComboBoxSetListFromStringItems(comboBoxCMDfilename, stringlistcsv);

            //.. save the list for next time
			clsApplicationFunctions.SaveAppSetting("LastFileList", stringlistcsv);

        }
        /// <summary>
        /// Clears the list and adds at most the first 30 comma-separated entries (indices 0 to 29),
        /// trimmed. Blank entries are skipped, so an empty string splits to one blank entry and
        /// leaves the list empty.
        /// </summary>
        private void ComboBoxSetListFromStringItems(ComboBox cbolist, string stringcsvitemlist)
        {
            cbolist.Items.Clear();
            string[] stringlistof = stringcsvitemlist.Split(',');
            int intmaxdepth = 29;

            // With fewer than 30 entries, the loop stops at the last index, so it never reads past
            // the array.
            if ((stringlistof.GetUpperBound(0) < 29))
            {
                intmaxdepth = stringlistof.GetUpperBound(0);
            }
			int intcontrolitemload = 0;
            for (intcontrolitemload = 0; (intcontrolitemload <= intmaxdepth); intcontrolitemload++)
            {
                if ((stringlistof[intcontrolitemload].Trim().Length > 0))
                {
                    cbolist.Items.Add(stringlistof[intcontrolitemload].Trim());
                }
            }

        }

        /// <summary>
        /// Only writes a debug line; typing in the combo box changes nothing else.
        /// </summary>
        private void comboBoxCMDfilename_TextUpdate(object sender, EventArgs e)
        {
            clsDebugFunctions.LineOut("comboBoxCMDfilename_TextUpdate");
        }

        /// <summary>
        /// Only writes a debug line; picking an item does not run it.
        /// </summary>
        private void comboBoxCMDfilename_SelectedValueChanged(object sender, EventArgs e)
        {
            clsDebugFunctions.LineOut("comboBoxCMDfilename_SelectedValueChanged");
        }
    }

}
