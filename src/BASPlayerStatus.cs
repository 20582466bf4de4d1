/*
 * Player statuses. Online shares zero with None, so the two compare equal.
 */
using UnityEngine;

public enum BASPlayerStatus {
	None = 0,
	Online = None,
	Active = 1,
	Banned = 2,
	Confirmation = 3,
	Muted = 4
}
