/*
 * Turns window messages into events: the constructor creates a window handle for this object,
 * WndProc picks a handler by message and by the WParam event code of device changes, raises it
 * with Msg, WParam and LParam, and then hands every message on to the default processing.
 */
using System;
using System.Windows.Forms;

namespace Seldarel.USB {

	/// <summary>
	/// Receives device-change and power window messages on a window handle of its own and raises
	/// the matching event with the raw message values.
	/// </summary>
	public class UsbDetector : NativeWindow {
		private const int WM_DEVICECHANGE = 0x0219;
		private const int WM_POWERBROADCAST = 0x0218;
		private const int DBT_DEVICEARRIVAL = 0x8000;
		private const int DBT_DEVICEQUERYREMOVE = 0x8001;
		private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

		public event UsbDetectorEventHandler DeviceArrived;
		public event UsbDetectorEventHandler DeviceRemoved;
		public event UsbDetectorEventHandler QueryRemove;
		public event UsbDetectorEventHandler PowerMessage;

		public UsbDetector() {
			CreateParams cp = new CreateParams();
			cp.Caption = "UsbDetector";
			// No parent is set, so this is a top-level window, the kind that Windows'
			// device-change broadcasts reach.
			CreateHandle(cp);
		}

		protected override void WndProc(ref Message m) {
			UsbDetectorEventHandler handler = null;
			if (m.Msg == WM_DEVICECHANGE) {
				// Other WM_DEVICECHANGE event codes leave handler null and raise nothing.
				switch (m.WParam.ToInt32()) {
					case DBT_DEVICEARRIVAL: handler = DeviceArrived; break;
					case DBT_DEVICEQUERYREMOVE: handler = QueryRemove; break;
					case DBT_DEVICEREMOVECOMPLETE: handler = DeviceRemoved; break;
				}
			} else if (m.Msg == WM_POWERBROADCAST) {
				handler = PowerMessage;
			}
			if (handler != null)
				handler(this, new UsbDetectorEventArgs(m.Msg, m.WParam.ToInt32(), m.LParam.ToInt32()));
			// Runs for every message, after any event, so default handling is kept.
			base.WndProc(ref m);
		}
	}
}
