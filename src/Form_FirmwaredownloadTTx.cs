/*
 * Sends a firmware .hex file line by line over a serial port at 38400 baud, using one of two
 * transfer sequences chosen by the device type passed to the constructor. Picking a file or a port
 * calls checkDownloadPossible, which enables the Download button; the button starts ttreDownload
 * or ttpDownload according to tttyp. Both skip empty and ';' lines, send each other line followed
 * by CR, wait for a 0x06 byte in the reply, then update the progress bar and the colored log
 * written through Debug. The transfer runs on the UI thread, and Application.DoEvents lets a
 * Cancel click set abbruch, which the acknowledge loops check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace NortaRel {
    public partial class Form_FirmwaredownloadTTx : Form {
        const Byte STX = 0x02;
        const Byte ETX = 0x03;
        const Byte DLE = 0x10;

        const byte KANAL_TRANSCEIVER = 0;
        const byte KANAL_INDUKTIVSCHNITTSTELLE = 1;
        const byte KANAL_SONSTIGES = 2;

        /// <summary>
        /// Selects the transfer sequence: TTRE restarts the device into its bootloader over the
        /// port, while TTP asks the user to set the download mode and then sends right away.
        /// </summary>
        public enum TTTyp
        {
            TTRE=0,
            TTP=1,

        }

        /// <summary>
        /// Set once by the constructor; checkDownloadPossible also reads it, because a TTP download
        /// does not need a port selected in the list.
        /// </summary>
        private TTTyp tttyp = TTTyp.TTRE;
        /// <summary>
        /// True while either download runs, so a Cancel click only sets abbruch during a transfer.
        /// </summary>
        private bool isUpdating;
        /// <summary>
        /// Cleared at the start of each download and checked in the per-line acknowledge loops,
        /// which throw "Abbruch" when it is set.
        /// </summary>
        private bool abbruch;

        /// <summary>
        /// RTF snapshot of the log, taken before each Debug call that appends; a replacing call
        /// restores it, which overwrites the last appended piece, such as the "(n kB)" counter.
        /// </summary>
        private string oldDebug = "";

        /// <summary>
        /// Any exception here is logged through Global.debug and swallowed, so the form is still
        /// created.
        /// </summary>
        public Form_FirmwaredownloadTTx(TTTyp tttyp, string comPort="") {
            try
            {
                Thread.CurrentThread.CurrentCulture = Application.CurrentCulture;
                InitializeComponent();
                this.tttyp = tttyp;
                this.comboBox_COMPort.Items.AddRange(SerialPort.GetPortNames());
                if (tttyp == TTTyp.TTP)
                {
                    comboBox_COMPort.Enabled = false;
                    openFileDialog_Firmwaredatei.Filter = "TTP-Firmware|TTP_*.hex";
                    this.Text = "Firmwaredownload Configurator";
                }
                else
                {
                    openFileDialog_Firmwaredatei.Filter = "TTR-Firmware|TTR_*.hex|Clear Flash|clearflash*.hex";
                }

                // An empty comPort selects the first listed port; otherwise the name is written to
                // Text, which is what ttpDownload reads, while ttreDownload uses SelectedItem.
                if (comPort=="")
                {
                    comboBox_COMPort.SelectedIndex = 0;
                }
                else
                {
                    comboBox_COMPort.Text = comPort;
                }

                openFileDialog_Firmwaredatei.InitialDirectory = @"c:\testprogramme\ttr\firmware";
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
        }

        private void button_openFile_Click(object sender, EventArgs e) {
            // A cancelled dialog leaves the path unchanged; otherwise setting Text raises
            // TextChanged, which re-checks the Download button.
            if (openFileDialog_Firmwaredatei.ShowDialog() == DialogResult.Cancel) return;
            textBox_Firmwaredatei.Text = openFileDialog_Firmwaredatei.FileName;
        }

        private void textBox_Firmwaredatei_TextChanged(object sender, EventArgs e) {
            button_Download.Enabled = checkDownloadPossible();

        }

        private void comboBox_COMPort_SelectedIndexChanged(object sender, EventArgs e) {
            button_Download.Enabled = checkDownloadPossible();
        }

        /// <summary>
        /// FileInfo throws on an empty or malformed path, so that case ends in the catch and
        /// returns false. The extension comparison is case-sensitive, so "x.HEX" is rejected.
        /// </summary>
        private bool checkDownloadPossible() {
            try {
                FileInfo inf = new FileInfo(textBox_Firmwaredatei.Text);
                return inf.Exists && inf.Extension == ".hex" && (comboBox_COMPort.SelectedItem!=null || tttyp==TTTyp.TTP);
            } catch {
            }
            return false;
        }

        private void button_Download_Click(object sender, EventArgs e)
        {
            // The log is cleared before each run, so the "\r\n\r\n" separator in the download
            // methods is only written when text remains from the constructor or an earlier step.
            richTextBox_Debug.Text = "";
            if(tttyp == TTTyp.TTRE)
            {
	            ttreDownload();
            }
            if (tttyp == TTTyp.TTP)
            {
                ttpDownload();
            }
        }



        /// <summary>
        /// Appends text, selects the new range to color it, then collapses the selection to the end
        /// so later appends do not take on the color. For example, Debug("(0 kB)") saves the log
        /// without it, and Debug("(3 kB)", color, true) restores that state and appends "(3 kB)" in
        /// its place.
        /// </summary>
        private void Debug(string text, Color color, bool replace=false)
        {
            if(replace)
            {
                richTextBox_Debug.Rtf = oldDebug;
            }
            else
            {
                oldDebug = richTextBox_Debug.Rtf;
            }
            int start = richTextBox_Debug.TextLength;
            richTextBox_Debug.AppendText(text);
            richTextBox_Debug.Select(start, text.Length);
            richTextBox_Debug.SelectionColor = color;
            richTextBox_Debug.Select(start + text.Length, 0);
        }


		/// <summary>
		/// Opens the port, sends "res1" and waits for the bootloader prompt, then sends the file
		/// and finally logs what the device reports. The inner finally re-enables the controls and
		/// closes the port on success, failure and cancel alike; the outer one clears isUpdating.
		/// </summary>
		private void ttreDownload()
		{
			try
			{
				isUpdating = true;
				abbruch = false;
				StreamReader sr = null;
				SerialPort serialPort = null;
				try
				{
					string line;
					string response = "";
					int timeout;
					long size = 0;
					var fileInfo = new FileInfo(textBox_Firmwaredatei.Text);
					sr = new StreamReader(textBox_Firmwaredatei.Text);
					progressBar.Value = 0;
					if (richTextBox_Debug.TextLength > 0) Debug("\r\n\r\n", Color.Black);
					Debug("Opening " + comboBox_COMPort.SelectedItem +"\r\n", Color.Black);
					serialPort = new SerialPort((string)comboBox_COMPort.SelectedItem, 38400);
					serialPort.Open();
					button_Download.Enabled = false;
					button_openFile.Enabled = false;
					textBox_Firmwaredatei.Enabled = false;
					comboBox_COMPort.Enabled = false;
					serialPort.DiscardInBuffer();

					serialPort.Write("res1\r"); //restarting in bootloader mode
					Debug("res1\r\n", Color.Green);
					timeout = 0;
					// Waits up to 250 polls of 40 ms, about 10 s, for the first reply byte.
					while (timeout < 250 && serialPort.BytesToRead == 0)
					{
						timeout++;
						Thread.Sleep(40);
					}
                    if (timeout == 250) throw new Exception("Timeout");
					timeout = 0;
					// The counter resets on each received chunk, so the loop ends at the prompt or
					// after about 400 × 25 ms = 10 s without new data. Reaching that limit does
					// not throw, and sending starts anyway.
					while (timeout < 400)
					{
						timeout++;
						if (serialPort.BytesToRead > 0)
						{
							string received = serialPort.ReadExisting();
							// Chunks are accumulated so that a prompt split across two reads is
							// still found.
							response += received;
							timeout = 0;
							Debug(received, Color.Blue);
							if (response.Contains("Waiting for program...")) break;
						}
                        Thread.Sleep(25);
					}
					// Removes bytes left after the prompt, so they are not read as an acknowledge
					// for the first line.
					serialPort.DiscardInBuffer();
                    Debug("Sending Firmware ", Color.Black);
                    Debug("(0 kB)", Color.Green);
					while (!sr.EndOfStream)
					{
						line = sr.ReadLine();
						if (line != "" && line[0] != ';')	//! Comment
						{
							serialPort.Write(line + "\r");
							response = "";
							// Each read replaces response, so the 0x06 byte must arrive in the
							// latest chunk; the limit counts polls, not milliseconds.
							for (timeout = 0; !response.Contains('\x06') && timeout < 5000; timeout++)
							{
								// DoEvents keeps the window painting and clickable during the
								// wait; a Cancel click handled there ends the download here.
								Application.DoEvents();
								if (abbruch) throw new Exception("Abbruch");
								if (serialPort.BytesToRead > 0)
                                {
                                    response = serialPort.ReadExisting();
								}
                                else
                                {
                                    Thread.Sleep(1);
                                }
                            }
							if (timeout == 5000) throw new Exception("Timeout");
						}
						// Counts each line plus 2 bytes for CR LF, at most the file length, since LF
						// line ends or a last line without one count less. An empty file never
						// enters the loop, so the division below is never reached.
						size = Math.Min(size + line.Length + 2, fileInfo.Length);
						// For example, 51200 bytes counted of a 102400-byte file gives 50; the bar
						// and log change only when the percentage changes.
						int newProgressValue = (int)(100 * size / fileInfo.Length);
						if (progressBar.Value != newProgressValue)
						{
							progressBar.Value = newProgressValue;
							Debug("(" + Math.Round(size / 1024d) + " kB)", Color.Green, true);
						}
						Application.DoEvents();
					}
					Debug("\r\n", Color.Green);

					// Collects the device's closing output until ten polls of 250 ms pass with no
					// data; lines containing "corrupted" are logged in red.
					Thread.Sleep(500);
					timeout = 0;
					while (timeout < 10)
					{
						Thread.Sleep(250);
						timeout++;
						if (serialPort.BytesToRead > 0)
						{
							response = serialPort.ReadExisting();
							foreach (string text in response.Split(new[] { "\n\r", "\r\n" }, StringSplitOptions.None))
							{
								if (text.Contains("corrupted")) Debug(text + "\r\n", Color.Red);
								else Debug(text + "\r\n", Color.Blue);
							}
							timeout = 0;
						}
					}
				}
				catch (Exception ex)
				{
					Global.debug(ex);
					Debug("\r\nUpdate FAILED: " + ex.Message + "\r\n", Color.Red);
					MessageBox.Show(ex.Message, "Update FAILED", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				finally
				{
					if (sr != null) sr.Close();
					progressBar.Value = 0;
					button_Download.Enabled = true;
					button_openFile.Enabled = true;
					textBox_Firmwaredatei.Enabled = true;
					comboBox_COMPort.Enabled = true;

					try
					{
						if (serialPort != null)
						{
							serialPort.Close();
							Debug(comboBox_COMPort.SelectedItem + " Closed", Color.Black);
						}
					}
					catch { }
				}
			}
			finally
			{ isUpdating = false; }
		}

        private void ttpDownload()
        {
            try
            {
                isUpdating = true;
                abbruch = false;
                StreamReader sr = null;
                SerialPort serialPort = null;
                try
                {
                    string line, response;
	                int timeout;
	                long size = 0;
		            var fileInfo = new FileInfo(textBox_Firmwaredatei.Text);
		            sr = new StreamReader(textBox_Firmwaredatei.Text);
		            progressBar.Value = 0;
		            if (richTextBox_Debug.TextLength > 0) Debug("\r\n\r\n", Color.Black);

					// Cancelling here returns before the port opens; both finally blocks still
					// run, so the controls and isUpdating are reset.
					if (MessageBox.Show(this, language.TTP_Downloadmodus, language.Downloadmodus, MessageBoxButtons.OKCancel,MessageBoxIcon.Hand) == DialogResult.Cancel) return ;
		            Debug("Opening " + comboBox_COMPort.Text +"\r\n", Color.Black);
		            // Uses the combo box Text, so a port passed to the constructor works even
		            // though the list is disabled for TTP.
		            serialPort = new SerialPort(comboBox_COMPort.Text, 38400);
		            serialPort.Open();
		            button_Download.Enabled = false;
		            button_openFile.Enabled = false;
		            textBox_Firmwaredatei.Enabled = false;
		            comboBox_COMPort.Enabled = false;
		            Thread.Sleep(500);
		            // The bar steps to 8 and 9 during the fixed 500 ms pauses; the transfer then
		            // fills the range from 9 to 99.
		            progressBar.Value = 8;
		            Debug("Cleaning serial buffer\r\n", Color.Black);
		            serialPort.DiscardInBuffer();
		            Thread.Sleep(500);
		            progressBar.Value = 9;
		            Debug("Sending Firmware ", Color.Black);
		            Debug("(0 kB)", Color.Green);
			        while(!sr.EndOfStream)
			        {
				        line = sr.ReadLine();
				        if (line != "" && line[0]!= ';')	//! Comment
				        {
					        serialPort.Write(line + "\r");
                            response ="";
                            // The limit is 2000 polls, each sleeping at least 1 ms.
                            for (timeout = 0; !response.Contains('\x06') && timeout < 2000; ) 
					        {
						        Application.DoEvents();
						        if (serialPort.BytesToRead > 0) response = serialPort.ReadExisting();
                                timeout++;
						        Application.DoEvents();
						        if (abbruch) throw new Exception("Abbruch");
						        Thread.Sleep(1);
					        }
                            if (timeout == 2000) throw new Exception("timeout");
					        // Only sent lines count here, so a file with comment lines stays below
					        // 99 until the final 100. At most the file length, as above.
					        size = Math.Min(size + line.Length + 2, fileInfo.Length);
					        // For example, half the file sent gives 9 + 90 × 0.5 = 54.
					        progressBar.Value = (int)(9 + 90*size / fileInfo.Length);
					        Debug("(" + Math.Round(size / 1024d) + " kB)", Color.Green, true);
							Application.DoEvents();
				        }
			        }
			        Debug("\r\n", Color.Green);
			        // A single zero byte follows the last acknowledged line, before the port
			        // closes.
			        serialPort.Write(new byte[] { 0x00 }, 0, 1);
			        progressBar.Value = 100;
			        serialPort.Close();
			        Debug(comboBox_COMPort.Text + " Closed\r\n", Color.Black);
                    //wait the typical 8 seconds the PIC takes to re-initialise itself
                    Thread.Sleep(8000);
			        Debug("Update completed", Color.Black);
                }
                catch(Exception ex)
                {
					Global.debug(ex);
					Debug("\r\n" + ex.Message, Color.Red);
					MessageBox.Show(ex.Message, "Update FAILED", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
                finally
                {
					if (sr != null) sr.Close();
					progressBar.Value = 0;
					button_Download.Enabled = true;
					button_openFile.Enabled = true;
					textBox_Firmwaredatei.Enabled = true;
					comboBox_COMPort.Enabled = true;

					try
					{
						if (serialPort != null) serialPort.Close();
					}
					catch { }
				}
            }
            finally
            { isUpdating = false; }
        }

        /// <summary>
        /// Only sets the flag; the running download sees it at its next acknowledge poll and ends
        /// through its catch and finally.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e) {
			if (isUpdating) abbruch = true;
		}
    }


}
