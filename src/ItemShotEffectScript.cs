/*
 * Plays a particle trail that follows a ball for duration seconds after a shot. StartEffect
 * attaches the effect to a ball, restarts every particle system and emitter, and stores the ball's
 * velocity, position and rotation. Update follows the ball, counts the timer and calls StopEffect
 * when it runs out. When a client predicts with a local non-spectator player, the particles are
 * paused and advanced by hand in FixedUpdate, and the shop preview ball is driven by Move's own
 * drag, gravity and bounce simulation. During replays Update shifts particle time according to the
 * playback speed.
 */
using UnityEngine;

[System.Serializable]
public class ItemShotEffectScript : MonoBehaviour
{
    /// <summary>
    /// Seconds the effect runs before Update calls StopEffect.
    /// </summary>
    public float duration;
    public ParticleSystem[] particleSystemEffects;
    public ParticleEmitter[] particleEmitterEffects;
    [System.NonSerialized]
    public float timer;
    [System.NonSerialized]
    public GameObject ballObject;
    [System.NonSerialized]
    public Vector3 velocity;
    [System.NonSerialized]
    public Vector3 lastPosition;
    [System.NonSerialized]
    public Quaternion lastRotation;
    [System.NonSerialized]
    public bool doRotation = false;

    public ItemShotEffectScript()
    {

    }

    public virtual void Awake()
    {
        // On a dedicated server the child visuals are destroyed and both arrays are emptied, so
        // every particle loop in this class runs zero times.
        if (GlobalManager.instance.isDedicated)
        {
            for (var i = 0; i < transform.childCount; i++)
                Destroy(transform.GetChild(i).gameObject);
            particleSystemEffects = new ParticleSystem[0];
            particleEmitterEffects = new ParticleEmitter[0];
        }
    }

    public virtual void StartEffect(GameObject ballObject_)
    {
        ballObject = ballObject_;
        if (ballObject)
            transform.position = ballObject.transform.position;
        timer = 0;
        for (var i = 0; i < particleSystemEffects.Length; i++)
        {
            particleSystemEffects[i].Clear();
            particleSystemEffects[i].Play();
            particleSystemEffects[i].enableEmission = true;
        }
        for (var i = 0; i < particleEmitterEffects.Length; i++)
        {
            particleEmitterEffects[i].ClearParticles();
            particleEmitterEffects[i].enabled = true;
            particleEmitterEffects[i].emit = true;
        }
        velocity = ballObject.GetComponent<Rigidbody>().velocity;
        lastPosition = ballObject.transform.position;
        lastRotation = ballObject.transform.rotation;
        doRotation = false;
        // Under client prediction the systems are paused and the emitters disabled right after
        // starting, which leaves FixedUpdate to advance them step by step.
        if (Network.isClient && GameManager.instance && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
        {
            for (var i = 0; i < particleSystemEffects.Length; i++)
                particleSystemEffects[i].Pause();
            for (var i = 0; i < particleEmitterEffects.Length; i++)
                particleEmitterEffects[i].enabled = false;
        }
    }

    public virtual void StopEffect()
    {
        // Setting -1 stops Update from counting the timer.
        timer = -1f;
        for (var i = 0; i < particleSystemEffects.Length; i++)
        {
            particleSystemEffects[i].Stop();
            particleSystemEffects[i].enableEmission = false;
        }
        for (var i = 0; i < particleEmitterEffects.Length; i++)
            particleEmitterEffects[i].emit = false;
    }

    public virtual void FixedUpdate()
    {
        // Runs only when there is no PredictionManager or its executeNonSimulatedFixedUpdate flag
        // is set.
        if (!PredictionManager.instance || PredictionManager.instance.executeNonSimulatedFixedUpdate)
            if (Network.isClient && GameManager.instance && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
            {
                float delta = default(float);
                // The shop preview ball steps by StaticVariables.delta; other balls use
                // UnscaledDeltaTimeOrPause.
                if (ballObject == ShopManager.instance.previewBallObject)
                    delta = StaticVariables.delta;
                else
                    delta = StaticVariables.UnscaledDeltaTimeOrPause();
                for (var i = 0; i < particleSystemEffects.Length; i++)
                {
                    // Pausing before and after Simulate keeps each system frozen between manual
                    // steps. The true and false arguments include children and continue the effect
                    // instead of restarting it.
                    particleSystemEffects[i].Pause();
                    particleSystemEffects[i].Simulate(delta, true, false);
                    particleSystemEffects[i].Pause();
                }
                for (var i = 0; i < particleEmitterEffects.Length; i++)
                {
                    // Emitters are enabled only for the length of their Simulate call.
                    particleEmitterEffects[i].enabled = true;
                    particleEmitterEffects[i].Simulate(delta);
                    particleEmitterEffects[i].enabled = false;
                }
            }
    }

    public virtual void Update()
    {
        if (ballObject)
            transform.position = ballObject.transform.position;
        if (timer >= 0f)
            if (ShopManager.instance && ballObject == ShopManager.instance.previewBallObject)
                timer += StaticVariables.delta;
            else
                timer += StaticVariables.UnscaledDeltaTimeOrPause();
        // Once stopped, timer is -1, so for a positive duration this check stays false.
        if (timer >= duration)
            StopEffect();
        float delta = default(float);
        // Under the same prediction condition as StartEffect, the preview ball is driven by Move
        // instead of by physics, and the effect snaps to its new position.
        if (Network.isClient && GameManager.instance && GameManager.instance.localPlayerIndex >= 0 && GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec && PredictionManager.instance.usePrediction)
        {
            if (ballObject == ShopManager.instance.previewBallObject)
                Move(StaticVariables.delta, PredictionManager.instance.normalFixedDeltaTime);
            if (ballObject)
                transform.position = ballObject.transform.position;
            if (ballObject == ShopManager.instance.previewBallObject)
                delta = StaticVariables.delta;
            else
                delta = StaticVariables.UnscaledDeltaTimeOrPause();
        }
        else if (GameManager.instance)
            if (ballObject == ShopManager.instance.previewBallObject)
                if (GameManager.instance.isPaused)
                    if (!ReplayManager.instance.isPlaying)
                    {
                        Move(StaticVariables.delta, PredictionManager.instance.normalFixedDeltaTime);
                        if (ballObject)
                            transform.position = ballObject.transform.position;
                        int i;
                        for (i = 0; i < particleSystemEffects.Length; i++)
                            if (particleSystemEffects[i].isPlaying)
                            {
                                particleSystemEffects[i].Simulate(StaticVariables.delta, true, false);
                                // Calling Play after Simulate keeps each system that was playing
                                // in the playing state.
                                particleSystemEffects[i].Play();
                            }
                        for (i = 0; i < particleEmitterEffects.Length; i++)
                            particleEmitterEffects[i].Simulate(StaticVariables.delta);
                    }
        // The replay adjustments below apply to every ball except the preview one.
        if (ballObject != ShopManager.instance.previewBallObject)
            if (ReplayManager.instance.isPlaying)
                if (ReplayManager.instance.isPaused || GameManager.instance.isPaused)
                {
                    int i;
                    for (i = 0; i < particleSystemEffects.Length; i++)
                        if (particleSystemEffects[i].isPlaying)
                        {
                            particleSystemEffects[i].Simulate(-StaticVariables.delta, true, false);
                            particleSystemEffects[i].Play();
                        }
                    for (i = 0; i < particleEmitterEffects.Length; i++)
                        particleEmitterEffects[i].Simulate(-StaticVariables.delta);
                    timer += -StaticVariables.delta;
                }
                else if (ReplayManager.instance.playingSpeed < 1f)
                {
                    int i;
                    for (i = 0; i < particleSystemEffects.Length; i++)
                        if (particleSystemEffects[i].isPlaying)
                        {
                            particleSystemEffects[i].Simulate(-StaticVariables.delta * (1f - ReplayManager.instance.playingSpeed), true, false);
                            particleSystemEffects[i].Play();
                        }
                    for (i = 0; i < particleEmitterEffects.Length; i++)
                        particleEmitterEffects[i].Simulate(-StaticVariables.delta * (1f - ReplayManager.instance.playingSpeed));
                    timer += -StaticVariables.delta * (1f - ReplayManager.instance.playingSpeed);
                }
                else if (ReplayManager.instance.playingSpeed > 1f)
                {
                    int i;
                    for (i = 0; i < particleSystemEffects.Length; i++)
                        if (particleSystemEffects[i].isPlaying)
                        {
                            particleSystemEffects[i].Simulate(StaticVariables.delta * (ReplayManager.instance.playingSpeed - 1f), true, false);
                            particleSystemEffects[i].Play();
                        }
                    for (i = 0; i < particleEmitterEffects.Length; i++)
                        particleEmitterEffects[i].Simulate(StaticVariables.delta * (ReplayManager.instance.playingSpeed - 1f));
                    timer += StaticVariables.delta * ReplayManager.instance.playingSpeed;
                }
    }

    /// <summary>
    /// Advances the ball by delta seconds in substeps of at most timeStep, starting from the stored
    /// pose rather than wherever physics left the ball. With delta 0.05 and timeStep 0.02, the loop
    /// runs with 0.02, 0.02 and 0.01.
    /// </summary>
    public virtual void Move(float delta, float timeStep)
    {
        float currentDelta = 0;
        float nextDelta = default(float);
        float drag = 0.3f;
        ballObject.transform.position = lastPosition;
        ballObject.transform.rotation = lastRotation;
        while (currentDelta < delta)
        {
            nextDelta = timeStep;
            if (delta - currentDelta < timeStep)
                nextDelta = delta - currentDelta;
            // Drag removes 30% of velocity per second of substep, for example 0.3 x 0.02 = 0.6%
            // for a 0.02 step, and gravity is then added to y.
            velocity -= velocity * drag * nextDelta;
            velocity.y = velocity.y + (Physics.gravity.y * nextDelta);
            // After the first bounce the ball spins at 150 degrees per second about its local x
            // axis.
            if (doRotation)
                ballObject.transform.Rotate(new Vector3(1, 0, 0) * -150 * nextDelta);
            // The travel distance for each substep is speed times timeStep.
            MoveForward(Vector3.Normalize(velocity), velocity.magnitude * timeStep);
            currentDelta += nextDelta;
        }
        // Saving the end pose lets the next call continue from here.
        lastPosition = ballObject.transform.position;
        lastRotation = ballObject.transform.rotation;
    }

    /// <summary>
    /// Moves the ball up to distance along direction and bounces it off whatever the rigidbody
    /// sweep finds.
    /// </summary>
    public virtual void MoveForward(Vector3 direction, float distance)
    {
        RaycastHit[] hits = null;
        float separationDistance = 0.01f;
        bool hit = false;
        Vector3 hitNormal = default(Vector3);
        float hitDistance = default(float);
        float velocityMultiplier = 0.7f;
        // Backing off 0.01 and sweeping 0.01 further catches surfaces the ball already touches.
        ballObject.transform.position -= direction * separationDistance;
        hits = ballObject.GetComponent<Rigidbody>().SweepTestAll(direction, distance + separationDistance);
        int i = 0;
        while (i < hits.Length)
        {
            // The normals of all hits are summed, while hitDistance keeps the distance of the last
            // entry in the returned array.
            hitNormal += hits[i].normal;
            hitDistance = hits[i].distance;
            hit = true;
            i++;
        }
        if (hit)
        {
            // On a hit the ball stops 0.001 short of the contact, velocity is mirrored about the
            // combined normal and cut to 70%, and spinning starts.
            ballObject.transform.position = ballObject.transform.position + direction * (hitDistance - 0.001f);
            velocity = Vector3.Reflect(velocity, Vector3.Normalize(hitNormal));
            velocity *= velocityMultiplier;
            doRotation = true;
        }
        else
        {
            // With no hit the two moves undo the back-off: -0.01 + distance + 0.01 leaves a net
            // step of distance.
            ballObject.transform.position = ballObject.transform.position + direction * distance;
            ballObject.transform.position = ballObject.transform.position + direction * separationDistance;
        }
    }
}
