/*
 * Terminate reports success through ec, sets IsTerminated, then raises OnTerminated for any
 * subscribers.
 */
using System;
using Drasazo;
namespace TordeTra.Shared.Interop
{
	public class ManagedAssemblyTerminator : BaseInterfaceImpl, IManagedAssemblyTerminator
	{
		public ManagedAssemblyTerminator() : base(false) { }

		public void Terminate(out Errc ec)
		{
			ec = PlatformException.MakeError(PlatformException.Errors.success);
			IsTerminated = true;
			OnTerminated?.Invoke();
		}

		public event Action? OnTerminated;
		public bool IsTerminated { get; private set; }
	}
}
