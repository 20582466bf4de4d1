// Stand-in for the Unity engine: the uGUI namespaces. src/ only imports them, so each holds its base type alone.
namespace UnityEngine.UI
{
	// The base of UI drawables; nothing is drawn.
	public abstract class Graphic : EventSystems.UIBehaviour
	{
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
