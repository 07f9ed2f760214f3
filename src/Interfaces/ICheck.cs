/*
 * A check editor contract: Edit takes an item and its list position, and Save is raised with
 * CheckEventArgs.
 */
using System;
using IXRIVAN.Classes.Misc;

namespace IXRIVAN.Interfaces
{
    internal interface ICheck
    {
        void Edit(object item, int positionToEdit);
        event EventHandler<CheckEventArgs> Save;
    }
}
