/// <summary>
/// Serializable record of a stream entry: its label, its link and a time value.
/// </summary>
[System.Serializable]
public class CStream
{
	public string label;

	public string link;

	public double time;
}
