// Stand-in for the outside engine Tanagra: ProgressEventArgs, a progress message of an engine command, and its handler.
using System;

namespace Tanagra.Utility
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);

    /// <summary>
    /// Type is the sending command's message type as a number.
    /// </summary>
    [Serializable]
    public class ProgressEventArgs : EventArgs
    {
        private readonly int type;
        private readonly string message;

        public ProgressEventArgs(int type, string message)
        {
            this.type = type;
            this.message = message;
        }

        public int Type
        {
            get { return type; }
        }

        public string Message
        {
            get { return message; }
        }
    }
}
