namespace Galvitix.Core.Providers
{
	/// <summary>
	/// Base class for Provider framework
	/// </summary>
	internal abstract class ProviderBase
	{
		#region Protected

		/// <summary>
		/// Instantiates the Provider class.
		/// </summary>
		/// <remarks>
		/// Derived classes would implement the factory method create an instance of the requested type.
		/// </remarks>
		protected ProviderBase()
		{
			// nothing is done here; derived classes should create the instance to allow different constructor arguments
		}

		#endregion
	}
}
