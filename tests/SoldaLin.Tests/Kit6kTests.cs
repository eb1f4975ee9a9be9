/*
 * Drives the KIT6K Utility window through its controls and handlers, reached by reflection, and
 * checks the lines it lists in listBox1 and what it keeps in the saved settings. Each test class
 * derives from FreshStart. CMD and HEX files are written to the current folder before a run, and
 * the Dialogs helper answers the message boxes a run raises and records their text. CMD runs talk
 * to the controller behind the serial port, which answers banner requests, W and F lines and Intel
 * HEX loads. Update checks are served by a local HTTP listener.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SoldaLin;
using Xunit;

public class Kit6kTests : FreshStart
{
	private static frmKit6k Start()
	{
		var kit = new frmKit6k();
		kit.Show();
		// Processes pending window messages so the startup lines are in the list before a test
		// reads it.
		Application.DoEvents();
		return kit;
	}

	private static string[] List(frmKit6k kit)
	{
		return Reflect.Get<ListBox>(kit, "listBox1").Items.Cast<object>().Select(o => o.ToString()).ToArray();
	}

	private static string[] Recent(frmKit6k kit)
	{
		return Reflect.Get<ComboBox>(kit, "comboBoxCMDfilename").Items.Cast<object>().Select(o => o.ToString()).ToArray();
	}

	/// <summary>
	/// Types the file name into the box and presses Run.
	/// </summary>
	private static string[] Run(frmKit6k kit, string file)
	{
		Reflect.Get<ComboBox>(kit, "comboBoxCMDfilename").Text = file;
		// Calls the click handler directly; the tests read the list right after, so they rely on
		// the handler finishing the whole run before it returns.
		Reflect.Call(kit, "buttonrun_Click", null, EventArgs.Empty);
		return List(kit);
	}

	[Fact]
	public void FirstStartAsksForACmdFile()
	{
		var kit = Start();
		Assert.Equal("KIT6K Utility 1.0.0.0", kit.Text);
		// The list ends with an empty line, which is also why later tests look for PROCESSING
		// COMPLETE second from the end.
		Assert.Equal(new[] { "NORTHWIND KIT6K UTILITY 1.0.0.0", "SELECT CMD FILE", "" }, List(kit));
	}

	[Fact]
	public void StartWithASavedLastFileShowsItAndTheRecentList()
	{
		clsApplicationFunctions.SaveAppSetting("LastFile", "B.CMD");
		// The recent list is comma-separated with the newest name first, as the expected combo
		// order shows.
		clsApplicationFunctions.SaveAppSetting("LastFileList", "B.CMD,A.CMD");
		var kit = Start();
		Assert.Contains("LAST FILE: B.CMD", List(kit));
		Assert.Equal(new[] { "B.CMD", "A.CMD" }, Recent(kit));
		Assert.Equal("B.CMD", Reflect.Get<ComboBox>(kit, "comboBoxCMDfilename").Text);
	}

	[Fact]
	public void RecentFilesAreNewestFirstAtMostThirtyAndKeptAcrossRuns()
	{
		var kit = Start();
		using (var dialogs = new Dialogs())
		{
			for (int i = 1; i <= 32; i++)
			{
				File.WriteAllText("F" + i + ".CMD", "");
				Run(kit, "F" + i + ".CMD");
			}
			Run(kit, "F5.CMD");
			Assert.Empty(dialogs.Seen);
		}
		// 32 files are run, then F5 again: F5 moves to the front, followed by F32 down to F1
		// without F5, cut to 29 names, so the list holds 30 and F2 and F1 drop off.
		string[] expected = new[] { "F5.CMD" }.Concat(Enumerable.Range(1, 32).Reverse().Where(i => i != 5).Take(29).Select(i => "F" + i + ".CMD")).ToArray();
		Assert.Equal(expected, Recent(kit));
		kit.Close();

		// A new window reads the recent list and last file back from the saved settings.
		var again = Start();
		Assert.Equal(expected, Recent(again));
		Assert.Contains("LAST FILE: F5.CMD", List(again));
	}

	[Fact]
	public void RunWithAnEmptyBoxOrAMissingFileRunsNothing()
	{
		var kit = Start();
		using (var dialogs = new Dialogs())
		{
			int before = List(kit).Length;
			Assert.Equal(before, Run(kit, "").Length);
			// The missing name is shown upper-cased in the error line, and it is not saved as
			// LastFile.
			Assert.Equal("UNABLE TO LOCATE 'NOPE.CMD'", Run(kit, "nope.cmd").Last());
			Assert.Empty(dialogs.Seen);
		}
		Assert.Equal("", clsApplicationFunctions.GetAppSetting("LastFile", ""));
	}

	[Fact]
	public void CmdFileIsListedWithoutBlankLinesAndAnUnknownCommandIsReported()
	{
		// Blank lines are not counted as commands, and the spaces around WAIT are trimmed before
		// it is listed.
		File.WriteAllText("LIST.CMD", "\r\n  WAIT  \r\n\r\nBOGUS 1\r\n");
		var kit = Start();
		string[] list;
		using (var dialogs = new Dialogs())
		{
			list = Run(kit, "list.cmd");
			Assert.Empty(dialogs.Seen);
		}
		Assert.Contains("LIST.CMD HAS 2 COMMANDS ...", list);
		Assert.Contains("COMMAND 1:  WAIT", list);
		Assert.Contains("COMMAND 2:  BOGUS 1", list);
		Assert.Contains("UNRECOGNIZED COMMAND: BOGUS 1", list);
		Assert.Equal("PROCESSING COMPLETE", list[list.Length - 2]);
		// A completed run saves the file name, upper-cased, as LastFile.
		Assert.Equal("LIST.CMD", clsApplicationFunctions.GetAppSetting("LastFile", ""));
	}

	[Fact]
	public void ClosingIsRefusedWhileARunIsBusy()
	{
		File.WriteAllText("BAD.CMD", "COM 9\r\n");
		var kit = Start();
		bool closedwhilebusy = true;
		// The dialog raised by the failing COM 9 line tries to close the window while the run is
		// still inside it; the window must stay open and visible, and a close after the run
		// succeeds.
		using (var dialogs = new Dialogs(seen => { kit.Close(); closedwhilebusy = kit.IsDisposed || !kit.Visible; return "OK"; }))
		{
			Run(kit, "BAD.CMD");
			Assert.Single(dialogs.Seen);
		}
		Assert.False(closedwhilebusy);
		kit.Close();
		Assert.True(kit.IsDisposed);
	}

	[Fact]
	public void CmdFileRunsEveryCommandAgainstTheController()
	{
		// The last MCON follows QUIT, so it must never be executed; the missing EXECUTING COMMAND
		// # 9 line shows that.
		File.WriteAllText("DEMO.CMD", "COM 3\r\nMCON 1000\r\nFILL 00\r\nLOAD DEMO.HEX\r\nCLS\r\nSP\r\nWAIT\r\nQUIT\r\nMCON 2000\r\n");
		// The blank line between records is skipped by the controller's hex reader, so the load
		// still counts 3 records.
		File.WriteAllText("DEMO.HEX", ":10000000000102030405060708090A0B0C0D0E0F78\r\n\r\n:0400100010111213A6\r\n:00000001FF\r\n");
		var kit = Start();
		string[] list;
		using (var dialogs = new Dialogs())
		{
			list = Run(kit, "DEMO.CMD");
			Assert.Empty(dialogs.Seen);
		}
		Assert.Contains("KIT6K CONTROLLER READY", list);
		Assert.Contains("W OK: 1000", list);
		Assert.Contains("F OK: 00", list);
		Assert.Contains("WRITING DEMO.HEX LINE# 3", list);
		Assert.Contains("LOADED 3 RECORDS, 20 DATA BYTES, CHECKSUMS OK", list);
		Assert.Contains("CLS COMMAND IGNORED", list);
		Assert.Contains("BAUD RATE COMMAND IGNORED (FIXED AT 57600): ", list);
		Assert.Contains("WAIT COMMAND, SLEEP 1 SECOND", list);
		Assert.Contains("QUIT COMMAND, IGNORE ALL REMAINING COMMANDS", list);
		Assert.DoesNotContain("EXECUTING COMMAND # 9 :  MCON 2000", list);
		Assert.Equal("PROCESSING COMPLETE", list[list.Length - 2]);
	}

	[Fact]
	public void HexRecordWithABadChecksumIsReportedByTheController()
	{
		File.WriteAllText("BADSUM.CMD", "COM 3\r\nMCON 1000\r\nFILL 00\r\nLOAD BADSUM.HEX\r\n");
		// The first record's checksum does not bring its byte sum to zero modulo 256, so the
		// controller counts one error while still counting its 4 data bytes.
		File.WriteAllText("BADSUM.HEX", ":0400100010111213A3\r\n:00000001FF\r\n");
		var kit = Start();
		using (var dialogs = new Dialogs())
		{
			Assert.Contains("LOADED 2 RECORDS, 4 DATA BYTES, 1 CHECKSUM ERRORS", Run(kit, "BADSUM.CMD"));
		}
	}

	[Theory]
	[InlineData("LOAD DEMO.HEX", "Yes", "ERROR: CMD FILE MUST HAVE 'COM' COMMAND BEFORE LOADING!")]
	[InlineData("COM 3\r\nLOAD DEMO.HEX", "Yes", "ERROR: CMD FILE MUST HAVE 'MCON' COMMAND BEFORE LOADING!")]
	[InlineData("COM 3\r\nMCON 1000\r\nLOAD DEMO.HEX", "No", "ERROR: CMD FILE MUST HAVE 'FILL' COMMAND BEFORE LOADING!")]
	[InlineData("COM 4", "OK", "NO RESPONSE TO 2ND BANNER REQUEST")]
	[InlineData("COM 9", "OK", "IGNORE ALL REMAINING COMMANDS")]
	[InlineData("COM 3\r\nMCON 1000\r\nFILL 00\r\nLOAD NOPE.HEX", "OK", "UNABLE TO LOCATE FILE TO BE LOADED..")]
	public void RunStopsAtItsError(string commands, string answer, string lastline)
	{
		// WAIT is appended after the failing commands so the test can show that the run stopped
		// before reaching it.
		File.WriteAllText("STOP.CMD", commands + "\r\nWAIT\r\n");
		File.WriteAllText("DEMO.HEX", ":00000001FF\r\n");
		var kit = Start();
		string[] list;
		using (var dialogs = new Dialogs(answer))
		{
			list = Run(kit, "STOP.CMD");
			Assert.Single(dialogs.Seen);
		}
		// The stopping line is expected fourth from the end of the list, after the run's error
		// dialog got the case's answer.
		Assert.Equal(lastline, list[list.Length - 4]);
		Assert.DoesNotContain("WAIT COMMAND, SLEEP 1 SECOND", list);
		if (commands == "COM 4") Assert.Contains("NO RESPONSE TO BANNER REQUEST, RETRYING PLEASE WAIT ", list);
	}

	/// <summary>
	/// Serves the version file from 127.0.0.1 (404 when the text is null) while the action runs.
	/// </summary>
	private static void WithVersionFile(string version, Action<string> action)
	{
		var listener = new System.Net.HttpListener();
		// A random port from 18000 to 18999, to lower the chance of clashing with another
		// listener.
		string url = "http://127.0.0.1:" + (18000 + new Random().Next(1000)) + "/";
		listener.Prefixes.Add(url);
		listener.Start();
		// Only one request is answered; the handler is not registered again.
		listener.BeginGetContext(ar =>
		{
			var context = listener.EndGetContext(ar);
			context.Response.StatusCode = version == null ? 404 : 200;
			byte[] body = System.Text.Encoding.ASCII.GetBytes(version ?? "");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}, null);
		// The listener is closed even when the action's assertion fails.
		try { action(url + "SupportDocs/kit6k-version.txt"); }
		finally { listener.Close(); }
	}

	[Theory]
	[InlineData("1.3.0.0", true)]
	[InlineData("1.0.0.1", true)]
	[InlineData("1.0.0.0", false)]
	[InlineData("0.9.9.9", false)]
	[InlineData("not a version", false)]
	[InlineData(null, false)]
	public void UpdateIsFoundOnlyForANewerVersion(string remote, bool found)
	{
		var kit = Start();
		bool shutdown = false;
		// Only a strictly greater version counts as an update: equal, older, unparsable or missing
		// (404) version text gives false, and shutdown stays false in every case here.
		WithVersionFile(remote, url => Assert.Equal(found, kit.CheckForApplicationUpdate(true, url, "", ref shutdown)));
		Assert.False(shutdown);
	}

	[Fact]
	public void DownloadingAnUpdateOpensTheInstallerAndShutsDown()
	{
		string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
		// Puts the stubs folder first on PATH, joined with ':' as on Unix, so the browser command
		// launched for the download is looked up there; IEXPLORE_LOG names the file in which the
		// test expects to find the URL it was given.
		Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
		string log = Path.Combine(Scratch, "iexplore.log");
		Environment.SetEnvironmentVariable("IEXPLORE_LOG", log);
		var kit = Start();
		bool shutdown = false;
		using (var dialogs = new Dialogs("Yes"))
		{
			WithVersionFile("1.3.0.0", url => Assert.True(kit.CheckForApplicationUpdate(false, url, "http://updates.example/SupportDocs/kit6k-setup.", ref shutdown)));
			Assert.Contains("newer version", dialogs.Seen.Single());
		}
		Assert.True(shutdown);
		// The browser is launched without waiting for it, so the test polls up to 50 times 100 ms,
		// 5 seconds, for the log file.
		for (int i = 0; i < 50 && !File.Exists(log); i++) System.Threading.Thread.Sleep(100);
		Assert.Equal("http://updates.example/SupportDocs/kit6k-setup.1.3.0.0.msi", File.ReadAllText(log).Trim());
	}

	[Theory]
	[InlineData(null, false, true)]
	[InlineData(null, true, false)]
	[InlineData(72, false, false)]
	[InlineData(192, false, true)]
	public void StartupCheckRunsWhenTheLastCheckIsMissingOrOverAWeekOld(int? hoursago, bool skipflag, bool checks)
	{
		// 72 hours ago is 3 days, under a week, so no check runs; 192 hours is 8 days, so the
		// check runs and rewrites LastUpdateCheck with the current time.
		if (hoursago.HasValue) clsApplicationFunctions.SaveAppSetting("LastUpdateCheck", DateTime.Now.AddHours(-hoursago.Value).ToString());
		// The skipautoupdate flag file stops the check even when no check was ever recorded.
		if (skipflag) File.WriteAllText(clsApplicationFunctions.GetApplicationDataFolderPath() + "skipautoupdate.flagfile", "");
		string before = clsApplicationFunctions.GetAppSetting("LastUpdateCheck", "");
		var kit = Start();
		using (var dialogs = new Dialogs())
		{
			Reflect.Call(kit, "frmKit6k_Activated", kit, EventArgs.Empty);
			Assert.Empty(dialogs.Seen);
		}
		string after = clsApplicationFunctions.GetAppSetting("LastUpdateCheck", "");
		if (checks) Assert.True(DateTime.Now - DateTime.Parse(after) < TimeSpan.FromMinutes(1));
		else Assert.Equal(before, after);
		// Whether or not the check ran, Run stays usable and no update label is shown.
		Assert.True(Reflect.Get<Button>(kit, "buttonrun").Enabled);
		Assert.False(Reflect.Get<Label>(kit, "label_updateavailable").Visible);
	}
}
