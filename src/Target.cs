// attached to table/ball
using UnityEngine;

/// <summary>
/// Empty marker component; holds no data or behaviour.
/// </summary>
public class Target : MonoBehaviour {
}
