/*
 * Carries one debug text string to the handlers of a debug-print event.
 */
using System;

namespace NortaRel
{
    public class DebugPrint_EventArgs : EventArgs
    {
        public string Debugtext;

        public DebugPrint_EventArgs(string debugtext)
        {
            this.Debugtext = debugtext;
        }
    }
}
