// Stand-in for System.IO.Ports.SerialPort and the KIT6K controller behind it, compiled in place
// of the framework's class where the OS is not Windows (see README). It is not a driver: the
// ports it lists are the ones named in the KIT6K_COM_PORTS setting, and a controller on each
// works out its answers from what it receives.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;

namespace System.IO.Ports
{
	public delegate void SerialDataReceivedEventHandler(object sender, SerialDataReceivedEventArgs e);

	public class SerialDataReceivedEventArgs : EventArgs
	{
	}

	public class SerialPort : Component
	{
		public event SerialDataReceivedEventHandler DataReceived;

		public string PortName { get; set; } = "COM1";
		public int BaudRate { get; set; } = 9600;
		public Parity Parity { get; set; }
		public int DataBits { get; set; } = 8;
		public StopBits StopBits { get; set; } = StopBits.One;
		public int ReadBufferSize { get; set; } = 4096;
		public bool DtrEnable { get; set; }
		public bool RtsEnable { get; set; }
		public int ReceivedBytesThreshold { get; set; } = 1;
		public Handshake Handshake { get; set; }
		public bool IsOpen { get; private set; }

		private readonly List<byte> lstinbuffer = new List<byte>();
		private Kit6kController controller;

		public SerialPort(IContainer container)
		{
			container.Add(this);
		}

		/// <summary>
		/// The ports named in KIT6K_COM_PORTS, a comma-separated list ("COM1" when unset); a name
		/// followed by ":none" is a port with no controller attached.
		/// </summary>
		public static string[] GetPortNames()
		{
			var lstnames = new List<string>();
			foreach (string stringport in GetPortSettings())
			{
				lstnames.Add(stringport.Split(':')[0].Trim());
			}
			return lstnames.ToArray();
		}

		private static string[] GetPortSettings()
		{
			string stringsetting = Environment.GetEnvironmentVariable("KIT6K_COM_PORTS");
			return (string.IsNullOrEmpty(stringsetting) ? "COM1" : stringsetting).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		public void Open()
		{
			if (IsOpen)
			{
				throw new InvalidOperationException("The port is already open.");
			}
			foreach (string stringport in GetPortSettings())
			{
				string[] stringparts = stringport.Split(':');
				if (stringparts[0].Trim() == PortName)
				{
					controller = (stringparts.Length > 1 && stringparts[1].Trim() == "none") ? null : new Kit6kController();
					IsOpen = true;
					return;
				}
			}
			throw new IOException("The port '" + PortName + "' does not exist.");
		}

		public void Close()
		{
			IsOpen = false;
			controller = null;
			DiscardInBuffer();
		}

		public int BytesToRead
		{
			get { lock (lstinbuffer) { return lstinbuffer.Count; } }
		}

		public void DiscardInBuffer()
		{
			lock (lstinbuffer) { lstinbuffer.Clear(); }
		}

		public int Read(byte[] babuffer, int intoffset, int intcount)
		{
			lock (lstinbuffer)
			{
				intcount = Math.Min(intcount, lstinbuffer.Count);
				lstinbuffer.CopyTo(0, babuffer, intoffset, intcount);
				lstinbuffer.RemoveRange(0, intcount);
				return intcount;
			}
		}

		public string ReadExisting()
		{
			var babuffer = new byte[BytesToRead];
			return Encoding.ASCII.GetString(babuffer, 0, Read(babuffer, 0, babuffer.Length));
		}

		public void Write(byte[] babuffer, int intoffset, int intcount)
		{
			Write(Encoding.ASCII.GetString(babuffer, intoffset, intcount));
		}

		public void Write(string stringtext)
		{
			if (!IsOpen)
			{
				throw new InvalidOperationException("The port is closed.");
			}
			Kit6kController ctl = controller;
			if (ctl == null)
			{
				return;
			}
			foreach (char c in stringtext)
			{
				string stringanswer = ctl.Receive(c);
				if (stringanswer != null)
				{
					// The answer arrives on another thread, as a real port's does.
					ThreadPool.QueueUserWorkItem(delegate { Answer(ctl, stringanswer); });
				}
			}
		}

		private void Answer(Kit6kController ctl, string stringanswer)
		{
			Thread.Sleep(20);
			if (controller != ctl)
			{
				return;
			}
			lock (lstinbuffer) { lstinbuffer.AddRange(Encoding.ASCII.GetBytes(stringanswer)); }
			DataReceived?.Invoke(this, new SerialDataReceivedEventArgs());
		}

		/// <summary>
		/// The controller: a lone carriage return asks for the banner, W and F lines are
		/// acknowledged, and after L the Intel HEX records are taken until the end-of-file record.
		/// </summary>
		private class Kit6kController
		{
			private readonly StringBuilder sbline = new StringBuilder();
			private bool boolloading;
			private int intrecords;
			private int intdatabytes;
			private int intbadrecords;

			/// <summary>
			/// Takes one character; returns the answer it completes, or null.
			/// </summary>
			public string Receive(char c)
			{
				if (boolloading)
				{
					return ReceiveHex(c);
				}
				if (c != '\r')
				{
					sbline.Append(c);
					return null;
				}
				string stringline = sbline.ToString().Trim();
				sbline.Clear();
				if (stringline.Length == 0)
				{
					return "KIT6K CONTROLLER READY\r\n";
				}
				if (stringline == "L")
				{
					boolloading = true;
					intrecords = intdatabytes = intbadrecords = 0;
					return null;
				}
				if (stringline.StartsWith("W ") || stringline.StartsWith("F "))
				{
					return stringline.Substring(0, 1) + " OK: " + stringline.Substring(2).Trim() + "\r\n";
				}
				return "? " + stringline + "\r\n";
			}

			private string ReceiveHex(char c)
			{
				if (c == ':')
				{
					sbline.Clear();
				}
				else if (sbline.Length == 0 || char.IsWhiteSpace(c))
				{
					return null;
				}
				sbline.Append(c);
				if (sbline.Length < 11)
				{
					return null;
				}
				string stringrecord = sbline.ToString();
				int intlength;
				if (!int.TryParse(stringrecord.Substring(1, 2), System.Globalization.NumberStyles.HexNumber, null, out intlength))
				{
					intlength = 0;
				}
				if (stringrecord.Length < 11 + 2 * intlength)
				{
					return null;
				}
				sbline.Clear();
				intrecords++;
				intdatabytes += intlength;
				int intsum = 0;
				try
				{
					for (int intpos = 1; intpos < stringrecord.Length; intpos += 2)
					{
						intsum += Convert.ToByte(stringrecord.Substring(intpos, 2), 16);
					}
				}
				catch (FormatException)
				{
					intsum = 1;
				}
				if ((intsum & 0xFF) != 0)
				{
					intbadrecords++;
				}
				if (stringrecord.Substring(7, 2) != "01")
				{
					return null;
				}
				boolloading = false;
				return "LOADED " + intrecords + " RECORDS, " + intdatabytes + " DATA BYTES, "
					+ (intbadrecords == 0 ? "CHECKSUMS OK" : intbadrecords + " CHECKSUM ERRORS") + "\r\n";
			}
		}
	}
}
