// Stand-in for the UnluckAnimatedMesh asset (a mesh-frame animator; nothing is drawn here, so it only holds its switch).
using UnityEngine;

public class UnluckAnimatedMesh : MonoBehaviour
{
}
