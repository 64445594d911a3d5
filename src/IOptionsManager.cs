namespace alvoLin
{
	/// <summary>
	/// The settings store handed to the VNC client.
	/// </summary>
	public interface IOptionsManager
	{
	}
}
