/*
 * Carries one received message, together with its signal and background bytes, to event handlers,
 * and stamps it with the time in UTC.
 */
using System;

namespace NortaRel
{
    public class MessageReceived_EventArgs : EventArgs
    {
        public byte[] Message;     
        public byte Signal;
        public byte Background;

        private DateTime mTimeStamp;

        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
        }

        public MessageReceived_EventArgs(byte[] message, byte signal, byte background)
        {
            // The time is set once, when the object is constructed, and is read-only after that.
            mTimeStamp = DateTime.UtcNow;
            Message = message;
            Signal = signal;
            Background = background;
        }
    }
}
