/*
 * Carries one string of received data as an event's payload.
 */
using System;

namespace PyTutor.Shell
{
    public class DataRecievedEventArgs : EventArgs
    {
        public DataRecievedEventArgs(string data)
        {
            Data = data;
        }

        public string Data { get; private set; }
    }
}
