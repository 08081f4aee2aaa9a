/*
 * Keeps a list of the serial ports that host a TTP and keeps one Class_TTP instance attached to
 * one of them as USB devices come and go. The constructor builds the port list, subscribes to a
 * UsbDetector and attaches the first port that opens and accepts the radio channel. The arrival,
 * removal, query-remove and power handlers all work on the shared TTPList and the single ttp
 * object. Arrival tries only newly listed ports; removal asks checkDetache whether the open port
 * is gone and, if so, tries the remaining ones. Callers hear of changes only through the attached
 * and detached methods handed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Windows.Forms;
using System.Threading;
using Microsoft.Win32;
using Seldarel.USB;

namespace NortaRel
{
    public class TTP_Listener
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TTP_Listener" /> class and hooks up the given event methods.
        /// </summary>
        /// <param name="ttp">Provide access to the TTP.</param>
        /// <param name="TTPDeviceAttachedEventMethod">Event method invoked when TTP is attached.</param>
        /// <param name="TTPDeviceRemovedEventMethod">Event method invoked when TTP is removed.</param>
        public TTP_Listener(Class_TTP ttp, ttpListener_TTPEvent TTPDeviceAttachedEventMethod, ttpListener_TTPEvent TTPDeviceRemovedEventMethod)
        {
            this.ttp = ttp;
            if (TTPDeviceAttachedEventMethod != null)
            {
                TTPAttached += new TTPEventHandler(TTPDeviceAttachedEventMethod);
            }
            if (TTPDeviceRemovedEventMethod != null)
            {
                TTPDetached += new TTPEventHandler(TTPDeviceRemovedEventMethod);
            }

            usbDetector = new UsbDetector();
            usbDetector.DeviceArrived += new UsbDetectorEventHandler(usbDetector_DeviceArrived);
            usbDetector.DeviceRemoved += new UsbDetectorEventHandler(usbDetector_DeviceRemoved);
            usbDetector.QueryRemove += usbDetector_QueryRemove;
            usbDetector.PowerMessage += usbDetector_PowerMessage;

            // TTPList is built before the attach loop below, which walks it in the order
            // GetPortNames returned.
            fillTTPMap();

            try
            {
                if (TTPAttached != null) // some event handler registered
                {
                    // The loop stops at the first port that attaches, so at most one TTP is opened
                    // here; a port whose attach fails stays in the list.
                    foreach (string portName in TTPList)
                    {
                        if (attache(portName))
                            break;
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught here; any other exception thrown while
                // attaching leaves the constructor.
                Global.debug("TTP::TTP_Listener() : " + ex.Message, false);
            }
        }

        void usbDetector_QueryRemove(object sender, UsbDetectorEventArgs e)
        {
            ttp.SetLED(Class_TTP.LEDSTATE.RED_BLINKING, 15000); // don't call ttp.PortClose() here, because it will fail anyway (because of the DeviceIoControl failure).
        }

        void usbDetector_DeviceRemoved(object sender, UsbDetectorEventArgs e)
        {
            try
            {
                Thread.Sleep(250);
                // Every USB removal lands here, not only a TTP's; checkDetache decides whether the
                // open TTP was the one lost.
                if (checkDetache())
                {
                    // The lost port is dropped, then the remaining ports are tried in order until
                    // one attaches; each port that fails is removed as well.
                    TTPList.Remove(ttp.PortName);
                    // The loop runs over a copy because it removes entries from TTPList, and
                    // removing from a List while enumerating that same list throws.
                    foreach (string portName in new List<string>(TTPList))
                    {
                        if (attache(portName)) break;
                        TTPList.Remove(portName);
                    }
                }
                else
                {
                    // The open TTP is still present, so only the other listed ports are rechecked,
                    // and each is dropped when IsPresent fails for it.
                    foreach (string portName in new List<string>(TTPList))
                    {
                        if (portName != ttp.PortName)
                        {
                            if (!ttp.IsPresent(portName))
                                TTPList.Remove(portName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
        }

        void usbDetector_DeviceArrived(object sender, UsbDetectorEventArgs e)
        {
            try
            {
                // This snapshot is taken before fillTTPMap rebuilds the list, so ports that were
                // already known are not attached again.
                List<string> oldttplist = new List<string>(TTPList);

                Global.debug("oldTTPList: " + String.Join("; ", oldttplist), false);
                Thread.Sleep(25);

                fillTTPMap();
                // Only new ports are tried, and the first successful attach ends the loop, leaving
                // any later new ports listed but untried. A new port that fails to attach is
                // removed and reported through TTPDetached under its own name.
                foreach (string portName in new List<string>(TTPList))
                {
                    if (!oldttplist.Contains(portName))
                    {
                        if (attache(portName)) break;
                        else
                        {
                            TTPList.Remove(portName);
                            if (TTPDetached != null)
                                TTPDetached(this, new TTP_EventArgs(portName));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
        }

        /// <summary>
        /// Determines whether the TTP is removed.
        /// </summary>
        /// <returns><c>False</c> if the TTP hasn't been removed; <c>True</c> otherwise.</returns>
        bool checkDetache()
        {
            // There are three checks, in order: the port is already closed, the port name is no
            // longer listed by the system (compared ignoring case, so com3 matches COM3), or the
            // firmware read gets no answer. Each of these raises TTPDetached for ttp.PortName and
            // returns true, and the last two close the port first.
            if (!ttp.IsPortOpen)
            {
                if (TTPDetached != null)
                    TTPDetached(this, new TTP_EventArgs(ttp.PortName));
                Global.debug(ttp.PortName + " is closed --> TTP detached.", false);
                return true;
            }
            if (!OpenNETCF.IO.Ports.SerialPort.GetPortNames().Any(x => string.Compare(x, ttp.PortName, true) == 0))
            {
                ttp.PortClose();
                if (TTPDetached != null)
                    TTPDetached(this, new TTP_EventArgs(ttp.PortName));
                Global.debug(ttp.PortName + " no longer present --> TTP detached.", false);
                return true;
            }
            string firmwareVersion;
            if (ttp.ReadFirmwareVersionTTP(out firmwareVersion))
            {
                // A successful read means the TTP is still there, and ReAdd puts its port back
                // into TTPList if it had been dropped.
                ReAdd(ttp.PortName);
                Global.debug(ttp.PortName + " not detached.", false);
            }
            else 
            {
                ttp.PortClose();
                if (TTPDetached != null)
                    TTPDetached(this, new TTP_EventArgs(ttp.PortName));
                Global.debug(ttp.PortName + " detached.", false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the port opens and the radio channel from Global.Funkkanal is
        /// set. Each failure shows a Retry/Cancel box, and the step is retried until it succeeds or
        /// the user cancels.
        /// </summary>
        bool attache(string ttpPort)
        {
            Global.debug("Configurator @ " + ttpPort + " attached", false);

            Thread.Sleep(25); // NACH Windows

            // Cancelling at this stage returns false without closing anything; cancelling at the
            // channel stage closes the port first.
            while (!ttp.PortOpen(ttpPort)) // => komplett initialisiert
            {
                if (MessageBox.Show(
                    language.TTP_Kommunikationsfehler,
                    language.TTP_detektiert + " (" + ttpPort + ")",
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation)
                    == DialogResult.Cancel)
                {
                    return false;
                }
            }
            while (!ttp.SetChannelRF(Global.Funkkanal))
            {
                if (MessageBox.Show(
                    language.TTP_SetChannelRF_Fehlgeschlagen,
                    language.TTP_detektiert,
                    MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation)
                    == DialogResult.Cancel)
                {
                    ttp.PortClose(); // zu viele Fehler!! warten bis eingestecktes TTP2 entfernt.
                    return false;
                }
            }
            // The LED is set and TTPAttached is raised with this port name only after both steps
            // have succeeded.
            ttp.SetLED(Class_TTP.LEDSTATE.GREEN, 15000); // TTP2 als Online Browser anzeigen
            if (TTPAttached != null)
                TTPAttached(this, new TTP_EventArgs(ttpPort));
            return true;
        }
        void usbDetector_PowerMessage(object sender, UsbDetectorEventArgs e)
        {
            // Any power message other than LParam 1 is treated as a resume, and the port is
            // reopened only if it was open at the last suspend.
            if (e.LParam == 1) // System.Suspending
            {
                // This flag tells the resume branch whether to reopen. It is cleared after
                // reopening, so a second resume message does nothing.
                WasOpenBeforeSuspend = ttp.IsPortOpen;
                if (WasOpenBeforeSuspend)
                {
                    ttp.PortClose();
                    Global.debug("System suspending --> port closed", false);
                }
            }
            else
            {
                if (WasOpenBeforeSuspend)
                {
                    Global.debug("System resumed --> port " + ttp.PortName + " opened", false);
                    ttp.PortOpen(ttp.PortName);
                    WasOpenBeforeSuspend = false;
                }
            }
        }

        // Liste mit allen zur Verfügung stehenden Serial Ports, an denen sich ein TTP befindet
        public List<string> GetTTPPortMap { get { return TTPList; } }

        /// <summary>
        /// Rebuilds TTPList from scratch: it takes every port from GetPortNames that passes
        /// ttp.IsPresent and drops duplicates, so ports that vanished since the last fill
        /// disappear.
        /// </summary>
        void fillTTPMap()
        {
            TTPList.Clear();
            foreach (string portName in GetPortNames())
            {
                if (ttp.IsPresent(portName))
                    if (!TTPList.Contains(portName))
                        TTPList.Add(portName);
            }
            Global.debug("TTPList: " + String.Join("; ", TTPList), false);
        }
        /// <summary>
        /// A port is added only if it is absent, which keeps TTPList free of duplicates.
        /// </summary>
        public void ReAdd(string portName)
        {
            if (!TTPList.Contains(portName))
                TTPList.Add(portName);
        }
        /// <summary>
        /// Returns the COM names of devices enumerated under the usbser service that also appear in
        /// SerialPort.GetPortNames. Example: with system ports COM1 and COM5, and a usbser Count of
        /// 2 whose instances have the PortName values COM5 and COM7, the result is [COM5].
        /// </summary>
        private static string[] GetPortNames()
        {
            List<string> returnValue = new List<string>();

            int maxEntry;

            List<string> serialPortNames = new List<string>(SerialPort.GetPortNames());
            // With no serial ports nothing can match, so the registry is not read at all.
            if (serialPortNames.Count == 0) return new string[0];
            RegistryKey enumKey = null;
            try
            {
                enumKey = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\services\\usbser\\Enum");
                if (enumKey == null) return new string[0];
                // Count sets how many numbered values, 0 to Count-1, the loop reads; a missing or
                // non-int value throws, and the catch below then returns an empty result.
                maxEntry = (int)enumKey.GetValue("Count");
                if (maxEntry == 0) return new string[0];

                string deviceInstance;
                for (int i = 0; i < maxEntry; i++)
                {
                    deviceInstance = (string)enumKey.GetValue(i.ToString());
                    string deviceParameter = "SYSTEM\\CurrentControlSet\\Enum\\" + deviceInstance + "\\Device Parameters";
                    RegistryKey deviceParameterKey = Registry.LocalMachine.OpenSubKey(deviceParameter);
                    // An instance without that key or value is skipped; the others still count.
                    if (deviceParameterKey == null) continue;
                    object devicePortName = deviceParameterKey.GetValue("PortName");
                    deviceParameterKey.Close();
                    if (devicePortName == null) continue;
                    string devicePortNameString = devicePortName.ToString();
                    if (serialPortNames.Contains(devicePortNameString))
                        returnValue.Add(devicePortNameString);
                }
                Global.debug("GetPortNames: " + String.Join("; ", returnValue), false);
                return returnValue.ToArray();
            }
            catch (Exception ex)
            {
                // Any registry failure gives an empty array, which leaves TTPList empty after
                // fillTTPMap.
                Global.debug(ex);
                return new string[0];
            }
            finally
            {
                // The finally block closes the enum key on every path, including the early returns
                // inside the try.
                if (enumKey != null) enumKey.Close();
            }
        }

        /// <summary>
        /// The methods passed to the constructor have this signature; they are wrapped in
        /// TTPEventHandler and subscribed to the events below.
        /// </summary>
        public delegate void ttpListener_TTPEvent(object sender, TTP_EventArgs e);
        /// <summary>
        /// These events are private and are subscribed only in the constructor.
        /// </summary>
        event TTPEventHandler TTPAttached;
        event TTPEventHandler TTPDetached;

        /// <summary>
        /// connected TTPs
        /// </summary>
        List<string> TTPList = new List<string>();
        /// <summary>
        /// One Class_TTP instance serves every port; the attach, detach and suspend handling all
        /// act on it and on its PortName.
        /// </summary>
        Class_TTP ttp;
        UsbDetector usbDetector;
        /// <summary>
        /// Set on suspend and cleared once resume has reopened the port.
        /// </summary>
        bool WasOpenBeforeSuspend;
    }
}
