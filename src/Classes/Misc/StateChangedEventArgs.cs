using System;
using IXRIVAN.Enum;

namespace IXRIVAN.Classes.Misc
{
    internal class StateChangedEventArgs : EventArgs
    {
        public DataLoadState State { get; }

        public StateChangedEventArgs(DataLoadState state)
        {
            State = state;
        }
    }
}
