/// <summary>
/// Describes one object to spawn: its prefab, local position, Euler rotation, scale defaulting to
/// (1,1,1), its kind, and a flag to skip it on dedicated servers.
/// </summary>
[System.Serializable]
public class CObjectInfo
{
	public UnityEngine.GameObject gameObject;
	
	public UnityEngine.Vector3 position;
	
	public UnityEngine.Vector3 rotation;
	
	public UnityEngine.Vector3 scale;
	
	public ObjectType type;
	
	public bool ignoreOnDedics;
	
	public CObjectInfo ()
	{
		scale = new UnityEngine.Vector3 (1, 1, 1);
		type = ObjectType.Normal;
	}
}
