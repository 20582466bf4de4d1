/*
 * Keeps legacy Animation and Animator playback at baseSpeed in real time by dividing by
 * Time.timeScale every frame.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationSpeedScale : MonoBehaviour
{
	public float baseSpeed = 1f;

	private Animation anim;

	private Animator animator;

	private bool hasAnimation;

	private bool hasAnimator;

	private AnimationState[] states;

	private int statesCount;

	private AnimationState animationState;

	public void Awake()
	{
		anim = GetComponent<Animation>();
		animator = GetComponent<Animator>();
		if (anim)
		{
			hasAnimation = true;
			// The states are cached once here, so clips added later are not rescaled.
			statesCount = anim.GetClipCount();
			if (statesCount > 0)
			{
				states = new AnimationState[statesCount];
				int index = 0;
				foreach (AnimationState state in anim)
				{
					if (index < statesCount)
					{
						states[index++] = state;
					}
				}
			}
		}
		if (animator)
		{
			hasAnimator = true;
		}
	}

	public void LateUpdate()
	{
		if (hasAnimation)
		{
			if (Network.isClient || (PredictionManager.instance && PredictionManager.instance.testSimulation))
			{
				// Legacy clips are rescaled only on a client or in test simulation, and only while
				// the local player is on a team other than spectators.
				if (GameManager.instance && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
				{
					for (int i = 0; i < statesCount; i++)
					{
						animationState = states[i];
						if (Time.timeScale > 0)
						{
							// Dividing cancels the global time scale: with baseSpeed 1 and
							// timeScale 0.5 the speed becomes 2, so the clip keeps its normal
							// real-time pace. A timeScale of 0 stops the clip instead of dividing
							// by zero.
							animationState.speed = baseSpeed / Time.timeScale;
						}
						else
						{
							animationState.speed = 0;
						}
					}
				}
			}
		}
		if (hasAnimator)
		{
			if (Time.timeScale > 0)
			{
				animator.speed = baseSpeed / Time.timeScale;
			}
			else
			{
				animator.speed = 0;
			}
		}
	}
}
