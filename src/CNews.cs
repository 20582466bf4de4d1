/// <summary>
/// Serializable record of a news item: topic, description and button label and link.
/// </summary>
[System.Serializable]
public class CNews
{
	public string topic;

	public string description;

	public string buttonLabel;

	public string buttonLink;
}
