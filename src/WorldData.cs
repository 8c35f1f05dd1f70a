/// <summary>
/// A tile's X and Y together with the TileType status set on it.
/// </summary>
[System.Serializable]
public class WorldData
{
	public int X;
	public int Y;
	public TileType Status;

	public WorldData (int x, int y, TileType status)
	{
		X = x;
		Y = y;
		Status = status;
	}
}
