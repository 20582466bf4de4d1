/*
 * Carries one player's input over a Unity NetworkView. On a client, OnSerializeNetworkView writes
 * the input predicted by PredictionManager. On the server it reads the same fields in the same
 * order, checks packet order and kick charge, rebuilds the axes and passes the result to
 * PredictionManager.AddServerPlayerInput. BitStream holds raw values with no field tags, so the
 * write and read sequences must match field for field, including every conditional branch.
 * OnEnable clears the per-connection input state.
 */
using System;
using System.Runtime;
using UnityEngine;

[Serializable]
public class NetworkInputExchange : MonoBehaviour
{
    /// <summary>
    /// When this is unset, the server does not rebuild the axes or jump state from new packets.
    /// </summary>
    public HeroController heroControllerScript;

    /// <summary>
    /// On the server, the axis values are -1, 0 or 1, rebuilt from the two bool pairs below.
    /// </summary>
    [NonSerialized]
    public int inputHorizontal;

    [NonSerialized]
    public int inputVertical;

    [NonSerialized]
    public float rotationY;

    [NonSerialized]
    public ButtonState inputJump;

    [NonSerialized]
    public bool inputBoost;

    [NonSerialized]
    public float kickPower;

    [NonSerialized]
    public float kickCurvePower;

    [NonSerialized]
    public bool kickIncrease;

    /// <summary>
    /// Server-side charge built from the time gaps of kickIncrease packets; a kick is accepted only
    /// if this reaches half of its absolute power.
    /// </summary>
    [NonSerialized]
    public float kickIncreaseSum;

    private bool inputJumpUp;

    private bool inputJumpDown;

    private bool inputJumpPressed;

    /// <summary>
    /// Each axis travels as two bools: the B flag says the axis is non-zero and the Value flag says
    /// it is positive. So -1 is sent as true, false, and 0 is sent as false with an unused Value
    /// flag.
    /// </summary>
    private bool inputHorizontalB;

    private bool inputHorizontalValue;

    private bool inputVerticalB;

    private bool inputVerticalValue;

    /// <summary>
    /// Input time in the short form produced by ULongToMsec; the server stores it on the owning
    /// player.
    /// </summary>
    private short msec;

    private bool usePrediction;

    private Vector3 playerPosition;

    private bool sendPlayerPosition;

    private Vector3[] ballPosition;

    private bool oldShift;

    private bool sendKick;

    /// <summary>
    /// -1 means no packet has been read yet, so the first packet gets a deltaTime of 0.
    /// </summary>
    private double lastTimeStamp;

    private ulong lastSentMsec;

    /// <summary>
    /// When true, the ball count is left off the stream and one ball is implied.
    /// </summary>
    private bool isOnlyOneBall;

    /// <summary>
    /// Ball count carried as a char. On read it is capped to the length of ballPosition.
    /// </summary>
    private char tmpCurrentBallCount;

    /// <summary>
    /// Set after a kick is written; together with lastKickInputState it lets the next zero-kick
    /// write repeat that kick once.
    /// </summary>
    private bool kickSentLastTime;

    private CInputState lastKickInputState;

    public NetworkInputExchange()
    {
    }

    /// <summary>
    /// Sizes the ball array to the ball limit, which the read path fills and caps the received
    /// count against.
    /// </summary>
    public virtual void Awake()
    {
        ballPosition = new Vector3[StaticVariables.ballObjectsMax];
        lastKickInputState = new CInputState();
    }

    /// <summary>
    /// Clears input, kick charge and timestamp state each time the component is enabled, so the
    /// instance restarts from zero input and no previous timestamp.
    /// </summary>
    public virtual void OnEnable()
    {
        inputHorizontal = 0;
        inputVertical = 0;
        rotationY = 0;
        inputJump = default(ButtonState);
        kickPower = 0;
        kickCurvePower = 0;
        inputBoost = false;
        kickIncrease = false;
        kickIncreaseSum = 0;
        inputJumpUp = false;
        inputJumpDown = false;
        inputJumpPressed = false;
        inputHorizontalB = false;
        inputHorizontalValue = false;
        inputVerticalB = false;
        inputVerticalValue = false;
        msec = 0;
        sendPlayerPosition = false;
        oldShift = false;
        sendKick = false;
        lastTimeStamp = -1;
        lastSentMsec = 0uL;
        isOnlyOneBall = false;
        tmpCurrentBallCount = '\0';
    }

    /// <summary>
    /// Unity calls this for both directions: stream.isWriting selects the client send path, and
    /// everything after it is the server receive path.
    /// </summary>
    public virtual void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        // Axis values used to rebuild -1 and 1 from the received flags.
        float axisPositive = 1f;
        float axisNegative = -1f;
        // Counts every call in both directions. Once a second has passed since the window began,
        // it publishes the count as displayedClientSendRate and starts a new window, so 30 calls
        // within one second show as 30.
        GlobalManager.instance.displayedClientSendRateCount = GlobalManager.instance.displayedClientSendRateCount + 1;
        if (!(Time.realtimeSinceStartup - GlobalManager.instance.displayedClientSendRateStartTime < 1f))
        {
            GlobalManager.instance.displayedClientSendRate = GlobalManager.instance.displayedClientSendRateCount;
            GlobalManager.instance.displayedClientSendRateCount = 0;
            GlobalManager.instance.displayedClientSendRateStartTime = Time.realtimeSinceStartup;
        }
        if (stream.isWriting)
        {
            // Only clients write; on the server the write path sends nothing.
            if (!Network.isClient)
            {
                return;
            }
            // Asks for the local input at globalMsec plus 100. If there is no input yet, nothing
            // is written on this call.
            CInputState localPlayerInput = PredictionManager.instance.GetLocalPlayerInput(PredictionManager.instance.globalMsec + 100uL);
            if (localPlayerInput == null)
            {
                return;
            }
            // Once inputSent is set, later writes send nothing until it is cleared, so each input
            // goes out at most once.
            if (!PredictionManager.instance.inputSent)
            {
                PredictionManager.instance.inputSent = true;
                lastSentMsec = localPlayerInput.msec;
                rotationY = localPlayerInput.rotationY;
                if ((localPlayerInput.inputJump & ButtonState.Pressed) != 0)
                {
                    inputJumpPressed = true;
                }
                else
                {
                    inputJumpPressed = false;
                }
                inputBoost = localPlayerInput.inputBoost;
                // Encodes the integer axis into the B and Value flags; any positive value counts
                // as positive.
                if (localPlayerInput.inputHorizontal == 0)
                {
                    inputHorizontalB = false;
                }
                else
                {
                    inputHorizontalB = true;
                    if (localPlayerInput.inputHorizontal >= 0)
                    {
                        inputHorizontalValue = true;
                    }
                    else
                    {
                        inputHorizontalValue = false;
                    }
                }
                if (localPlayerInput.inputVertical == 0)
                {
                    inputVerticalB = false;
                }
                else
                {
                    inputVerticalB = true;
                    if (localPlayerInput.inputVertical >= 0)
                    {
                        inputVerticalValue = true;
                    }
                    else
                    {
                        inputVerticalValue = false;
                    }
                }
                // msec is shortened by ULongToMsec to fit the short field, while lastSentMsec
                // keeps the full value.
                msec = PredictionManager.instance.ULongToMsec(localPlayerInput.msec);
                stream.Serialize(ref inputJumpPressed);
                stream.Serialize(ref inputHorizontalB);
                stream.Serialize(ref inputHorizontalValue);
                stream.Serialize(ref inputVerticalB);
                stream.Serialize(ref inputVerticalValue);
                stream.Serialize(ref inputBoost);
                stream.Serialize(ref rotationY);
                stream.Serialize(ref msec);
                stream.Serialize(ref PredictionManager.instance.usePrediction);
                // A non-zero kick sends sendKick true with power, curve and oldShift, and saves
                // itself in lastKickInputState. The first zero-kick write after it sends the saved
                // powers once more; later zero-kick writes send sendKick false and kickIncrease.
                bool resendLastKick = false;
                if (localPlayerInput.kickPower == 0)
                {
                    if (kickSentLastTime)
                    {
                        kickSentLastTime = false;
                        resendLastKick = true;
                        // sendKick is written as the previous write left it, and the server reads
                        // power, curve and oldShift only when it is true.
                        stream.Serialize(ref sendKick);
                        oldShift = false;
                        stream.Serialize(ref lastKickInputState.kickPower);
                        stream.Serialize(ref lastKickInputState.kickCurvePower);
                        stream.Serialize(ref oldShift);
                    }
                    else
                    {
                        sendKick = false;
                        stream.Serialize(ref sendKick);
                        stream.Serialize(ref kickIncrease);
                    }
                }
                else
                {
                    sendKick = true;
                    stream.Serialize(ref sendKick);
                    oldShift = false;
                    stream.Serialize(ref localPlayerInput.kickPower);
                    stream.Serialize(ref localPlayerInput.kickCurvePower);
                    stream.Serialize(ref oldShift);
                    lastKickInputState.kickPower = localPlayerInput.kickPower;
                    lastKickInputState.kickCurvePower = localPlayerInput.kickCurvePower;
                    lastKickInputState.playerPosition = localPlayerInput.playerPosition;
                    lastKickInputState.ballPosition = localPlayerInput.ballPosition;
                    lastKickInputState.usePlayerPosition = localPlayerInput.usePlayerPosition;
                    kickPower = 0;
                    kickCurvePower = 0;
                    kickSentLastTime = true;
                }
                // Positions are sent only after more than one finished valid state, and only while
                // the local player exists and has an object. A repeated kick sends the positions
                // saved with that kick.
                if (PredictionManager.instance.finishedValidStates > 1 && GameManager.instance.players[GameManager.instance.localPlayerIndex].exist && (bool)GameManager.instance.players[GameManager.instance.localPlayerIndex].@object)
                {
                    if (localPlayerInput.usePlayerPosition)
                    {
                        sendPlayerPosition = true;
                        playerPosition = localPlayerInput.playerPosition;
                        ballPosition = localPlayerInput.ballPosition;
                    }
                    else
                    {
                        sendPlayerPosition = false;
                    }
                    if (resendLastKick)
                    {
                        if (lastKickInputState.usePlayerPosition)
                        {
                            playerPosition = lastKickInputState.playerPosition;
                            ballPosition = lastKickInputState.ballPosition;
                            sendPlayerPosition = true;
                        }
                        else
                        {
                            sendPlayerPosition = false;
                        }
                    }
                }
                else
                {
                    sendPlayerPosition = false;
                }
                stream.Serialize(ref sendPlayerPosition);
                if (sendPlayerPosition)
                {
                    stream.Serialize(ref playerPosition);
                    // With one ball, only isOnlyOneBall true is sent. Otherwise a char count
                    // follows; for example, 3 balls send false, then 3, then three positions.
                    isOnlyOneBall = GameManager.instance.currentBallsCount == 1;
                    stream.Serialize(ref isOnlyOneBall);
                    if (!isOnlyOneBall)
                    {
                        tmpCurrentBallCount = (char)GameManager.instance.currentBallsCount;
                        stream.Serialize(ref tmpCurrentBallCount);
                    }
                    else
                    {
                        tmpCurrentBallCount = '\u0001';
                    }
                    int ballIndex = 0;
                    while (ballIndex < tmpCurrentBallCount)
                    {
                        stream.Serialize(ref ballPosition[ballIndex]);
                        ballIndex++;
                    }
                }
            }
            return;
        }
        // Reading happens only on the server, and clients ignore incoming data here.
        if (!(stream.isReading && Network.isServer))
        {
            return;
        }
        // A timestamp earlier than the previous one marks the packet out of order. Its negative
        // deltaTime adds no charge, and its msec is neither stored nor counted.
        bool isOutOfOrder = false;
        float deltaTime = 0;
        if (lastTimeStamp != -1)
        {
            if (!(info.timestamp >= lastTimeStamp))
            {
                isOutOfOrder = true;
            }
            deltaTime = (float)(info.timestamp - lastTimeStamp);
        }
        lastTimeStamp = info.timestamp;
        stream.Serialize(ref inputJumpPressed);
        stream.Serialize(ref inputHorizontalB);
        stream.Serialize(ref inputHorizontalValue);
        stream.Serialize(ref inputVerticalB);
        stream.Serialize(ref inputVerticalValue);
        stream.Serialize(ref inputBoost);
        stream.Serialize(ref rotationY);
        stream.Serialize(ref msec);
        stream.Serialize(ref usePrediction);
        int playerIndex = GameManager.instance.FindPlayerIndex(info.networkView.owner);
        // FindPlayerIndex maps the sending owner to a player slot. A negative index skips the
        // per-player updates here.
        if (playerIndex >= 0 && GameManager.instance.players[playerIndex].exist)
        {
            if (!isOutOfOrder)
            {
                GameManager.instance.players[playerIndex].msec = msec;
            }
            GameManager.instance.players[playerIndex].usePrediction = usePrediction;
        }
        // packetCounter counts only in-order packets whose msec is non-zero.
        if (msec != 0 && !isOutOfOrder && playerIndex >= 0)
        {
            GameManager.instance.players[playerIndex].packetCounter = GameManager.instance.players[playerIndex].packetCounter + 1uL;
        }
        stream.Serialize(ref sendKick);
        if (sendKick)
        {
            stream.Serialize(ref kickPower);
            stream.Serialize(ref kickCurvePower);
            stream.Serialize(ref oldShift);
            oldShift = false;
            // A kick packet adds its own time gap to the charge. For example, if the charge gaps
            // plus this one total 0.3 s, kickIncreaseSum is 0.3 × kickPowerIncrease, and any
            // |kickPower| up to 0.6 × kickPowerIncrease passes.
            if (!(deltaTime <= 0))
            {
                kickIncreaseSum += StaticVariables.kickPowerIncrease * deltaTime;
            }
            // The charge restarts at 0 whether the kick is accepted or rejected.
            if (!(kickIncreaseSum < Mathf.Abs(kickPower) * 0.5f))
            {
                kickIncreaseSum = 0;
            }
            else
            {
                // A rejected kick is dropped, and its ball positions are zeroed as if no kick had
                // been sent.
                kickPower = 0;
                kickCurvePower = 0;
                int i = 0;
                while (i < StaticVariables.ballObjectsMax)
                {
                    ballPosition[i] = Vector3.zero;
                    i++;
                }
                kickIncreaseSum = 0;
            }
        }
        else
        {
            // Without a kick, power and ball positions are zeroed. Only positive time gaps in
            // packets with kickIncrease set add to the charge.
            kickPower = 0;
            kickCurvePower = 0;
            int i = 0;
            while (i < StaticVariables.ballObjectsMax)
            {
                ballPosition[i] = Vector3.zero;
                i++;
            }
            stream.Serialize(ref kickIncrease);
            if (kickIncrease && !(deltaTime <= 0))
            {
                kickIncreaseSum += StaticVariables.kickPowerIncrease * deltaTime;
            }
        }
        stream.Serialize(ref sendPlayerPosition);
        if (sendPlayerPosition)
        {
            stream.Serialize(ref playerPosition);
            stream.Serialize(ref isOnlyOneBall);
            if (!isOnlyOneBall)
            {
                stream.Serialize(ref tmpCurrentBallCount);
            }
            else
            {
                tmpCurrentBallCount = '\u0001';
            }
            // The received count is capped so the loop cannot index past ballPosition.
            if (tmpCurrentBallCount > ballPosition.Length)
            {
                tmpCurrentBallCount = (char)ballPosition.Length;
            }
            int ballIndex = 0;
            while (ballIndex < tmpCurrentBallCount)
            {
                stream.Serialize(ref ballPosition[ballIndex]);
                ballIndex++;
            }
        }
        // When the script is missing, inputJump and the axes keep the values of earlier packets.
        if ((bool)heroControllerScript)
        {
            inputJump = default(ButtonState);
            if (inputJumpPressed)
            {
                inputJump |= ButtonState.Pressed;
            }
            if (!inputHorizontalB)
            {
                inputHorizontal = 0;
            }
            else if (inputHorizontalValue)
            {
                inputHorizontal = (int)axisPositive;
            }
            else
            {
                inputHorizontal = (int)axisNegative;
            }
            if (!inputVerticalB)
            {
                inputVertical = 0;
            }
            else if (inputVerticalValue)
            {
                inputVertical = (int)axisPositive;
            }
            else
            {
                inputVertical = (int)axisNegative;
            }
            // Jump or movement input resets the owner's afkTimer.
            if ((inputJumpPressed || inputHorizontalB || inputVerticalB) && playerIndex >= 0)
            {
                GameManager.instance.players[playerIndex].afkTimer = 0;
            }
        }
        // Passes the rebuilt input, kick and positions to PredictionManager for this player slot
        // on every packet the server reads.
        PredictionManager.instance.AddServerPlayerInput(playerIndex, inputHorizontal, inputVertical, rotationY, inputJump, inputBoost, kickPower, kickCurvePower, oldShift, ballPosition, sendPlayerPosition, playerPosition, msec);
    }

    public virtual void Main()
    {
    }
}
