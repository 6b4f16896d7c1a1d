namespace ELBEFEN
{
	/// <summary>
	/// Slots of the gui store that a window keeps busy.
	/// </summary>
	public enum GuiBusy
	{
		Load = 2
	}
}
