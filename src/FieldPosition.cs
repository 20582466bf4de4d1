/*
 * Field positions use the bit values 1, 2 and 4, with NULL as zero.
 */
using UnityEngine;

public enum FieldPosition {
	NULL = 0,
	GK = 1,
	DF = 2,
	AT = 4
}
