/*
 * Keeps balls and players in step between a Unity legacy-networking server and its clients. On the
 * server, OnSerializeNetworkView packs the balls, the touch data and each Red or Blue player's
 * transform, inputs and frame counters into the state stream. A client reads them back in the same
 * order into a 25-slot history kept newest first. UpdateState draws from that history every frame
 * and again after each packet, either interpolating behind networkTime or briefly extrapolating.
 * For a predicted local player, the newest state goes to PredictionManager instead. Join, leave
 * and disconnect handlers and many small RPCs, most of which check the sender first, keep the rest
 * of the room state in sync.
 */
using System;
using UnityScript.Lang;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Singleton component. Awake stores the first instance in NetworkManager.instance, and other code
/// reaches it through that field. networkView1 and networkView2 must be assigned, and the
/// GameObject needs its own NetworkView. Server-to-client RPCs here go out on networkView2, while
/// the client requests in N and AK go to the server on networkView1.
/// </summary>
[Serializable]
public class NetworkManager : MonoBehaviour
{
    public NetworkView networkView1;
    public NetworkView networkView2;
    /// <summary>
    /// Number of filled slots at the front of bufferedStates, from 0 up to 25. Each received packet
    /// adds one. It drops to 0 when the prediction stores are cleared. UpdateState, the sort and
    /// the latency getters only look at slots [0, validStateCount).
    /// </summary>
    [NonSerialized]
    public int validStateCount;
    /// <summary>
    /// Client-side history of received snapshots, kept sorted by timestamp with the newest in slot
    /// 0. The CState objects are created once in Awake and reused. Shifting copies their fields
    /// down one slot, and only ShellsortStates moves the objects themselves between slots.
    /// </summary>
    [NonSerialized]
    public CState[] bufferedStates;
    /// <summary>
    /// Per-ball staging arrays filled by the read path of OnSerializeNetworkView before the values
    /// go into bufferedStates[0]. They keep their contents between packets. Balls past the count
    /// received in the current packet are copied with whatever they last held.
    /// </summary>
    private Vector3[] ballPosition;
    private Quaternion[] ballRotation;
    private Vector3[] ballVelocity;
    private Vector3[] ballAngularVelocity;
    private bool[] isCurveVelocity;
    private float[] curveVelocityY;
    /// <summary>
    /// Staging copies of the touch fields, which are read only in basketball, hockey and handball.
    /// They are copied into bufferedStates[0] on every packet, so in other modes they keep their
    /// last values.
    /// </summary>
    private int lastTouchIndex;
    private int prevLastTouchIndex;
    private float prevLastTouchTime;
    private float hbTouchTimer;
    private short minusFrames;
    /// <summary>
    /// Delay, in seconds, between the network clock and the moment that is drawn. It starts near
    /// 0.1. UpdateState eases it toward maxTime in live play and toward a target that depends on
    /// playing speed during ordinary replays.
    /// </summary>
    [NonSerialized]
    public double interpolationBackTime = (double)0.1f;
    /// <summary>
    /// Cap, in seconds, on how far past the newest snapshot UpdateState projects balls and players
    /// when no buffered state is new enough.
    /// </summary>
    private double extrapolationLimit = (double)0.5f;
    /// <summary>
    /// Rolling history of 60 samples, newest first. Each sample is networkTime minus the timestamp
    /// of the second-newest state, taken when a packet is processed. The largest valid sample sets
    /// maxTime.
    /// </summary>
    private double[] bufferedInterpolationTimes;
    /// <summary>
    /// Count of meaningful entries in bufferedInterpolationTimes, capped at its length of 60, so
    /// the maximum search never reads untouched zeros.
    /// </summary>
    [NonSerialized]
    public int validInterpolationTimes;
    /// <summary>
    /// Network clock that the interpolation target and GetLastLatency subtract from. This class
    /// only reads it, and -1 is its initial value.
    /// </summary>
    [NonSerialized]
    public double networkTime = (double)-1f;
    /// <summary>
    /// Smoothing weight that is multiplied by delta, timeScale and 60. At 60 fps and time scale 1
    /// the product is 0.5, so each frame closes half the remaining gap to the target.
    /// </summary>
    private double lerpFactor = (double)0.5f;
    private double maxFactor = (double)0.65f;
    private double lastTimeStamp;
    /// <summary>
    /// Target for interpolationBackTime. It is recomputed only on a superUpdate, from the largest
    /// recent sample plus 0.01 s, and clamped between StaticVariables.minInterpolationTime and
    /// maxInterpolationTime.
    /// </summary>
    private float maxTime;
    /// <summary>
    /// Time step UpdateState uses for easing and smoothing. It is GameManager's delta on normal
    /// frames and 0 on a packet-driven superUpdate, so that call repositions objects without
    /// stepping the delay or the slerps.
    /// </summary>
    private float updateStateDelta;
    private float updateStateLastTime;
    /// <summary>
    /// Staging per-slot player states decoded from the current packet before they are copied into
    /// bufferedStates[0]. The array is sized to maxPlayersMax and indexed by the same slot numbers
    /// as GameManager's players.
    /// </summary>
    [NonSerialized]
    public CHeroPlayer[] players;
    /// <summary>
    /// Set by the V and W RPCs while still connected. OnDisconnectedFromServer reads them to choose
    /// the message shown after the connection drops.
    /// </summary>
    private bool youWereKicked;
    private bool youWereBanned;
    /// <summary>
    /// First NetworkManager to run Awake. Awake assigns it only while it is empty, so a later copy
    /// leaves it unchanged.
    /// </summary>
    [NonSerialized]
    public static NetworkManager instance;
    /// <summary>
    /// Scratch fields reused for each player while packing or unpacking the stream. Each input axis
    /// travels as two flags, nonzero and non-negative. The reader turns the pair back into 0, 1 or
    /// -1.
    /// </summary>
    private bool isKickPowerHold;
    private bool inputJumpPressed;
    private bool inputHorizontalB;
    private bool inputHorizontalValue;
    private bool inputVerticalB;
    private bool inputVerticalValue;
    private bool inputBoostPressed;
    private float velocityYTmp;
    /// <summary>
    /// Gap sequence for ShellsortStates, largest first and ending in 1. It is filled the first time
    /// the sort runs.
    /// </summary>
    private int[] incs = new int[16];
    private bool shellsortPrepared;
    /// <summary>
    /// A value of -1 means no latency sample has been averaged yet. GetAvgLatency replaces it with
    /// the first positive sample instead of blending that sample with -1.
    /// </summary>
    private float avgLatency = (float)-1;
    
    /// <summary>
    /// Builds the singleton, the view groups and every buffer. Each array slot gets a new object so
    /// the serialization and rendering code can write into any slot without allocating.
    /// </summary>
    public virtual void Awake()
    {
        // Only the first instance is kept. A second NetworkManager still initialises its own
        // buffers, but other code reaching for NetworkManager.instance keeps using the first.
        if (!instance)
            instance = this;
        // This object's view uses group 0 and networkView2 uses group 2. The client RPC handlers
        // compare info.networkView.group against networkView2's group to accept a call.
        GetComponent<NetworkView>().group = 0;
        networkView2.group = 2;
        // Twenty-five reusable snapshots. The shift loop in OnSerializeNetworkView and the
        // rendering code assume every slot holds a CState.
        bufferedStates = new CState[25];
        for (var i = 0; i < bufferedStates.Length; i++)
            bufferedStates[i] = new CState();
        // One staging record per possible player slot, so a packet can decode any slot index up to
        // maxPlayersMax - 1.
        players = new CHeroPlayer[StaticVariables.maxPlayersMax];
        for (var p = 0; p < players.Length; p++)
            players[p] = new CHeroPlayer();
        // Sixty samples of second-newest-state age feed the maxTime estimate. A larger array
        // remembers a late packet longer.
        bufferedInterpolationTimes = new double[60];
        updateStateLastTime = Time.realtimeSinceStartup;
        ballPosition = new Vector3[StaticVariables.ballObjectsMax];
        ballRotation = new Quaternion[StaticVariables.ballObjectsMax];
        ballVelocity = new Vector3[StaticVariables.ballObjectsMax];
        ballAngularVelocity = new Vector3[StaticVariables.ballObjectsMax];
        isCurveVelocity = new bool[StaticVariables.ballObjectsMax];
        curveVelocityY = new float[StaticVariables.ballObjectsMax];
    }

    /// <summary>
    /// Picks Network.sendRate by role. A client uses the fixed client rate and a dedicated host its
    /// configured rate. A listen server with a known average frame rate (above 0) gets
    /// CalculateSendrate's adjusted value, and otherwise the plain server rate.
    /// </summary>
    public virtual void Start()
    {
        if (Network.isClient)
            Network.sendRate = (float)StaticVariables.clientSendRate;
        else if (GlobalManager.instance.isDedicated)
            Network.sendRate = (float)GlobalManager.instance.dedicatedSendRate;
        else if (GameManager.instance.lastAverageFps > 0)
            Network.sendRate = CalculateSendrate((float)StaticVariables.serverSendRate, GameManager.instance.lastAverageFps);
        else
            Network.sendRate = (float)StaticVariables.serverSendRate;
        // Group 10 is switched off in both directions: the server stops sending on it, and a
        // client stops receiving it from connections[0], its only connection, the server.
        if (Network.isServer)
            Network.SetSendingEnabled(10, false);
        if (Network.isClient)
            Network.SetReceivingEnabled(Network.connections[0], 10, false);
    }

    /// <summary>
    /// Draws buffered network state once per frame unless ReplayAGManager is playing. The packet
    /// path calls UpdateState(true) separately.
    /// </summary>
    public virtual void Update()
    {
        if (!ReplayAGManager.instance.isPlaying)
            UpdateState(false);
    }

    /// <summary>
    /// Positions balls and players from bufferedStates. superUpdate is true only when called right
    /// after a packet is stored. In that case it also records a latency sample and recomputes
    /// maxTime, and it uses a zero time step. Objects are moved only on clients or during either
    /// replay.
    /// </summary>
    public virtual void UpdateState(bool superUpdate)
    {
        // A client whose local player is on a team and uses prediction returns at once.
        // PredictionManager drives those transforms from the same snapshots instead.
        if (!ReplayAGManager.instance.isPlaying)
            if (Network.isClient)
                if (GameManager.instance.localPlayerIndex >= 0)
                    if (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
                        if (PredictionManager.instance.usePrediction)
                            return;
        // A superUpdate zeroes the step, so the delay easing and rotation slerps below do nothing
        // in a packet-driven call. Only positions and direct rotations are refreshed.
        updateStateDelta = GameManager.instance.delta;
        if (superUpdate) updateStateDelta = (float)0;
        // On a listen or dedicated server outside replays nothing below runs, because the server's
        // own simulation already places the objects.
        if (Network.isClient || ReplayManager.instance.isPlaying || ReplayAGManager.instance.isPlaying)
        {
            if (superUpdate)
            {
                // Needs two states because the sample reads slot 1. The history shifts one place
                // older before the new sample enters slot 0, and the oldest of the 60 is dropped.
                if (validStateCount >= 2)
                {
                    for (var i = bufferedInterpolationTimes.Length - 1; i > 0; i--)
                        bufferedInterpolationTimes[i] = bufferedInterpolationTimes[i - 1];
                    validInterpolationTimes = Mathf.Min(validInterpolationTimes + 1, bufferedInterpolationTimes.Length);
                    // The sample is the age of the second-newest snapshot against networkTime. For
                    // example, networkTime 12.30 and a slot-1 timestamp of 12.22 give 0.08 s.
                    bufferedInterpolationTimes[0] = networkTime - bufferedStates[1].timestamp;
                }
            }
            // max time estimation
            if (superUpdate)
            {
                // maxTime is rebuilt only in live play, on a superUpdate, with at least one state
                // and one sample. Replays keep the previous value.
                if (validStateCount > 0)
                {
                    if (validInterpolationTimes > 0)
                    {
                        if (ReplayManager.instance.isPlaying == false)
                        {
                            if (ReplayAGManager.instance.isPlaying == false)
                            {
                                maxTime = (float)0;
                                for (var j = 0; j < validInterpolationTimes; j++)
                                    if (bufferedInterpolationTimes[j] > maxTime)
                                        maxTime = (float)bufferedInterpolationTimes[j];
                                // The 0.01 s margin sits above the worst recent sample before
                                // clamping. For example, a maximum sample of 0.08 gives 0.09,
                                // which stays as long as it lies within the min and max
                                // interpolation limits.
                                maxTime += (float)0.01;
                                if (maxTime > (float)StaticVariables.maxInterpolationTime) maxTime = (float)StaticVariables.maxInterpolationTime;
                                if (maxTime < (float)StaticVariables.minInterpolationTime) maxTime = (float)StaticVariables.minInterpolationTime;
                            }
                        }
                    }
                }
            }
            // if I am a spectator and just joined do not refresh based on time as it's not initialized yet
            if (superUpdate)
                if (GameManager.instance.localPlayer != null)
                    if (GameManager.instance.localPlayer.team == Team.Spec)
                        if (ReplayAGManager.instance.isPlaying == false)
                            return;
            // approximate tick rate time to time.deltaTime
            if (interpolationBackTime < maxTime)
            {
                // Eases the delay by 0.1 s per second of frame time and clamps it so it cannot
                // overshoot maxTime. At delta 0.016 it moves 0.0016 s per frame, so closing a 0.05
                // s gap takes about 31 frames.
                interpolationBackTime += 0.1f * updateStateDelta;
                if (interpolationBackTime > maxTime) interpolationBackTime = maxTime;
            }
            else if (interpolationBackTime > maxTime)
            {
                interpolationBackTime -= 0.1f * updateStateDelta;
                if (interpolationBackTime < maxTime) interpolationBackTime = maxTime;
            }
            // The moment to draw. Live play uses networkTime minus the delay. Ordinary replays use
            // local Time.time minus a replay delay. AG replays use unscaled time minus a fixed 0.1
            // s.
            double currentTime = (double)0;
            if (ReplayManager.instance.isPlaying)
            {
                var replayMaxTime = (float)0;
                // The replay delay target grows as playback slows: 0.1 s at speed 1 or faster,
                // 0.15 s at 0.5 or faster, otherwise 0.25 s.
                if (ReplayManager.instance.playingSpeed >= (float)1)
                    replayMaxTime = 0.1f;
                else if (ReplayManager.instance.playingSpeed >= (float)0.5)
                    replayMaxTime = (float)0.15;
                else
                    replayMaxTime = (float)0.25;
                if (interpolationBackTime < replayMaxTime)
                {
                    // Replays ease eight times faster than live play, 0.8 s per second, again
                    // clamped at the target.
                    interpolationBackTime += 0.8f * updateStateDelta;
                    if (interpolationBackTime > replayMaxTime) interpolationBackTime = replayMaxTime;
                }
                else if (interpolationBackTime > replayMaxTime)
                {
                    interpolationBackTime -= 0.8f * updateStateDelta;
                    if (interpolationBackTime < replayMaxTime) interpolationBackTime = replayMaxTime;
                }
                // Replays measure against Time.time rather than networkTime, so buffered replay
                // timestamps must be on Time.time's clock.
                currentTime = (double)((float)Time.time - interpolationBackTime);
                // While recording a trailer during an ordinary replay, the eased delay is bypassed
                // for a constant 0.25 s.
                if (GameManager.instance)
                    if (GameManager.instance.recordingTrailer)
                        if (ReplayManager.instance)
                            if (ReplayManager.instance.isPlaying)
                                currentTime = (float)Time.time - 0.25f;
            }
            else if (ReplayAGManager.instance.isPlaying)
                currentTime = Time.unscaledTime - (double)0.1;
            else
                currentTime = networkTime - interpolationBackTime;
            // Interpolation is used while the newest snapshot is still ahead of currentTime. The
            // loop walks from newest to oldest and stops at the first state at or before
            // currentTime, or at the oldest valid one.
            if (bufferedStates[0].timestamp > currentTime)
            {
                for (var i = 0; i < validStateCount; i++)
                {
                    // Example with newest-first timestamps 10.10, 10.05 and 10.00 and a
                    // currentTime of 10.07. The loop stops at i = 1, giving lhs 10.05 and rhs
                    // 10.10, a length of 0.05, and t = (10.07 − 10.05) / 0.05 = 0.4.
                    if (bufferedStates[i].timestamp <= currentTime || i == validStateCount - 1)
                    {
                        // rhs is the next newer neighbour and lhs the state at or before
                        // currentTime. When i is 0, which can only happen with a single state,
                        // both refer to the same snapshot.
                        var rhs = bufferedStates[Mathf.Max(i - 1, 0)];
                        var lhs = bufferedStates[i];
                        var length = rhs.timestamp - lhs.timestamp;
                        var t = 0f;
                        // With equal timestamps t stays 0 and lhs is drawn. Unity's Lerp and Slerp
                        // clamp t to [0, 1], so when even the oldest state is newer than
                        // currentTime, the negative t holds that oldest state instead of
                        // projecting backwards.
                        if (length > 0.0001)
                            t = (float)((currentTime - lhs.timestamp) / length);
                        for (var i2 = 0; i2 < StaticVariables.ballObjectsMax; i2++)
                        {
                            GameManager.instance.ballObjects[i2].ballObject.transform.position = Vector3.Lerp(lhs.ballPosition[i2], rhs.ballPosition[i2], t);
                            // In live play the ball rotation moves only 0.35 of the way toward the
                            // interpolated target per 60 fps frame, with the weight scaled by
                            // delta and time scale. During either replay it is set straight to the
                            // target.
                            if (ReplayManager.instance.isPlaying == false && ReplayAGManager.instance.isPlaying == false)
                                GameManager.instance.ballObjects[i2].ballObject.transform.rotation = Quaternion.Slerp(GameManager.instance.ballObjects[i2].ballObject.transform.rotation, Quaternion.Slerp(lhs.ballRotation[i2], rhs.ballRotation[i2], t), (float)(0.35 * (updateStateDelta * Time.timeScale) * 60));
                            else
                                GameManager.instance.ballObjects[i2].ballObject.transform.rotation = Quaternion.Slerp(lhs.ballRotation[i2], rhs.ballRotation[i2], t);
                        }
                        var newrot = new Quaternion();
                        var newrot2 = new Quaternion();
                        // Only existing Red and Blue players with a spawned object are moved. The
                        // local player's own rotation is left alone outside AG replays, so the
                        // server's heading does not overwrite it.
                        for (var i2 = 0; i2 < GameManager.instance.players.Length; i2++)
                            if (GameManager.instance.players[i2].exist)
                                if (GameManager.instance.players[i2].@object)
                                    if (GameManager.instance.players[i2].team == Team.Red || GameManager.instance.players[i2].team == Team.Blue)
                                    {
                                        GameManager.instance.players[i2].@object.transform.position = Vector3.Lerp(lhs.players[i2].position, rhs.players[i2].position, t);
                                        if (GameManager.instance.players[i2].networkPlayer != Network.player || ReplayAGManager.instance.isPlaying)
                                        {
                                            newrot = Quaternion.Euler((float)0, lhs.players[i2].rotationY, (float)0);
                                            newrot2 = Quaternion.Euler((float)0, rhs.players[i2].rotationY, (float)0);
                                            GameManager.instance.players[i2].@object.transform.rotation = Quaternion.Slerp(newrot, newrot2, t);
                                        }
                                    }
                        // One bracketing pair per call is enough. Without the break, older states
                        // would also match the condition and overwrite the result.
                        break;
                    }
                }
            }
            else if (ReplayManager.instance.isPlaying == false)
            {
                if (ReplayAGManager.instance.isPlaying == false)
                {
                    // Extrapolation is used in live play only, when even the newest snapshot is
                    // behind currentTime. GameManager.extrapolationCounter counts these frames,
                    // and projection needs at least two states.
                    GameManager.instance.extrapolationCounter = GameManager.instance.extrapolationCounter + 1;
                    if (validStateCount >= 2)
                    {
                        // Example: a newest state at 10.10 and a currentTime of 10.90 give 0.8 s,
                        // which is clamped to the 0.5 s extrapolationLimit. Objects stop advancing
                        // half a second past the newest snapshot.
                        var extrapolatedTimestamp = (float)(currentTime - bufferedStates[0].timestamp);
                        if (extrapolatedTimestamp > extrapolationLimit)
                            extrapolatedTimestamp = (float)extrapolationLimit;
                        if (extrapolatedTimestamp <= extrapolationLimit)
                        {
                            lastTimeStamp = bufferedStates[0].timestamp;
                            for (var i2 = 0; i2 < StaticVariables.ballObjectsMax; i2++)
                            {
                                var velocityBall = new Vector3();
                                // Velocity is the difference between the two newest snapshots. A
                                // ball at x 1.0 at 10.0 and x 2.0 at 10.1 moves at 10 units/s, so
                                // 0.05 s of extrapolation draws it at x 2.5. Equal or reversed
                                // timestamps leave the velocity at zero and hold the newest
                                // position.
                                if (bufferedStates[0].timestamp - bufferedStates[1].timestamp > 0)
                                {
                                    velocityBall = bufferedStates[0].ballPosition[i2] - bufferedStates[1].ballPosition[i2];
                                    velocityBall /= (float)(bufferedStates[0].timestamp - bufferedStates[1].timestamp);
                                }
                                GameManager.instance.ballObjects[i2].ballObject.transform.position = bufferedStates[0].ballPosition[i2] + velocityBall * extrapolatedTimestamp;
                                var qPrevRotation = bufferedStates[1].ballRotation[i2];
                                var qRotation = bufferedStates[0].ballRotation[i2];
                                var qNewRotation = new Quaternion();
                                var fromTimeStamp = bufferedStates[1].timestamp;
                                var toTimeStamp = bufferedStates[0].timestamp;
                                var targetTimeStamp = currentTime;
                                // Rotation is extended from the older snapshot by the change
                                // between the two newest. quat_diff is that change, turned into an
                                // angle and axis so it can be scaled.
                                var quat_diff = qRotation * Quaternion.Inverse(qPrevRotation);
                                var tTime = (targetTimeStamp - fromTimeStamp) / (toTimeStamp - fromTimeStamp);
                                var quat_diff_angle = (float)0;
                                var quat_diff_axis = new Vector3();
                                quat_diff.ToAngleAxis(out quat_diff_angle, out quat_diff_axis);
                                if (quat_diff_angle > 180f) //get shortest arc
                                    quat_diff_angle -= 360f;
                                // tTime counts from the older state. It is 1 at the newest state
                                // and grows as currentTime passes it. With states at 10.0 and 10.1
                                // and a currentTime of 10.15, tTime is 1.5, so the rotation
                                // continues half a step beyond the last change.
                                quat_diff_angle *= (float)tTime;
                                quat_diff_angle = (float)(quat_diff_angle % 360);
                                qNewRotation = Quaternion.AngleAxis(quat_diff_angle, quat_diff_axis) * qPrevRotation;
                                // The projected rotation is reached by smoothing with lerpFactor
                                // rather than set outright, so the ball turns gradually toward
                                // each new estimate.
                                GameManager.instance.ballObjects[i2].ballObject.transform.rotation = Quaternion.Slerp(GameManager.instance.ballObjects[i2].ballObject.transform.rotation, qNewRotation, (float)(lerpFactor * (updateStateDelta * Time.timeScale) * 60));
                            }
                            var velocity = new Vector3();
                            for (var i2 = 0; i2 < GameManager.instance.players.Length; i2++)
                                if (GameManager.instance.players[i2].exist)
                                    if (GameManager.instance.players[i2].@object)
                                        if (GameManager.instance.players[i2].team == Team.Red || GameManager.instance.players[i2].team == Team.Blue)
                                        {
                                            velocity = Vector3.zero;
                                            // Player positions use the same two-snapshot velocity
                                            // and the same clamped time as the balls. Player
                                            // rotation is handled separately below.
                                            if (bufferedStates[0].timestamp - bufferedStates[1].timestamp > 0)
                                            {
                                                velocity = bufferedStates[0].players[i2].position - bufferedStates[1].players[i2].position;
                                                velocity /= (float)(bufferedStates[0].timestamp - bufferedStates[1].timestamp);
                                            }
                                            // Each Red or Blue player with an object is drawn at
                                            // the newest position plus velocity times the clamped
                                            // extrapolation time.
                                            GameManager.instance.players[i2].@object.transform.position = bufferedStates[0].players[i2].position + velocity * extrapolatedTimestamp;
                                        }
                        }
                    }
                    // Runs whenever the newest state is behind currentTime, with any nonzero
                    // number of states. It complements the projection above for players.
                    for (var i2 = 0; i2 < GameManager.instance.players.Length; i2++)
                        if (GameManager.instance.players[i2].exist)
                            if (GameManager.instance.players[i2].@object)
                                if (GameManager.instance.players[i2].team == Team.Red || GameManager.instance.players[i2].team == Team.Blue)
                                    if (validStateCount > 0)
                                    {
                                        // With a single snapshot there is nothing to project from,
                                        // so each player's position eases toward that snapshot
                                        // instead.
                                        if (validStateCount < 2)
                                            GameManager.instance.players[i2].@object.transform.position = Vector3.Lerp(GameManager.instance.players[i2].@object.transform.position, bufferedStates[0].players[i2].position, (float)(lerpFactor * (updateStateDelta * Time.timeScale) * 60));
                                        if (GameManager.instance.players[i2].networkPlayer != Network.player || ReplayAGManager.instance.isPlaying)
                                            GameManager.instance.players[i2].@object.transform.rotation = Quaternion.Slerp(GameManager.instance.players[i2].@object.transform.rotation, Quaternion.Euler((float)0, bufferedStates[0].players[i2].rotationY, (float)0), (float)(lerpFactor * (updateStateDelta * Time.timeScale) * 60));
                                    }
                }
            }
        }
    }

    /// <summary>
    /// Unity calls this for each state sync on the view. On the server it writes the snapshot and
    /// on a client it reads one. Read and write must serialize the same fields in the same order
    /// and under the same mode flags and player set, or every later value in the packet is misread.
    /// </summary>
    public virtual void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        // Signs applied when rebuilding an input axis on read: a nonzero, non-negative flag
        // becomes 1 and a nonzero, negative flag becomes -1.
        const float iSwap = 1;
        const float jSwap = -1;
        // we don't want to update this as we update the screen in update and it clears things
        if (!GlobalManager.instance.isDedicated)
            if (Network.isClient)
                if (ReplayAGManager.instance.isPlaying)
                    return;
        // Counts calls and publishes the count once at least one real second has passed. For
        // example, 20 calls in a 1.02 s window show 20 in displayedServerSendRate before the
        // counter restarts.
        GlobalManager.instance.displayedServerSendRateCount = GlobalManager.instance.displayedServerSendRateCount + 1;
        if (Time.realtimeSinceStartup - GlobalManager.instance.displayedServerSendRateStartTime >= (float)1)
        {
            GlobalManager.instance.displayedServerSendRate = GlobalManager.instance.displayedServerSendRateCount;
            GlobalManager.instance.displayedServerSendRateCount = 0;
            GlobalManager.instance.displayedServerSendRateStartTime = Time.realtimeSinceStartup;
        }
        var index = 0;
        char tmpChar = (char)0;
        char tmpChar1 = (char)0;
        HeroController tmpHeroController = null;
        Rigidbody tmpRigidbody = null;
        CInputState tmpInputState = null;
        var index2 = 0;
        bool moreBalls = false;
        char counter = '\0';
        char cChar1 = '\0';
        // Only the server writes state. A client with this view set to writing serializes nothing.
        if (stream.isWriting)
        {
            if (Network.isServer)
            {
                // send current balls count
                if (GameManager.instance.currentBallsCount == 1)
                    moreBalls = true;
                else
                    moreBalls = false;
                // The flag is true exactly when one ball is in play. The ball count is then left
                // out and the reader assumes 1. Otherwise the count follows as a single char.
                stream.Serialize(ref moreBalls);
                if (!moreBalls)
                {
                    counter = (char)GameManager.instance.currentBallsCount;
                    stream.Serialize(ref counter);
                }
                else
                {
                    counter = (char)1;
                }
                // Ball entries are written for indices 0 to count - 1, and the reader loops over
                // the same count.
                for (index = 0; index < counter; index++)
                {
                    Rigidbody brigidbody = GameManager.instance.ballObjects[index].ballObjectRigidbody;
                    var ballComponent = GameManager.instance.ballObjects[index].ballObjectBallComponent;
                    // position
                    var ballPositionTmp = GameManager.instance.ballObjects[index].ballObjectTransform.position;
                    // Position and velocity go out as full floats, while rotation components go
                    // out in a compact char form.
                    stream.Serialize(ref ballPositionTmp.x);
                    stream.Serialize(ref ballPositionTmp.y);
                    stream.Serialize(ref ballPositionTmp.z);
                    // rotation
                    tmpChar = StaticVariables.FloatTo1Char(GameManager.instance.ballObjects[index].ballObjectTransform.rotation.x);
                    // Each quaternion component is packed into one char by FloatTo1Char. The
                    // client reads four chars in x, y, z, w order and unpacks them with
                    // Char1ToFloat.
                    stream.Serialize(ref tmpChar);
                    tmpChar = StaticVariables.FloatTo1Char(GameManager.instance.ballObjects[index].ballObjectTransform.rotation.y);
                    stream.Serialize(ref tmpChar);
                    tmpChar = StaticVariables.FloatTo1Char(GameManager.instance.ballObjects[index].ballObjectTransform.rotation.z);
                    stream.Serialize(ref tmpChar);
                    tmpChar = StaticVariables.FloatTo1Char(GameManager.instance.ballObjects[index].ballObjectTransform.rotation.w);
                    stream.Serialize(ref tmpChar);
                    // velocity
                    var ballVelocityTmp = brigidbody.velocity;
                    // Velocity and angular velocity travel raw so the client can seed prediction
                    // with them, not just draw positions.
                    stream.Serialize(ref ballVelocityTmp.x);
                    stream.Serialize(ref ballVelocityTmp.y);
                    stream.Serialize(ref ballVelocityTmp.z);
                    // angular velocity
                    var ballAngularVelocityTmp = brigidbody.angularVelocity;
                    stream.Serialize(ref ballAngularVelocityTmp.x);
                    stream.Serialize(ref ballAngularVelocityTmp.y);
                    stream.Serialize(ref ballAngularVelocityTmp.z);
                    // curve velocity
                    if (Mathf.Abs(ballComponent.curveVelocity.y) > 0)
                    {
                        // The curve flag is always sent, but the curve's y value only when it is
                        // nonzero. isCurveVelocity keeps the last flag per ball.
                        isCurveVelocity[index] = true;
                        stream.Serialize(ref isCurveVelocity[index]);
                        stream.Serialize(ref ballComponent.curveVelocity.y);
                    }
                    else
                    {
                        isCurveVelocity[index] = false;
                        stream.Serialize(ref isCurveVelocity[index]);
                    }
                }
                // These touch fields are present only when the mode is basketball, hockey or
                // handball, and hbTouchTimer only in handball. Client and server must agree on the
                // mode or the player section that follows is misread.
                if (GameManager.instance.isBasketball || GameManager.instance.isHockey || GameManager.instance.isHandball)
                {
                    stream.Serialize(ref GameManager.instance.lastTouchIndex);
                    stream.Serialize(ref GameManager.instance.prevLastTouchIndex);
                    stream.Serialize(ref GameManager.instance.prevLastTouchTime);
                    if (GameManager.instance.isHandball)
                        stream.Serialize(ref GameManager.instance.hbTouchTimer);
                }
                // Player entries are written in slot order for every existing Red or Blue player.
                // The client walks its own player list with the same filter, so both sides must
                // have the same occupied slots and teams.
                for (index = 0; index < StaticVariables.maxPlayersMax; index++)
                    if (GameManager.instance.players[index].exist)
                        if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
                        {
                            tmpHeroController = GameManager.instance.players[index].heroControllerComponent;
                            tmpRigidbody = GameManager.instance.players[index].cacheRigidbody;
                            // position
                            tmpChar = StaticVariables.FloatTo2Chars(GameManager.instance.players[index].cacheTransform.position.x, 0);
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.FloatTo2Chars(GameManager.instance.players[index].cacheTransform.position.x, 1);
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.FloatTo2Chars(GameManager.instance.players[index].cacheTransform.position.y, 0);
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.FloatTo2Chars(GameManager.instance.players[index].cacheTransform.position.y, 1);
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.FloatTo2Chars(GameManager.instance.players[index].cacheTransform.position.z, 0);
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.FloatTo2Chars(GameManager.instance.players[index].cacheTransform.position.z, 1);
                            stream.Serialize(ref tmpChar);
                            // rotation
                            tmpChar = StaticVariables.Angle360To2Chars(GameManager.instance.players[index].cacheTransform.rotation.eulerAngles.y, 0);
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.Angle360To2Chars(GameManager.instance.players[index].cacheTransform.rotation.eulerAngles.y, 1);
                            stream.Serialize(ref tmpChar);
                            // Slots 1 and up take their inputs from the input PredictionManager
                            // holds for the server-side player. Slot 0 takes them from the hero
                            // controller.
                            if (index >= 1)
                            {
                                // Looks up input at the standardized last sent msec plus 50. If no
                                // input is found, the scratch flags keep the values from the
                                // previous player written.
                                index2 = PredictionManager.instance.StandarizeMsec(GameManager.instance.players[index].lastSentMsec) + 50;
                                tmpInputState = PredictionManager.instance.GetServerPlayerInput(index, (ulong)(uint)index2, false);
                                if (tmpInputState != null)
                                {
                                    if ((tmpInputState.inputJump & ButtonState.Pressed) != 0) inputJumpPressed = true; else inputJumpPressed = false;
                                    if (tmpInputState.inputHorizontal == 0) inputHorizontalB = false;
                                    else
                                    {
                                        inputHorizontalB = true;
                                        if ((float)tmpInputState.inputHorizontal >= (float)0) inputHorizontalValue = true; else inputHorizontalValue = false;
                                    }
                                    if (tmpInputState.inputVertical == 0) inputVerticalB = false;
                                    else
                                    {
                                        inputVerticalB = true;
                                        if ((float)tmpInputState.inputVertical >= (float)0) inputVerticalValue = true; else inputVerticalValue = false;
                                    }
                                    inputBoostPressed = tmpInputState.inputBoost;
                                }
                            }
                            else if (tmpHeroController)
                            {
                                // Slot 0 reads inputs directly from its hero controller. Without a
                                // controller the scratch flags again carry over.
                                if ((tmpHeroController.inputJump & ButtonState.Pressed) != 0) inputJumpPressed = true; else inputJumpPressed = false;
                                if (tmpHeroController.inputHorizontal == 0) inputHorizontalB = false;
                                else
                                {
                                    inputHorizontalB = true;
                                    if ((float)tmpHeroController.inputHorizontal >= (float)0) inputHorizontalValue = true; else inputHorizontalValue = false;
                                }
                                if (tmpHeroController.inputVertical == 0) inputVerticalB = false;
                                else
                                {
                                    inputVerticalB = true;
                                    if ((float)tmpHeroController.inputVertical >= (float)0) inputVerticalValue = true; else inputVerticalValue = false;
                                }
                                inputBoostPressed = tmpHeroController.inputBoost;
                            }
                            // Six input flags per player, with the axes reduced to direction only,
                            // so any magnitude is lost.
                            stream.Serialize(ref inputJumpPressed);
                            stream.Serialize(ref inputHorizontalB);
                            stream.Serialize(ref inputHorizontalValue);
                            stream.Serialize(ref inputVerticalB);
                            stream.Serialize(ref inputVerticalValue);
                            stream.Serialize(ref inputBoostPressed);
                            // Racing modes send all three velocity axes and other modes only y.
                            // Without a rigidbody, zeros in the same count keep the stream layout
                            // unchanged.
                            if (tmpRigidbody)
                            {
                                if (GameManager.instance.isRacing || GameManager.instance.isRacingBall)
                                {
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.x, 0);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.x, 1);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.y, 0);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.y, 1);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.z, 0);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.z, 1);
                                    stream.Serialize(ref tmpChar);
                                }
                                else
                                {
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.y, 0);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars(tmpRigidbody.velocity.y, 1);
                                    stream.Serialize(ref tmpChar);
                                }
                            }
                            else
                                for (var z = 0; z < (GameManager.instance.isRacing || GameManager.instance.isRacingBall ? 3 : 1); z++)
                                {
                                    // Placeholder zeros for a missing rigidbody. The loop runs
                                    // three times in racing modes and once otherwise, matching the
                                    // reader.
                                    tmpChar = StaticVariables.FloatTo2Chars((float)0, 0);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars((float)0, 1);
                                    stream.Serialize(ref tmpChar);
                                }
                            // Movement state in fixed order: horizontal speed, vertical speed, the
                            // two jump flags and the jump start height.
                            if (tmpHeroController)
                            {
                                tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController.speedHorizontal, 0);
                                stream.Serialize(ref tmpChar);
                                tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController.speedHorizontal, 1);
                                stream.Serialize(ref tmpChar);
                                tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController.speedVertical, 0);
                                stream.Serialize(ref tmpChar);
                                tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController.speedVertical, 1);
                                stream.Serialize(ref tmpChar);
                                stream.Serialize(ref tmpHeroController.canJump);
                                stream.Serialize(ref tmpHeroController.canIncreaseJump);
                                tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController.jumpStartY, 0);
                                stream.Serialize(ref tmpChar);
                                tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController.jumpStartY, 1);
                                stream.Serialize(ref tmpChar);
                                // kick hold
                            }
                            else
                            {
                                // Without a hero controller the same fields are filled with zeros
                                // and false, so the client still reads exactly the expected number
                                // of values.
                                var tmpBool = false;
                                for (var z = 0; z < 2; z++)
                                {
                                    tmpChar = StaticVariables.FloatTo2Chars((float)0, 0);
                                    stream.Serialize(ref tmpChar);
                                    tmpChar = StaticVariables.FloatTo2Chars((float)0, 1);
                                    stream.Serialize(ref tmpChar);
                                }
                                stream.Serialize(ref tmpBool);
                                stream.Serialize(ref tmpBool);
                                tmpChar = StaticVariables.FloatTo2Chars((float)0, 0);
                                stream.Serialize(ref tmpChar);
                                tmpChar = StaticVariables.FloatTo2Chars((float)0, 1);
                                stream.Serialize(ref tmpChar);
                            }
                            // A kickPowerHoldTimer of 0 or more means a kick is being held. Only
                            // then are the timer and both powers sent. The client fills in -1 and
                            // zeros when the flag is false.
                            if (tmpHeroController)
                                if (tmpHeroController.kickPowerHoldTimer >= 0)
                                    isKickPowerHold = true;
                                else
                                    isKickPowerHold = false;
                            else
                                isKickPowerHold = false;
                            stream.Serialize(ref isKickPowerHold);
                            if (isKickPowerHold)
                            {
                                // kickPowerHold timer
                                stream.Serialize(ref tmpHeroController.kickPowerHoldTimer);
                                // kickPowerHold power
                                tmpChar = StaticVariables.FloatTo1Char(tmpHeroController.kickPowerHoldPower / StaticVariables.kickPowerMax);
                                // Both powers are scaled to a fraction of their maximum before
                                // packing. The client multiplies by the same maximum after
                                // unpacking, so both sides must share kickPowerMax and the curve
                                // limits.
                                stream.Serialize(ref tmpChar);
                                // kickPowerHold curve power
                                tmpChar = StaticVariables.FloatTo1Char(tmpHeroController.kickPowerHoldCurvePower / (StaticVariables.kickCurvePowerMax + StaticVariables.kickCurvePowerBottomEdge));
                                stream.Serialize(ref tmpChar);
                            }
                            // boostTimer
                            tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController ? tmpHeroController.boostTimer : (float)0, 0);
                            // Boost and switch-kick timers are always sent, with 0 when the player
                            // has no hero controller.
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController ? tmpHeroController.boostTimer : (float)0, 1);
                            stream.Serialize(ref tmpChar);
                            // switchKickTimer
                            tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController ? tmpHeroController.switchKickTimer : (float)0, 0);
                            stream.Serialize(ref tmpChar);
                            tmpChar = StaticVariables.FloatTo2Chars(tmpHeroController ? tmpHeroController.switchKickTimer : (float)0, 1);
                            stream.Serialize(ref tmpChar);
                            // msec
                            stream.Serialize(ref GameManager.instance.players[index].msec);
                            // minusFrames
                            var unheightedMinusFrames = PredictionManager.instance.StandarizeMsec(GameManager.instance.players[index].msec) - PredictionManager.instance.StandarizeMsec(GameManager.instance.players[index].lastSentMsec);
                            // Standardized msec values wrap at 30000, so a difference outside
                            // ±15000 is folded back. A standardized msec of 100 after a last sent
                            // value of 29900 counts as +200, not -29800.
                            if (unheightedMinusFrames < -15000)
                                unheightedMinusFrames += 30000;
                            else if (unheightedMinusFrames > 15000)
                                unheightedMinusFrames -= 30000;
                            // minusFrames is server frames since the last packet minus the
                            // player's own msec advance, plus the value sent last time. For
                            // example, 5 − 2 + 4 = 7. The short casts keep only the low 16 bits.
                            GameManager.instance.players[index].minusFrames = (short)(PredictionManager.instance.serverFrameCounter - unheightedMinusFrames);
                            GameManager.instance.players[index].minusFrames = (short)(GameManager.instance.players[index].minusFrames + GameManager.instance.players[index].lastSentMinusFrames);
                            // A reset flagged on the previous packet forces this packet's value to
                            // 0 before the checks below.
                            if (GameManager.instance.players[index].resetMinusFrames)
                                GameManager.instance.players[index].minusFrames = (short)0;
                            // save true minusFrames here for fact check reset
                            minusFrames = GameManager.instance.players[index].minusFrames;
                            GameManager.instance.players[index].resetMinusFrames = false;
                            // fact check
                            if (index >= 1)
                                if (GameManager.instance.players[index].CheckMinusFramesReset() || (long)GameManager.instance.players[index].packetCounter <= 1 || (long)GameManager.instance.players[index].packetCounterToClient < 1 || (minusFrames < 0 && PredictionManager.instance.resetByFrameCounter))
                                {
                                    // For slot 1 and up the value is forced to 0 and flagged for
                                    // reset in four cases: CheckMinusFramesReset returns true,
                                    // packetCounter is at most 1, packetCounterToClient is below
                                    // 1, or the value is negative while resetByFrameCounter is
                                    // set.
                                    GameManager.instance.players[index].minusFrames = (short)0;
                                    GameManager.instance.players[index].resetMinusFrames = true;
                                }
                            // The final value, after any reset, is recorded in the player's
                            // history, which CheckMinusFramesReset may consult on later packets.
                            GameManager.instance.players[index].AddToMinusFramesList(GameManager.instance.players[index].minusFrames);
                            // wysylamy faked minusFrames
                            minusFrames = GameManager.instance.players[index].minusFrames;
                            // A player using prediction is sent the value reduced by
                            // serverLagFrames. The unreduced value stays in the player record and
                            // in lastSentMinusFrames.
                            if (GameManager.instance.players[index].usePrediction)
                                minusFrames = (short)(minusFrames - PredictionManager.instance.serverLagFrames);
                            stream.Serialize(ref minusFrames);
                            stream.Serialize(ref GameManager.instance.players[index].resetMinusFrames);
                            // Saved only after sending, because the delta and sum above must use
                            // the previous packet's values. packetCounterToClient counts packets
                            // written for that slot.
                            GameManager.instance.players[index].lastSentMsec = GameManager.instance.players[index].msec;
                            GameManager.instance.players[index].lastSentMinusFrames = GameManager.instance.players[index].minusFrames;
                            GameManager.instance.players[index].packetCounterToClient = GameManager.instance.players[index].packetCounterToClient + 1;
                        }
                // Cleared once per written packet, after every player's minusFrames has used them.
                // The next packet measures from here.
                PredictionManager.instance.serverFrameCounter = 0;
                PredictionManager.instance.serverFrameCounter2 = 0;
                PredictionManager.instance.resetByFrameCounter = false;
            }
        }
        else if (stream.isReading)
        {
            // reciving states on client-side
            if (Network.isClient)
            {
                // receive current balls count
                stream.Serialize(ref moreBalls);
                // Mirrors the writer: one ball when the flag is set, otherwise a char count.
                // Indexes past the staging arrays' size would throw.
                if (!moreBalls)
                    stream.Serialize(ref counter);
                else
                    counter = (char)1;
                // Values are unpacked into the staging arrays, not into bufferedStates, because
                // the history is shifted only after the whole packet has been read.
                for (index = 0; index < counter; index++)
                {
                    // position
                    stream.Serialize(ref ballPosition[index].x);
                    stream.Serialize(ref ballPosition[index].y);
                    stream.Serialize(ref ballPosition[index].z);
                    // rotation
                    stream.Serialize(ref cChar1);
                    ballRotation[index].x = StaticVariables.Char1ToFloat(cChar1);
                    stream.Serialize(ref cChar1);
                    ballRotation[index].y = StaticVariables.Char1ToFloat(cChar1);
                    stream.Serialize(ref cChar1);
                    ballRotation[index].z = StaticVariables.Char1ToFloat(cChar1);
                    stream.Serialize(ref cChar1);
                    ballRotation[index].w = StaticVariables.Char1ToFloat(cChar1);
                    // velocity
                    stream.Serialize(ref ballVelocity[index].x);
                    stream.Serialize(ref ballVelocity[index].y);
                    stream.Serialize(ref ballVelocity[index].z);
                    // angular velocity
                    stream.Serialize(ref ballAngularVelocity[index].x);
                    stream.Serialize(ref ballAngularVelocity[index].y);
                    stream.Serialize(ref ballAngularVelocity[index].z);
                    // curve velocity
                    stream.Serialize(ref isCurveVelocity[index]);
                    // Without the flag no curve value is present, and zero is stored so old curve
                    // values do not linger.
                    if (isCurveVelocity[index])
                        stream.Serialize(ref curveVelocityY[index]);
                    else
                        curveVelocityY[index] = 0;
                }
                // Read under the same mode test as the writer. With prediction on, GameManager's
                // touch fields are left to the predicted simulation and only the staging copies
                // are updated.
                if (GameManager.instance.isBasketball || GameManager.instance.isHockey || GameManager.instance.isHandball)
                {
                    stream.Serialize(ref lastTouchIndex);
                    stream.Serialize(ref prevLastTouchIndex);
                    stream.Serialize(ref prevLastTouchTime);
                    // Without prediction, the received touch indices and time are applied to
                    // GameManager immediately.
                    if (!PredictionManager.instance.usePrediction)
                    {
                        GameManager.instance.lastTouchIndex = lastTouchIndex;
                        GameManager.instance.prevLastTouchIndex = prevLastTouchIndex;
                        GameManager.instance.prevLastTouchTime = prevLastTouchTime;
                    }
                    if (GameManager.instance.isHandball)
                    {
                        stream.Serialize(ref hbTouchTimer);
                        GameManager.instance.hbTouchTimer = hbTouchTimer;
                    }
                }
                // The same slot filter as the writer. Entries are decoded into this.players and
                // copied into the history later.
                for (index = 0; index < StaticVariables.maxPlayersMax; index++)
                    if (GameManager.instance.players[index].exist)
                        if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
                        {
                            tmpHeroController = GameManager.instance.players[index].heroControllerComponent;
                            // position
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            // Each axis arrives as two chars and is rebuilt with Char2ToFloat, the
                            // inverse of the writer's FloatTo2Chars pair.
                            players[index].position.x = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            players[index].position.y = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            players[index].position.z = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            // rotation
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            // Heading is rebuilt from two chars as a 0–360 yaw. Only yaw travels,
                            // so pitch and roll are not synced.
                            players[index].rotationY = StaticVariables.Char2ToAngle360(tmpChar, tmpChar1);
                            // input
                            stream.Serialize(ref inputJumpPressed);
                            stream.Serialize(ref inputHorizontalB);
                            stream.Serialize(ref inputHorizontalValue);
                            stream.Serialize(ref inputVerticalB);
                            stream.Serialize(ref inputVerticalValue);
                            stream.Serialize(ref inputBoostPressed);
                            // Jump is rebuilt from a single bit, so any button state other than
                            // Pressed does not survive the trip.
                            players[index].inputJump = 0;
                            if (inputJumpPressed)
                                players[index].inputJump = players[index].inputJump | ButtonState.Pressed;
                            // For example, flags (true, false) become -1 through jSwap, (true,
                            // true) become 1 through iSwap, and a false present flag gives 0.
                            if (!inputHorizontalB)
                                players[index].inputHorizontal = (int)0;
                            else if (inputHorizontalValue)
                                players[index].inputHorizontal = (int)iSwap;
                            else
                                players[index].inputHorizontal = (int)jSwap;
                            if (!inputVerticalB)
                                players[index].inputVertical = (int)0;
                            else if (inputVerticalValue)
                                players[index].inputVertical = (int)iSwap;
                            else
                                players[index].inputVertical = (int)jSwap;
                            players[index].inputBoost = inputBoostPressed;
                            // velocity
                            if (GameManager.instance.isRacing || GameManager.instance.isRacingBall)
                            {
                                // Three axes in racing modes, otherwise y alone with x and z set
                                // to zero. This matches the writer's branch.
                                stream.Serialize(ref tmpChar);
                                stream.Serialize(ref tmpChar1);
                                players[index].velocity.x = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                                stream.Serialize(ref tmpChar);
                                stream.Serialize(ref tmpChar1);
                                players[index].velocity.y = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                                stream.Serialize(ref tmpChar);
                                stream.Serialize(ref tmpChar1);
                                players[index].velocity.z = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            }
                            else
                            {
                                // Non-racing packets carry only vertical velocity, so horizontal
                                // velocity is zero in the snapshot.
                                stream.Serialize(ref tmpChar);
                                stream.Serialize(ref tmpChar1);
                                velocityYTmp = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                                players[index].velocity = new Vector3((float)0, velocityYTmp, (float)0);
                            }
                            // speed horizontal, vertical
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            players[index].speedHorizontal = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            players[index].speedVertical = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            // can jump, can increase jump
                            stream.Serialize(ref players[index].canJump);
                            stream.Serialize(ref players[index].canIncreaseJump);
                            // jump start Y
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            players[index].jumpStartY = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            // kick hold
                            stream.Serialize(ref isKickPowerHold);
                            // With no hold in progress the timer is set to -1 and both powers to
                            // 0, the same convention the writer uses to decide whether to send
                            // them.
                            if (isKickPowerHold)
                            {
                                // kickPowerHold timer
                                stream.Serialize(ref players[index].kickPowerHoldTimer);
                                // kickPowerHold power
                                stream.Serialize(ref tmpChar);
                                // Power is rebuilt by scaling the unpacked fraction back by
                                // kickPowerMax. Curve power is scaled by the sum of its maximum
                                // and bottom edge.
                                players[index].kickPowerHoldPower = StaticVariables.Char1ToFloat(tmpChar) * StaticVariables.kickPowerMax;
                                // kickPowerHold curve power
                                stream.Serialize(ref tmpChar);
                                players[index].kickPowerHoldCurvePower = StaticVariables.Char1ToFloat(tmpChar) * (StaticVariables.kickCurvePowerMax + StaticVariables.kickCurvePowerBottomEdge);
                            }
                            else
                            {
                                // These defaults make a released kick look identical whether it
                                // was never held or the hold just ended.
                                players[index].kickPowerHoldTimer = (float)-1;
                                players[index].kickPowerHoldPower = (float)0;
                                players[index].kickPowerHoldCurvePower = (float)0;
                            }
                            // boostTimer
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            players[index].boostTimer = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            // switchKickTimer
                            stream.Serialize(ref tmpChar);
                            stream.Serialize(ref tmpChar1);
                            players[index].switchKickTimer = StaticVariables.Char2ToFloat(tmpChar, tmpChar1);
                            // msec
                            stream.Serialize(ref players[index].msec);
                            // minusFrames
                            stream.Serialize(ref players[index].minusFrames);
                            // msec, minusFrames and the reset flag are read raw. The reset flag is
                            // acted on only for the local predicted player, just below.
                            stream.Serialize(ref players[index].resetMinusFrames);

                            // fact check
                            if (players[index].resetMinusFrames)
                                if (index == GameManager.instance.localPlayerIndex)
                                    if (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
                                    {
                                        // For the local predicted player, a reset flag clears
                                        // prediction only in two cases. Either some stored ball
                                        // state has an msec ahead of globalMsec, or a store is
                                        // empty.
                                        var reset = false;
                                        for (index2 = 0; index2 < PredictionManager.instance.maxStates; index2++)
                                            if ((long)PredictionManager.instance.finishedBallStates[index2].ballStateHelper[0].msec > (long)PredictionManager.instance.globalMsec)
                                            {
                                                reset = true;
                                                break;
                                            }
                                        for (index2 = 0; index2 < PredictionManager.instance.maxStates; index2++)
                                            if ((long)PredictionManager.instance.oneFrameBallStates[index2].ballStateHelper[0].msec > (long)PredictionManager.instance.globalMsec)
                                            {
                                                reset = true;
                                                break;
                                            }
                                        // An empty finished or one-frame store also forces a
                                        // reset, because there is nothing valid to re-simulate
                                        // from.
                                        if (PredictionManager.instance.finishedValidStates == 0 || PredictionManager.instance.oneFrameValidStates == 0) reset = true;
                                        if (reset)
                                        {
                                            PredictionManager.instance.ClearFinished();
                                            PredictionManager.instance.ClearOneFrame();
                                            PredictionManager.instance.localPlayerMinusFrames = (short)0;
                                            validStateCount = 0;
                                        }
                                    }
                        }
                // Moves every slot one place older by copying fields, dropping what slot 24 held,
                // so slot 0 can take the new snapshot. Each CState object stays in its slot.
                for (index = bufferedStates.Length - 1; index > 0; index--)
                {
                    bufferedStates[index].timestamp = bufferedStates[index - 1].timestamp;
                    for (var i = 0; i < StaticVariables.ballObjectsMax; i++)
                    {
                        bufferedStates[index].ballPosition[i] = bufferedStates[index - 1].ballPosition[i];
                        bufferedStates[index].ballRotation[i] = bufferedStates[index - 1].ballRotation[i];
                        bufferedStates[index].ballVelocity[i] = bufferedStates[index - 1].ballVelocity[i];
                        bufferedStates[index].ballAngularVelocity[i] = bufferedStates[index - 1].ballAngularVelocity[i];
                        bufferedStates[index].ballCurveVelocity[i] = bufferedStates[index - 1].ballCurveVelocity[i];
                    }
                    bufferedStates[index].lastTouchIndex = bufferedStates[index - 1].lastTouchIndex;
                    bufferedStates[index].prevLastTouchIndex = bufferedStates[index - 1].prevLastTouchIndex;
                    bufferedStates[index].prevLastTouchTime = bufferedStates[index - 1].prevLastTouchTime;
                    // Per-player fields are shifted only for existing Red and Blue slots. Other
                    // slots keep what they held, and the renderers skip them with the same filter.
                    for (var i2 = 0; i2 < StaticVariables.maxPlayersMax; i2++)
                        if (GameManager.instance.players[i2].exist)
                            if (GameManager.instance.players[i2].team == Team.Red || GameManager.instance.players[i2].team == Team.Blue)
                            {
                                bufferedStates[index].players[i2].position = bufferedStates[index - 1].players[i2].position;
                                bufferedStates[index].players[i2].rotationY = bufferedStates[index - 1].players[i2].rotationY;
                                bufferedStates[index].players[i2].inputHorizontal = bufferedStates[index - 1].players[i2].inputHorizontal;
                                bufferedStates[index].players[i2].inputVertical = bufferedStates[index - 1].players[i2].inputVertical;
                                bufferedStates[index].players[i2].inputJump = bufferedStates[index - 1].players[i2].inputJump;
                                bufferedStates[index].players[i2].inputBoost = bufferedStates[index - 1].players[i2].inputBoost;
                                bufferedStates[index].players[i2].velocity = bufferedStates[index - 1].players[i2].velocity;
                                bufferedStates[index].players[i2].speedHorizontal = bufferedStates[index - 1].players[i2].speedHorizontal;
                                bufferedStates[index].players[i2].speedVertical = bufferedStates[index - 1].players[i2].speedVertical;
                                bufferedStates[index].players[i2].canJump = bufferedStates[index - 1].players[i2].canJump;
                                bufferedStates[index].players[i2].canIncreaseJump = bufferedStates[index - 1].players[i2].canIncreaseJump;
                                bufferedStates[index].players[i2].jumpStartY = bufferedStates[index - 1].players[i2].jumpStartY;
                                bufferedStates[index].players[i2].kickPowerHoldTimer = bufferedStates[index - 1].players[i2].kickPowerHoldTimer;
                                bufferedStates[index].players[i2].kickPowerHoldPower = bufferedStates[index - 1].players[i2].kickPowerHoldPower;
                                bufferedStates[index].players[i2].kickPowerHoldCurvePower = bufferedStates[index - 1].players[i2].kickPowerHoldCurvePower;
                                bufferedStates[index].players[i2].boostTimer = bufferedStates[index - 1].players[i2].boostTimer;
                                bufferedStates[index].players[i2].switchKickTimer = bufferedStates[index - 1].players[i2].switchKickTimer;
                                bufferedStates[index].players[i2].msec = bufferedStates[index - 1].players[i2].msec;
                                bufferedStates[index].players[i2].minusFrames = bufferedStates[index - 1].players[i2].minusFrames;
                                bufferedStates[index].players[i2].resetMinusFrames = bufferedStates[index - 1].players[i2].resetMinusFrames;
                            }
                }
                // The snapshot is stamped with the sender's network timestamp, not the local
                // arrival time. This lets late packets be sorted into place.
                bufferedStates[0].timestamp = info.timestamp;
                for (var i = 0; i < StaticVariables.ballObjectsMax; i++)
                {
                    bufferedStates[0].ballPosition[i] = ballPosition[i];
                    bufferedStates[0].ballRotation[i] = ballRotation[i];
                    bufferedStates[0].ballVelocity[i] = ballVelocity[i];
                    bufferedStates[0].ballAngularVelocity[i] = ballAngularVelocity[i];
                    // Only the y part of curve velocity is transmitted, so the stored curve vector
                    // is always vertical.
                    bufferedStates[0].ballCurveVelocity[i] = new Vector3((float)0, curveVelocityY[i], (float)0);
                }
                bufferedStates[0].lastTouchIndex = lastTouchIndex;
                bufferedStates[0].prevLastTouchIndex = prevLastTouchIndex;
                bufferedStates[0].prevLastTouchTime = prevLastTouchTime;
                // A jump of at least interpolationResetDistance from the previous snapshot
                // overwrites all 25 slots for that ball with the new pose and snaps it. This keeps
                // interpolation from sweeping the ball across the gap.
                if (validStateCount > 0)
                {
                    for (var i = 0; i < StaticVariables.ballObjectsMax; i++)
                        if (Vector3.Distance(bufferedStates[0].ballPosition[i], bufferedStates[1].ballPosition[i]) >= StaticVariables.interpolationResetDistance)
                            SetAllBufferedStatesForBall(bufferedStates[0].ballPosition[i], bufferedStates[0].ballRotation[i], i);
                }
                // Copies the staged player fields into slot 0 and applies the same distance reset
                // as for balls.
                for (var i2 = 0; i2 < StaticVariables.maxPlayersMax; i2++)
                    if (GameManager.instance.players[i2].exist)
                        if (GameManager.instance.players[i2].team == Team.Red || GameManager.instance.players[i2].team == Team.Blue)
                        {
                            bufferedStates[0].players[i2].position = players[i2].position;
                            bufferedStates[0].players[i2].rotationY = players[i2].rotationY;
                            bufferedStates[0].players[i2].inputHorizontal = players[i2].inputHorizontal;
                            bufferedStates[0].players[i2].inputVertical = players[i2].inputVertical;
                            bufferedStates[0].players[i2].inputJump = players[i2].inputJump;
                            bufferedStates[0].players[i2].inputBoost = players[i2].inputBoost;
                            bufferedStates[0].players[i2].velocity = players[i2].velocity;
                            bufferedStates[0].players[i2].speedHorizontal = players[i2].speedHorizontal;
                            bufferedStates[0].players[i2].speedVertical = players[i2].speedVertical;
                            bufferedStates[0].players[i2].canJump = players[i2].canJump;
                            bufferedStates[0].players[i2].canIncreaseJump = players[i2].canIncreaseJump;
                            bufferedStates[0].players[i2].jumpStartY = players[i2].jumpStartY;
                            bufferedStates[0].players[i2].kickPowerHoldTimer = players[i2].kickPowerHoldTimer;
                            bufferedStates[0].players[i2].kickPowerHoldPower = players[i2].kickPowerHoldPower;
                            bufferedStates[0].players[i2].kickPowerHoldCurvePower = players[i2].kickPowerHoldCurvePower;
                            bufferedStates[0].players[i2].boostTimer = players[i2].boostTimer;
                            bufferedStates[0].players[i2].switchKickTimer = players[i2].switchKickTimer;
                            bufferedStates[0].players[i2].msec = players[i2].msec;
                            bufferedStates[0].players[i2].minusFrames = players[i2].minusFrames;
                            bufferedStates[0].players[i2].resetMinusFrames = players[i2].resetMinusFrames;
                            if (validStateCount > 0)
                                if (Vector3.Distance(bufferedStates[0].players[i2].position, bufferedStates[1].players[i2].position) >= StaticVariables.interpolationResetDistance)
                                    SetAllBufferedStatesForPlayer(i2, bufferedStates[0].players[i2].position, bufferedStates[0].players[i2].rotationY);
                        }
                // The count grows by one and caps at 25, so once the buffer is full it stays full.
                validStateCount = Mathf.Min(validStateCount + 1, bufferedStates.Length);
                // Sorts the valid slots by timestamp, newest first. A packet that arrived after a
                // newer one moves behind it instead of staying in slot 0.
                ShellsortStates(bufferedStates, 0, validStateCount - 1);
                // refresh local variables after sorting bufferedStates array
                index2 = PredictionManager.instance.artificalLagPackets;
                // artificalLagPackets chooses an older slot for the local player's msec and
                // minusFrames. With a value of 2, slot 2 is used, and only once more than 2 states
                // are buffered.
                if (validStateCount > 0 + index2)
                    if (GameManager.instance.localPlayerIndex >= 0)
                    {
                        // MsecToULong widens the received msec against globalMsec, so it can be
                        // compared with the client's running msec below.
                        PredictionManager.instance.localPlayerMsec = PredictionManager.instance.MsecToULong(bufferedStates[0 + index2].players[GameManager.instance.localPlayerIndex].msec, PredictionManager.instance.globalMsec);
                        PredictionManager.instance.localPlayerMinusFrames = bufferedStates[0 + index2].players[GameManager.instance.localPlayerIndex].minusFrames;
                    }
                // Refreshes rendering right after the packet, with a zero step so only positions
                // and direct rotations change.
                if (ReplayAGManager.instance.isPlaying == false)
                    UpdateState(true);
                if (Network.isClient)
                    if (GameManager.instance.localPlayerIndex >= 0)
                        if (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
                            if (PredictionManager.instance.usePrediction)
                            {
                                // Re-simulation starts only when the server's frame for the local
                                // player is not ahead of the client. Unpaused, msec plus
                                // minusFrames must be at most globalMsec: 1000 + 5 against 1010
                                // passes, but against 1004 fails. While paused, msec must be
                                // strictly below globalMsec.
                                if ((long)PredictionManager.instance.localPlayerMsec + PredictionManager.instance.localPlayerMinusFrames <= (long)PredictionManager.instance.globalMsec && GameManager.instance && !GameManager.instance.isPaused
                                    || (long)PredictionManager.instance.localPlayerMsec < (long)PredictionManager.instance.globalMsec && GameManager.instance && GameManager.instance.isPaused)
                                {
                                    // if server frames are minor or equal to client frames
                                    PredictionManager.instance.localPlayerMinusFramesUsed = PredictionManager.instance.localPlayerMinusFrames;
                                    // Ball state for the simulation comes from the same slot as
                                    // the msec, so the starting point and its frame number match.
                                    for (index = 0; index < StaticVariables.ballObjectsMax; index++)
                                    {
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].position = bufferedStates[0 + index2].ballPosition[index];
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].rotation = bufferedStates[0 + index2].ballRotation[index];
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].velocity = bufferedStates[0 + index2].ballVelocity[index];
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].angularVelocity = bufferedStates[0 + index2].ballAngularVelocity[index];
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].curveVelocity = bufferedStates[0 + index2].ballCurveVelocity[index];
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].lastTouchIndex = bufferedStates[0 + index2].lastTouchIndex;
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].prevLastTouchIndex = bufferedStates[0 + index2].prevLastTouchIndex;
                                        PredictionManager.instance.preparedBallState.ballStateHelper[index].prevLastTouchTime = bufferedStates[0 + index2].prevLastTouchTime;
                                    }
                                    for (var i2 = 0; i2 < StaticVariables.maxPlayersMax; i2++)
                                        if (GameManager.instance.players[i2].exist)
                                            if (GameManager.instance.players[i2].team == Team.Red || GameManager.instance.players[i2].team == Team.Blue)
                                            {
                                                PredictionManager.instance.preparedPlayerStates[i2].position = bufferedStates[0 + index2].players[i2].position;
                                                PredictionManager.instance.preparedPlayerInputStates[i2].rotationY = bufferedStates[0 + index2].players[i2].rotationY;
                                                PredictionManager.instance.preparedPlayerInputStates[i2].inputHorizontal = bufferedStates[0 + index2].players[i2].inputHorizontal;
                                                PredictionManager.instance.preparedPlayerInputStates[i2].inputVertical = bufferedStates[0 + index2].players[i2].inputVertical;
                                                PredictionManager.instance.preparedPlayerInputStates[i2].inputJump = bufferedStates[0 + index2].players[i2].inputJump;
                                                PredictionManager.instance.preparedPlayerInputStates[i2].inputBoost = bufferedStates[0 + index2].players[i2].inputBoost;
                                                // The stream carries no kick power, curve power or
                                                // old shift state, so they start the re-simulation
                                                // at zero and false.
                                                PredictionManager.instance.preparedPlayerInputStates[i2].kickPower = 0;
                                                PredictionManager.instance.preparedPlayerInputStates[i2].kickCurvePower = 0;
                                                PredictionManager.instance.preparedPlayerInputStates[i2].oldShift = false;

                                                PredictionManager.instance.preparedPlayerStates[i2].velocity = bufferedStates[0 + index2].players[i2].velocity;
                                                PredictionManager.instance.preparedPlayerStates[i2].speedHorizontal = bufferedStates[0 + index2].players[i2].speedHorizontal;
                                                PredictionManager.instance.preparedPlayerStates[i2].speedVertical = bufferedStates[0 + index2].players[i2].speedVertical;
                                                PredictionManager.instance.preparedPlayerStates[i2].canJump = bufferedStates[0 + index2].players[i2].canJump;
                                                PredictionManager.instance.preparedPlayerStates[i2].canIncreaseJump = bufferedStates[0 + index2].players[i2].canIncreaseJump;
                                                PredictionManager.instance.preparedPlayerStates[i2].jumpStartY = bufferedStates[0 + index2].players[i2].jumpStartY;
                                                PredictionManager.instance.preparedPlayerStates[i2].kickPowerHoldTimer = bufferedStates[0 + index2].players[i2].kickPowerHoldTimer;
                                                PredictionManager.instance.preparedPlayerStates[i2].kickPowerHoldPower = bufferedStates[0 + index2].players[i2].kickPowerHoldPower;
                                                PredictionManager.instance.preparedPlayerStates[i2].kickPowerHoldCurvePower = bufferedStates[0 + index2].players[i2].kickPowerHoldCurvePower;
                                                PredictionManager.instance.preparedPlayerStates[i2].boostTimer = bufferedStates[0 + index2].players[i2].boostTimer;
                                                PredictionManager.instance.preparedPlayerStates[i2].switchKickTimer = bufferedStates[0 + index2].players[i2].switchKickTimer;
                                            }
                                    // Hands PredictionManager the prepared states together with
                                    // the server frame they belong to.
                                    PredictionManager.instance.StartSimulation(PredictionManager.instance.localPlayerMsec);
                                }
                                // A1 sets resetBallPositionNextPacket together with a timestamp,
                                // while K only updates the timestamp. The ball is hard-reset from
                                // the newest snapshot once a packet stamped at or after that time
                                // arrives.
                                if (PredictionManager.instance.resetBallPositionNextPacket)
                                    if (!(info.timestamp < PredictionManager.instance.resetBallPositionTimestamp))
                                    {
                                        PredictionManager.instance.resetBallPositionNextPacket = false;
                                        PredictionManager.instance.resetBallPositionTimestamp = (float)0;
                                        for (index = 0; index < StaticVariables.ballObjectsMax; index++)
                                        {
                                            GameManager.instance.ballObjects[index].ballObjectRigidbody.position = bufferedStates[0].ballPosition[index];
                                            // Basketball and handball keep their local ball
                                            // rotation. Every other ball property is taken from
                                            // the snapshot.
                                            if (!GameManager.instance.isBasketball && !GameManager.instance.isHandball)
                                                GameManager.instance.ballObjects[index].ballObjectRigidbody.rotation = bufferedStates[0].ballRotation[index];
                                            GameManager.instance.ballObjects[index].ballObjectRigidbody.velocity = bufferedStates[0].ballVelocity[index];
                                            GameManager.instance.ballObjects[index].ballObjectRigidbody.angularVelocity = bufferedStates[0].ballAngularVelocity[index];
                                            GameManager.instance.ballObjects[index].ballObjectBallComponent.curveVelocity = bufferedStates[0].ballCurveVelocity[index];
                                        }
                                        GameManager.instance.prevLastTouchTime = bufferedStates[0].prevLastTouchTime;
                                        GameManager.instance.prevLastTouchIndex = bufferedStates[0].prevLastTouchIndex;
                                        GameManager.instance.lastTouchIndex = bufferedStates[0].lastTouchIndex;
                                        PredictionManager.instance.ResetBallPosition();
                                    }
                            }
            }
        }
    }

    /// <summary>
    /// Runs on the server as a coroutine for each new connection. It first rejects banned or
    /// duplicate-address joiners, then sends the room state, existing players and finally the
    /// joiner's own slot. The yields spread the RPCs over several frames.
    /// </summary>
    public virtual System.Collections.IEnumerator OnPlayerConnected(NetworkPlayer player)
    {
        // Runs before any rejection check, so even a joiner about to be turned away gets this
        // first scope call.
        GameManager.instance.FirstServerOnlyScopeForAll(player);
        // send ban message if he's banned
        if (GameManager.instance.isRanking)
            for (var i = 0; i < GameManager.instance.players.Length; i++)
                if (GameManager.instance.players[i].exist)
                    if (GameManager.instance.players[i].networkPlayer.ipAddress == player.ipAddress)
                        if (!(GlobalManager.instance.isDedicated && i <= 0))
                        {
                            // In ranking rooms a joiner whose IP matches an existing player is
                            // refused, except when on a dedicated server the match is slot 0. W
                            // marks the client as banned, then the connection is closed.
                            NetworkManager.instance.networkView2.RPC("W", player);
                            StartCoroutine(GameManager.instance.CloseConnectionHelper(player));
                            yield break;
                        }
        // Ban list entries are compared as strings against the joiner's IP. A match is handled the
        // same way as the duplicate-address case.
        for (var i = 0; i < GameManager.instance.banList.length; i++)
            if (GameManager.instance.banList[i] as string == player.ipAddress)
            {
                NetworkManager.instance.networkView2.RPC("W", player);
                StartCoroutine(GameManager.instance.CloseConnectionHelper(player));
                yield break;
            }
        // Sends the edited ball, scores, time, then K with the game parameters and AS with
        // team-ranking status, before any player data.
        GameManager.instance.ChangeEditBallInfo(GameManager.instance.editBallString, GameManager.instance.editBallName, true, player);
        GameManager.instance.SyncScores(player, true);
        GameManager.instance.SyncTime(player, true);
        // send gameplay data
        this.networkView2.RPC("K", player, GameManager.instance.currentBallIndex, GameManager.instance.currentStadiumIndex, GameManager.instance.scoreLimit
            , GameManager.instance.timeLimit, GameManager.instance.useOvertime, (int)GameManager.instance.gameStatus, GameManager.instance.countdownTimer
            , (int)GameManager.instance.dayTime);
        this.networkView2.RPC("AS", player, GameManager.instance.isTeamRanking);
        // send all old players
        CPlayer tmpPlayer = null;
        for (var i = 0; i < GameManager.instance.players.Length; i++)
        {
            tmpPlayer = GameManager.instance.players[i];
            if (tmpPlayer.exist)
            {
                // Each existing player is sent with visual, shirt number and badge IDs replaced by
                // -1 when ShopManager says that player does not own them. The last argument is the
                // default NetworkPlayer.
                this.networkView2.RPC("A", player, i, (int)tmpPlayer.team, tmpPlayer.basPlayer.nickColors, tmpPlayer.basPlayer.currentTagColors, tmpPlayer.countryCode, (int)tmpPlayer.basPlayer.rank, (int)tmpPlayer.basPlayer.loginStatus, tmpPlayer.isAdmin, (!ShopManager.instance.PlayerHasItem(i, tmpPlayer.basPlayer.currentVisualID) ? -1 : tmpPlayer.basPlayer.currentVisualID), (!ShopManager.instance.PlayerHasItem(i, ShopManager.shirtNumberID) ? -1 : tmpPlayer.basPlayer.currentShirtNumber), (!ShopManager.instance.PlayerHasItem(i, tmpPlayer.basPlayer.currentBadgeID) ? -1 : tmpPlayer.basPlayer.currentBadgeID), tmpPlayer.basPlayer.proLevel, tmpPlayer.basPlayer.rankPoints, tmpPlayer.basPlayer.rankGames, (int)tmpPlayer.basPlayer.fieldPosition, (int)tmpPlayer.basPlayer.status, tmpPlayer.basPlayer.shirtGrass, tmpPlayer.basPlayer.shirtNet, default(NetworkPlayer));
                // During warmup or countdown, ready Red or Blue players also get an A5 so the
                // joiner sees their ready state.
                if (GameManager.instance.gameStatus == GameStatus.Warmup || GameManager.instance.gameStatus == GameStatus.Countdown)
                    if (tmpPlayer.isReady)
                        if (tmpPlayer.team == Team.Red || tmpPlayer.team == Team.Blue)
                            this.networkView2.RPC("A5", player, i, tmpPlayer.isReady);
                // One player per frame keeps a full room from queueing every RPC in a single
                // frame.
                yield return null;
            }
        }
        // sync zones on server for an existing player
        CPlayer tmpPlayer2 = null;
        var found = false;
        var index = 0;
        // Because of the yields above, the joiner may have left by now. Only a connection still in
        // Network.connections gets a player slot.
        var temp = Network.connections;
        var i2 = temp.Length;
        for (; index < i2; index++)
            if (temp[index] == player)
            {
                found = true;
                break;
            }
        // Adds the joiner as a spectator guest with empty profile fields. Their real details
        // arrive later through ChangeNick and AC.
        if (found)
        {
            // player has a gui for him/her, add a new player
            var newIndex = GameManager.instance.AddPlayerToList(Team.Spec, string.Empty, string.Empty, string.Empty, Rank.User, LoginStatus.Guest, false, -1, -1, -1, 0, -1, -1, FieldPosition.NULL, BASPlayerStatus.Active, false, false, player);
            // Called even when AddPlayerToList returned a negative index. The announcement below
            // is guarded separately.
            GameManager.instance.ServerOnlyScopeNewConnection(newIndex);
            tmpPlayer2 = GameManager.instance.FindPlayer(player);
            if (newIndex >= 0)
            {
                // tell others who am i
                for (var i = 0; i < GameManager.instance.players.Length; i++)
                {
                    tmpPlayer = GameManager.instance.players[i];
                    if (tmpPlayer.exist)
                    {
                        // The joiner's own announcement carries their NetworkPlayer, while others
                        // get the default. Only in the joiner's copy is the slot tied to a network
                        // identity.
                        if (tmpPlayer.networkPlayer == player)
                        {
                            // send join info to myself
                            this.networkView2.RPC("A", player, newIndex, (int)tmpPlayer2.team, tmpPlayer2.basPlayer.nickColors, tmpPlayer2.basPlayer.currentTagColors, tmpPlayer2.countryCode, (int)tmpPlayer2.basPlayer.rank, (int)tmpPlayer2.basPlayer.loginStatus, tmpPlayer2.isAdmin, (!ShopManager.instance.PlayerHasItem(newIndex, tmpPlayer2.basPlayer.currentVisualID) ? -1 : tmpPlayer2.basPlayer.currentVisualID), (!ShopManager.instance.PlayerHasItem(newIndex, ShopManager.shirtNumberID) ? -1 : tmpPlayer2.basPlayer.currentShirtNumber), (!ShopManager.instance.PlayerHasItem(newIndex, tmpPlayer2.basPlayer.currentBadgeID) ? -1 : tmpPlayer2.basPlayer.currentBadgeID), tmpPlayer2.basPlayer.proLevel, tmpPlayer2.basPlayer.rankPoints, tmpPlayer2.basPlayer.rankGames, (int)tmpPlayer2.basPlayer.fieldPosition, (int)tmpPlayer2.basPlayer.status, tmpPlayer2.basPlayer.shirtGrass, tmpPlayer2.basPlayer.shirtNet, player);
                            yield return null;
                        }
                        else if (tmpPlayer.networkPlayer != Network.player)
                        {
                            // send join info to other client
                            networkView2.RPC("A", tmpPlayer.networkPlayer, newIndex, (int)tmpPlayer2.team, tmpPlayer2.basPlayer.nickColors, tmpPlayer2.basPlayer.currentTagColors, tmpPlayer2.countryCode, (int)tmpPlayer2.basPlayer.rank, (int)tmpPlayer2.basPlayer.loginStatus, tmpPlayer2.isAdmin, (!ShopManager.instance.PlayerHasItem(newIndex, tmpPlayer2.basPlayer.currentVisualID) ? -1 : tmpPlayer2.basPlayer.currentVisualID), (!ShopManager.instance.PlayerHasItem(newIndex, ShopManager.shirtNumberID) ? -1 : tmpPlayer2.basPlayer.currentShirtNumber), (!ShopManager.instance.PlayerHasItem(newIndex, tmpPlayer2.basPlayer.currentBadgeID) ? -1 : tmpPlayer2.basPlayer.currentBadgeID), tmpPlayer2.basPlayer.proLevel, tmpPlayer2.basPlayer.rankPoints, tmpPlayer2.basPlayer.rankGames, (int)tmpPlayer2.basPlayer.fieldPosition, (int)tmpPlayer2.basPlayer.status, tmpPlayer2.basPlayer.shirtGrass, tmpPlayer2.basPlayer.shirtNet, default(NetworkPlayer));
                            // The host's own entry is skipped because the server already knows the
                            // new player.
                            yield return null;
                        }
                    }
                }
            }
            // The zone snapshot is sent only in zone mode, packed by AllZonesToBytes as five bytes
            // per eligible player.
            if (GameManager.instance.isZones)
                NetworkManager.instance.networkView2.RPC("AH", player, NetworkManager.instance.AllZonesToBytes());
            // sync teams
            this.networkView2.RPC("B", player, 0, GameManager.instance.teamRedShirtCode, (!GameManager.instance.teamRedShirtFirstSet ? 2 : 1));
            // Splits the two team shirt RPCs across frames.
            yield return null;
            // The third argument is 1 when the team's shirts were set first and 2 otherwise.
            this.networkView2.RPC("B", player, 1, GameManager.instance.teamBlueShirtCode, (!GameManager.instance.teamBlueShirtFirstSet ? 2 : 1));
            this.networkView2.RPC("Z", player, GameManager.instance.isPaused, GameManager.instance.pausedPlayerIndex, GameManager.instance.pauseCountdownTimer);
            this.networkView2.RPC("A4", player, GameManager.instance.teamMax, GameManager.instance.voteStadiumEnabled);
            // Stats setup runs as its own coroutine, so this method does not wait for it.
            StartCoroutine(StatsManager.instance.InitStatsForNewPlayer(newIndex));
            if (GameManager.instance.isRealFootball || GameManager.instance.isHandball)
                this.networkView2.RPC("A1", player, (int)GameManager.instance.realStadiumState, GameManager.instance.realStadiumStateRed);
            // oneGoalMode
            GameManager.instance.ChangeOneGoalBallOwner(GameManager.instance.oneGoalBallOwner, true, player);
        }
    }

    /// <summary>
    /// Server side handling of a departure. It posts the reason to chat, frees the slot and tells
    /// clients with L, auto-fills a vacated team place, removes the player's buffered RPCs and
    /// objects, and re-registers with the master server.
    /// </summary>
    public virtual void OnPlayerDisconnected(NetworkPlayer player)
    {
        var index = GameManager.instance.FindPlayerIndex(player);
        var isMatchPlayer = false;
        if (index >= 0)
        {
            if (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue)
                isMatchPlayer = true;
            var disconnectedInRanking = false;
            // A Red or Blue leaver outside warmup in a ranking room is flagged when their team was
            // level or behind. The flag only appends the "-30 points" note to the chat text.
            if (GameManager.instance.isRanking)
                if (GameManager.instance.gameStatus != GameStatus.Warmup)
                    if (GameManager.instance.players[index].team == Team.Red && GameManager.instance.scoreRed <= GameManager.instance.scoreBlue || GameManager.instance.players[index].team == Team.Blue && GameManager.instance.scoreBlue <= GameManager.instance.scoreRed)
                        disconnectedInRanking = true;
            // Chat reason in priority order: banned, then kicked, then a plain disconnect. Kicks
            // on dedicated servers describe the ranking penalty or a ban length of voteKickTime /
            // 60 minutes.
            if (GameManager.instance.players[index].banned)
                GameManager.instance.AddCommandToChatAtServer(GameManager.instance.players[index].nick + "^0 was banned");
            else if (GameManager.instance.players[index].wasKicked)
                if (GlobalManager.instance.isDedicated)
                    if (GameManager.instance.isRanking)
                        GameManager.instance.AddCommandToChatAtServer(GameManager.instance.players[index].nick + "^0 was kicked" + (!disconnectedInRanking ? string.Empty : " ^1(-30 points)^0"));
                    else
                        GameManager.instance.AddCommandToChatAtServer(GameManager.instance.players[index].nick + "^0 was kicked (" + UnityBuiltins.parseInt(StaticVariables.voteKickTime / 60f) + " minutes ban)");
                else
                    GameManager.instance.AddCommandToChatAtServer(GameManager.instance.players[index].nick + "^0 was kicked");
            else
            {
                GameManager.instance.AddCommandToChatAtServer(GameManager.instance.players[index].nick + "^0 has disconnected" + (!disconnectedInRanking ? string.Empty : " ^1(-30 points)^0"));
                // A kick vote aimed at the player who left is cancelled.
                if (GameManager.instance.currentVoteType == VoteType.Kick)
                    if (GameManager.instance.currentVoteValue1 == index)
                        GameManager.instance.StartVote(-1, VoteType.None, 0);
            }
        }
        var removedIndex = 0;
        // Removes the slot after the chat, because the messages above read the player's nick from
        // it.
        removedIndex = GameManager.instance.RemovePlayerFromList(player);
        if (removedIndex >= 0)
            networkView2.RPC("L", RPCMode.Others, removedIndex);
        // Only a departure from Red or Blue calls AutoJoin, giving a spectator the chance to fill
        // the place.
        if (isMatchPlayer)
            GameManager.instance.AutoJoin(-1);
        // Buffered RPCs and network-instantiated objects from that player are removed, so later
        // joiners do not receive them.
        Network.RemoveRPCs(player);
        Network.DestroyPlayerObjects(player);
        // Re-registering updates the master server listing after the player count has changed.
        if (Network.isServer)
            StartCoroutine(StaticVariables.RegisterServerAtMasterServer());
    }

    /// <summary>
    /// Client side reaction to losing the server. A voluntary leave returns to the server list.
    /// Otherwise a message is chosen from the banned and kicked flags or the disconnection mode,
    /// and the disconnected menu is opened.
    /// </summary>
    public virtual System.Collections.IEnumerator OnDisconnectedFromServer(NetworkDisconnection mode)
    {
        StatsManager.instance.ShowStats(0);
        // A voluntary leave waits 0.3 s before loading MenuServerList.
        if (GameManager.instance.leave)
        {
            yield return new WaitForSeconds((float)0.3);
            Application.LoadLevel("MenuServerList");
        }
        else
        {
            // Banned takes priority over kicked, and both over the generic messages.
            if (youWereBanned)
            {
                // remove me from the list
                GameManager.instance.RemovePlayerFromListAt(GameManager.instance.localPlayerIndex);
                GameManager.instance.disconnectedMessage = "You have been banned.";
                // After a ban the local game restarts as a warmup with zero limits, and the local
                // profile is re-added as a spectator so the scene still has a local player.
                GameManager.instance.StartNewGame(0, 0, 0, 0, true, GameStatus.Warmup, (float)0, DayTime.Night);
                // add a new spectator
                GameManager.instance.AddPlayerToList(Team.Spec, StaticVariables.nick, BASManager.instance.basPlayer.currentTagColors, StaticVariables.countryCode, BASManager.instance.basPlayer.rank, BASManager.instance.basPlayer.loginStatus, true, BASManager.instance.basPlayer.currentVisualID, BASManager.instance.basPlayer.currentShirtNumber, BASManager.instance.basPlayer.currentBadgeID, BASManager.instance.basPlayer.proLevel, BASManager.instance.basPlayer.rankPoints, BASManager.instance.basPlayer.rankGames, BASManager.instance.basPlayer.fieldPosition, BASManager.instance.basPlayer.status, BASManager.instance.basPlayer.shirtGrass, BASManager.instance.basPlayer.shirtNet, Network.player);
                StatsManager.instance.ShowStats(0);
            }
            else if (youWereKicked)
            {
                if (StaticVariables.roomIsDedicated)
                    GameManager.instance.disconnectedMessage = "You were kicked (" + UnityBuiltins.parseInt(StaticVariables.voteKickTime / 60f) + " minutes ban).";
                else
                    GameManager.instance.disconnectedMessage = "You were kicked.";
            }
            else if (mode == NetworkDisconnection.Disconnected)
                GameManager.instance.disconnectedMessage = "The room has been closed.";
            else
                GameManager.instance.disconnectedMessage = "Connection has been lost.";
            // The cursor is freed so the disconnected menu can be used.
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            StartCoroutine(GameManager.instance.SetMenu(true, MenuGameState.Disconnected));
        }
    }

    // server sends game parameters to client-side
    [RPC]
    public virtual void K(int ballIndex, int stadiumIndex, int scoreLimit, int timeLimit, bool useOvertime, int gameStatus, float countdownTimer, int dayTime, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        // Accepted only on a client whose sender is connections[0], the server. The sender's IP
        // must match that connection's and be non-empty, and the call must arrive through
        // networkView2 in its group. Anything else is dropped silently, and the other client
        // handlers repeat this test.
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        GameManager.instance.StartNewGame(ballIndex, stadiumIndex, scoreLimit, timeLimit, useOvertime, (GameStatus)gameStatus, countdownTimer, (DayTime)dayTime);
        // Storing the timestamp makes the ball reset in OnSerializeNetworkView wait for a packet
        // stamped at or after the new game started.
        PredictionManager.instance.resetBallPositionTimestamp = info.timestamp;
    }

    [RPC]
    public virtual void A(int index, int team, string nick, string tagColors, string countryCode, int rank, int loginStatus, bool isAdmin, int currentVisualID, int currentShirtNumber, int currentBadgeID, int proLevel, int rankPoints, int rankGames, int fieldPosition, int status, bool shirtGrass, bool shirtNet, NetworkPlayer networkPlayer, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Puts the player into the exact slot the server chose, so slot indices stay aligned with
        // the server's state stream.
        GameManager.instance.AddPlayerToListAt(index, (Team)team, nick, tagColors, countryCode, (Rank)rank, (LoginStatus)loginStatus, isAdmin, currentVisualID, currentShirtNumber, currentBadgeID, proLevel, rankPoints, rankGames, fieldPosition, (BASPlayerStatus)status, shirtGrass, shirtNet, networkPlayer);
    }


    [RPC]
    public virtual void L(int index, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Clears the slot the server removed. Packets after this skip it under the Red/Blue
        // filter.
        GameManager.instance.RemovePlayerFromListAt(index);
    }

    [RPC]
    public virtual void M1(NetworkViewID viewID, NetworkMessageInfo info)
    {
        // Server only: ties the sender's connection to the NetworkViewID it reports.
        if (Network.isClient)
            return;
        GameManager.instance.ChangeViewID(info.sender, viewID);
    }

    [RPC]
    public virtual void ChangeNick(string nick, string tagColors, string countryCode, string passwordTmp, int fieldPosition, NetworkMessageInfo info)
    {
        // Runs without a sender or role check. GameManager.ChangeNick finds the sender's slot and
        // returns its index for the broadcast.
        var index = GameManager.instance.ChangeNick(info.sender, nick, tagColors, countryCode, passwordTmp, (FieldPosition)fieldPosition);
        // The broadcast uses fixed profile values: rank 0, loginStatus 3 when a password was given
        // or 1 otherwise, proLevel 0, rankPoints and rankGames -1, status 1, and both shirt flags
        // false.
        this.networkView2.RPC("N", RPCMode.Others, index, nick, tagColors, countryCode, UnityBuiltins.parseInt(0), (!(passwordTmp != string.Empty) ? UnityBuiltins.parseInt(1) : UnityBuiltins.parseInt(3)), 0, -1, -1, fieldPosition, UnityBuiltins.parseInt(1), false, false);
    }

    // server sends game parameters to client-side
    [RPC]
    public virtual void N(int index, string nick, string tagColors, string countryCode, int rank, int loginStatus, int proLevel, int rankPoints, int rankGames, int fieldPosition, int status, bool shirtGrass, bool shirtNet, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        GameManager.instance.ChangeNickAt(index, nick, tagColors, countryCode, (Rank)rank, (LoginStatus)loginStatus, proLevel, rankPoints, rankGames, (FieldPosition)fieldPosition, (BASPlayerStatus)status, shirtGrass, shirtNet);
        // After any nick update the client reports its own equipped items to the server on
        // networkView1. The server's AC keeps only the items it can confirm the player owns.
        NetworkManager.instance.networkView1.RPC("AC", RPCMode.Server, BASManager.instance.basPlayer.currentShotEffectID, BASManager.instance.basPlayer.currentCelebrationID, BASManager.instance.basPlayer.currentVisualID, BASManager.instance.basPlayer.currentShirtNumber, BASManager.instance.basPlayer.currentBadgeID);
    }

    [RPC]
    public virtual void O(int index, int team, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        // This check compares the view's owner with the server connection instead of the view and
        // group used elsewhere.
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView.owner != Network.connections[0])
            return;
        // Out-of-range slots and no-op team changes are ignored before anything is changed.
        if (index < 0 || index >= StaticVariables.maxPlayersMax || GameManager.instance.players[index].team == (Team)team)
            return;
        GameManager.instance.ChangeTeamAt(index, (Team)team);
        // After the move, the player's whole buffered history is set to its current pose, so
        // interpolation does not slide it in from its old team position.
        if (GameManager.instance.players[index].exist)
            if (GameManager.instance.players[index].@object)
                SetAllBufferedStatesForPlayer(index, GameManager.instance.players[index].cacheTransform.position, GameManager.instance.players[index].cacheTransform.eulerAngles.y);
    }

    [RPC]
    public virtual void P(NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // After players are reset to their start places, each history is refilled from the new
        // transforms so nobody is interpolated back from where they stood.
        GameManager.instance.ResetPlayers();
        for (var i = 0; i < GameManager.instance.players.Length; i++)
            if (GameManager.instance.players[i].exist)
                if (GameManager.instance.players[i].@object)
                    SetAllBufferedStatesForPlayer(i, GameManager.instance.players[i].@object.transform.position, GameManager.instance.players[i].@object.transform.eulerAngles.y);
    }

    [RPC]
    public virtual void Z(bool pause, int playerIndex, float countdownTimer, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        GameManager.instance.SetPause(pause, playerIndex, countdownTimer);
    }

    [RPC]
    public virtual void RequestStartNewGame(int ballIndex, int stadiumIndex, int scoreLimit, int timeLimit, bool useOvertime, int gameStatus, float countdownTimer, int dayTime, NetworkMessageInfo info)
    {
        // Server request: only a player found by connection and holding admin rights can start a
        // new game. The server applies it locally and then broadcasts K.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].isAdmin)
            {
                GameManager.instance.StartNewGame(ballIndex, stadiumIndex, scoreLimit, timeLimit, useOvertime, (GameStatus)gameStatus, countdownTimer, (DayTime)dayTime);
                // The broadcast runs after the local StartNewGame, so clients receive the same
                // parameters the server just used.
                instance.networkView2.RPC("K", RPCMode.Others, ballIndex, stadiumIndex, scoreLimit, timeLimit, useOvertime, UnityBuiltins.parseInt(gameStatus), countdownTimer, UnityBuiltins.parseInt(dayTime));
                // When the requested gameStatus is 1, the first ready Red or Blue player found has
                // their ready flag cleared, and the break stops after that one player.
                if (gameStatus == 1)
                {
                    // clear ready
                    for (var i = 0; i < GameManager.instance.players.Length; i++)
                        if (GameManager.instance.players[i].exist)
                            if (GameManager.instance.players[i].isReady)
                                if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
                                {
                                    GameManager.instance.ChangeIsReadyAt(i, false);
                                    break;
                                }
                }
            }
    }

    [RPC]
    public virtual void RequestChangeTeamAt(int index, int team, NetworkMessageInfo info)
    {
        // Admins may move anyone. In a dedicated room a player may also move themself. O is
        // broadcast only when ChangeTeamAt reports a change.
        var myIndex = GameManager.instance.FindPlayerIndex(info.sender);
        if (myIndex >= 0)
            if (GameManager.instance.players[myIndex].isAdmin || StaticVariables.roomIsDedicated && myIndex == index)
                if (GameManager.instance.ChangeTeamAt(index, (Team)team))
                    instance.networkView2.RPC("O", RPCMode.Others, index, UnityBuiltins.parseInt(team));
    }

    // AddBot's request from a client (sent on networkView1): GameManager adds the bot
    [RPC]
    public virtual void AI(string nick, int team, int fieldPosition, int shirtNumber, string tagColors, int rank, int loginStatus,
        int currentVisualID, int currentShirtNumber, int currentBadgeID, int proLevel, int rankPoints, int rankGames, string countryCode, bool isAdmin,
        int status, bool shirtGrass, bool shirtNet, int botDifficulty, int shotEffectID, int celebrationID, int botNumber, NetworkMessageInfo info)
    {
        // The whole request, sender info included, is passed on. GameManager.AI decides whether
        // and how to add the bot.
        GameManager.instance.AI(nick, team, fieldPosition, shirtNumber, tagColors, rank, loginStatus, currentVisualID, currentShirtNumber, currentBadgeID,
            proLevel, rankPoints, rankGames, countryCode, isAdmin, status, shirtGrass, shirtNet, botDifficulty, shotEffectID, celebrationID, botNumber, info);
    }

    [RPC]
    public virtual void Q(int index, bool isAdmin, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        GameManager.instance.ChangeAdminRightsAt(index, isAdmin);
    }

    [RPC]
    public virtual void RequestChangeAdminRightsAt(int index, bool isAdmin, NetworkMessageInfo info)
    {
        // Admin rights change only on the server's copy here. Any update to clients is left to
        // GameManager.ChangeAdminRightsAt.
        var myIndex = GameManager.instance.FindPlayerIndex(info.sender);
        if (myIndex >= 0)
            if (GameManager.instance.players[myIndex].isAdmin)
                GameManager.instance.ChangeAdminRightsAt(index, isAdmin);
    }

    [RPC]
    public virtual void RequestAdmin(string adminPassword, NetworkMessageInfo info)
    {
        // Admin login needs a dedicated server that is not replaying, a known sender and a
        // password equal to the configured one. A non-empty password is required too, so an empty
        // configured password grants nothing.
        if (Network.isServer)
        {
            if (GlobalManager.instance.isDedicated)
            {
                if (!ReplayManager.instance.isPlaying)
                {
                    var index = GameManager.instance.FindPlayerIndex(info.sender);
                    if (index >= 0)
                        if (adminPassword == GlobalManager.instance.dedicatedAdminPassword)
                            if (adminPassword != string.Empty)
                                GameManager.instance.ChangeAdminRightsAt(index, true);
                }
            }
        }
    }

    [RPC]
    public virtual void RequestDAdminPass(string adminPassword, NetworkMessageInfo info)
    {
        if (Network.isServer)
        {
            if (GlobalManager.instance.isDedicated)
            {
                if (!ReplayManager.instance.isPlaying)
                {
                    // Changing the admin password requires an admin who is logged in with the
                    // Admin rank. The literal "none" clears it.
                    var index = GameManager.instance.FindPlayerIndex(info.sender);
                    if (index >= 0)
                        if (GameManager.instance.players[index].isAdmin)
                            if (GameManager.instance.players[index].basPlayer.loginStatus == LoginStatus.Logged)
                                if (GameManager.instance.players[index].basPlayer.rank == Rank.Admin)
                                    if (adminPassword == "none")
                                        GlobalManager.instance.dedicatedAdminPassword = string.Empty;
                                    else
                                        GlobalManager.instance.dedicatedAdminPassword = adminPassword;
                }
            }
        }
    }

    [RPC]
    public virtual void RequestDRoomPass(string roomPassword, NetworkMessageInfo info)
    {
        if (Network.isServer)
        {
            if (GlobalManager.instance.isDedicated)
            {
                if (!ReplayManager.instance.isPlaying)
                {
                    // Same gate as the admin password. The value is written to
                    // Network.incomingPassword, which joiners must supply, and "none" clears it.
                    var index = GameManager.instance.FindPlayerIndex(info.sender);
                    if (index >= 0)
                        if (GameManager.instance.players[index].isAdmin)
                            if (GameManager.instance.players[index].basPlayer.loginStatus == LoginStatus.Logged)
                                if (GameManager.instance.players[index].basPlayer.rank == Rank.Admin)
                                    if (roomPassword == "none")
                                        Network.incomingPassword = string.Empty;
                                    else
                                        Network.incomingPassword = roomPassword;
                }
            }
        }
    }

    [RPC]
    public virtual void AB(int index, int newVisualID, int newShirtNumber, int newBadgeID, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Updates only the visual, shirt number and badge. Shot effect and celebration are passed
        // as -1 and the final flag is false.
        GameManager.instance.ChangeCurrentItemsIDAt(index, -1, -1, newVisualID, newShirtNumber, newBadgeID, false);
    }

    [RPC]
    public virtual void AC(int newShotEffectID, int newCelebrationID, int newVisualID, int newShirtNumber, int newBadgeID, NetworkMessageInfo info)
    {
        // Server side: each reported item is checked against the sender's inventory and replaced
        // with -1 when not owned, before GameManager applies them.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (Network.isServer)
            if (index >= 0)
            {
                // check checksums
                newShotEffectID = !ShopManager.instance.PlayerHasItem(index, newShotEffectID) ? -1 : newShotEffectID;
                newCelebrationID = !ShopManager.instance.PlayerHasItem(index, newCelebrationID) ? -1 : newCelebrationID;
                newVisualID = !ShopManager.instance.PlayerHasItem(index, newVisualID) ? -1 : newVisualID;
                // The shirt number is gated on owning the shirt number item, not on the number
                // itself.
                newShirtNumber = !ShopManager.instance.PlayerHasItem(index, ShopManager.shirtNumberID) ? -1 : newShirtNumber;
                newBadgeID = !ShopManager.instance.PlayerHasItem(index, newBadgeID) ? -1 : newBadgeID;
                GameManager.instance.ChangeCurrentItemsIDAt(index, newShotEffectID, newCelebrationID, newVisualID, newShirtNumber, newBadgeID, true);
            }
    }

    [RPC]
    public virtual void AD(int playerIndex, int effectID, int type, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Plays an effect of the given item type for the given player.
        ShopManager.instance.ActivateEffect(playerIndex, effectID, (ItemType)type);
    }

    [RPC]
    public virtual void AE(NetworkMessageInfo info)
    {
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        // Any connected player can ask the server to authenticate them. The coroutine runs for the
        // sender's slot.
        if (index != -1)
            StartCoroutine(BASManager.instance.ServerAuthPlayer(index, true));
    }

    [RPC]
    public virtual void AF(int index, bool zoneStatus, float centerX, float centerY, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Sets one player's zone state and centre.
        GameManager.instance.SetZoneAt(index, zoneStatus, centerX, centerY);
    }

    [RPC]
    public virtual void AG(NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Passes -1 and false to SetZones.
        GameManager.instance.SetZones(-1, false);
    }

    [RPC]
    public virtual void AH(byte[] bytes, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Reads five bytes per eligible player in slot order, using the same filter as
        // AllZonesToBytes. Both sides must agree on which slots have objects and teams.
        var index = 0;
        for (var i = 0; i < GameManager.instance.players.Length; i++)
            if (GameManager.instance.players[i].exist)
                if (GameManager.instance.players[i].@object)
                    if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
                        if (index + 4 < bytes.Length)
                        {
                            // One status byte, then two bytes each for the centre's x and y. The
                            // guard needs five bytes left, so a short array stops updating players
                            // instead of reading past its end.
                            var zoneStatus = bytes[index++] > 0;
                            var centerX = StaticVariables.Char2ToFloat((char)bytes[index++], (char)bytes[index++]);
                            var centerY = StaticVariables.Char2ToFloat((char)bytes[index++], (char)bytes[index++]);
                            GameManager.instance.SetZoneAt(i, zoneStatus, centerX, centerY);
                        }
    }

    [RPC]
    public virtual void AK(NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // The server asks for a goal message, and the client replies with AL only when it has a
        // pro level and a non-empty message.
        if (BASManager.instance.basPlayer.proLevel > 0)
            if (!(BASManager.instance.proGoalMessage == string.Empty))
                instance.networkView1.RPC("AL", RPCMode.Server, BASManager.instance.proGoalMessage);
    }

    [RPC]
    public virtual void AL(string goalMessage, NetworkMessageInfo info)
    {
        // Muted players and guests are ignored. An unknown sender passes this test but fails the
        // next one.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].basPlayer.status == BASPlayerStatus.Muted || GameManager.instance.players[index].basPlayer.loginStatus == LoginStatus.Guest)
                return;
        // Only the current scorer with a pro level may set the goal message.
        if (index >= 0)
            if (GameManager.instance.players[index].basPlayer.proLevel > 0)
                if (index == GameManager.instance.scorerIndex)
                    ChangeCurrentGoalMessageHelper(goalMessage);
    }

    /// <summary>
    /// Shows a goal message on the server and all clients, cut to the configured maximum length. An
    /// empty message changes nothing.
    /// </summary>
    public virtual void ChangeCurrentGoalMessageHelper(string goalMessage)
    {
        if (!(goalMessage == string.Empty))
        {
            // For example, with a maximum of 20, a 25-character message keeps its first 20
            // characters.
            if (goalMessage.Length > BASManager.instance.maxGoalMessageLength)
                GameManager.instance.currentGoalMessage = goalMessage.Substring(0, BASManager.instance.maxGoalMessageLength);
            else
                GameManager.instance.currentGoalMessage = goalMessage;
            // The truncated text is broadcast, and the client handler AM truncates again with its
            // own limit.
            instance.networkView2.RPC("AM", RPCMode.Others, GameManager.instance.currentGoalMessage);
        }
    }

    [RPC]
    public virtual void AM(string goalMessage, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Truncates again on the client, so a longer server limit cannot exceed the local one.
        if (goalMessage.Length > BASManager.instance.maxGoalMessageLength)
            GameManager.instance.currentGoalMessage = goalMessage.Substring(0, BASManager.instance.maxGoalMessageLength);
        else
            GameManager.instance.currentGoalMessage = goalMessage;
    }

    [RPC]
    public virtual void RequestChangeEditBallInfo(string ballString, NetworkMessageInfo info)
    {
        // Editing the ball requires an admin who is logged in and has a pro level. The editor's
        // nick becomes the ball name.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].isAdmin)
                if (GameManager.instance.players[index].basPlayer.loginStatus == LoginStatus.Logged)
                    if (GameManager.instance.players[index].basPlayer.proLevel > 0)
                        GameManager.instance.ChangeEditBallInfo(ballString, GameManager.instance.players[index].nick);
    }

    [RPC]
    public virtual void AN(string ballString, string ballName, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Applies the ball edit the server reported.
        GameManager.instance.ChangeEditBallInfo(ballString, ballName);
    }

    [RPC]
    public virtual void AO(int team, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Sets which team owns the ball in one-goal mode.
        GameManager.instance.ChangeOneGoalBallOwner((Team)team);
    }

    [RPC]
    public virtual void AP(int playerIndex, int itemIndex, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Plays an emotion the server already validated.
        ShopManager.instance.StartEmotion(playerIndex, itemIndex);
    }

    [RPC]
    public virtual void AQ(int itemIndex, NetworkMessageInfo info)
    {
        // Server side: the emotion plays only if the sender owns the item. Any relay to others is
        // up to ShopManager.StartEmotion.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (ShopManager.instance.PlayerHasItem(index, itemIndex))
                ShopManager.instance.StartEmotion(index, itemIndex);
    }

    [RPC]
    public virtual void AR(float strength, bool isGoalMetalRed, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Passes vibration strength and which goal was hit to GameManager.
        GameManager.instance.SetVibrationStrength(strength, isGoalMetalRed);
    }

    [RPC]
    public virtual void AS(bool start, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Turns team ranking on or off as the server says.
        GameManager.instance.SetTeamRanking(start);
    }

    /// <summary>
    /// Packs zone data into five bytes per existing Red or Blue player with an object, in slot
    /// order. For example, four such players give 20 bytes. AH unpacks it with the same filter.
    /// </summary>
    public virtual byte[] AllZonesToBytes()
    {
        // The first pass only sizes the array, so the second pass can fill it without resizing.
        var count = 0;
        for (var i = 0; i < GameManager.instance.players.Length; i++)
            if (GameManager.instance.players[i].exist)
                if (GameManager.instance.players[i].@object)
                    if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
                        count += 5;
        var bytes = new byte[count];
        var counter = 0;
        for (var i = 0; i < GameManager.instance.players.Length; i++)
            if (GameManager.instance.players[i].exist)
                if (GameManager.instance.players[i].@object)
                    if (GameManager.instance.players[i].team == Team.Red || GameManager.instance.players[i].team == Team.Blue)
                    {
                        // The status byte is 1 when the zone is on, followed by each char from
                        // FloatTo2Chars cast to a byte.
                        bytes[counter++] = (byte)(!GameManager.instance.players[i].isZoneOn ? 0 : 1);
                        bytes[counter++] = (byte)StaticVariables.FloatTo2Chars(GameManager.instance.players[i].zoneCenter.x, 0);
                        bytes[counter++] = (byte)StaticVariables.FloatTo2Chars(GameManager.instance.players[i].zoneCenter.x, 1);
                        bytes[counter++] = (byte)StaticVariables.FloatTo2Chars(GameManager.instance.players[i].zoneCenter.y, 0);
                        bytes[counter++] = (byte)StaticVariables.FloatTo2Chars(GameManager.instance.players[i].zoneCenter.y, 1);
                    }
        return bytes;
    }

    [RPC]
    public virtual void RequestKickAt(int index, NetworkMessageInfo info)
    {
        // Only a known admin can kick. The target index goes unchecked to GameManager.KickAt.
        var myIndex = GameManager.instance.FindPlayerIndex(info.sender);
        if (myIndex >= 0)
            if (GameManager.instance.players[myIndex].isAdmin)
            {
                GameManager.instance.KickAt(index);
            }
    }

    [RPC]
    public virtual void RequestBanAt(int index, NetworkMessageInfo info)
    {
        // Same admin gate as a kick. The index goes to GameManager.BanAt.
        var myIndex = GameManager.instance.FindPlayerIndex(info.sender);
        if (myIndex >= 0)
            if (GameManager.instance.players[myIndex].isAdmin)
            {
                GameManager.instance.BanAt(index);
            }
    }

    [RPC]
    public virtual void RequestUnbanall(NetworkMessageInfo info)
    {
        // Clears the server's ban list, so previously banned addresses pass the check in
        // OnPlayerConnected again.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].isAdmin)
                GameManager.instance.banList.Clear();
    }

    [RPC]
    public virtual void RequestResetPlayers(NetworkMessageInfo info)
    {
        // Resets on the server first, then tells clients with P so they reset and refill their
        // buffers.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].isAdmin)
            {
                GameManager.instance.ResetPlayers();
                instance.networkView2.RPC("P", RPCMode.Others);
            }
    }

    [RPC]
    public virtual void RequestRandomPlayer(NetworkMessageInfo info)
    {
        // Admin only. GameManager.RandomPlayer decides what to change.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].isAdmin)
                GameManager.instance.RandomPlayer();
    }

    [RPC]
    public virtual void RequestSetPause(bool pause, NetworkMessageInfo info)
    {
        // Pausing is unavailable in ranking and team-ranking rooms.
        if (GameManager.instance.isRanking || GameManager.instance.isTeamRanking)
            return;
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        // Admins may always pause. Red or Blue players may pause while their pauseUsed is below
        // pauseLimit. Spectators cannot.
        if (pause)
        {
            if (index >= 0)
                if (GameManager.instance.players[index].isAdmin || GameManager.instance.players[index].pauseUsed < StaticVariables.pauseLimit && (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue))
                    GameManager.instance.SetPause(true, index, -1);
        }
        else
        {
            // An unpause request during an active countdown, with the timer in [0,
            // pauseCountdownDuration), calls SetPause with a timer of -1, the same arguments as a
            // pause. This uses the same permission test.
            if (GameManager.instance.isPaused)
                if (GameManager.instance.pauseCountdownTimer >= 0 && GameManager.instance.pauseCountdownTimer < StaticVariables.pauseCountdownDuration)
                {
                    if (index >= 0)
                        if (GameManager.instance.players[index].isAdmin || GameManager.instance.players[index].pauseUsed < StaticVariables.pauseLimit && (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue))
                            GameManager.instance.SetPause(true, index, -1);
                }
                else
                {
                    // Otherwise an admin or a member of the team that paused calls SetPause with a
                    // timer of 0. When the game is not paused, nothing happens.
                    if (index >= 0)
                        if (GameManager.instance.players[index].isAdmin || GameManager.instance.pausedTeam == GameManager.instance.players[index].team && (GameManager.instance.players[index].team == Team.Red || GameManager.instance.players[index].team == Team.Blue))
                            GameManager.instance.SetPause(true, index, (float)0);
                }
        }
    }

    [RPC]
    public virtual void RequestSetAutoJoinCount(int autoJoinCount, NetworkMessageInfo info)
    {
        // Admin only. Negative counts are ignored.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].isAdmin)
                if (autoJoinCount >= 0)
                    GameManager.instance.autoJoinCount = autoJoinCount;
    }

    [RPC]
    public virtual void A4(int teamMax, bool voteStadiumEnabled, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Applies the team size limit and whether stadium votes are allowed.
        GameManager.instance.SetServerParameters(teamMax, voteStadiumEnabled);
    }

    [RPC]
    public virtual void A5(int index, bool isReady, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Sets one player's ready flag.
        GameManager.instance.ChangeIsReadyAt(index, isReady);
    }

    [RPC]
    public virtual void RequestChangeIsReadyAt(int index, bool isReady, NetworkMessageInfo info)
    {
        // Admins may set anyone's ready flag, and other players only their own.
        var myIndex = GameManager.instance.FindPlayerIndex(info.sender);
        if (myIndex >= 0)
            if (GameManager.instance.players[myIndex].isAdmin || myIndex == index)
                GameManager.instance.ChangeIsReadyAt(index, isReady);
    }

    [RPC]
    public virtual void A6(int voterIndex, int voteType, int voteValue1, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Starts the vote locally with the voter's index.
        GameManager.instance.StartVote(voterIndex, (VoteType)voteType, voteValue1);
    }

    [RPC]
    public virtual void RequestStartVote(int voteType, int voteValue1, NetworkMessageInfo info)
    {
        // Muted players cannot start votes. Type and value are passed to StartVote unchecked.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            if (GameManager.instance.players[index].basPlayer.status != BASPlayerStatus.Muted)
                GameManager.instance.StartVote(index, (VoteType)voteType, voteValue1);
    }

    [RPC]
    public virtual void RequestVote(int vote, NetworkMessageInfo info)
    {
        // Any known player may vote. GameManager.VoteNow handles duplicates and eligibility.
        var index = GameManager.instance.FindPlayerIndex(info.sender);
        if (index >= 0)
            GameManager.instance.VoteNow(index, (Vote)vote);
    }

    [RPC]
    public virtual void A7(int voteYesCount, int voteNoCount, float voteTimer, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Mirrors the server's vote tally and timer.
        GameManager.instance.voteYesCount = voteYesCount;
        GameManager.instance.voteNoCount = voteNoCount;
        GameManager.instance.currentVoteTimer = voteTimer;
    }

    [RPC]
    public virtual void AddToChatAtServer(string message, bool teamOnly, NetworkPlayer networkPlayer, NetworkMessageInfo info)
    {
        // The networkPlayer argument is ignored. The message is attributed to info.sender.
        AddToChatAtServer2(message, teamOnly, info.sender);
    }

    /// <summary>
    /// Server side chat relay. It drops messages from muted or guest players, strips black colour
    /// unless the sender is a logged-in pro, and delivers to the host's own chat and to clients,
    /// either everyone or just the sender's team.
    /// </summary>
    public virtual void AddToChatAtServer2(string message, bool teamOnly, NetworkPlayer networkPlayer)
    {
        var player = GameManager.instance.FindPlayer(networkPlayer);
        if (player != null)
        {
            var removeBlack = false;
            var playerName = player.nick;
            var playerIndex = GameManager.instance.FindPlayerIndex(networkPlayer);
            // An unknown sender has a negative index, skips this check and still reaches the relay
            // below.
            if (playerIndex >= 0)
                if (GameManager.instance.players[playerIndex].basPlayer.status == BASPlayerStatus.Muted || GameManager.instance.players[playerIndex].basPlayer.loginStatus == LoginStatus.Guest)
                    return;
            // Black colour is kept for an empty name or for a logged-in player with a pro level.
            // Everyone else has it removed from both name and message.
            if (playerName == string.Empty || playerIndex >= 0)
                if (playerName == string.Empty || GameManager.instance.players[playerIndex].basPlayer.loginStatus == LoginStatus.Logged && GameManager.instance.players[playerIndex].basPlayer.proLevel > 0)
                    removeBlack = true;
            // The stripped name and message go to clients through R. The host's own chat line
            // still uses player.nick.
            if (!removeBlack)
            {
                playerName = StaticVariables.RemoveBlackColor(playerName);
                message = StaticVariables.RemoveBlackColor(message);
            }
            // For team chat, slot 0 is the host, which gets the message locally when on the
            // sender's team. Slots from 1 on get it through R.
            if (teamOnly)
            {
                if (GameManager.instance.players.Length > 0)
                    if (GameManager.instance.players[0].team == player.team)
                        GameManager.instance.AddToChat(message, player.nick, teamOnly, false, true);
                CPlayer player2 = null;
                // Every existing teammate from slot 1 onward receives R, including the sender.
                for (var i = 1; i < GameManager.instance.players.Length; i++)
                {
                    player2 = GameManager.instance.players[i];
                    if (player2.exist)
                        if (player2.team == player.team)
                        {
                            networkView2.RPC("R", player2.networkPlayer, message, playerName, teamOnly);
                        }
                }
            }
            else
            {
                // Public chat goes to the host's chat and to every other peer.
                GameManager.instance.AddToChat(message, player.nick, teamOnly, false, true);
                networkView2.RPC("R", RPCMode.Others, message, playerName, teamOnly);
            }
        }
    }

    [RPC]
    public virtual void R(string message, string playerName, bool teamOnly, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Shows the chat message the server relayed.
        GameManager.instance.AddToChat(message, playerName, teamOnly, false, true);
    }

    [RPC]
    public virtual void S(int scoreRed, int scoreBlue, bool isAfterGoal, bool isAtCenter, bool isAfterGame, bool isOvertime, bool lastGoalRed, NetworkMessageInfo info)
    {
        // Sender checks are skipped while a replay is playing, so during playback the handler runs
        // for any caller. There is no view or group check.
        if (!ReplayManager.instance.isPlaying)
        {
            // check if sucker
            if (Network.isServer)
                return;
            if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty)
                return;
        }
        GameManager.instance.scoreRed = scoreRed;
        GameManager.instance.scoreBlue = scoreBlue;
        GameManager.instance.isAfterGoal = isAfterGoal;
        GameManager.instance.isAtCenter = isAtCenter;
        GameManager.instance.isAfterGame = isAfterGame;
        GameManager.instance.lastGoalRed = lastGoalRed;
        GameManager.instance.isOvertime = isOvertime;
        // Returning to the centre clears the scorer and goal message.
        if (GameManager.instance.isAtCenter)
        {
            GameManager.instance.scorerIndex = -1;
            GameManager.instance.currentGoalMessage = string.Empty;
        }
        // While recording, the update is stored as replay function 5 with its seven arguments in
        // call order.
        if (ReplayManager.instance.isRecording)
        {
            var tempFunc = new CReplayFunc(5);
            tempFunc.@params.Add(scoreRed);
            tempFunc.@params.Add(scoreBlue);
            tempFunc.@params.Add(isAfterGoal);
            tempFunc.@params.Add(isAtCenter);
            tempFunc.@params.Add(isAfterGame);
            tempFunc.@params.Add(isOvertime);
            tempFunc.@params.Add(lastGoalRed);
            ReplayManager.instance.AddReplayFunc(tempFunc);
        }
    }

    [RPC]
    public virtual void T(float time, NetworkMessageInfo info)
    {
        if (!ReplayManager.instance.isPlaying)
        {
            // check if sucker
            if (Network.isServer)
                return;
            if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty)
                return;
        }
        // Same checks as S. The time is applied, then stored as replay function 6 while recording.
        GameManager.instance.time = time;
        if (ReplayManager.instance.isRecording)
        {
            // Replay function 6 holds only the time.
            var tempFunc = new CReplayFunc(6);
            tempFunc.@params.Add(time);
            ReplayManager.instance.AddReplayFunc(tempFunc);
        }
    }

    [RPC]
    public virtual void AA(float time, byte[] positions, NetworkMessageInfo info)
    {
        if (!ReplayManager.instance.isPlaying)
        {
            // check if sucker
            if (Network.isServer)
                return;
            if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty)
                return;
        }
        // Same checks as S and T, with an extra per-player standings array.
        GameManager.instance.time = time;
        // Each byte becomes bestPoints = 10000 minus the byte, so a smaller value ranks higher: 3
        // gives 9997. Players beyond the array length keep their points.
        if (Network.isClient)
            for (var i = 0; i < StatsManager.instance.statPlayers.length; i++)
                if (i < positions.Length)
                    (StatsManager.instance.statPlayers[i] as CStatPlayer).bestPoints = 10000 - positions[i];
        if (ReplayManager.instance.isRecording)
        {
            // Only the time is recorded, as function 6, so replays do not restore the standings.
            var tempFunc = new CReplayFunc(6);
            tempFunc.@params.Add(time);
            ReplayManager.instance.AddReplayFunc(tempFunc);
        }
    }

    [RPC]
    public virtual void U(int clipNr, Vector3 position, float volume, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Checks the sender, then plays the requested clip through UHelper.
        UHelper(clipNr, position, volume);
    }

    /// <summary>
    /// Plays a numbered sound at a world position. A predicting local player has already heard some
    /// sounds locally, so those server copies are dropped here.
    /// </summary>
    public virtual void UHelper(int clipNr, Vector3 position, float volume)
    {
        // For a client with a predicted local player, two kinds of server sound are dropped. One
        // is a kick within 0.5 s and 4 units of the last local kick. The other is any clip outside
        // 3, 4, 6, 13, 14 and 15.
        if (Network.isClient)
            if (GameManager.instance.localPlayerIndex >= 0)
                if (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
                    if (PredictionManager.instance.usePrediction)
                        if (clipNr != 1 || Time.unscaledTime - PredictionManager.instance.lastLocalPlayerKickSoundTime < (float)0.5 && Vector3.Distance(position, PredictionManager.instance.lastLocalPlayerKickSoundPosition) < (float)4)
                        {
                            // For a predicted client, only clips 3, 4, 6, 13, 14 and 15 pass this
                            // test. A kick that fails the timing or distance test above skips this
                            // block and plays.
                            if (clipNr != 3)
                                if (clipNr != 4)
                                    if (clipNr != 6)
                                        if (clipNr != 13)
                                            if (clipNr != 14)
                                                if (clipNr != 15)
                                                    return;
                        }
        // Numbers 0 to 18 each map to one AudioManager clip. Any other number leaves tmpClip null.
        AudioClip tmpClip = null;
        if (clipNr == 0)
            tmpClip = AudioManager.instance.soundMetalHit;
        else if (clipNr == 1)
            tmpClip = AudioManager.instance.soundBallKick;
        else if (clipNr == 2)
            tmpClip = AudioManager.instance.soundFenceHit;
        else if (clipNr == 3)
            tmpClip = AudioManager.instance.soundWhistle;
        else if (clipNr == 4)
            tmpClip = AudioManager.instance.soundTeleport;
        else if (clipNr == 5)
            tmpClip = AudioManager.instance.soundWaterSplash;
        else if (clipNr == 6)
            tmpClip = AudioManager.instance.soundOvertime;
        else if (clipNr == 7)
            tmpClip = AudioManager.instance.soundWoodFenceHit;
        else if (clipNr == 8)
            tmpClip = AudioManager.instance.soundWoodFloorHit;
        else if (clipNr == 9)
            tmpClip = AudioManager.instance.soundJingleBells;
        else if (clipNr == 10)
            tmpClip = AudioManager.instance.soundGoalCrowd;
        else if (clipNr == 11)
            tmpClip = AudioManager.instance.asphaltHit;
        else if (clipNr == 12)
            tmpClip = AudioManager.instance.soundBasketballHit;
        else if (clipNr == 13)
            tmpClip = AudioManager.instance.soundBuzzer;
        else if (clipNr == 14)
            tmpClip = AudioManager.instance.soundWhistleGoal;
        else if (clipNr == 15)
            tmpClip = AudioManager.instance.soundWhistleGameEnd;
        else if (clipNr == 16)
            tmpClip = AudioManager.instance.soundVoteStart;
        else if (clipNr == 17)
            tmpClip = AudioManager.instance.soundGoalNetHit;
        else if (clipNr == 18)
            tmpClip = AudioManager.instance.soundGroundHit;
        // An unmapped number or an unassigned clip plays nothing.
        if (tmpClip)
            StartCoroutine(AudioManager.instance.PlaySound(tmpClip, position, volume, true));
    }

    [RPC]
    public virtual void V(NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Only records the kick, and OnDisconnectedFromServer shows it later.
        youWereKicked = true;
    }

    [RPC]
    public virtual void W(NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Only records the ban. OnPlayerConnected also sends this to duplicate-address joiners in
        // ranking rooms.
        youWereBanned = true;
    }

    [RPC]
    public virtual void X(string nick, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Records the scorer's name, and while recording also stores it as replay function 10 when
        // it is non-empty.
        GameManager.instance.scorerName = nick;
        // An empty name is not recorded, so clearing the scorer leaves nothing in the replay.
        if (ReplayManager.instance.isRecording)
            if (GameManager.instance.scorerName != string.Empty)
            {
                var tempFunc = new CReplayFunc(10);
                tempFunc.@params.Add(GameManager.instance.scorerName);
                ReplayManager.instance.AddReplayFunc(tempFunc);
            }
    }

    [RPC]
    public virtual void Y(string teamShirtsCode, NetworkMessageInfo info)
    {
        // No role or sender check. GameManager.ChangeTeamShirtsCode receives the sender and
        // decides.
        GameManager.instance.ChangeTeamShirtsCode(info.sender, teamShirtsCode);
    }

    [RPC]
    public virtual void B(int team, string teamShirtsCode, int setNumber, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Team 0 maps to true and any other team to false for the shirt loader. The shirts are
        // fetched in a coroutine.
        StartCoroutine(GameManager.instance.LoadTeamShirtsFromWebAndSetThem(team == 0 ? true : false, teamShirtsCode, setNumber));
    }

    [RPC]
    public virtual void ChangeFloorHot(int team, int count, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Team 0 maps to false and any other team to true, the reverse of B's mapping.
        GameManager.instance.ChangeFloorHot(team == 0 ? false : true, count);
    }

    [RPC]
    public virtual void F(NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Starts fresh stats for a new game.
        StatsManager.instance.StartNewGame();
    }

    [RPC]
    public virtual void G(int redScore, int blueScore, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Ends the stats game with the final scores.
        StatsManager.instance.StatsEndGame(redScore, blueScore);
    }

    [RPC]
    public virtual void H(string nick, string countryCode, int team, int playerIndex, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Adds a stats entry with an empty final string argument.
        StatsManager.instance.AddStatPlayer(nick, countryCode, (Team)team, playerIndex, string.Empty);
    }

    [RPC]
    public virtual void I(int index, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Marks a stats player as finished.
        StatsManager.instance.StatPlayerEnd(index);
    }

    [RPC]
    public virtual void J(int index, int isPlaying, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Any nonzero isPlaying counts as true.
        StatsManager.instance.SetIsPlaying(index, isPlaying == 0 ? false : true);
    }

    [RPC]
    public virtual void C(int index, int goals, int assists, int kicks, int accurateKicks, int ballSteals, int ballLosses, float possessionTime, float distance, float time, int ballReceptions, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Copies one player's stats from the server.
        StatsManager.instance.SyncStatPlayer(index, goals, assists, kicks, accurateKicks, ballSteals, ballLosses, possessionTime, distance, time, ballReceptions);
    }

    [RPC]
    public virtual void D(float possessionTimeRedZone, float possessionTimeBlueZone, float time, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Copies the overall possession and time totals.
        StatsManager.instance.SyncOverallStats(possessionTimeRedZone, possessionTimeBlueZone, time);
    }

    [RPC]
    public virtual void E(int index, float time, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Records the goal time for one stats player.
        StatsManager.instance.AddGoalTime(index, time);
    }

    [RPC]
    public virtual System.Collections.IEnumerator A1(int newRealStadiumState, bool newRealStadiumStateRed, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            yield break;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            yield break;
        // A local player without prediction waits 0.1 s before the stadium state changes. A
        // missing local player skips the wait.
        if (GameManager.instance.localPlayer != null)
            if (!GameManager.instance.localPlayer.usePrediction)
                yield return new WaitForSeconds((float)0.1);
        // Applies the new state first, so the ball positions read below are the updated ones.
        GameManager.instance.ChangeRealStadiumState((RealStadiumState)newRealStadiumState, newRealStadiumStateRed);
        // For state values 4, 2 and 6, every ball's buffered history is refilled with its current
        // pose. SetAllBufferedStatesForBall does nothing for a predicted client, which instead
        // gets the timed reset below.
        if (newRealStadiumState == 4 || newRealStadiumState == 2 || newRealStadiumState == 6)
        {
            for (var i = 0; i < StaticVariables.ballObjectsMax; i++)
                SetAllBufferedStatesForBall(GameManager.instance.ballObjects[i].ballObject.transform.position, GameManager.instance.ballObjects[i].ballObject.transform.rotation, i);
            // A predicted client flags a ball reset for the first packet stamped at or after this
            // RPC. OnSerializeNetworkView then applies it.
            if (Network.isClient)
                if (GameManager.instance.localPlayerIndex >= 0)
                    if (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
                        if (PredictionManager.instance.usePrediction)
                        {
                            PredictionManager.instance.resetBallPositionNextPacket = true;
                            PredictionManager.instance.resetBallPositionTimestamp = info.timestamp;
                        }
        }
    }

    [RPC]
    public virtual void A2(int ping, NetworkMessageInfo info)
    {
        // Server side: the sender reports its own ping, which is stored on the first existing
        // player whose connection matches.
        CPlayer tmpPlayer = null;
        for (var i = 0; i < GameManager.instance.players.Length; i++)
        {
            tmpPlayer = GameManager.instance.players[i];
            if (tmpPlayer.exist)
                if (tmpPlayer.networkPlayer == info.sender)
                {
                    // The stored ping is whatever the client sent.
                    tmpPlayer.ping = ping;
                    break;
                }
        }
    }

    [RPC]
    public virtual void A3(byte[] pings, NetworkMessageInfo info)
    {
        // Two bytes per existing player in slot order, so the server and client must see the same
        // occupied slots.
        var index = 0;
        CPlayer tmpPlayer = null;
        for (var i = 0; i < GameManager.instance.players.Length; i++)
        {
            tmpPlayer = GameManager.instance.players[i];
            if (tmpPlayer.exist)
            {
                // Big-endian 16-bit value: bytes 1 and 44 give 1 × 256 + 44 = 300. The array must
                // hold two bytes per existing player.
                tmpPlayer.ping = pings[index] * 256 + pings[index + 1];
                index = index + 2;
            }
        }
    }

    [RPC]
    public virtual void AJ(int index, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Sets the last touching player's index.
        GameManager.instance.ChangeLastTouchIndex(index);
    }

    [RPC]
    public virtual void AGReplayStartPlayingFromPast(float sec, NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Runs only when a ReplayAGManager exists, starting playback the given number of seconds
        // in the past.
        if (ReplayAGManager.instance)
            ReplayAGManager.instance.StartPlayingFromPast(sec);
    }

    [RPC]
    public virtual void AGReplayStopPlaying(NetworkMessageInfo info)
    {
        // check if sucker
        if (Network.isServer)
            return;
        if (info.sender != Network.connections[0] || info.sender.ipAddress != Network.connections[0].ipAddress || info.sender.ipAddress == string.Empty || info.networkView != NetworkManager.instance.networkView2 || info.networkView.group != NetworkManager.instance.networkView2.group)
            return;
        // Stops AG replay playback if the manager exists.
        if (ReplayAGManager.instance)
            ReplayAGManager.instance.StopPlaying();
    }

    /// <summary>
    /// Overwrites a player's position and yaw in all 25 snapshots and snaps its object there, so
    /// the next interpolations start from the new pose. It uses the same prediction gate as
    /// UpdateState.
    /// </summary>
    public virtual void SetAllBufferedStatesForPlayer(int playerIndex, Vector3 position, float rotationY)
    {
        // A predicted client skips this step, because its transforms come from PredictionManager.
        if (!ReplayAGManager.instance.isPlaying)
            if (Network.isClient)
                if (GameManager.instance.localPlayerIndex >= 0)
                    if (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
                        if (PredictionManager.instance.usePrediction)
                            return;
        if (Network.isClient || ReplayManager.instance.isPlaying || ReplayAGManager.instance.isPlaying)
        {
            // Every slot is overwritten, including slots beyond validStateCount, so slots filled
            // later already hold the new pose.
            for (var i = 0; i < bufferedStates.Length; i++)
                if (playerIndex >= 0 && playerIndex < bufferedStates[i].players.Length)
                {
                    bufferedStates[i].players[playerIndex].position = position;
                    bufferedStates[i].players[playerIndex].rotationY = rotationY;
                }
            // one time set.. remaining states will be updated by interpolation
            if (GameManager.instance.players[playerIndex].exist)
                if (GameManager.instance.players[playerIndex].@object)
                    if (GameManager.instance.players[playerIndex].team == Team.Red || GameManager.instance.players[playerIndex].team == Team.Blue)
                    {
                        // The object is snapped once. The local player's rotation is again left
                        // alone outside AG replays.
                        GameManager.instance.players[playerIndex].@object.transform.position = bufferedStates[0].players[playerIndex].position;
                        if (GameManager.instance.players[playerIndex].networkPlayer != Network.player || ReplayAGManager.instance.isPlaying)
                            GameManager.instance.players[playerIndex].@object.transform.rotation = Quaternion.Euler((float)0, bufferedStates[0].players[playerIndex].rotationY, (float)0);
                    }
        }
    }

    /// <summary>
    /// Ball counterpart of the player version: it writes the pose into every snapshot and then
    /// snaps the ball object if one exists at that index.
    /// </summary>
    public virtual void SetAllBufferedStatesForBall(Vector3 position, Quaternion rotation, int ballObjectIndex)
    {
        if (!ReplayAGManager.instance.isPlaying)
            if (Network.isClient)
                if (GameManager.instance.localPlayerIndex >= 0)
                    if (GameManager.instance.players[GameManager.instance.localPlayerIndex].team != Team.Spec)
                        if (PredictionManager.instance.usePrediction)
                            return;
        if (Network.isClient || ReplayManager.instance.isPlaying || ReplayAGManager.instance.isPlaying)
        {
            // All 25 slots get the same pose, so interpolation and extrapolation see zero motion
            // until new packets arrive.
            for (var i = 0; i < bufferedStates.Length; i++)
            {
                bufferedStates[i].ballPosition[ballObjectIndex] = position;
                bufferedStates[i].ballRotation[ballObjectIndex] = rotation;
            }
            // A null ball entry leaves the transforms alone, while the buffers are already
            // updated.
            if (GameManager.instance.ballObjects[ballObjectIndex] != null)
            {
                GameManager.instance.ballObjects[ballObjectIndex].ballObject.transform.position = bufferedStates[0].ballPosition[ballObjectIndex];
                GameManager.instance.ballObjects[ballObjectIndex].ballObject.transform.rotation = bufferedStates[0].ballRotation[ballObjectIndex];
            }
        }
    }

    public virtual void SendRateChanger()
    {
    }

    /// <summary>
    /// Raises the send rate as the frame rate drops. It returns 1 / (1/expected − 0.5/fps), so
    /// Start only calls it with a positive average frame rate.
    /// </summary>
    public virtual float CalculateSendrate(float expectedSendrate, float averageFps)
    {
        // Example: expected 30 and fps 60 give 1 / (0.0333 − 0.0083) = 1 / 0.025 = 40.
        return (float)(1 / (1 / expectedSendrate - 1 / averageFps * 0.5));
    }

    /// <summary>
    /// Sorts a[l..r] by timestamp, newest first, using Shell sort passes. It reorders the CState
    /// references in place, with no extra array.
    /// </summary>
    public virtual void ShellsortStates(CState[] a, int l, int r)
    {
        var i = 0;
        var j = 0;
        var n = 0;
        var incsCounter = 0;
        CState v = null;
        // The gap table is filled on the first call only.
        if (!shellsortPrepared)
        {
            incs[0] = 1391376;
            incs[1] = 463792;
            incs[2] = 198768;
            incs[3] = 86961;
            incs[4] = 33936;
            incs[5] = 13776;
            incs[6] = 4592;
            incs[7] = 1968;
            incs[8] = 861;
            incs[9] = 336;
            incs[10] = 112;
            incs[11] = 48;
            incs[12] = 21;
            incs[13] = 7;
            incs[14] = 3;
            incs[15] = 1;
            shellsortPrepared = true;
        }
        // All 16 gaps are tried, but a pass does work only when l + gap ≤ r. With 25 states only
        // gaps 21, 7, 3 and 1 sort anything, and the final gap-1 pass completes the order.
        for (incsCounter = 0; incsCounter < 16; incsCounter++)
        {
            n = incs[incsCounter];
            // Each pass is an insertion sort over elements one gap apart, starting at the first
            // index that has a partner one gap earlier.
            i = l + n;
            for (; i <= r; i++)
            {
                v = a[i];
                j = i;
                // The strict less-than moves newer stamps ahead, so equal timestamps keep their
                // order. Example: 10.0, 10.2, 10.1 becomes 10.2, 10.1, 10.0 after the gap-1 pass.
                for (; j >= n && a[j - n].timestamp < v.timestamp; j -= n)
                    a[j] = a[j - n];
                a[j] = v;
            }
        }
    }

    /// <summary>
    /// Latency is the age of the newest snapshot against networkTime. With no snapshots it is 0.
    /// </summary>
    public virtual float GetLastLatency()
    {
        if (validStateCount > 0)
            return (float)(networkTime - bufferedStates[0].timestamp);
        else
            return (float)0;
    }

    /// <summary>
    /// Exponential moving average of the latency, updated on each call that sees a positive sample.
    /// A zero or negative sample returns 0 and leaves the average unchanged.
    /// </summary>
    public virtual float GetAvgLatency()
    {
        var lastLatency = GetLastLatency();
        // Each new sample contributes 0.5 %, so the average changes slowly. With an average of 0.1
        // and a sample of 0.2, the result is 0.1 × 0.995 + 0.2 × 0.005 = 0.1005.
        var number = 0.995f;
        if (lastLatency > 0)
        {
            // The first positive sample replaces the -1 marker directly instead of being blended
            // with it.
            if (avgLatency >= 0)
                avgLatency = (float)(avgLatency * number + lastLatency * (1 - number));
            else
                avgLatency = lastLatency;
            return avgLatency;
        }
        else
            return 0;
    }
}
