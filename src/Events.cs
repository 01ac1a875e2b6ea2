/*
 * Declares two event delegate types that use the standard sender-and-EventArgs signature.
 */
using System;

namespace VelriRia
{
    public delegate void AddingNewEventHandler(Object sender, EventArgs e);

    public delegate void CancelNewEventHandler(Object sender, EventArgs e);
}
