namespace EVTADOR.Windows.Forms.Validation
{
	/// <summary>
	/// Which validators of a container a ContainerValidator checks.
	/// </summary>
	public enum ValidationDepth
	{
		/// <summary>Those of every control inside the container, however deep.</summary>
		All,
		/// <summary>Only those of the container's direct children.</summary>
		ContainerOnly
	}
}
