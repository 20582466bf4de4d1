/*
 * Holds a ban reason's admin name, user-visible name, mute flag and duration increase.
 */
using System;
[Serializable]
public class CBanReason {
	public string nameForAdmins;
	public string userVisibleName;
	public bool isMute;
	public int durationIncrease;
	public CBanReason() {
	}
}
