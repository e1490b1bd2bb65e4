/*
 * Event arguments letting a handler request cancellation and supply a return value.
 */
using System;

namespace TordeTra.Shared.Services;

public class BeforeUnloadArgs : EventArgs
{
    public bool CancelRequested { get; set; }
    public string? ReturnValue { get; set; }
}
