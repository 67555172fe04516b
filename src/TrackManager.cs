/*
 * Holds one map's race layout and serves it through static accessors that go through staticScript,
 * which Awake sets. Start, skipped on test maps, checks the inspector references, gathers box
 * spawn points and checkpoints from their parents, numbers the checkpoints, builds a reverse
 * waypoint map and starts a coroutine that drops each checkpoint onto the ground. Once a second,
 * LongUpdate counts down box respawn timers, either offline or on the master client, picks a box
 * type, spawns the box with ShowBox and mirrors it to clients. HideBox reverses this by clearing
 * the slot and restarting its timer. Waypoint queries try opened blocks' routes first, then branch
 * at random.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrackManager : MonoBehaviour
{

    public static TrackManager staticScript;

    public bool isTestMap = false;
    /// <summary>
    /// Filled from outside this class and exposed through RegionList.
    /// </summary>
    private List<Transform> _regionList = new List<Transform>();//list of region block child, filled by Block.cs Awake()
    private float timeSinceLastLongUpdate = 0;

    [Tooltip("length = 4, start positions for 4 players (Car object") ]
    public Transform[] startPoints;//start position for cars: player will start here

    [Tooltip("list of check point. All objects must be a child of this object")]
    public Transform checkPointParent;//list of check point, which is all child of this object. All child transforms will be added to staticScript.checkPointList instance
    /// <summary>
    /// Static and filled in Start in the sibling order of checkPointParent's children.
    /// </summary>
    public static Transform[] checkPointTransforms;
    /// <summary>
    /// One entry per checkpoint, filled one per frame by DetectGroundCheckPoints; entries the
    /// coroutine hasn't reached yet stay Vector3.zero.
    /// </summary>
    private Vector3[] groundCheckPoints;//keep the ground points below checkpoints, skyball speeds up on this points
    [Tooltip("list of important check point")]
    public Transform[] importantCheckPoint;//list of important check point
    public HealPoint _healPos;//heal pos, fill only checkPoint exist in array importantCheckPoint

    [Tooltip("must be a child transform of MapModel object")]
    public Transform modifierPosesParent;//child, stored in modifierPoses variable
    /// <summary>
    /// Index i here matches boxReappearCountdowns[i] and modifierBoxesObjs[i]; the same index is
    /// sent to clients in ShowModifierBoxOnClient.
    /// </summary>
    private Transform[] modifierPoses;//fixed pos for modifier boxes (warning)
    private float longUpdateInterval = 1f;
    /// <summary>
    /// A spawn point listed in the drop, global or homing array overrides the random box type in
    /// LongUpdate.
    /// </summary>
    public Transform[] dropBoxTransform;
    public Transform[] globalBoxTransform;
    public Transform[] homingBoxTransform;
    public Transform[] machineGunTransform;

    // this 2 var r array of modifierPosesParent.childCount
    private float[] boxReappearCountdowns;//box reappear time
    /// <summary>
    /// Null marks an empty slot; ShowBox fills it and HideBox clears it.
    /// </summary>
    private GameObject[] modifierBoxesObjs;//box object, this variable = null if there the box disappear,  

    public static List<Transform> RegionList { get { return staticScript._regionList; } set { staticScript._regionList = value; } }// All child blocks of ground grass

    [SerializeField]
    public List<Transform> wayPointsList = new List<Transform>();// list of way points, enter in inspector, also store journey of skyball (warning)
    public static List<Transform> WayPointsList { get { return staticScript.wayPointsList; } set { staticScript.wayPointsList = value; } }

    private List<BlockEvent> _openedBlocks = new List<BlockEvent>();//block api is opened, warning
    /// <summary>
    /// Reverse links: the key is a waypoint index, and the value lists the indices of waypoints
    /// whose next or alternative next waypoint is that key.
    /// </summary>
    private Dictionary<int, List<int>> linkToWaypointDict = new Dictionary<int, List<int>>();//the waypoint which has alternate waypoint, try to fix it

    public static Transform[] StartPoints { get { return staticScript.startPoints; } }//start position of cars, array 4 length, fixed
    public static Vector3[] CheckPointPoses { get { return staticScript.groundCheckPoints; } set { staticScript.groundCheckPoints = value; } }//ground checkpoints, for balls to go
    public static List<BlockEvent> OpenedBlocks { get { return staticScript._openedBlocks; } set { staticScript._openedBlocks = value; } }//opened blocked, menu - 7

    public static HealPoint HealPos { get { return staticScript._healPos; } }//heal point which is near player start position

    private void Awake()
    {
        staticScript = this;
    }

    void Start()
    {
        if (!isTestMap)
        {
            ValidateTrack();

            Debug.Log("modifierPosesParent.childCount: " + modifierPosesParent.childCount);
            modifierPoses = new Transform[modifierPosesParent.childCount];
            boxReappearCountdowns = new float[modifierPosesParent.childCount];
            modifierBoxesObjs = new GameObject[modifierPosesParent.childCount];
            // Each countdown starts at 1, so the first LongUpdate, one second in, spawns a box at
            // every point.
            for (int i = 0; i < modifierPoses.Length; i++)
            {
                modifierPoses[i] = modifierPosesParent.GetChild(i);
				
			boxReappearCountdowns [i] = 1.0f;
            }

            // Checkpoint index follows sibling order, and only the last child is marked as the end
            // point.
            checkPointTransforms = new Transform[checkPointParent.childCount];
            for (int i = 0; i < checkPointTransforms.Length; i++)
            {
                checkPointTransforms[i] = checkPointParent.GetChild(i);
                checkPointTransforms[i].GetComponent<Checkpoint>().index = i;
                if (i == checkPointTransforms.Length - 1)
                {
                    checkPointTransforms[i].GetComponent<Checkpoint>().isEndPoint = true;
                }
            }
            // Needs wayPointsList fully assigned, which ValidateTrack checks above.
            FillLinkToWaypointDict();

            // Spread over frames, one checkpoint per frame.
            StartCoroutine(DetectGroundCheckPoints());
        }
    }


    void ValidateTrack()
    {
        if (modifierPosesParent == null)
        {
            Debug.LogError("modifierPosesParent is null");
        }
        if (checkPointParent == null)
        {
            Debug.LogError("checkPointParent is null");
        }
        for (int i = 0; i < wayPointsList.Count; i++)
        {
            if (wayPointsList[i] == null)
            {
                Debug.LogError("Null waypoint, assign it to TRackManager object in inspector");
            }
        }
        // Compares against the sibling count of the first waypoint's parent, so all waypoints are
        // expected under that single parent.
        if (WayPointsList.Count != wayPointsList[0].parent.childCount)
        {
            Debug.LogError("All way points are not assigned to Track manager");
        }
    }

    void FillLinkToWaypointDict()
    {
        List<WayPoint> allWaypointComponents = new List<WayPoint>();
        for (int i = 0; i < WayPointsList.Count; i++)
        {

            // The first pass gives every index an empty list, so the second pass can add to any
            // key.
            linkToWaypointDict.Add(i, new List<int>());

            allWaypointComponents.Add(WayPointsList[i].GetComponent<WayPoint>());

        }

        for (int i = 0; i < allWaypointComponents.Count; i++)
        {
            WayPoint aWayPoint = allWaypointComponents[i];

            // Each waypoint registers itself with its successors: if waypoint 3 leads to 4, with 7
            // as its alternative, then 3 is added to the lists for both 4 and 7.
            int index = WayPointsList.IndexOf(aWayPoint.nextWayPoint);
            linkToWaypointDict[index].Add(i);

            if (aWayPoint.alternativeNextWayPoint != null)
            {
                int index2 = WayPointsList.IndexOf(aWayPoint.alternativeNextWayPoint);
                linkToWaypointDict[index2].Add(i);
            }
        }
    }

    IEnumerator DetectGroundCheckPoints()
    {
        groundCheckPoints = new Vector3[checkPointTransforms.Length];
        // One ray is reused, and only its origin changes per checkpoint.
        Ray detectRay = new Ray(Vector3.zero, Vector3.down);
        RaycastHit detectRayHit;

        // Mask selecting only physics layer 12.
        int groundMask = 1 << 12;//ground layer
        for (int i = 0; i < groundCheckPoints.Length; i++)
        {
            // Starting one unit above and casting 10 units down, ground is found up to 9 units
            // below the checkpoint; on a miss, the checkpoint's own position is used.
            detectRay.origin = checkPointTransforms[i].position + Vector3.up;//position of ray

            if (Physics.Raycast(detectRay, out detectRayHit, 10, groundMask))
            {
                groundCheckPoints[i] = detectRayHit.point;
            }
            else
            {
                Debug.LogError("Cant detect for check point " + checkPointTransforms[i].name);
                groundCheckPoints[i] = checkPointTransforms[i].position;
            }

            yield return new WaitForEndOfFrame();
        }

        Debug.LogWarning("Change back later");
    }

    void Update()
    {
        timeSinceLastLongUpdate += Time.deltaTime;
        if (timeSinceLastLongUpdate >= longUpdateInterval)
        {
            // Subtracting instead of zeroing carries leftover time forward, so ticks average one
            // per interval.
            timeSinceLastLongUpdate -= longUpdateInterval;
            LongUpdate();
        }
    }

    void LongUpdate()
    {
        if (!isTestMap)
        {
            // Timers run offline or on the master only; other clients receive boxes through
            // ShowModifierBoxOnClient.
            if (!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
            {
                for (int i = 0; i < boxReappearCountdowns.Length; i++)//for each spawn point
                {
                    if (boxReappearCountdowns[i] > 0)
                    {
                        // Since one interval is subtracted per tick, the countdowns are in
                        // seconds, and HideBox's 15 means about 15 ticks.
                        boxReappearCountdowns[i] -= longUpdateInterval;//reduce corresspond reapper time
                        if (boxReappearCountdowns[i] <= 0)//if ready to reappear
                        {
                            // An event multiplier raises nitro odds by shrinking the integer
                            // range: a multiplier of 3 makes it Range(0, 5), a 1 in 5 chance
                            // instead of 1 in 15.
                            int multipier = 1;
                            if (EventManager.IsPlayingInEvent)
                            { multipier *= EventManager.CurrentEvent.nitroChanceMultiplier; }

                            ModifierBoxType type = ModifierBoxType.random;
                            // Trap chance is 5 in 100, or 10 with RandomTrapPlenty, and applies
                            // only in race mode; nitro is rolled separately only when no trap was
                            // chosen.
                            int TrapChance = 5;
                            if (GameModel.RandomTrapPlenty)
                            {
                                TrapChance = 10;
                            }
                            if (UnityEngine.Random.Range(0, 100) < TrapChance && GameModel.CurrentGameMode == GAME_MODE.RACE)
                            {
                                type = ModifierBoxType.fake;
                            }
                            else if (UnityEngine.Random.Range(0, 15 / multipier) == 0)//CHANIH CHANCE TAO RA BOX
                            {
                                type = ModifierBoxType.nitro;

                            }
                            // Fixed-type lists are checked in order, so a later match wins: global
                            // over homing over drop.
                            if (Array.IndexOf(dropBoxTransform, modifierPoses[i]) >= 0)
                            {
                                type = ModifierBoxType.drop;
                            }
                            if (Array.IndexOf(homingBoxTransform, modifierPoses[i]) >= 0)
                            {
                                type = ModifierBoxType.homing;
                            }
                            if (Array.IndexOf(globalBoxTransform, modifierPoses[i]) >= 0)
                            {
                                type = ModifierBoxType._global;
                            }


                            ShowBox(i, type);
                            // The host spawns the box locally, then sends the same slot and type
                            // to clients.
                            if (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient)
                            {
                                NetworkControllerManager.ShowModifierBoxOnClient(i, (int)type);
                            }
                        }
                    }
                }
            }
        }
    }


    public static Transform GetNextWayPoint(int currentWaypointIndex)
    {
        // Opened blocks are asked first, in list order, and the first non-null route wins; only
        // when none answers does the waypoint's own next or alternative apply.
        WayPoint a_WayPoint_Component = WayPointsList[currentWaypointIndex].GetComponent<WayPoint>();//a way point, route for the skyball
        for (int i = 0; i < OpenedBlocks.Count; i++)
        {
            Transform result = OpenedBlocks[i].GetNextWayPoint(WayPointsList[currentWaypointIndex]);//return a way pointoff that block open, next waypoint, for the skyball
            if (result != null)
            {
                return result;
            }
        }

        //no opened block, return next waypoint of waypoint
        if (a_WayPoint_Component.alternativeNextWayPoint == null)
        {
            return a_WayPoint_Component.nextWayPoint;
        }
        else
        {
            // The integer Range(0, 2) returns 0 or 1, so each branch has an even chance.
            if (UnityEngine.Random.Range(0, 2) == 0)
            {
                return a_WayPoint_Component.nextWayPoint;
            }
            else
            {
                return a_WayPoint_Component.alternativeNextWayPoint;
            }

        }
    }

    public static Transform GetNextImportantCheckPoint(Transform previousImportantCheckPoint, out int newIndex)
    {
        // A null previous checkpoint starts the sequence at index 0.
        newIndex = 0;
        if (previousImportantCheckPoint == null)
            return staticScript.importantCheckPoint[0];

        // A checkpoint not in the array gives -1, so newIndex becomes 0; with 5 important
        // checkpoints, index 4 wraps back to 0.
        int _indexCheckpoint = GetImportantIndexCheckPoint(previousImportantCheckPoint);
        newIndex = _indexCheckpoint + 1;
        if (newIndex >= staticScript.importantCheckPoint.Length)//finish map, return to checkpoint 0
        {
            newIndex = 0;
        }
        return staticScript.importantCheckPoint[newIndex];
    }

    //robot sets
    public static Transform GetImportantCheckPointByIndex(int index)
    {
        return staticScript.importantCheckPoint[index];
    }
    public static int ImportantCheckpointCount()
    {
        return staticScript.importantCheckPoint.Length;
    }
    public static int GetImportantIndexCheckPoint(Transform _checkPointTransform)
    {
        return Array.IndexOf(staticScript.importantCheckPoint, _checkPointTransform);
    }
    public static int GetIndexCheckPoint(Transform _checkPointTransform)
    {
        // Returns a 1-based position with 0 meaning not found, e.g. the third child returns 3.
        int res = 0;
        for (int i = 0; i < checkPointTransforms.Length; i++)
        {
            if (checkPointTransforms[i] == _checkPointTransform)
            {
                res = i + 1;
                break;
            }
        }
        return res;
    }

    public static ModifierBoxType[] GetAllBoxObjectsType()
    {
        // The result lines up with the spawn indices, and empty slots report none.
        ModifierBoxType[] types = new ModifierBoxType[staticScript.modifierBoxesObjs.Length];
        for (int i = 0; i < types.Length; i++)
        {
            if (staticScript.modifierBoxesObjs[i] != null)
            {
                ModifierBoxType type = staticScript.modifierBoxesObjs[i].GetComponentInChildren<ModifierBox>().type;
                types[i] = type;
            }
            else
            {
                types[i] = ModifierBoxType.none;
            }
        }
        return types;
    }

    public void ShowBox(int posIndex, ModifierBoxType _type)// spawn box randomly in list box parent
    {
        int groundMask = 1 << 12;//ground layer
        Vector3 pos = modifierPoses[posIndex].position;
        RaycastHit hit;
        // The box snaps to ground within 2 units below the spawn point, otherwise it uses the
        // spawn point's own position.
        if (Physics.Raycast(modifierPoses[posIndex].position, Vector3.down, out hit, 2, groundMask))
        {
            pos = hit.point;
        }

        // An already filled slot keeps its box instead of getting a second one.
        if (modifierBoxesObjs[posIndex] == null)
        {
            modifierBoxesObjs[posIndex] = EffectManager.ShowEffect(GraphicalEffect.ModifierBox, pos, 9999);
        }
        else
        {
            Debug.Log("Double show, due to host changing. This is not an error");
        }
        // The first child is the spawn point's detector; HideModifierDetector moves it 10 units
        // down, so a local y below -5 means it is lifted back before reuse.
        Transform inDanger = modifierPoses[posIndex].GetChild(0);
        inDanger.gameObject.SetActive(true);
        if (inDanger.localPosition.y < -5)
        {
            inDanger.Translate(10 * Vector3.up);
        }
        // Adds a ModifierBox when the effect object lacks one, so SetBoxType always has a target.
        ModifierBox modifierBox = modifierBoxesObjs[posIndex].GetComponent<ModifierBox>();
        if (modifierBox == null)
        {
            modifierBox = modifierBoxesObjs[posIndex].AddComponent<ModifierBox>();
        }

        modifierBox.SetBoxType(_type);
    }

    public static void HideBox(GameObject boxObj)// the negative/positive element is : remove/show box
    {
        // The slot is found by object identity; it respawns after 15 seconds, or 30 in deathmatch.
        int index = Array.IndexOf(staticScript.modifierBoxesObjs, boxObj);
        staticScript.boxReappearCountdowns[index] = 15;
        if (GameModel.CurrentGameMode == GAME_MODE.DEATHMATCH)
        {
            staticScript.boxReappearCountdowns[index] = 30;
        }
        staticScript.StartCoroutine(staticScript.HideModifierDetector(staticScript.modifierPoses[index].GetChild(0)));
        staticScript.modifierBoxesObjs[index] = null;

        EffectManager.HideImmediately(boxObj);

    }

    IEnumerator HideModifierDetector(Transform detectorTransform)
    {
        // The detector is moved away at once and deactivated 0.1 seconds later.
        detectorTransform.Translate(10 * Vector3.down);
        yield return new WaitForSeconds(0.1f);
        detectorTransform.gameObject.SetActive(false);
    }

    public static Transform GetBoxTransform(int index)
    {
        return staticScript.modifierPoses[index];
    }

    public static GameObject GetBoxGameObject(int index)
    {
        return staticScript.modifierBoxesObjs[index];
    }

    public static int GetBoxTransformIndex(Transform boxTransform)
    {
        return Array.IndexOf(staticScript.modifierPoses, boxTransform);
    }
    public static int GetBoxGameObjectIndex(GameObject boxObj)
    {
        return Array.IndexOf(staticScript.modifierBoxesObjs, boxObj);
    }

    public static Transform[] GetLinktoWaypoints(Transform targetWaypoint)
    {
        List<int> result = GetLinkIndexesToWaypoints(targetWaypoint);
        Transform[] resultT = new Transform[result.Count];
        for (int i = 0; i < resultT.Length; i++)
        {
            resultT[i] = WayPointsList[result[i]];
        }

        return resultT;
    }

    public static List<int> GetLinkIndexesToWaypoints(Transform targetWaypoint)
    {
        // Returns the stored list itself, not a copy, so changing it changes the link map.
        int i = WayPointsList.IndexOf(targetWaypoint);
        List<int> result = staticScript.linkToWaypointDict[i];
        return result;
    }

    // get furthest spawn point for testing
    public static Transform GetFurthestSpawnPoint(List<Car> aliveCars)
    {
        // Picks the start point whose nearest alive car is farthest away, by squared distance;
        // with no alive cars every point scores 999999, and the first one wins.
        Transform res = StartPoints[0];
        float furthestDistance = 0;
        for (int i = 0; i < StartPoints.Length; i++)
        {
            float currentNearestCarDistance = 999999;
            for (int j = 0; j < aliveCars.Count; j++)
            {
                float d = (aliveCars[j].carTransform.position - StartPoints[i].position).sqrMagnitude;
                if (d < currentNearestCarDistance)
                {
                    currentNearestCarDistance = d;
                }
            }
            if (currentNearestCarDistance > furthestDistance)
            {
                furthestDistance = currentNearestCarDistance;
                res = StartPoints[i];
            }
        }
        return res;
    }
}
