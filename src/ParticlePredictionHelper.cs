/*
 * Lets a predicting client step these particle effects by hand instead of letting Unity run them.
 * When enabled, a client whose local player is on a team and has prediction on pauses the systems
 * and disables the emitters; everyone else plays them. FixedUpdate then advances each effect one
 * step manually, and for a spectating client it restores normal playback.
 */
using System;
using UnityEngine;
using Extensions = UnityScript.Lang.Extensions;

[Serializable]
public class ParticlePredictionHelper : MonoBehaviour
{
    public ParticleSystem[] particleSystemEffects;
    public ParticleEmitter[] particleEmitterEffects;

    public ParticlePredictionHelper()
    {
    }

    public virtual void OnEnable()
    {
        // This test matches the inner test in FixedUpdate, so the effects paused here are the ones
        // FixedUpdate steps by hand.
        if (Network.isClient && GameManager.instance && GameManager.instance.localPlayerIndex >= 0 &&
            GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec &&
            PredictionManager.instance.usePrediction)
        {
            var systemIndex = 0;
            while (systemIndex < Extensions.get_length(particleSystemEffects))
            {
                particleSystemEffects[systemIndex].Pause();
                systemIndex++;
            }

            var emitterIndex = 0;
            while (emitterIndex < Extensions.get_length(particleEmitterEffects))
            {
                particleEmitterEffects[emitterIndex].enabled = false;
                emitterIndex++;
            }
        }
        else
        {
            var systemIndex = 0;
            while (systemIndex < Extensions.get_length(particleSystemEffects))
            {
                particleSystemEffects[systemIndex].Play();
                systemIndex++;
            }

            var emitterIndex = 0;
            while (emitterIndex < Extensions.get_length(particleEmitterEffects))
            {
                particleEmitterEffects[emitterIndex].enabled = true;
                emitterIndex++;
            }
        }
    }

    public virtual void FixedUpdate()
    {
        // Skipped when PredictionManager exists and executeNonSimulatedFixedUpdate is false. The
        // inner test also requires PredictionManager, so with no manager nothing is stepped.
        if (!PredictionManager.instance || PredictionManager.instance.executeNonSimulatedFixedUpdate)
            if (Network.isClient && GameManager.instance && GameManager.instance.localPlayerIndex >= 0 &&
                GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec &&
                PredictionManager.instance && PredictionManager.instance.usePrediction)
            {
                // Every effect advances by this one step length, taken from
                // StaticVariables.UnscaledDeltaTimeOrPause.
                var deltaTime = StaticVariables.UnscaledDeltaTimeOrPause();
                var index = 0;
                while (index < Extensions.get_length(particleSystemEffects))
                {
                    particleSystemEffects[index].Pause();
                    // Simulate with restart false adds deltaTime to the current state, and
                    // withChildren true also steps sub-systems. The pauses around it keep the
                    // system from advancing on its own between fixed steps.
                    particleSystemEffects[index].Simulate(deltaTime, true, false);
                    particleSystemEffects[index].Pause();
                    index++;
                }

                index = 0;
                while (index < Extensions.get_length(particleEmitterEffects))
                {
                    // Each legacy emitter is enabled only for its Simulate call, then disabled
                    // again so it does not also emit by itself.
                    particleEmitterEffects[index].enabled = true;
                    particleEmitterEffects[index].Simulate(deltaTime);
                    particleEmitterEffects[index].enabled = false;
                    index++;
                }
            }

        // A spectating client gets normal playback. Paused systems resume and emitters are
        // re-enabled each fixed step, undoing the manual mode set while on a team.
        if (Network.isClient && GameManager.instance && GameManager.instance.localPlayerIndex >= 0 &&
            GameManager.instance.players[GameManager.instance.localPlayerIndex].team == Team.Spec)
        {
            var systemIndex = 0;
            while (systemIndex < Extensions.get_length(particleSystemEffects))
            {
                if (particleSystemEffects[systemIndex].isPaused) particleSystemEffects[systemIndex].Play();
                systemIndex++;
            }

            var emitterIndex = 0;
            while (emitterIndex < Extensions.get_length(particleEmitterEffects))
            {
                particleEmitterEffects[emitterIndex].enabled = true;
                emitterIndex++;
            }
        }
    }

    public virtual void Main()
    {
    }
}
