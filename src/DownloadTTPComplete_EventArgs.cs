/*
 * Carries the outcome of a TTP download to event handlers: an error description and a button flag.
 */
using System;

namespace NortaRel
{
    public class DownloadTTPComplete_EventArgs : EventArgs
    {
        public string ErrorDescription;
        public bool Button;

        public DownloadTTPComplete_EventArgs(string errorDescription, bool button)
        {
            ErrorDescription = errorDescription;
            Button = button;
        }
    }
}
