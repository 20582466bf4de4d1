/*
 * Holds a BASManager and hands every enumeration a new bq built over that same manager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Networking.Types;
using UnityEngine.UI;
using Open.Nat;

public partial class BASManager : MonoBehaviour {
	[Serializable]
	internal sealed partial class bp : Boo.Lang.GenericGenerator<WWW> {
		internal BASManager manager;

		public bp(BASManager self_) => manager = self_;

		public override IEnumerator<WWW> GetEnumerator() => new bq(manager);
	}
}
