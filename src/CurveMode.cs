/*
 * Curve input schemes, mouse or Q/E keys, each with a reversed variant.
 */
using UnityEngine;

public enum CurveMode {
	Mouse = 0,
	MouseReversed = 1,
	QE = 2,
	QEReversed = 3
}
