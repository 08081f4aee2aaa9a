using System;

namespace NortaRel
{
    /// <summary>
    /// Occurs when a time consuming command cancelled. 
    /// </summary>
    internal class CancelException : Exception
    {
        /// <summary>
        /// Thrown to abort a long-running command when it is cancelled.
        /// </summary>
        public CancelException()
            : base()
        { }
    }
}
