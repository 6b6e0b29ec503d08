/*
 * Event arguments with a settable Cancel flag for handlers.
 */
using System;

namespace Calratec.CandideUI;

public class CancellableEventArgs : EventArgs
{
    public bool Cancel { get; set; }
}
