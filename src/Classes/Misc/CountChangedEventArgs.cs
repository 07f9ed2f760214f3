using System;

namespace IXRIVAN.Classes.Misc
{
    public class CountChangedEventArgs : EventArgs
    {
        public int Count { get; }

        public CountChangedEventArgs(int count)
        {
            Count = count;
        }
    }
}
