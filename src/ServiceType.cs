namespace alvoLin
{
	/// <summary>
	/// The kinds of service that can be discovered and published.
	/// </summary>
	public enum ServiceType
	{
		ServiceTypeSSH,
		ServiceTypeVNC,
		ServiceTypealvoLin
	}
}
