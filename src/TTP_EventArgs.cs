/*
 * Carries the serial port name of the TTP that was attached or detached.
 */
using System;

namespace NortaRel
{
    public class TTP_EventArgs : EventArgs
    {
        public string PortName;

        public TTP_EventArgs(string portName)
        {
            PortName = portName;
        }
    }
}
