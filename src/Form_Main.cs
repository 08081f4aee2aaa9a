/*
 * Runs the main window: it loads a tab-separated list of modules, repeaters and one receiver from
 * a text file, shows one grid row per module, and tracks the telegrams each module sends over each
 * route (configurator column, repeater columns 1 to 7) plus data polled from the receiver.
 * Class_TTP raises MessageReceived, the handler only queues the message, and a worker thread
 * parses it, reposting grid work to the UI thread with BeginInvoke. A 10-second timer recolours
 * cells and sends an ecINF request; a 30-second timer reads the receiver's tables. Module,
 * Repeater and ReceiverID are filled by LoadFile and emptied by Clear, and grid row order is
 * assumed to match Module key order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace NortaRel
{
  public partial class Form_Main : Form
  {
    #region Threadexecutionstate
    /// <summary>
    /// Both flags are passed together to SetThreadExecutionState in Form_Main_Load; with
    /// ES_CONTINUOUS the system-required request stays in force until it is changed, so the machine
    /// does not go to sleep while the window runs.
    /// </summary>
    public const uint ES_CONTINUOUS = 0x80000000;
    public const uint ES_SYSTEM_REQUIRED = 0x00000001;

    /// <summary>
    /// Win32 call from kernel32; the return value is the previous state and the caller ignores it.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "SetThreadExecutionState")]
    public static extern uint SetThreadExecutionState(uint esFlags);
    #endregion Threadexecutionstate

    #region Defines
    /// <summary>
    /// Length of the per-route window of sequence flags; Telegrams saturates at this value, so the
    /// sequence check shown in tooltips is at most "6 / 6".
    /// </summary>
    private const byte FENSTERGROESSE = 6;
    #endregion Defines

    #region Classes
    /// <summary>
    /// Last values read for a module from the receiver's tables in timer_ReadReceiver_Tick;
    /// documentToolStripMenuItem_Click prints them.
    /// </summary>
    private class ReceiverValues
    {
      public byte SignalQuality = 0;
      public byte TransmissionQuality = 0;
      public byte Battery = 0;
      public Int16 Value = 0;
    }

    /// <summary>
    /// Per-module state; every array is indexed by route 0..7, where route 0 is the configurator
    /// column and 1..7 are repeaters, so grid column = route + 1.
    /// </summary>
    private class ModulValues
    {
      public String Standort;
      /// <summary>
      /// DateTime.MinValue means no telegram on that route yet, and SetModulColor leaves such cells
      /// uncoloured.
      /// </summary>
      public DateTime[] Timestamp = new DateTime[8];
      /// <summary>
      /// Last sequence number seen per route; modulData compares the next one against it to count
      /// missed telegrams.
      /// </summary>
      public byte[] LastSequenceValue = new byte[8];
      /// <summary>
      /// Number of window slots in use per route, from 0 up to FENSTERGROESSE; 0 means the window
      /// is empty and LastSequenceValue is ignored.
      /// </summary>
      public byte[] Telegrams = new byte[8];
      /// <summary>
      /// Sliding window per route: slot FENSTERGROESSE-1 is the newest telegram, true if it arrived
      /// and false if its sequence number was skipped.
      /// </summary>
      public bool[,] SequenceOk = new bool[8, FENSTERGROESSE];
      /// <summary>
      /// Route 0 stores the signal from the message event, routes 1..7 store the percentage derived
      /// from the first message byte.
      /// </summary>
      public byte[] Signal = new byte[8];
      public ReceiverValues Receiver = new ReceiverValues();

      public ModulValues(String Standort)
      {
        this.Standort = Standort;

        // A new module starts with every route empty.
        Clear();
      }

      /// <summary>
      /// Resets every route; Receiver values and Standort are kept.
      /// </summary>
      public void Clear()
      {
        for (int i = 0; i < 8; i++)
          Clear(i);
      }

      /// <summary>
      /// Resets one route; LastSequenceValue is left as it is, but since Telegrams becomes 0
      /// modulData ignores it and the next telegram starts a fresh window.
      /// </summary>
      internal void Clear(int RepNum)
      {
        Timestamp[RepNum] = DateTime.MinValue;
        Telegrams[RepNum] = 0;

        for (int i = 0; i < FENSTERGROESSE; i++)         
          SequenceOk[RepNum, i] = false;

        Signal[RepNum] = 0;
      }
    }

    /// <summary>
    /// Repeater entry keyed by serial: IstRepNum is the system number the repeater last reported in
    /// an eINF message, SollRepNum the number it should carry, and Check1000 marks that the
    /// receiver's table from address 1000 still has to be checked.
    /// </summary>
    private class RepeaterValues
    {
      public byte IstRepNum, SollRepNum;
      public bool Check1000;
      /// <summary>
      /// Value read from the receiver in timer_ReadReceiver_Tick and shown as the RecSig line of
      /// the column header.
      /// </summary>
      public byte Signal;

      public RepeaterValues(byte IstRepNum, byte SollRepNum)
      {
        this.IstRepNum = IstRepNum;
        this.SollRepNum = SollRepNum;

        // New entries start with the check pending, so the next eINF reply runs
        // UpdateReceiverRegisteredRepeaterSystemnumber.
        this.Check1000 = true;
        this.Signal = 0;
      }
    }
    #endregion Classes

    #region Members
    /// <summary>
    /// Device link created in Form_Main_Load; every read, write and RF send goes through it.
    /// </summary>
    private Class_TTP Ttp;
    /// <summary>
    /// Keyed by module serial; row index and key position are converted into each other with
    /// Keys.ToList().IndexOf and Keys.ToArray()[row], so rows and keys must be added in the same
    /// order and never removed singly.
    /// </summary>
    private Dictionary<UInt32, ModulValues> Module = new Dictionary<UInt32, ModulValues>();
    /// <summary>
    /// Keyed by repeater serial; filled from the file and from eINF replies of unknown serials.
    /// </summary>
    private Dictionary<UInt32, RepeaterValues> Repeater = new Dictionary<uint, RepeaterValues>();
    /// <summary>
    /// Messages put here by Ttp_MessageReceived and taken out by MessageQueue_Worker.
    /// </summary>
    private Queue<MessageReceived_EventArgs> MessageQueue;
    /// <summary>
    /// Monitor object used only for Wait/Pulse between the event handler and the worker thread.
    /// </summary>
    private Object MessageQueue_locker;
    private Thread MessageQueueThread;
    /// <summary>
    /// Time of the last successful receiver read; DateTime.MinValue means the receiver has not been
    /// seen.
    /// </summary>
    private DateTime ReceiverLastActionTime = DateTime.MinValue;
    /// <summary>
    /// Set in Form_Main_FormClosing; the worker sees it after at most one 500 ms wait and ends its
    /// loop.
    /// </summary>
    private static Boolean mBreak;
    /// <summary>
    /// Serial of the receiver; 0 means unknown, which stops receiver polling and the table update
    /// in UpdateReceiverRegisteredRepeaterSystemnumber.
    /// </summary>
    private UInt32 ReceiverID = 0;
    /// <summary>
    /// Grid column whose header was right-clicked; reset to 0 on every click that is not on a
    /// header.
    /// </summary>
    private byte SelectedColumn = 0;

    /// <summary>
    /// Until this time UpdateReceiverRegisteredRepeaterSystemnumber returns at once; it is moved
    /// forward during a transfer and for 15 s after a matching table entry.
    /// </summary>
    private DateTime Prevent_UpdateReceiverRegisteredRepeaterSystemnumber_Time = DateTime.MinValue;
    #endregion Members

    public Form_Main()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Startup order matters: the grid and Ttp are set up, the queue exists before the event
    /// handler is attached, the worker runs before messages arrive, and the timers start last,
    /// after the file may have set ReceiverID.
    /// </summary>
    private void Form_Main_Load(object sender, EventArgs e)
    {
      // Keeps the system awake for as long as the application runs.
      SetThreadExecutionState(ES_CONTINUOUS | ES_SYSTEM_REQUIRED);

      this.Text = Global.AssemblyProduct + " " + Global.AssemblyVersion;
      Global.Init();
      // Grid columns 2..8 are repeater columns 1..7; the "--" line is later replaced by
      // SetRepeaterInfo with CnfSig and RecSig lines.
      for (int i = 1; i < 8; i++)
        dataGridView_Main.Columns[i+1].HeaderText = "Repeater " + i + Environment.NewLine + "--";

      // The two callbacks only update the TTP status label text and colour.
      Ttp = new Class_TTP(ttpListener_TTPAttached, ttpListener_TTPDetached);

      // Setting SelectedIndex raises the SelectedIndexChanged handlers, which turn a stored 0 into
      // 1 and save the settings again.
      toolStripComboBox_Inbetriebnahmeintervall.SelectedIndex = Properties.Settings.Default.InstallIntervall;
      toolStripComboBox_Monitoring_interval.SelectedIndex = Properties.Settings.Default.MonitoringIntervall;

      // Created before the event is attached so the first message can already be queued.
      this.MessageQueue = new Queue<MessageReceived_EventArgs>(20);
      this.MessageQueue_locker = new Object();

      // Event TTP-Nachricht (in TTP-Listener)
      Ttp.MessageReceived += new MessageReceivedEventHandler(Ttp_MessageReceived);
      // Started after the handler is attached, so no message waits without a worker.
      StartMessageQueueThread();

      // Reopens the last used file if it still exists; otherwise the grid stays empty.
      if (System.IO.File.Exists(Properties.Settings.Default.FileOpened))
        LoadFile(Properties.Settings.Default.FileOpened);

      // Fokus auf Fenster setzen
      this.WindowState = FormWindowState.Minimized;
      this.Show();
      this.WindowState = FormWindowState.Normal;

      // timer_Check fires every 10 s and timer_ReadReceiver every 30 s, both on the UI thread.
      timer_Check.Start();
      timer_ReadReceiver.Start();
    }

    /// <summary>
    /// Shows the port name from the event args in the status bar in normal colour; the detach
    /// callback greys the label.
    /// </summary>
    private void ttpListener_TTPAttached(object sender, TTP_EventArgs e)
    {
      toolStripStatusLabel_TTP.Text = language.TtpVerbindung + e.PortName;
      toolStripStatusLabel_TTP.ForeColor = SystemColors.ControlText;
    }

    private void ttpListener_TTPDetached(object sender, TTP_EventArgs e)
    {
      toolStripStatusLabel_TTP.Text = language.TtpGetrennt;
      toolStripStatusLabel_TTP.ForeColor = SystemColors.GrayText;
    }

    #region MessageQueue
    /// <summary>
    /// Only queues and signals, so the caller of the event is not held up by parsing; null
    /// arguments are dropped.
    /// </summary>
    void Ttp_MessageReceived(object sender, MessageReceived_EventArgs e)
    {
      if (e == null)
      {
        return;
      }
      MessageQueue.Enqueue(e);

      // Pulse must be called while holding the lock; a pulse sent while the worker is not waiting
      // is lost, but its 500 ms timeout drains the queue anyway.
      lock (MessageQueue_locker)
      {
        Monitor.Pulse(MessageQueue_locker);
      }
    }

    private void StartMessageQueueThread()
    {
      // The thread is not a background thread, so it must end through mBreak for the process to
      // exit.
      MessageQueueThread = new Thread(MessageQueue_Worker);
      MessageQueueThread.Name = "MessageQueueThread";
      MessageQueueThread.Start();
    }

    /// <summary>
    /// Loops until mBreak: waits for a pulse or 500 ms, then parses every queued message in arrival
    /// order.
    /// </summary>
    private void MessageQueue_Worker()
    {
      try
      {
        while (!mBreak)
        {
          lock (MessageQueue_locker)
          {
            // The queue is drained after the lock is released, so the event handler can pulse
            // again meanwhile.
            Monitor.Wait(MessageQueue_locker, 500);
          }

          while (MessageQueue.Count > 0)
          {
            MessageReceived_EventArgs e = MessageQueue.Dequeue();
            try
            {
              // Checked again so that no message is parsed once closing has begun.
              if (!mBreak)
                ParseProtokolCallback(e);
            }
            catch (Exception ex)
            {
              // A failing message is logged and the remaining ones are still processed.
              Global.debug(ex);
            }

            if (mBreak)
              break;
          }
        }
      }
      catch (Exception ex)
      {
        Global.debug(ex);
      }
    }
    #endregion MessageQueue

    #region Parser
    /// <summary>
    /// Dispatches on the first byte: eDATA goes to modulData, eINF to eInfData, eBUTTON releases a
    /// waiting Form_Press_GO, and the types ending in return are dropped; types ending in break
    /// fall through to the check below.
    /// </summary>
    private void ParseProtokolCallback(MessageReceived_EventArgs Message)
    {
      try
      {
        byte[] receivedMessage = Message.Message;

        switch (Message.Message[0])
        {
          case (byte)Class_TTP.PTYPE.eDATA:
            {
              modulData(Message);
              return;
            }

          case (byte)Class_TTP.PTYPE.eBUTTON:
            {
              // Only a button byte of 1 clears the static waiting flag.
              if (receivedMessage[1] == 1)
              {
                if (Form_Press_GO.waiting)
                {
                  Form_Press_GO.waiting = false;
                }
              }
              return;
            }

          case (byte)Class_TTP.PTYPE.eINF:
            {
              eInfData(Message);
              return;
            }
          case (byte)Class_TTP.PTYPE.eRDCC:
            {
              break;
            }
          case (byte)Class_TTP.PTYPE.ecTMP:
            {
              break;
            }
          case (byte)Class_TTP.PTYPE.ecDBW:
            {
              break;
            }
          case (byte)Class_TTP.PTYPE.ePTYPE_H:
            {
              break;
            }
          case (byte)Class_TTP.PTYPE.eCONT:
            {
              return;
            }
          case (byte)Class_TTP.PTYPE.eRDLOG:
            {
              return;
            }
          case (byte)Class_TTP.PTYPE.eAUX1:
            {
              return;
            }
          case (byte)Class_TTP.PTYPE.eAUX2:
            {
              return;
            }
        }

        // modulData reads the route from the top three bits, so any first byte above 0x1F is a
        // telegram relayed over route 1..7 and is parsed as module data.
        if (Message.Message[0] > 0x1F)
        {
          modulData(Message);
        }
      }
      catch (Exception ex)
      {
        Global.debug(ex);
      }
    }

    /// <summary>
    /// Lets eInfData repost itself to the UI thread with the same message.
    /// </summary>
    private delegate void eInfData_delegate(MessageReceived_EventArgs Message);
    /// <summary>
    /// Handles a 22-byte eINF reply: serial at offset 1, system number at byte 7. A known repeater
    /// has its reported number recorded, gets its target number resent while they differ, and its
    /// grid column moved once it matches; an unknown serial reporting 0 becomes the receiver if
    /// none is known; any other unknown serial is added as a repeater with a free target number.
    /// </summary>
    private void eInfData(MessageReceived_EventArgs Message)
    {
      // The length is checked before marshalling, so wrong messages are never reposted.
      if (Message.Message.Length != 22)
        return;

      // On the worker thread the call is queued to the UI thread and returns; the reposted call
      // finds InvokeRequired false and runs the rest.
      if (dataGridView_Main.InvokeRequired)
      {
        try
        {
          dataGridView_Main.BeginInvoke(new eInfData_delegate(eInfData), Message);
        }
        catch (Exception ex)
        {
          Global.debug(ex);
        }
        return;
      }

      byte[] msg = Message.Message;

      UInt32 Seriennummer = Global.uInt32(msg, 1);
      byte RepeaterSystemnummer = msg[7];
      String SoftwareNumber = msg[6] + "." + msg[5];

      Global.debug("eInf Ser:" + Global.SeriennummerToString(Seriennummer, false) + " Rep:" + RepeaterSystemnummer + " Sig:" + Message.Signal, false);
      if (Repeater.ContainsKey(Seriennummer))
      {
        // The old number is saved before IstRepNum is overwritten below.
        int IstRepNum = Repeater[Seriennummer].IstRepNum;
        if (Repeater[Seriennummer].SollRepNum == RepeaterSystemnummer)
        {
          // The repeater has just taken its target number: the old column's cells, the modules'
          // route data and header are reset, and the serial tooltip moves to the new column.
          if (IstRepNum != RepeaterSystemnummer)
          {
            for (int i = 0; i < dataGridView_Main.Rows.Count; i++)
            {
              dataGridView_Main[Repeater[Seriennummer].IstRepNum + 1, i].Value = "";
              dataGridView_Main[Repeater[Seriennummer].IstRepNum + 1, i].ToolTipText = "";
              dataGridView_Main[Repeater[Seriennummer].IstRepNum + 1, i].Style.BackColor = SystemColors.Window;

              // Uses row i as the i-th module in dictionary order, the same mapping as elsewhere
              // in the class.
              Module.Values.ToArray()[i].Clear(IstRepNum);
            }
            dataGridView_Main.Columns[Repeater[Seriennummer].IstRepNum + 1].HeaderText = "Repeater " + Repeater[Seriennummer].IstRepNum + Environment.NewLine + "--";
            dataGridView_Main.Columns[Repeater[Seriennummer].IstRepNum + 1].ToolTipText = "";
            dataGridView_Main.Columns[Repeater[Seriennummer].SollRepNum + 1].ToolTipText = Global.SeriennummerToString(Seriennummer, false);
          }
        }

        // The reported number is always recorded, so columns and the right-click menu follow what
        // the repeater last said.
        Repeater[Seriennummer].IstRepNum = RepeaterSystemnummer;
        if (Repeater[Seriennummer].SollRepNum != RepeaterSystemnummer)
        {
          // Resent with every eINF reply until the repeater reports SollRepNum.
          Ttp.SendMessageRF(Class_TTP.PTYPE.ecNVW, Seriennummer, Repeater[Seriennummer].SollRepNum, 0x86, true);
        }
        // Pending until the receiver's table holds this serial with SollRepNum.
        if (Repeater[Seriennummer].Check1000)
        {
          UpdateReceiverRegisteredRepeaterSystemnumber(Seriennummer);
        }
      }
      else
      {
        // An unknown serial with system number 0 is taken as the receiver; the first one seen is
        // kept and later ones are ignored.
        if (RepeaterSystemnummer == 0)
        {
          if (ReceiverID == Seriennummer)
            return;
          if (ReceiverID == 0)
          {
            this.ReceiverID = Seriennummer;
            dataGridView_Main.Columns[9].ToolTipText = Global.SeriennummerToString(Seriennummer, false);
          }
          return;
        }
        // Starts with target = reported number; the loop below moves the target off numbers
        // already used.
        Repeater.Add(Seriennummer, new RepeaterValues(RepeaterSystemnummer, RepeaterSystemnummer));
        dataGridView_Main.Columns[RepeaterSystemnummer + 1].ToolTipText = Global.SeriennummerToString(Seriennummer, false);

        // Compares the new entry with every earlier entry (the last one in the loop is the entry
        // just added) and raises its SollRepNum, wrapping 8 to 1, until no other repeater has the
        // same target. Example: others hold 3 and 4, the new one reports 3, so it moves to 4 and
        // then to 5; one reporting 7 while 7 is taken moves to 1.
        Boolean checkagain = true;
        while (checkagain)
        {
          checkagain = false;
          for (int i = 0; i < Repeater.Count - 1; i++)
          {
            if (Repeater.Values.ToArray()[i].SollRepNum == Repeater[Seriennummer].SollRepNum)
            {
              Repeater[Seriennummer].SollRepNum++;
              if (Repeater[Seriennummer].SollRepNum == 8)
                Repeater[Seriennummer].SollRepNum = 1;
              checkagain = true;
            }
          }
        }

        // Registers the new repeater with its target number in the receiver's table.
        UpdateReceiverRegisteredRepeaterSystemnumber(Seriennummer);
      }
    }

    /// <summary>
    /// Scans the receiver's seven slots at 1000, 1005 ... 1030, each read as 4 words: serial low,
    /// serial high, system number. A slot holding this serial with another number gets SollRepNum
    /// written to its third word; a slot that already matches ends the check and blocks further
    /// calls for 15 s. With no such slot and every read successful, serial and number go into the
    /// first empty slot. Each write is followed by setting bit 0 of register 79, and only full
    /// success clears Check1000.
    /// </summary>
    private void UpdateReceiverRegisteredRepeaterSystemnumber(UInt32 seriennummer)
    {
      Global.debug("Update / Check 1000 regs for " + Global.SeriennummerToString(seriennummer, false) + " Flag = " + Repeater[seriennummer].Check1000 + " Soll = " + Repeater[seriennummer].SollRepNum, false);

      // Returns during a configuration transfer and for 15 s after a confirmed match.
      if (this.Prevent_UpdateReceiverRegisteredRepeaterSystemnumber_Time > DateTime.Now)
      {
        Global.debug("Prevent Update / Check 1000 (communication problems)", false);
        return;
      }

      if (ReceiverID != 0)
      {
        bool Lock = false;
        bool searchfreeplace = true;
        int freeplace = -1;
        UInt16[] readValues;
        for (int i = 0; i < 7; i++)
        {
          // Slot i starts at 1000 + i * 5; for i = 3 the four words are read from 1015.
          if (Ttp.DBR(ReceiverID, 4, (UInt16)(1000 + i * 5), out readValues))
          {
            // Low word first: readValues[0] = 0x5678 and readValues[1] = 0x1234 give 0x12345678.
            UInt32 SeriennummerReceiver = (UInt32)(readValues[0] + readValues[1] * 0x10000);
            if (SeriennummerReceiver == 0)
            {
              // The first empty slot is remembered while the search goes on, since a later slot
              // may already hold this serial.
              if (freeplace == -1)
                freeplace = i;
            }
            if (SeriennummerReceiver == seriennummer)
            {
              Lock = true;

              if (readValues[2] != Repeater[seriennummer].SollRepNum)
              {
                // The number is the third word of the slot, at 1002 + i * 5.
                if (Ttp.DBW(ReceiverID, (UInt16)(1002 + i * 5), new UInt16[] { Repeater[seriennummer].SollRepNum }, 3, true))
                {
                  if (Ttp.DBR(ReceiverID, 1, 79, out readValues))
                  {
                    // Read-modify-write of register 79: bit 0 is set and the other bits read just
                    // before are kept.
                    if (Ttp.DBW(ReceiverID, 79, new UInt16[] { (UInt16)(readValues[0] | 0x01) }, 3, true))
                    {
                      Repeater[seriennummer].Check1000 = false;
                    }
                  }
                }
              }
              else
              {
                Repeater[seriennummer].Check1000 = false;
                Application.DoEvents();
                // A matching entry keeps further checks away for 15 s.
                Prevent_UpdateReceiverRegisteredRepeaterSystemnumber_Time = DateTime.Now.AddSeconds(15.0);
              }

              // Slots after the match are not read.
              break;
            }
          }
          else
            searchfreeplace = false;
        }
        if (!Lock)
        {
          if (searchfreeplace)
          {
            if (freeplace != -1)
            {
              // Writes three words from the slot base. Example: serial 0x80001234 in free slot 2
              // puts 0x1234, 0x8000 and SollRepNum at 1010, 1011 and 1012.
              if (Ttp.DBW(ReceiverID, (UInt16)(1000 + freeplace * 5), new UInt16[] { (UInt16)(seriennummer & 0xFFFF), (UInt16)((seriennummer & 0xFFFF0000) >> 16), Repeater[seriennummer].SollRepNum }, 3, true))
              {
                if (Ttp.DBR(ReceiverID, 1, 79, out readValues))
                {
                  if (Ttp.DBW(ReceiverID, 79, new UInt16[] { (UInt16)(readValues[0] | 0x01) },3, true))
                  {
                    Repeater[seriennummer].Check1000 = false;
                  }
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Lets modulData repost itself to the UI thread.
    /// </summary>
    private delegate void modulData_delegate(MessageReceived_EventArgs Message);
    /// <summary>
    /// Parses a module telegram, updates that module's window for the route it came over, and
    /// refreshes the cell text, tooltip, colour and the repeater column header.
    /// </summary>
    private void modulData(MessageReceived_EventArgs Message)
    {
      byte[] msg = Message.Message;

      // Nine bytes are read: route/signal, serial at 1..4, value at 5..6, battery at 7, sequence
      // number at 8.
      if (msg.Length < 9)
        return;

      // Reposts itself to the UI thread like eInfData; the length check already ran on the worker
      // thread.
      if (dataGridView_Main.InvokeRequired)
      {
        try
        {
          dataGridView_Main.BeginInvoke(new modulData_delegate(modulData), Message);
        }
        catch (Exception ex)
        {
          Global.debug(ex);
        }
        return;
      }

      // The top three bits give route 0..7; the low five bits are scaled to a percentage. Example:
      // first byte 0x4C gives route 2 and 12 * 100 / 32 = 37.5, which Math.Round rounds to even,
      // 38.
      byte Route = (byte)(msg[0] >> 5);
      byte TTPSignal = (byte)Math.Round(((msg[0] & 0x1F) * 100) / 32.0);
      UInt32 Seriennummer = Global.uInt32(msg, 1);
      Int16 Value = Global.int16(msg, 5);
      // Converted only for the debug output below.
      float Batteriespannung = msg[7] * 0.02f;
      byte SequenceNumber = msg[8];

      Global.debug("Route: " + Route + "\tSerNum: " + Global.SeriennummerToString(Seriennummer, false) + "\tValue: " + Value + "\tBatt: " + Batteriespannung + "\tSeqNum: " + SequenceNumber, false);

      // Telegrams from serials not in the loaded file are only logged.
      if (!Module.ContainsKey(Seriennummer))
        return;

       ModulValues Modul = Module[Seriennummer];
      // Row of the module, from its position among the keys.
      int Zeilennummer = Module.Keys.ToList().IndexOf(Seriennummer);

      // With a non-empty window, a repeated sequence number is a duplicate and is ignored;
      // otherwise one false slot is pushed for each skipped number, the byte counter wrapping at
      // 255. Example: last 10, now 13 pushes false for 11 and 12, then 13 is stored as received. A
      // smaller number counts as a wrap and pushes up to 254 false slots, leaving only the new
      // telegram marked received.
      if (Modul.Telegrams[Route] > 0)
      {
        if (Modul.LastSequenceValue[Route] == SequenceNumber)
          return;

        for (byte i = (byte)(Modul.LastSequenceValue[Route] + 1); i != SequenceNumber; i++)
        {
          SequenceShift(Modul, Route);
          Modul.SequenceOk[Route, (FENSTERGROESSE-1)] = false;
          if (Modul.Telegrams[Route] < (FENSTERGROESSE))
            Modul.Telegrams[Route]++;
        }
      }

      // The newest slot is shifted in and marked received before counting.
      SequenceShift(Modul, Route);
      Modul.Timestamp[Route] = Message.TimeStamp;
      Modul.SequenceOk[Route, (FENSTERGROESSE - 1)] = true;
      Modul.LastSequenceValue[Route] = SequenceNumber;
      // Route 0 uses the signal from the message event; relayed routes use the percentage from the
      // first byte.
      Modul.Signal[Route] = (Route == 0) ? Message.Signal : TTPSignal;
      if (Modul.Telegrams[Route] < (FENSTERGROESSE))
        Modul.Telegrams[Route]++;
      int seqOk = SequenceOk(Modul, Route);

      // SetModulColor compares Timestamp with DateTime.UtcNow, so message timestamps are treated
      // as UTC and only the cell text is local time.
      dataGridView_Main[Route + 1, Zeilennummer].Value = Message.TimeStamp.ToLocalTime().ToString("HH:mm:ss");
      dataGridView_Main[Route + 1, Zeilennummer].ToolTipText = language.Signal + "\t\t= " + Modul.Signal[Route]
                                                    + Environment.NewLine
                                                    + language.SequenceCheck + "\t= " + seqOk + " / " + Modul.Telegrams[Route]
                                                    + Environment.NewLine
                                                    + language.Value + "\t\t= " + Value;

      SetModulColor(Modul, Route);
      // SetRepeaterInfo returns at once for route 0, so only relayed telegrams update a repeater
      // header.
      SetRepeaterInfo(Route, Message.Signal);
    }

    /// <summary>
    /// Rewrites a repeater column header as "Repeater n", "CnfSig = x" and, when a repeater
    /// currently reports n, "RecSig = y". A signal of 0 keeps the CnfSig already shown: header line
    /// "CnfSig = 42" is parsed from just after its 9-character prefix, giving 42. A header still
    /// showing "--" yields 0.
    /// </summary>
    private void SetRepeaterInfo(byte RepNum, byte TTP_Signal = 0)
    {
      if ((RepNum == 0) || (RepNum > 7))
        return;

      if (TTP_Signal == 0)
      {
        String[] header = dataGridView_Main.Columns[RepNum + 1].HeaderText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
        byte TTPSignal;
        if (header.Length >= 2)
        {
          if (header[1].Contains("CnfSig = "))
          {
            if (Byte.TryParse(header[1].Substring(header[1].IndexOf("CnfSig = ") + 9), out TTPSignal))
            {
              TTP_Signal = TTPSignal;
            }
          }
        }
      }
      // Matches on the reported number, not the target, so RecSig belongs to the repeater that
      // currently sits in this column.
      RepeaterValues repInfo = Repeater.FirstOrDefault(x => (x.Value.IstRepNum == RepNum)).Value;

      dataGridView_Main.Columns[RepNum + 1].HeaderText = "Repeater " + RepNum + Environment.NewLine + "CnfSig = " + TTP_Signal
                                                            + ((repInfo == null) ? "" : (Environment.NewLine + "RecSig = " + repInfo.Signal));
    }
                                                         
    /// <summary>
    /// Colours one module cell green, yellow or red; each of age, signal and missed telegrams gives
    /// an index 0..2 and the highest wins. Example: 6 telegrams with 4 received (2 missed) is
    /// yellow, signal 30 is yellow, 1 minute old with limits 2 and 3 is green, so the cell turns
    /// yellow.
    /// </summary>
    private void SetModulColor(ModulValues modul, byte route)
    {
      // Routes without a telegram keep their current background.
      if (modul.Timestamp[route] ==  DateTime.MinValue)
        return;

      int Zeilennummer = Module.Values.ToList().IndexOf(modul);

      Double MinutenVerstrichen = (DateTime.UtcNow - modul.Timestamp[route]).TotalMinutes;
      byte ZeitIndex = (MinutenVerstrichen < MonitoringInterval[0]) ? (byte)0 : ((MinutenVerstrichen < MonitoringInterval[1]) ? (byte)1 : (byte)2);
      byte SignalIndex = (modul.Signal[route] > 50) ? (byte)0 : ((modul.Signal[route] > 25) ? (byte)1 : (byte)2);

      int Sequenzen = SequenceOk(modul, route);
      byte SequenzIndex = 0;
      // One missed telegram in the window stays green, two give yellow, three or more red.
      if ((modul.Telegrams[route] - Sequenzen) >= 2)
        SequenzIndex = ((modul.Telegrams[route] - Sequenzen) >= 3) ? (byte)2 : (byte)1;

      int index = Math.Max(Math.Max(ZeitIndex, SignalIndex), SequenzIndex);

      dataGridView_Main[route + 1, Zeilennummer].Style.BackColor = new Color[]{Color.Green, 
                                                                               Color.Yellow,
                                                                               Color.Red}[index];

    }

    /// <summary>
    /// Rewrites the repeater number in the first field after the serial on the matching line of the
    /// loaded file; only serials whose top nibble is 8 are handled, and lines from the
    /// documentation separator on are left alone. Returns false when the file is missing, the
    /// serial is not a repeater serial or reading/writing fails.
    /// </summary>
    private bool ChangeRepeaterNumberInLastLoadedFile(UInt32 Seriennummer, byte Repeaternummer)
    {
      if (!System.IO.File.Exists(Properties.Settings.Default.FileOpened))
        return false;

      const UInt32 Repeaterselektor = 0x80000000;
      if ((Seriennummer & 0xF0000000) != Repeaterselektor)
        return false;

      try
      {
        string[] lines = System.IO.File.ReadAllLines(Properties.Settings.Default.FileOpened);

        for (int i = 0; i < lines.Length; i++)
        {
          try
          {
            if (lines[i].StartsWith("\t-------------- "))
              break;

            // Lines whose serial cannot be parsed are logged by the catch below and skipped.
            UInt32 tsn = Global.StringToSeriennummer(lines[i].Split('\t')[0]);
            if (Seriennummer != tsn)
              continue;

            int pos = lines[i].IndexOf('\t');
            // Replaces exactly one character after the first tab: "serial<TAB>3<TAB>label" becomes
            // "serial<TAB>5<TAB>label".
            lines[i] = lines[i].Substring(0, pos + 1) + Repeaternummer.ToString() + lines[i].Substring(pos + 2);
            break;

          }
          catch (Exception ex)
          {
            Global.debug(ex);
          }
        }

        // The file is rewritten whether or not a matching line was found.
        System.IO.File.WriteAllLines(Properties.Settings.Default.FileOpened, lines);
      }
      catch (Exception ex)
      {
        Global.debug(ex);
        return false;
      }
      return true;
    }
    #endregion Parser

    /// <summary>
    /// Appends a documentation block to the loaded file: a separator line with the current time,
    /// then per module a heading with serial, location padded to 35 characters, receiver battery
    /// and value, a row of signals for the configurator, repeaters 1..7 and receiver, and a row of
    /// "received / telegrams" counts ending with the receiver's transmission quality. LoadFile
    /// stops at the separator, so appended blocks are never read as modules.
    /// </summary>
    private void documentToolStripMenuItem_Click(object sender, EventArgs e)
    {
      // Asks again until the file exists or the user cancels.
      while (!System.IO.File.Exists(Properties.Settings.Default.FileOpened))
      {
        if (MessageBox.Show(this, language.ProjectfileMissing.Replace("<file>", Properties.Settings.Default.FileOpened), language.SaveDocumentation, MessageBoxButtons.RetryCancel) == DialogResult.Cancel)
          return;
      }

      try
      {
        // The whole file is read and written back with the block appended.
        String _text = System.IO.File.ReadAllText(Properties.Settings.Default.FileOpened);
        _text += Environment.NewLine + Environment.NewLine + "\t-------------- " + language.Documentation + DateTime.Now.ToString() + " --------------" + Environment.NewLine;
        foreach (UInt32 Key in Module.Keys)
        {
          ModulValues ds = Module[Key];
          _text += Environment.NewLine + Global.SeriennummerToString(Key, false) + "\t" + ds.Standort.PadRight(35) + "(" + language.Battery + "= " + ds.Receiver.Battery + "\t" + language.Value + "= " + ds.Receiver.Value + "):" + Environment.NewLine;
          _text += "\t\tConf.\tRep. 1\tRep. 2\tRep. 3\tRep. 4\tRep. 5\tRep. 6\tRep. 7\tRec." + Environment.NewLine;
          _text += language.Signal + "\t\t";
          byte FensterIndex;
          for (FensterIndex = 0; FensterIndex < 8; FensterIndex++)
          {
            _text += ds.Signal[FensterIndex] + "\t";
          }
          _text += ds.Receiver.SignalQuality + Environment.NewLine;

          _text += language.SequenceCheck + "\t";
          for (FensterIndex = 0; FensterIndex < 8; FensterIndex++)
          {
            _text += SequenceOk(ds, FensterIndex) + " / " + ds.Telegrams[FensterIndex] + "\t";
          }
          _text += ds.Receiver.TransmissionQuality + Environment.NewLine;
        }
        System.IO.File.WriteAllText(Properties.Settings.Default.FileOpened, _text);
      }
      catch (Exception ex)
      {
        Global.debug(ex);
      }
    }

    /// <summary>
    /// Clears data columns 1..9 and all route data and resets the receiver status; the module names
    /// in column 0 and the Module, Repeater and ReceiverID entries stay.
    /// </summary>
    private void clearToolStripMenuItem_Click(object sender, EventArgs e)
    {
      for (int i = 1; i < 8; i++)
        dataGridView_Main.Columns[i + 1].HeaderText = "Repeater " + i + Environment.NewLine + "--";

      foreach (DataGridViewRow row in dataGridView_Main.Rows)
      {
        for (int i = 1; i < 10; i++)
        {
          row.Cells[i].Value = null;
          row.Cells[i].Style.BackColor = SystemColors.Window;
          row.Cells[i].ToolTipText = "";
        }
      }
      foreach (ModulValues ds in Module.Values)
        ds.Clear();

      this.ReceiverLastActionTime = DateTime.MinValue;
      toolStripStatusLabel_LastAct.Text = language.ReceiverNochNichtGesehen;
    }

    /// <summary>
    /// Clears one column chosen by a header right-click; Tag holds the column index as set in
    /// dataGridView_Main_MouseClick. Column 0 holds the module names and is not cleared, columns
    /// 1..8 map to route column - 1, and column 9 is the receiver.
    /// </summary>
    private void ToolStripMenuItem_ClearColumn_Click(object sender, EventArgs e)
    {
      byte column = (byte)ToolStripMenuItem_ClearColumn.Tag;
      if (column < 1)
        return;

      foreach (DataGridViewRow row in dataGridView_Main.Rows)
      {
        row.Cells[column].Value = null;
        row.Cells[column].Style.BackColor = SystemColors.Window;
        row.Cells[column].ToolTipText = "";
      }

      if (column < 9)
      {
        foreach (ModulValues ds in Module.Values)
          ds.Clear(column -1);

        // The configurator column 1 has no repeater header to reset.
        if (column > 1)
          dataGridView_Main.Columns[column].HeaderText = "Repeater " + (column - 1) + Environment.NewLine + "--";
      }
      else if (column == 9)
      {
        this.ReceiverLastActionTime = DateTime.MinValue;
        toolStripStatusLabel_LastAct.Text = language.ReceiverNochNichtGesehen;
      }
    }

    /// <summary>
    /// Empties the window, then reads the file line by line until the documentation separator,
    /// skipping the startdate line, lines with fewer than two tab-separated fields and serials that
    /// give 0. A serial with top nibble 8 plus a number in field 2 is the receiver for 0 or a
    /// repeater in column number + 1; any other serial becomes a module whose field 2 is its
    /// location and a grid row. A bad line (for example a duplicate serial, which makes Add throw)
    /// is logged and skipped.
    /// </summary>
    private bool LoadFile(String Filename)
    {
      Clear();

      try
      {
        System.IO.Stream str = System.IO.File.Open(Filename, System.IO.FileMode.Open);
        using (System.IO.StreamReader myFile = new System.IO.StreamReader(str))
        {
          String myString = myFile.ReadToEnd();

          foreach (String line in myString.Split(new String[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
          {
            try
            {
              if (line.StartsWith("\t-------------- "))
                break;

              if (line.ToLower().StartsWith("startdate"))
                continue;

              String[] split = line.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
              if (split.Length < 2)
                continue;

              UInt32 ts = Global.StringToSeriennummer(split[0]);
              if (ts == 0)
                continue;

              // Example: a line "serial<TAB>2<TAB>label" with top nibble 8 puts a repeater in grid
              // column 3.
              if (((ts & 0xF0000000) == 0x80000000) && (split.Length > 1))
              {
                if (split.Length == 2)
                  Global.debug("Warning: Label for " + split[0] + " is missing", false);
                byte repeaternummer;
                // A non-numeric number field skips the line.
                if (!Byte.TryParse(split[1], out repeaternummer))
                  continue;
                if (repeaternummer == 0)
                {
                  this.ReceiverID = ts;
                  dataGridView_Main.Columns[9].ToolTipText = Global.SeriennummerToString(ts, false);
                }
                else
                {
                  Repeater.Add(ts, new RepeaterValues(repeaternummer, repeaternummer));
                  dataGridView_Main.Columns[repeaternummer + 1].ToolTipText = Global.SeriennummerToString(ts, false);
                }
              }
              else
              {
                this.Module.Add(ts, new ModulValues(split[1]));
                // Rows are added in the same order as Module keys, which the rest of the class
                // relies on.
                dataGridView_Main.Rows.Add(new String[] { split[0] + " " + split[1] });
              }

            }
            catch (Exception ex)
            {
              Global.debug(ex);
            }
          }
        }
        str.Close();

        toolStripStatusLabel_LoadedFile.Text = Filename;
      }
      catch (Exception ex)
      {
        // The transmit menu item is enabled only while a file could be loaded.
        transmitConfigurationToolStripMenuItem.Enabled = false;
        Global.debug(ex);
        return false;
      }
      transmitConfigurationToolStripMenuItem.Enabled = true;
      return true;
    }

    /// <summary>
    /// Resets everything LoadFile fills; the Module dictionary and the grid rows are emptied
    /// together so their order stays in step.
    /// </summary>
    private void Clear()
    {
      dataGridView_Main.Rows.Clear();
      this.Module.Clear();
      this.Repeater.Clear();
      this.ReceiverID = 0;
      this.ReceiverLastActionTime = DateTime.MinValue;
      for (int i = 1; i < 8; i++)
        dataGridView_Main.Columns[i + 1].HeaderText = "Repeater " + i + Environment.NewLine + "--";
    }

    /// <summary>
    /// Writes the loaded configuration into the receiver: it re-reads the file, sets NV 6 to 0 if
    /// needed, clears the receiver (up to 3 tries), writes the repeater and module tables with the
    /// build date, resets the receiver and waits for the first written entry to read back, then
    /// sets its clock. Any failed step shows a message and stops; the finally block always reloads
    /// the file.
    /// </summary>
    private void transmitConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (!System.IO.File.Exists(Properties.Settings.Default.FileOpened))
      {
        transmitConfigurationToolStripMenuItem.Enabled = false;
        return;
      }

      try
      {
        // Build date used when the file has no startdate line.
        DateTime Build = DateTime.Now.Date.AddYears(-5);
        // These locals hide the fields of the same name; the fields are refilled by LoadFile in
        // the finally block.
        Dictionary<UInt32, byte> Repeater = new Dictionary<UInt32, byte>();
        Dictionary<UInt32, UInt16> Module = new Dictionary<UInt32, UInt16>();
        UInt32 ReceiverID = 0;
        UInt16 ConfigurationCheckAdr = 0;

        Cursor = Cursors.WaitCursor;
        // Keeps eINF replies from changing the repeater table during the transfer; the finally
        // block lifts the block.
        this.Prevent_UpdateReceiverRegisteredRepeaterSystemnumber_Time = DateTime.Now.AddMinutes(5);
        Thread.Sleep(1500);

        #region Read File
        // Empties grid and fields first, so no stale rows remain after the reload.
        Clear();

        System.IO.Stream str = System.IO.File.Open(Properties.Settings.Default.FileOpened, System.IO.FileMode.Open);
        using (System.IO.StreamReader myFile = new System.IO.StreamReader(str))
        {
          String myString = myFile.ReadToEnd();

          foreach (String line in myString.Split(new String[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
          {
            try
            {
              if (line.StartsWith("\t-------------- "))
                break;

              if (line.ToLower().StartsWith("startdate"))
              {
                // "startdate" is 9 characters; the rest is trimmed of spaces, dashes and equal
                // signs and parsed with the current culture, so "StartDate = <date>" parses just
                // the date.
                if (!DateTime.TryParse(line.Substring(9).TrimStart(new char[] { ' ', '-', '=' }), out Build))
                {
                  Build = DateTime.Now.Date.AddYears(-5);
                  MessageBox.Show(language.ParseStartDateFailed + Build.ToShortDateString(), language.Load + " " + System.IO.Path.GetFileName(Properties.Settings.Default.FileOpened), MessageBoxButtons.OK, MessageBoxIcon.Error);
                  // Stops the transfer before anything is sent; the finally block still reloads
                  // the file.
                  return;
                }
                continue;
              }

              String[] split = line.Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
              if (split.Length < 2)
                continue;

              UInt32 ts = Global.StringToSeriennummer(split[0]);
              if (ts == 0)
                continue;
              if (((ts & 0xF0000000) == 0x80000000) && (split.Length > 1))
              {
                if (split.Length == 2)
                  Global.debug("Warning: Label for " + split[0] + " is missing", false);
                byte repeaternummer;
                if (!Byte.TryParse(split[1], out repeaternummer))
                  continue;
                if (repeaternummer == 0)
                {
                  ReceiverID = ts;
                }
                else
                {
                  Repeater.Add(ts, repeaternummer);
                }
              }
              else
              {
                Module.Add(ts, 0);
              }
            }
            catch (Exception ex)
            {
              Global.debug(ex);
            }
          }
        }
        str.Close();
        #endregion Read File

        #region Prepare Configuration

        // Packs the date into 16 bits: day in bits 0..4, month in bits 5..8, years since 2000 from
        // bit 9. Example: day 15, month 6, year offset 21 gives 15 + 192 + 10752 = 10959.
        UInt16 BuildDate = (UInt16)(Build.Day + Build.Month * 32 + (Build.Year - 2000) * 512);

        UInt16 NvValue;
        // NV word 6 is read over the transceiver channel; a nonzero value is written back as 0,
        // followed by a 4.5 s wait. A failed read stops the transfer.
        if (Ttp.ReadNV(0, 6, out NvValue, ref ReceiverID, Class_TTP.KANAL.TRANSCEIVER, true))
        {
          if (NvValue != 0)
          {
            Ttp.WriteNV(0, 6, ref ReceiverID, Class_TTP.KANAL.TRANSCEIVER, true);

            Thread.Sleep(4500);
          }
        }
        else
        {
          MessageBox.Show(language.TTR_SetReceiverModeFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        // Number of tries for the clear sequence below.
        byte maxCount = 3;

        // Adr. 79 = 2;
        while (true)
        {
          // Writes 2 to register 79 without checking the result; the try only counts as done when
          // the reset succeeds and the words at 200 and 3000 read back 0.
          Ttp.DBW(ReceiverID, 79, new UInt16[] { 2 }, 1, false);

          Thread.Sleep(1000);

          if (Ttp.Reset(ReceiverID, true))
          {
            UInt16[] Rereg, Reconfig;
            if (Ttp.DBR(ReceiverID, 1, 200, out Rereg))
            {
              if (Rereg[0] == 0)
              {
                if (Ttp.DBR(ReceiverID, 1, 3000, out Reconfig))
                {
                  if (Reconfig[0] == 0)
                  {
                    break;
                  }
                }
              }
            }
          }

          maxCount--;
          if (maxCount == 0)
          {
            MessageBox.Show(language.TTR_ClearFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
        }

        // Repeater-Konfiguration schreiben
        foreach (UInt32 Key in Repeater.Keys)
        {
          byte repeaterNumber = Repeater[Key];
          // Repeater n uses the slot at 995 + n * 5, so repeater 1 writes at 1000 and repeater 7
          // at 1030, the slots UpdateReceiverRegisteredRepeaterSystemnumber scans: serial low,
          // serial high, n, 0, then the build date at base + 4.
          if (!Ttp.DBW(ReceiverID, (UInt16)(995 + repeaterNumber * 5), new UInt16[] { (UInt16)Key, (UInt16)(Key >> 16), repeaterNumber, 0 }, 3, true)
              || !Ttp.DBW(ReceiverID, (UInt16)(999 + repeaterNumber * 5), new UInt16[] { BuildDate }, 3, true))
          {
            MessageBox.Show(language.TTR_RepeaterConfigFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
          }
          // The first written entry with a nonzero low serial word is polled after the reset
          // below.
          if ((ConfigurationCheckAdr == 0) && ((UInt16)Key != 0))
            ConfigurationCheckAdr = (UInt16)(995 + repeaterNumber * 5);

          UInt32 Serial = Key;
          // The result of this NV write is not checked.
          Ttp.WriteNV(repeaterNumber, 6, ref Serial, Class_TTP.KANAL.TRANSCEIVER, true);
        }

        // Modul-Konfiguration schreiben
        {
          byte countModul = 0, countGeraet = 0;

          foreach (UInt32 Key in Module.Keys)
          {
            // The top nibble decides the table: 0 goes to the table at 200 with 10 words per
            // entry, 6 to the table at 3000 with 20 words per entry; other values are not written.
            // Example: the third nibble-0 module (countModul 2) puts its serial at 220 and 221 and
            // the build date at 227.
            byte Selektor = (byte)(Key >> 28);

            if (Selektor == 0)
            {
              if (!Ttp.DBW(ReceiverID, (UInt16)(200 + countModul * 10), new UInt16[] { 
          (UInt16)Key, (UInt16)(Key >> 16)}, 3, true))
              {
                MessageBox.Show(language.TTR_ModuleConfigFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
              }

              // Zeitstempel für alle
              if (!Ttp.DBW(ReceiverID, (UInt16)(207 + countModul * 10), new UInt16[] { BuildDate }, 3, true))
              {
                MessageBox.Show(language.TTR_ModuleConfigFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
              }

              if ((ConfigurationCheckAdr == 0) && ((UInt16)Key != 0))
                ConfigurationCheckAdr = (UInt16)(200 + countModul * 10);

              countModul++;
            }
            else if (Selektor == 6)
            {
              if (!Ttp.DBW(ReceiverID, (UInt16)(3000 + countGeraet * 20), new UInt16[] { 
        (UInt16)Key, (UInt16)(Key >> 16), BuildDate }, 3, true))
              {
                MessageBox.Show(language.TTR_ModuleConfigFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
              }

              if ((ConfigurationCheckAdr == 0) && ((UInt16)Key != 0))
                ConfigurationCheckAdr = (UInt16)(3000 + countGeraet * 20);

              countGeraet++;
            }
          }
        }

        // Backup
        {
          // Reset des Empfängers
          Ttp.DBW(ReceiverID, 79, new UInt16[] { 1 }, 1, false);

          // Reset abwarten
          if (ConfigurationCheckAdr != 0)
          {
            // The reset is retried at once, up to 10 times, without a pause.
            int cnt = 0;

            while (true)
            {
              if (Ttp.Reset(ReceiverID, true))
                break;

              cnt++;
              if (cnt == 10)
              {
                MessageBox.Show(language.TTR_BackupFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
              }
            }

            // Empfänger noch nicht bereit für Dialog

            cnt = 0;
            while (true)
            {
              UInt16[] data;

              // Waits until the first written entry reads back nonzero, at most 10 reads.
              if (Ttp.DBR(ReceiverID, 1, ConfigurationCheckAdr, out data))
              {
                if (data[0] != 0)
                  break;
              }

              cnt++;
              if (cnt == 10)
              {
                MessageBox.Show(language.TTR_BackupFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
              }
            }
          }
          // set RTC
          {
            DateTime now = DateTime.UtcNow;
            // The time is stored in 2-second steps so a day fits 16 bits (86400 / 2 = 43200); the
            // date uses the same packing as BuildDate. A failure is only reported.
            if (!Ttp.DBW(ReceiverID, 6, new UInt16[] {(UInt16)(now.TimeOfDay.TotalSeconds / 2.0)
                                                , (UInt16)(now.Day + now.Month * 32 + (now.Year - 2000) * 512)}, 3, true))
            {
              MessageBox.Show(language.TTR_SetRtcFailed, language.TTR_Übertragungsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
          }
        }
        #endregion Prepare Configuration
      }
      finally
      {
        // Runs on every exit, including the early returns: restores the cursor, lifts the block
        // set at the start and rebuilds grid and fields from the file.
        Cursor = Cursors.Default;
        this.Prevent_UpdateReceiverRegisteredRepeaterSystemnumber_Time = DateTime.MinValue;
        this.LoadFile(Properties.Settings.Default.FileOpened);
      }
    }

    /// <summary>
    /// Counts the received slots in a route's window, 0..FENSTERGROESSE.
    /// </summary>
    private int SequenceOk(ModulValues modul, byte route)
    {
      int SequenceAnzahl = 0;

      for (int i = 0; i < FENSTERGROESSE; i++)
      { 
        if (modul.SequenceOk[route, i])
          SequenceAnzahl++;
      }

      return SequenceAnzahl;
    }

    /// <summary>
    /// Drops the oldest slot 0; the newest slot keeps its old value until the caller sets it.
    /// </summary>
    private void SequenceShift(ModulValues modul, byte route)
    {
      for (int i = 0; i < (FENSTERGROESSE - 1); i++)
      { 
        modul.SequenceOk[route, i] = modul.SequenceOk[route, i + 1];
      }
    }

    /// <summary>
    /// Saves the chosen path as the last opened file only when loading succeeded.
    /// </summary>
    private void loadToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OpenFileDialog o = new OpenFileDialog();
      o.Filter = language.Modulliste + " (*.txt)|*.txt";

      if (o.ShowDialog() == DialogResult.Cancel)
        return;

      if (LoadFile(o.FileName))
      { 
        Properties.Settings.Default.FileOpened = o.FileName;
        Properties.Settings.Default.Save();
      }
    }

    /// <summary>
    /// Stops the worker loop and closes the device port.
    /// </summary>
    private void Form_Main_FormClosing(object sender, FormClosingEventArgs e)
    {
      mBreak = true;
      Ttp.PortClose();
    }

    /// <summary>
    /// A right-click on a header prepares the context menu for that column: columns 1 and 9 offer
    /// only "clear column", a repeater column also lists the numbers no repeater targets, but only
    /// if a repeater currently reports that column's number, else no menu appears. A right-click on
    /// a row selects it and offers the operation-mode items. A left click shows nothing; other
    /// buttons show the menu as last prepared.
    /// </summary>
    private void dataGridView_Main_MouseClick(object sender, MouseEventArgs e)
    {
      try
      {
        DataGridView.HitTestInfo clickLocation = dataGridView_Main.HitTest(e.X, e.Y);
        SelectedColumn = 0;

        if (e.Button == MouseButtons.Right)
        {
          if (clickLocation.RowIndex < 0)
          {
            Boolean match = false;

            SelectedColumn = (byte)clickLocation.ColumnIndex;

            toolStripComboBox_RepNum.Visible = true;
            toolStripComboBox_RepNum.Text = language.RepNumSelect;
            operationModeToolStripMenuItem.Visible = false;
            toolStripComboBox_RepNum.Items.Clear();

            ToolStripMenuItem_ClearColumn.Tag = SelectedColumn;
            ToolStripMenuItem_ClearColumn.Visible = true;

            // The configurator and receiver columns have no repeater number to change.
            if ((SelectedColumn == 1) || (SelectedColumn == 9))
            {
              toolStripComboBox_RepNum.Visible = false;
            }
            else
            {
              // Index 0 is never offered; numbers 1..7 stay free unless some repeater targets
              // them. A right-click on the column 0 header finds no repeater with number -1 and
              // returns without a menu.
              Boolean[] free = new Boolean[] { true, true, true, true, true, true, true, true };
              foreach (RepeaterValues RepeaterDatas in Repeater.Values)
              {
                free[RepeaterDatas.SollRepNum] = false;
                if (RepeaterDatas.IstRepNum == (SelectedColumn - 1))
                  match = true;
              }
              if (!match)
                return;

              for (int i = 0; i < 7; i++)
              {

                if (free[i + 1])
                  toolStripComboBox_RepNum.Items.Add(i + 1);
              }
            }
          }
          else if (clickLocation.RowIndex < dataGridView_Main.Rows.Count)
          {
            toolStripComboBox_RepNum.Visible = false;
            operationModeToolStripMenuItem.Visible = true;

            dataGridView_Main.ClearSelection();
            dataGridView_Main.Rows[clickLocation.RowIndex].Selected = true;

            ToolStripMenuItem_ClearColumn.Visible = false;
          }
        }
        else if (e.Button == MouseButtons.Left)
        {
          return;
        }
        contextMenuStrip_Configurator.Show(Cursor.Position);
      }
      catch (Exception ex)
      { 
        Global.debug(ex);
      }
    }

    private void runToolStripMenuItem_Click(object sender, EventArgs e)
    {
      SetModulRun(true);
    }

    /// <summary>
    /// Waits for confirmation through Form_Press_GO.GetGo, then, if the configurator sits on the
    /// selected module, calls SetOPRMode with 0 and 0 and signals success; a failed switch shows an
    /// error.
    /// </summary>
    private void stopToolStripMenuItem_Click(object sender, EventArgs e)
    {
      UInt32 seriennummer = 0;
      Class_TTP.KANAL Kanal = Class_TTP.KANAL.INDUKTIVSCHNITTSTELLE;

      if (!Form_Press_GO.GetGo(Ttp, ""))
        return;

      if (Ttp.configuratorIsPlacedOnNode(GetSelectedSerialNumber(), true))
      {
        if (!Ttp.SetOPRMode(0, 0, ref seriennummer, Kanal, true))
        {
          MessageBox.Show(language.Umschaltung_fehlgeschlagen + "\n\r" + language.Configurator_Platziert, language.Kommunikationsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return;
        }

        Ttp.SignalState(true);
      }
    }

    /// <summary>
    /// Maps the selected row back to its serial by key position; 0 when no row is selected.
    /// </summary>
    private UInt32 GetSelectedSerialNumber()
    {
      if (dataGridView_Main.SelectedRows.Count < 1)
        return 0;

      return Module.Keys.ToArray()[dataGridView_Main.SelectedRows[0].Index];
    }

    /// <summary>
    /// Switches the selected module's operating mode: optionally waits for confirmation, checks
    /// that the configurator sits on the module, sends SetOPRMode with the install interval times
    /// 60 and mode 0x04, then writes the start date. Example: interval index 3 sends 180.
    /// </summary>
    private void SetModulRun(Boolean GoButton = true)
    {
      if (dataGridView_Main.SelectedRows.Count == 0)
        return;

      UInt32 seriennummer = 0;
      if (GoButton)
        if (!Form_Press_GO.GetGo(Ttp, ""))
          return;

      Class_TTP.KANAL Kanal = Class_TTP.KANAL.INDUKTIVSCHNITTSTELLE;
      if (Ttp.configuratorIsPlacedOnNode(GetSelectedSerialNumber(), true))
      {
        if (!Ttp.SetOPRMode((UInt16)(InbetriebnahmeStunden * 60), 0x04, ref seriennummer, Kanal, true))
        {
          MessageBox.Show(language.Umschaltung_fehlgeschlagen + "\n\r" + language.Configurator_Platziert, language.Kommunikationsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
          Ttp.SignalState(false);

          return;
        }

        setStartDate(seriennummer, Kanal);

        Ttp.SignalState(true);
      }
    }

    /// <summary>
    /// Keeps a start date already stored in NV 8 when it is above 5120, the packed value for year
    /// offset 10 with day and month 0; otherwise, or when the read fails, writes today's UTC date
    /// packed like BuildDate to NV 8 and 0 to NV 9.
    /// </summary>
    private void setStartDate(UInt32 seriennummer, Class_TTP.KANAL kanal)
    {
      UInt16 StartDate, Adr;

      // Check if Startdate is 2010 or later:
      Adr = 8;
      if (Ttp.ReadNV(0, Adr, out StartDate, ref seriennummer, Class_TTP.KANAL.INDUKTIVSCHNITTSTELLE, true))
      {
        if (StartDate > ((2010 - 2000) * 512))
          return;
      }

      DateTime now = DateTime.UtcNow;
      StartDate = (UInt16)(now.Day + now.Month * 32 + (now.Year - 2000) * 512);
      
      Ttp.WriteNV(StartDate, 8, ref seriennummer, kanal, true);
      Adr = 9;
      Ttp.WriteNV(0, Adr, ref seriennummer, kanal, true);
    }
    #region toolStripComboBox_Inbetriebnahmeintervall
    /// <summary>
    /// The combo index itself is the value; indexes below 1 give 1.
    /// </summary>
    public int InbetriebnahmeStunden
    {
      get
      {
        if (toolStripComboBox_Inbetriebnahmeintervall.SelectedIndex < 1)
          return 1;
        return toolStripComboBox_Inbetriebnahmeintervall.SelectedIndex;
      }
    }

    /// <summary>
    /// Index 0 is moved to 1, which raises this handler again with 1, and that second call saves
    /// the setting and closes the menu.
    /// </summary>
    private void toolStripComboBox_Inbetriebnahmeintervall_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (toolStripComboBox_Inbetriebnahmeintervall.SelectedIndex == 0)
      {
        toolStripComboBox_Inbetriebnahmeintervall.SelectedIndex = 1;
      }
      else
      {
        Properties.Settings.Default.InstallIntervall = toolStripComboBox_Inbetriebnahmeintervall.SelectedIndex;
        Properties.Settings.Default.Save();
        modusToolStripMenuItem.HideDropDown();
      }
    }

    /// <summary>
    /// Same handling as the install interval: index 0 is moved to 1 before it is saved.
    /// </summary>
    private void toolStripComboBox_Monitoring_interval_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (toolStripComboBox_Monitoring_interval.SelectedIndex == 0)
      {
        toolStripComboBox_Monitoring_interval.SelectedIndex = 1;
      }
      else
      {
        Properties.Settings.Default.MonitoringIntervall = toolStripComboBox_Monitoring_interval.SelectedIndex;
        Properties.Settings.Default.Save();
        modusToolStripMenuItem.HideDropDown();
      }
    }
    #endregion toolStripComboBox_Inbetriebnahmeintervall

    /// <summary>
    /// Recolours every route of every module, so cells turn yellow and red with age even when no
    /// telegram arrives, then sends an ecINF request addressed to UInt32.MaxValue; eINF replies
    /// arrive through eInfData.
    /// </summary>
    private void timer_Check_Tick(object sender, EventArgs e)
    {
      foreach (ModulValues Module in this.Module.Values)
      {
        for(byte i = 0; i < 8; i++)
          SetModulColor(Module, i);
      }
      Ttp.SendMessageRF(Class_TTP.PTYPE.ecINF, UInt32.MaxValue, 0, 0xFF, false);
    }

    /// <summary>
    /// Gives the repeater currently shown in the selected column the chosen target number: updates
    /// the receiver table, sends ecNVW to the repeater and records the number in the loaded file.
    /// </summary>
    private void toolStripComboBox_RepNum_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Only repeater columns 2..8 are handled.
      if ((SelectedColumn < 2) || (SelectedColumn > 8))
        return;

      UInt32 Seriennummer = 0;
      foreach (UInt32 Key in Repeater.Keys)
      {
        if (Repeater[Key].IstRepNum == (SelectedColumn - 1))
          Seriennummer = Key;
      }
      if (Seriennummer == 0)
        return;

      Repeater[Seriennummer].SollRepNum = Convert.ToByte(toolStripComboBox_RepNum.SelectedItem);

      UpdateReceiverRegisteredRepeaterSystemnumber(Seriennummer);
      
      Ttp.SendMessageRF(Class_TTP.PTYPE.ecNVW, Seriennummer, Repeater[Seriennummer].SollRepNum, 0x86, true);
      // Set after the table update, which may already have cleared it, so the next eINF reply
      // checks the table again.
      Repeater[Seriennummer].Check1000 = true;
      ChangeRepeaterNumberInLastLoadedFile(Seriennummer, Repeater[Seriennummer].SollRepNum);

      contextMenuStrip_Configurator.Hide();
    }

    /// <summary>
    /// Polls the receiver: the table at 200 for nibble-0 modules, the table at 3000 for nibble-5
    /// and nibble-6 modules, then the repeater signal words, and fills the Receiver column,
    /// tooltip, colour and the module's Receiver values.
    /// </summary>
    private void timer_ReadReceiver_Tick(object sender, EventArgs e)
    {
      if (ReceiverID == 0)
      {
        Global.debug("Receiver not known", false);
        return;
      }

      byte countError = 0, zeroCount = 0;

      try
      {
        UInt16[] result;
        byte[] anzahlModuleRep = new byte[8];
        foreach (UInt32 serial in Module.Keys)
        {
          // Counts modules per top nibble, telling each loop how many entries it still has to
          // find.
          anzahlModuleRep[serial >> 28]++;
        }
        Global.debug("Found 0er: " + anzahlModuleRep[0], false);


        #region Liest Module FIFO9
        UInt16 adr = 200;
        // Steps 10 words from 200 until every module is found, 3 reads fail, 1000 is reached or 4
        // empty serials follow each other. A failed read does not advance adr, so the same address
        // is retried.
        while ((anzahlModuleRep[0] > 0) && (countError < 3) && (adr < 1000) && (zeroCount < 4))
        {
          if (Ttp.DBR(ReceiverID, 7, adr, out result))
          {
            UInt32 seriennummer = (UInt32)(result[0] + result[1] * 0x10000);
            Global.debug("Receiver: Read sernum " + Global.SeriennummerToString(seriennummer, false) + " @ " + adr, false);

            if (seriennummer == 0)
              zeroCount++;
            else
              zeroCount = 0;
            
            if (Module.ContainsKey(seriennummer))
            {
              anzahlModuleRep[0]--;
              Global.debug("Receiver: Sernum " + Global.SeriennummerToString(seriennummer, false) + " found. Searching " + anzahlModuleRep[0] + " more modules", false);

              DataGridViewRow row = dataGridView_Main.Rows[Module.Keys.ToList().IndexOf(seriennummer)];
              // Word 5 counts 2-second steps since midnight UTC: 1800 means 3600 s, 01:00:00 UTC
              // today, shown in local time.
              row.Cells["Column_Receiver"].Value = (DateTime.UtcNow.Date + TimeSpan.FromSeconds(result[5] * 2.0)).ToLocalTime().TimeOfDay.ToString();
              row.Cells["Column_Receiver"].ToolTipText = language.SignalQuality + "\t\t= " + result[2] + Environment.NewLine
                                                        + language.TransmissionQuality + "\t= " + result[3] + Environment.NewLine
                                                        + language.Battery + "\t\t\t= " + result[4] + Environment.NewLine
                                                        + language.Value + "\t\t\t= " + (Int16)result[6];

              // Called before the Receiver values are stored; it takes its numbers back out of the
              // tooltip just written.
              SetReceiverColor(row);
              Module[seriennummer].Receiver.SignalQuality = (byte)result[2];
              Module[seriennummer].Receiver.TransmissionQuality = (byte)result[3];
              Module[seriennummer].Receiver.Battery = (byte)result[4];
              Module[seriennummer].Receiver.Value = (Int16)result[6];
            }
            else
            {
              Global.debug("Receiver: Sernum " + Global.SeriennummerToString(seriennummer, false)  + " not found @ " + adr, false);
              
              String text = "search " + seriennummer + " in ";
              foreach(UInt32 _key in Module.Keys)
                text += _key + "\t";
              
              Global.debug(text, false);
            }
            adr += 10;

            this.ReceiverLastActionTime = DateTime.Now;
          }
          else
          {
            countError++;
            Global.debug("Receiver: Failed read Adr. " + adr, false);
          }
        }
        #endregion Liest Module FIFO9

        Global.debug("Left 0er: " + anzahlModuleRep[0] + " ErrCnt: " + countError + " Zeros: " + zeroCount, false);

        #region Liest Module FIFO11
        // Counters restart, so the status colour at the end reflects only this second loop.
        countError = 0;
        zeroCount = 0;
        adr = 3000;
        // Same scan with 20-word entries from 3000 up to 5000; serial in words 0 and 1, the
        // qualities, battery, time and value in words 4..8.
        while (((anzahlModuleRep[5] + anzahlModuleRep[6]) > 0) && (countError < 3) && (adr < 5000) && (zeroCount < 4))
        {
          if (Ttp.DBR(ReceiverID, 9, adr, out result))
          {
            UInt32 seriennummer = (UInt32)(result[0] + result[1] * 0x10000);

            if (seriennummer == 0)
              zeroCount++;
            else
              zeroCount = 0;

            if (Module.ContainsKey(seriennummer))
            {
              // The nibble-5 count is used up first, then the nibble-6 count.
              if (anzahlModuleRep[5] > 0)
                anzahlModuleRep[5]--;
              else
                anzahlModuleRep[6]--;

              DataGridViewRow row = dataGridView_Main.Rows[Module.Keys.ToList().IndexOf(seriennummer)];
              row.Cells["Column_Receiver"].Value = (DateTime.UtcNow.Date + TimeSpan.FromSeconds(result[7] * 2.0)).ToLocalTime().TimeOfDay.ToString();
              row.Cells["Column_Receiver"].ToolTipText = language.SignalQuality + "\t\t= " + result[4] + Environment.NewLine
                                                        + language.TransmissionQuality + "\t= " + result[5] + Environment.NewLine
                                                        + language.Battery + "\t\t\t= " + result[6] + Environment.NewLine
                                                        + language.Value + "\t\t\t= " + (Int16)result[8];

              SetReceiverColor(row);
              Module[seriennummer].Receiver.SignalQuality = (byte)result[4];
              Module[seriennummer].Receiver.TransmissionQuality = (byte)result[5];
              Module[seriennummer].Receiver.Battery = (byte)result[6];
              Module[seriennummer].Receiver.Value = (Int16)result[8];
            }
            adr += 20;

            this.ReceiverLastActionTime = DateTime.Now;
          }
          else
          {
            countError++;
          }
        }
        #endregion Liest Module FIFO11


        #region Liest Repeater Info
        for(int repPlace = 0; repPlace < 7; repPlace++)
        {
          // One word per repeater place at 15 + place * 8: place 2 reads address 31 for repeater
          // 3.
          if (Ttp.DBR(ReceiverID, 1, (UInt16)(15 + repPlace * 8), out result))
          {
            // Matched on the reported number, as in SetRepeaterInfo.
            RepeaterValues rinfo = Repeater.FirstOrDefault(x => x.Value.IstRepNum == (repPlace + 1)).Value;
            if (rinfo != null)
            {
              rinfo.Signal = (byte)result[0];
              SetRepeaterInfo((byte)(repPlace + 1));
            }
          }
        }
        #endregion Liest Repeater Info
        if (this.ReceiverLastActionTime != DateTime.MinValue)
          toolStripStatusLabel_LastAct.Text = language.Zuletzt_gesehen + this.ReceiverLastActionTime.ToString("HH:mm:ss");

        // Red when the 3000-table loop ended on three failed reads.
        toolStripStatusLabel_LastAct.BackColor = (countError == 3) ? Color.Red : SystemColors.Control;
      }
      catch (Exception ex)
      {
        Global.debug(ex);
      }

    }

    /// <summary>
    /// Colours the receiver cell from its text and tooltip: the cell holds only a time, so TryParse
    /// dates it today, and a time later than now gives a negative age that counts as fresh. Each
    /// tooltip line is "label = value" and the value starts 2 characters after '=', so "= 73" gives
    /// 73, a yellow transmission index. The battery index is always 0.
    /// </summary>
    private void SetReceiverColor(DataGridViewRow row)
    {
      DateTime tim;
      if (!DateTime.TryParse((String)row.Cells["Column_Receiver"].Value, out tim))
        return;

      Double MinutenVerstrichen = (DateTime.Now - tim).TotalMinutes;

      String[] tt = row.Cells["Column_Receiver"].ToolTipText.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
      byte SignalQualität = Byte.Parse(tt[0].Substring(tt[0].IndexOf('=') + 2));
      byte TransmissionQuality = Byte.Parse(tt[1].Substring(tt[1].IndexOf('=') + 2));
      byte Batteriespannung = Byte.Parse(tt[2].Substring(tt[2].IndexOf('=') + 2));

      byte ZeitIndex = (MinutenVerstrichen < MonitoringInterval[0]) ? (byte)0 : ((MinutenVerstrichen < MonitoringInterval[1]) ? (byte)1 : (byte)2);
      byte SignalIndex = (SignalQualität > 50) ? (byte)0 : ((SignalQualität > 25) ? (byte)1 : (byte)2);
      // Transmission above 80 is green, above 60 yellow, otherwise red.
      byte TransmissionIndex = (TransmissionQuality > 80) ? (byte)0 : ((TransmissionQuality > 60) ? (byte)1 : (byte)2);
      byte BatteriespannungIndex = 0;

      int index = Math.Max(Math.Max(ZeitIndex, SignalIndex), Math.Max(TransmissionIndex, BatteriespannungIndex));

      row.Cells["Column_Receiver"].Style.BackColor = new Color[]{Color.Green,  
                                                        Color.Yellow,
                                                        Color.Red}[index];
    }

    /// <summary>
    /// Age limits in minutes for green and yellow: index 1 gives 2 and 3, any other index 9 and
    /// 13.5. A new array is built on every call.
    /// </summary>
    private double[] MonitoringInterval
    {
      get
      {
        if (toolStripComboBox_Monitoring_interval.SelectedIndex == 1)
          return new double[]{2.0, 3.0};

        return new double[]{9.0, 13.5};
      }
    }

    /// <summary>
    /// The TTP port is closed while the firmware dialog runs with the same port name and reopened
    /// after it closes, even if the dialog throws.
    /// </summary>
    private void firmwareConfiguratorToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Form_FirmwaredownloadTTx newForm = new Form_FirmwaredownloadTTx(Form_FirmwaredownloadTTx.TTTyp.TTP, Ttp.PortName);

      Ttp.PortClose();
      
      try
      {
        newForm.ShowDialog();
      }
      catch (Exception ex)
      {
        Global.debug(ex);
      }

      Ttp.PortOpen(Ttp.PortName);
    }
  }
}
