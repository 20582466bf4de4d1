using UnityEngine;

/// <summary>
/// Serialized error codes; only WWWFail exists, starting at 1.
/// </summary>
[System.Serializable]
public enum BASErrorCode {
	WWWFail = 1
}
