/*
 * Drives per-hero effects for hockey puck display and racing engine sound. Awake calls Prepare to
 * build a rotated child helper object and a stripped-down puck copy, then records the hero model's
 * starting local transform, which OnEnable restores along with the speed and sound history.
 * FixedUpdate shows the puck copy only while this hero is the last-touching Red or Blue player and
 * no replay is playing. LateUpdate tracks racing-mode entry and team or stadium changes. At a
 * throttled interval it measures horizontal speed, averages it over five samples, and maps the
 * result to engine volume and pitch.
 */
using UnityEngine;
[System.Serializable]
public class Hero : MonoBehaviour
{
public GameObject heroModelObject;
public AudioSource audioSource;
[System.NonSerialized()]
public bool resetThisCarSound;
/// <summary>
/// Position at the last speed sample. It is zeroed by OnEnable, so the first sample after enabling
/// measures from the world origin.
/// </summary>
private Vector3 prevPosition;
/// <summary>
/// prevVelocity through prevVelocity4 hold the last four speed samples, newest first, and feed the
/// five-sample average in LateUpdate.
/// </summary>
private float prevVelocity;
private float prevVelocity2;
private float prevVelocity3;
private float prevVelocity4;
private float checkTimer;
/// <summary>
/// Time.unscaledTime of the last sample. It is zero after OnEnable, so the first interval spans all
/// unscaled time so far.
/// </summary>
private float checkTime;
/// <summary>
/// Set when a sound reset is handled, so the shared GameManager.resetCarSound flag is cleared on
/// the next LateUpdate rather than at once.
/// </summary>
private bool nonRaceResetNextFrame;
private Vector3 startHeroModelLocalPosition;
private Quaternion startHeroModelLocalRotation;
private Vector3 startHeroModelLocalScale;
private bool isRacingCarSpawned;
private GameObject racingCarObject;
private RacingCar racingCarScript;
[System.NonSerialized()]
public float speed;
[System.NonSerialized()]
public GameObject heroModelObjectEmptyObject;
[System.NonSerialized()]
public GameObject puckObject;
/// <summary>
/// None and -1 never match a real team or stadium, so the first comparison in LateUpdate records
/// the current values.
/// </summary>
public Team prevTeam = Team.None;
public int prevStadiumIndex = -1;

/// <summary>
/// Awake runs before OnEnable, so the start transform is captured before OnEnable first restores
/// it.
/// </summary>
public virtual void Awake() {
    Prepare();
    startHeroModelLocalPosition = this.heroModelObject.transform.localPosition;
    startHeroModelLocalRotation = this.heroModelObject.transform.localRotation;
    startHeroModelLocalScale = this.heroModelObject.transform.localScale;
}

public virtual void OnEnable() {
    this.resetThisCarSound = false;
    this.prevPosition = Vector3.zero;
    this.prevVelocity = 0;
    this.prevVelocity2 = 0;
    this.prevVelocity3 = 0;
    this.prevVelocity4 = 0;
    this.checkTimer = 0;
    this.checkTime = 0;
    this.nonRaceResetNextFrame = false;
    this.speed = 0;
    this.heroModelObject.transform.localPosition = this.startHeroModelLocalPosition;
    this.heroModelObject.transform.localRotation = this.startHeroModelLocalRotation;
    this.heroModelObject.transform.localScale = this.startHeroModelLocalScale;
}

/// <summary>
/// Each part is guarded, so repeated calls create nothing twice. The puck copy is only built while
/// a GameManager instance exists.
/// </summary>
public virtual void Prepare() {
    int i;
    if(!this.heroModelObjectEmptyObject) {
        this.heroModelObjectEmptyObject = new GameObject();
        this.heroModelObjectEmptyObject.transform.parent = this.heroModelObject.transform;
        // The helper sits heroModelY behind the model along local Z and is rotated by Euler angles
        // (-90, -180, 0).
        this.heroModelObjectEmptyObject.transform.localPosition = new Vector3(0, 0, -StaticVariables.heroModelY);
        Quaternion emptyObjectRotation = this.heroModelObjectEmptyObject.transform.localRotation;
        emptyObjectRotation.eulerAngles = new Vector3(-90, -180, 0);
        this.heroModelObjectEmptyObject.transform.localRotation = emptyObjectRotation;
    }
    if(!this.puckObject && GameManager.instance) {
        this.puckObject = (GameObject)GameObject.Instantiate(GameManager.instance.hockeyPuckPrefab, Vector3.zero, Quaternion.identity);
        this.puckObject.transform.parent = this.transform;
        this.puckObject.transform.gameObject.layer = 24;
        this.puckObject.GetComponent<Collider>().material = GameManager.instance.heroPhysicMaterial;
        this.puckObject.SetActive(false);
        // Removing the body, renderer, Ball script and children leaves the collider with the hero
        // physic material, which moves with the hero.
        Destroy(this.puckObject.GetComponent<Rigidbody>());
        Destroy(this.puckObject.GetComponent<Renderer>());
        Destroy(this.puckObject.GetComponent<Ball>());
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // fixed while this loop runs.
        for(i = 0; (i < this.puckObject.transform.childCount); i++) {
            Destroy(this.puckObject.transform.GetChild(i).gameObject);
        }
        // The vertical offset is applied in world space, and the horizontal parts along the puck's
        // own axes.
        this.puckObject.transform.position = (this.puckObject.transform.position + new Vector3(0, StaticVariables.hockeyPuckStickPosition.y, 0));
        this.puckObject.transform.position = (this.puckObject.transform.position + this.puckObject.transform.TransformDirection(new Vector3(StaticVariables.hockeyPuckStickPosition.x, 0, StaticVariables.hockeyPuckStickPosition.z)));
    }
}

/// <summary>
/// Every branch except the last-touch match hides the puck, so a stale puck never stays visible.
/// </summary>
public virtual void FixedUpdate() {
    if(this.puckObject) {
        if(!ReplayManager.instance || !ReplayManager.instance.isPlaying) {
            if(GameManager.instance) {
                if(GameManager.instance.isHockey) {
                    if(GameManager.instance.lastTouchIndex >= 0) {
                        int heroIndex = -1;
                        // The puck's visibility is re-evaluated every step, so it shows only on
                        // the hero that touched it last.
                        if(this.puckObject) {
                            // The first player entry that is this object and on Red or Blue gives
                            // the index. Other teams leave it at -1.
                            for(int i = 0; (i < GameManager.instance.players.Length); i++) {
                                if(GameManager.instance.players[i].@object && GameManager.instance.players[i].@object == this.gameObject) {
                                    if((GameManager.instance.players[i].team == Team.Red) || (GameManager.instance.players[i].team == Team.Blue)) {
                                        heroIndex = i;
                                        break;
                                    }
                                }
                            }
                            if((heroIndex >= 0) && (heroIndex == GameManager.instance.lastTouchIndex)) {
                                this.puckObject.SetActive(true);
                            }
                            else {
                                this.puckObject.SetActive(false);
                            }
                        }
                    }
                    else {
                        this.puckObject.SetActive(false);
                    }
                }
                else {
                    this.puckObject.SetActive(false);
                }
            }
            else {
                this.puckObject.SetActive(false);
            }
        }
        else {
            this.puckObject.SetActive(false);
        }
    }
}

public virtual void LateUpdate() {
    float currentVelocity = 0;
    int localRacingPlayerIndex = -1;
    if(GameManager.instance) {
        localRacingPlayerIndex = GameManager.instance.FindPlayerIndex(this.gameObject);
    }
    if(GameManager.instance) {
        if(GameManager.instance.isRacing || GameManager.instance.isRacingBall) {
            // Resetting prevTeam on entering racing forces the next racing-ball check to record
            // the current team.
            if(!this.isRacingCarSpawned) {
                this.isRacingCarSpawned = true;
                this.prevTeam = Team.None;
            }
            // A dedicated server skips the team and stadium bookkeeping.
            if(!GlobalManager.instance.isDedicated) {
                if(this.isRacingCarSpawned && GameManager.instance.isRacingBall) {
                    // When the index is negative, players is not read and nothing is updated.
                    if((localRacingPlayerIndex >= 0) && ((this.prevTeam != GameManager.instance.players[localRacingPlayerIndex].team) || (this.prevStadiumIndex != GameManager.instance.currentStadiumIndex))) {
                        this.prevTeam = GameManager.instance.players[localRacingPlayerIndex].team;
                        this.prevStadiumIndex = GameManager.instance.currentStadiumIndex;
                    }
                }
                if(this.isRacingCarSpawned && GameManager.instance.isRacing) {
                    if(this.prevStadiumIndex != GameManager.instance.currentStadiumIndex) {
                        this.prevStadiumIndex = GameManager.instance.currentStadiumIndex;
                    }
                }
            }
        }
        else {
            // Leaving racing clears the flag, so re-entering resets prevTeam again.
            if(this.isRacingCarSpawned) {
                this.isRacingCarSpawned = false;
            }
        }
    }
    if(this.nonRaceResetNextFrame) {
        this.nonRaceResetNextFrame = false;
        GameManager.instance.resetCarSound = false;
    }
    // Zeroing the history and taking the current position keeps a teleport or restart from
    // producing a burst of speed and sound.
    if((GameManager.instance && GameManager.instance.resetCarSound) || this.resetThisCarSound) {
        this.prevVelocity = 0;
        this.prevVelocity2 = 0;
        this.prevVelocity3 = 0;
        this.prevVelocity4 = 0;
        this.prevPosition = this.transform.position;
        this.nonRaceResetNextFrame = true;
        this.resetThisCarSound = false;
    }
    // Resets above run every frame, but sampling waits until more than 0.05 of accumulated time.
    // Early returns leave prevPosition and the history untouched.
    this.checkTimer += StaticVariables.UnscaledDeltaTimeOrPause();
    if(this.checkTimer <= 0.05f) {
        return;
    }
    this.checkTimer = 0;
    if(GameManager.instance) {
        if(((GameManager.instance.isRacing || GameManager.instance.isRacingBall) && this.audioSource)) {
            if(AudioManager.instance.soundEnabled) {
                this.audioSource.clip = AudioManager.instance.carRace;
            }
            // Y is dropped, so jumps and falls add no speed.
            float traveledDistance = Vector3.Distance(new Vector3(this.prevPosition.x, 0, this.prevPosition.z), new Vector3(this.transform.position.x, 0, this.transform.position.z));
            currentVelocity = 0;
            float timeDifference = (Time.unscaledTime - this.checkTime);
            // With no elapsed time the sample stays 0 instead of dividing by zero.
            if(timeDifference > 0) {
                currentVelocity = (traveledDistance / timeDifference);
            }
            // This is a five-sample moving average. For example, a current 10 with history 5, 5,
            // 0, 0 gives 20 / 5 = 4.
            float averageVelocity = (((((currentVelocity + this.prevVelocity) + this.prevVelocity2) + this.prevVelocity3) + this.prevVelocity4) / 5);
            this.speed = averageVelocity;
            if(AudioManager.instance.soundEnabled) {
                // Sound plays only strictly between 0.3 and 50. For example, an average of 10.3
                // gives volume 10 × 0.015 = 0.15 and pitch 0.8. An average of 20.3 gives volume
                // 0.3 and pitch 1.6, clamped to 1.1.
                if(!(averageVelocity <= 0.3f) && !(averageVelocity >= 50)) {
                    this.audioSource.volume = ((averageVelocity - 0.3f) * 0.015f);
                    this.audioSource.pitch = ((averageVelocity - 0.3f) * 0.08f);
                    if(this.audioSource.pitch > 1.1f) {
                        this.audioSource.pitch = 1.1f;
                    }
                    if(!this.audioSource.isPlaying) {
                        this.audioSource.Play();
                    }
                }
                else {
                    if(this.audioSource.isPlaying) {
                        this.audioSource.Stop();
                    }
                }
            }
        }
        // The sound stops when not racing or when sound is disabled. The in-race branch above only
        // stops it outside the audible band.
        if(!(GameManager.instance.isRacing || GameManager.instance.isRacingBall) || !AudioManager.instance.soundEnabled) {
            if(this.audioSource && this.audioSource.isPlaying) {
                this.audioSource.Stop();
            }
        }
    }
    // The history shifts after every sample, even outside racing. In that case currentVelocity
    // keeps its initial 0, which winds the average down.
    this.prevPosition = this.transform.position;
    this.prevVelocity4 = this.prevVelocity3;
    this.prevVelocity3 = this.prevVelocity2;
    this.prevVelocity2 = this.prevVelocity;
    this.prevVelocity = currentVelocity;
    this.checkTime = Time.unscaledTime;
}

}
