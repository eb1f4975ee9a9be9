/*
 * Supports xUnit tests that drive the SoldaLin forms: a timer answers the dialogs they raise,
 * reflection reaches private members and raises clicks, a base class wipes settings and app data
 * before each test, and a loopback SMTP server records sent mail. Test parallelization is disabled
 * because every test shares the stored settings, the app data folder, the current folder and
 * process environment variables. A Dialogs instance must exist before the code that opens a modal
 * dialog, because its timer ticks inside that dialog's modal loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using SoldaLin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Answers the message boxes, input boxes and print dialogs that the forms raise, from a
/// Windows Forms timer that runs inside their modal loops. The answer names the button to press;
/// "OK:text" types the text into an input box first.
/// </summary>
sealed class Dialogs : IDisposable
{
	public readonly List<string> Seen = new List<string>();
	private readonly Func<string, string> answer;
	/// <summary>
	/// Each form is answered only once, so a dialog still open on the next 50 ms tick is not
	/// pressed again.
	/// </summary>
	private readonly HashSet<Form> handled = new HashSet<Form>();
	private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

	public Dialogs(Func<string, string> answer)
	{
		this.answer = answer;
		timer.Tick += delegate { Tick(); };
		timer.Start();
	}

	public Dialogs(params string[] answers) : this(QueueOf(answers)) { }

	private static Func<string, string> QueueOf(string[] answers)
	{
		var queue = new Queue<string>(answers);
		// Once the queue is empty every further dialog gets "OK", and the dialog text is ignored.
		// For example, new Dialogs("Yes") presses Yes on the first dialog and OK on each one after
		// it.
		return seen => queue.Count > 0 ? queue.Dequeue() : "OK";
	}

	private void Tick()
	{
		foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
		{
			// The two main forms, hidden forms and forms already answered are skipped.
			if (form is frmKit6k || form is frmRegistration || !form.Visible || handled.Contains(form)) continue;
			handled.Add(form);
			var field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			// The recorded text is the form title, then the private msgbox_text field if the form
			// has one, or else every label's text joined with spaces.
			string text = form.Text + ": " + (field != null ? field.GetValue(form) : string.Join(" ", AllControls(form).OfType<Label>().Select(l => l.Text)));
			Seen.Add(text);
			// The reply is split only at the first colon, so "OK:a:b" types "a:b" into the box and
			// then presses OK.
			string[] reply = answer(text).Split(new[] { ':' }, 2);
			TextBox box = AllControls(form).OfType<TextBox>().FirstOrDefault();
			if (reply.Length > 1 && box != null) box.Text = reply[1];
			// Ampersands are removed so that a mnemonic caption such as "&Yes" matches "Yes".
			Button button = AllControls(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == reply[0]);
			// If no button matches, setting DialogResult closes the modal form: "Cancel" gives
			// Cancel and any other reply gives OK.
			if (button != null) button.PerformClick();
			else form.DialogResult = reply[0] == "Cancel" ? DialogResult.Cancel : DialogResult.OK;
		}
	}

	private static IEnumerable<Control> AllControls(Control parent)
	{
		foreach (Control c in parent.Controls)
		{
			yield return c;
			// Depth first, with each control yielded before its children.
			foreach (Control child in AllControls(c)) yield return child;
		}
	}

	public void Dispose()
	{
		timer.Stop();
		timer.Dispose();
	}
}

static class Reflect
{
	public static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
	}

	/// <summary>
	/// A user's click on a control: Click is raised as the control itself raises it.
	/// </summary>
	public static void Click(object target, string control)
	{
		Control c = Get<Control>(target, control);
		Assert.True(c.Enabled && c.Visible, control + " cannot be clicked");
		// OnClick is protected, so it is reached through Call's non-public lookup. The assertion
		// stops a test from clicking a control that a user could not click.
		Call(c, "OnClick", EventArgs.Empty);
	}
}

/// <summary>
/// Each test starts with no settings, no app data files and an empty scratch folder as the
/// current folder.
/// </summary>
public abstract class FreshStart : IDisposable
{
	protected readonly string Scratch;

	protected FreshStart()
	{
		// The constructor deletes settings and the app data folder, so it refuses to run unless
		// HOME is under the temp path.
		if (!(Environment.GetEnvironmentVariable("HOME") ?? "").StartsWith(Path.GetTempPath()))
			throw new InvalidOperationException("Run the tests with HOME in a scratch folder, as the README's test command does.");
		// Deleting settings that do not exist throws, so the exception is ignored.
		try { Interaction.DeleteSetting("SoldaLin"); } catch (Exception) { }
		if (Directory.Exists(clsApplicationFunctions.GetApplicationDataFolderPath()))
			Directory.Delete(clsApplicationFunctions.GetApplicationDataFolderPath(), true);
		clsApplicationFunctions.VerifyAndCreateAppDataFolders();
		Scratch = Path.Combine(Path.GetTempPath(), "soldalin-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Scratch);
		Environment.CurrentDirectory = Scratch;
		Environment.SetEnvironmentVariable("KIT6K_COM_PORTS", "COM3,COM4:none");
		Environment.SetEnvironmentVariable("REGISTRATION_DB", Path.Combine(Scratch, "MCDB.sqlite"));
	}

	public virtual void Dispose()
	{
		// Forms left open are disposed so that the next test starts with none.
		foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Dispose();
	}
}

/// <summary>
/// A small SMTP server on 127.0.0.1 (the port that the tests' .config names) that keeps every
/// message it takes.
/// </summary>
sealed class MailCatcher : IDisposable
{
	public readonly List<string> Messages = new List<string>();
	private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 2526);
	private readonly Thread thread;

	public MailCatcher()
	{
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true };
		thread.Start();
	}

	private void Serve()
	{
		try
		{
			// Clients are served one at a time. The loop ends when Stop makes AcceptTcpClient
			// throw, and the catch below absorbs that exception.
			while (true)
			{
				using (TcpClient client = listener.AcceptTcpClient())
				using (NetworkStream stream = client.GetStream())
				{
					var reader = new StreamReader(stream, Encoding.ASCII);
					var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
					writer.WriteLine("220 localhost");
					var data = new StringBuilder();
					bool indata = false;
					string line;
					while ((line = reader.ReadLine()) != null)
					{
						if (indata)
						{
							// A lone "." ends a message. The lock is needed because tests read
							// Messages on their own thread while this thread adds to it.
							if (line == ".") { indata = false; lock (Messages) Messages.Add(data.ToString()); data.Clear(); writer.WriteLine("250 OK"); }
							else data.AppendLine(line);
						}
						else if (line.StartsWith("DATA")) { indata = true; writer.WriteLine("354 go on"); }
						else if (line.StartsWith("QUIT")) { writer.WriteLine("221 bye"); break; }
						else writer.WriteLine("250 OK");
					}
				}
			}
		}
		catch (Exception) { }
	}

	public void Dispose()
	{
		// Stopping the listener ends Serve. The thread is a background thread, so it never keeps
		// the process alive.
		listener.Stop();
	}
}
