using System;

namespace Seldarel.USB {

	/// <summary>
	/// Carries a device-change window message as raw values; nothing is decoded here.
	/// </summary>
	public class UsbDetectorEventArgs : EventArgs {
		/// <summary>
		///The device event. This parameter can be one of the following values.
		///<list type="table">
		///<listheader>
		///   <term>Value</term>
		///   <description>Meaning</description>
		///</listheader>
		///<item>
		///   <term>DBT_DEVICEARRIVAL = 0x00008000</term>
		///   <description>
		///      A device or piece of media has been inserted and is now available.
		///   </description>
		///</item>
		///<item>
		///   <term>DBT_DEVICEREMOVECOMPLETE = 0x00008004</term>
		///   <description>
		///      A device or piece of media has been removed.
		///   </description>
		///</item>
		///</list>
		/// </summary>
		public int Msg;

		///<summary>
		///The device event and, if the BroadcastDevicetype field in lParam is DBT_DEVTYP_PORT, this parameter can be one of the following values.
		///<list type="table">
		///<listheader>
		///   <term>Value</term>
		///   <description>Meaning, if the BroadcastDevicetype field in lParam is DBT_DEVTYP_PORT</description>
		///</listheader>
		///<item>
		///   <term>DBT_DEVICEARRIVAL = 0x00008000</term>
		///   <description>
		///      A device or piece of media has been inserted and is now available.
		///   </description>
		///</item>
		///<item>
		///   <term>DBT_DEVICEREMOVECOMPLETE = 0x00008004</term>
		///   <description>
		///      A device or piece of media has been removed.
		///   </description>
		///</item>
		///<item>
		///   <term>DBT_DEVNODES_CHANGED = 0x0007</term>
		///   <description>
		///      A port event has occurred.
		///   </description>
		///</item>
		///</list>
		///</summary>
		public int WParam;
		///<summary>
		///A pointer to a structure that contains information about the device.
		///If the dwDevicetype member of this structure is BroadcastDevicetype = BroadcastDevicetype.PORT and the dbcc_name of system parameters is NULL, 
		///it is a port event and not a device event.
		///</summary>
		public int LParam;

		///<summary>
		/// constructor
		///<param name="msg"></param>
		///<param name="lParam"></param>
		///<param name="wParam"></param>
		///</summary>
		public UsbDetectorEventArgs(int msg, int wParam, int lParam) {
			// The constructor takes wParam before lParam, the order of the window message. Because
			// both are int, swapped arguments at a call site go unnoticed.
			this.Msg = msg;
			this.WParam = wParam;
			this.LParam = lParam;
		}
	}
}
