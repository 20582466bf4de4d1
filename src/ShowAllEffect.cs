/*
 * Browses a set of effect prefabs. X steps the index forward and Z steps it back, each spawning
 * that prefab at the origin, C respawns the current one, and a GUIText shows the index and name.
 * Spawned objects are not kept, so each press adds another instance.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
[Serializable]
public class ShowAllEffect : MonoBehaviour {
	public string[] EffectName;
	public Transform[] Effect;
	public GUIText Text1;
	public int i;
	public ShowAllEffect() {
		EffectName = new String[]{
			"BlueBall", 
			"DeadBall", 
			"DeadExplode", 
			"ElementalArrow", 
			"ElementalArrow2", 
			"ElementalBal", 
			"ElementalBall2", 
			"ElementalBall3", 
			"ElementalBall4", 
			"Explode", 
			"Explode2", 
			"Explode3", 
			"Explode4", 
			"Explode5", 
			"Explode6", 
			"Explode7", 
			"Explode8", 
			"Explode9", 
			"Explode10", 
			"Explode11", 
			"FireBall", 
			"FlameEmission", 
			"Hole", 
			"IceBall", 
			"IceCloud", 
			"Kunai", 
			"Kunai2", 
			"Kunai3", 
			"Kunai4", 
			"Kunai5", 
			"LaserFire", 
			"LaserFire2", 
			"LightningArrow", 
			"LightningBall", 
			"LightningBall2", 
			"LightningRotateBall", 
			"MagicCircleExplode", 
			"MagicCircleRelease", 
			"MagicCube", 
			"PosionExplode", 
			"Portal", 
			"Portal2", 
			"RainBowExplode", 
			"RainBowExplode2", 
			"RuneOfMagicCircle", 
			"StarCore", 
			"StormCloud", 
			"Strom", 
			"SummonMagicCircle", 
			"SummonMagicCircle2", 
			"SummonMagicCircle3", 
			"Swamp"};
		// Prefab slots indexed in step with EffectName. The constructor only creates the empty
		// slots.
		Effect = new Transform[53];
	}
	public virtual void Start() {
		// Spawns the prefab at the starting index once when the scene begins.
		Transform obj = UnityEngine.Object.Instantiate(Effect[i], new Vector3(0,0,0), Quaternion.identity) as Transform;
	}
	public virtual void Update() {
		// Shows a one-based position, so i = 0 displays "1:BlueBall".
		Text1.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(i + 1, ":"), EffectName[i]);
		if (Input.GetKeyDown(KeyCode.Z)) {
			// The index wraps between 0 and 47, so Z pressed at 0 jumps to 47.
			if (i <= 0) i = 47; else i--;
			Transform obj1 = UnityEngine.Object.Instantiate(Effect[i], new Vector3(0,0,0), Quaternion.identity) as Transform;
		}
		if (Input.GetKeyDown(KeyCode.X)) {
			// X pressed at 47 wraps back to 0.
			if (i < 47) i++; else i = 0;
			Transform obj2 = UnityEngine.Object.Instantiate(Effect[i], new Vector3(0,0,0), Quaternion.identity) as Transform;
		}
		if (Input.GetKeyDown(KeyCode.C)) {
			Transform obj3 = UnityEngine.Object.Instantiate(Effect[i], new Vector3(0,0,0), Quaternion.identity) as Transform;
		}
	}
	public virtual void Main() {
	}
}
