using System;

namespace BRINELIX.Tools.Scanner
{
	/// <summary>
	/// CheckDisposed throws once disposed, while TryCheckDisposed reports it as a bool.
	/// </summary>
	public interface IDisposableObject : IDisposable
	{
		void CheckDisposed ();
		bool TryCheckDisposed ();

		event EventHandler ObjectDisposed;
		
	}
}
