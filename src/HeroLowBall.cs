/*
 * Declares an empty serializable Unity component with no fields or behaviour.
 */
using UnityEngine;

[System.Serializable]
public class HeroLowBall : MonoBehaviour
{
}
