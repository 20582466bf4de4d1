/*
 * User is 0, so an unset Rank defaults to User, not Admin.
 */
using UnityEngine;

[System.Serializable]
public enum Rank
{
    User = 0,
    Admin = 1,
    Bot = 2
}
