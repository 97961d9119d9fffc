/*
 * Runs an endless-road stage as a state machine. Init places the camera, fills per-environment
 * pools of road blocks and sets stageState to INITIALIZING. Update then moves through WAITING
 * (start text showing), UPDATING (levels, scoring, messages and side warnings) and CLEARING.
 * Blocks are recycled by moving the oldest one past the far end once it has been seen and has left
 * view, so the road grows toward negative z. Much of the state is public static so other handlers
 * can read and set it, and Clear followed by ClearFinal resets that state and destroys everything
 * parented under this object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class StageHandler : MonoBehaviour
{
    [NonSerialized]
    public static int INITIALIZING = 0;
    [NonSerialized]
    public static float STAGE_Z_POS = 0;
    [NonSerialized]
    public static int FOREST_ENV = 0;
    [NonSerialized]
    public static int STAGE_BEGINNER_MODE = 0;
    [NonSerialized]
    public static int MSG_WAIT = 0;
    [NonSerialized]
    public static bool trafficMode = false;
    [NonSerialized]
    public static bool playerRecreated = false;
    [NonSerialized]
    public static float lastPlayerZPos = 0;
    /// <summary>
    /// Seconds the current level lasts: LEVEL_TTL in an open environment, TUNNEL_TTL in a tunnel.
    /// </summary>
    private float levelTTL = 0;
    /// <summary>
    /// Clamped frame time added up since the last level change.
    /// </summary>
    private float levelUpTimer = 0;
    /// <summary>
    /// Z of the farthest block placed so far; each placement lowers it by one DEFAULT_BLOCK_LENGTH.
    /// </summary>
    private float currentBlockZPos = 0;
    private ArrayList forestBlocksList = null;
    private ArrayList mountainBlocksList = null;
    private ArrayList lakeBlocksList = null;
    private ArrayList cityBlocksList = null;
    private ArrayList tunnelBlocksList = null;
    public Simple2TextHandler startGameTextScript = null;
    public Simple2TextHandler inGameMsgTextScript = null;
    public LevelsConfigurator levelConfigScript = null;
    public ElementsGenerator generatorScript = null;
    public ScoreHandler scoreScript = null;
    private Transform playerTransform = null;
    private Transform cameraTransform = null;
    private Transform objectTransform = null;
    public Transform playerPrefab = null;
    public Transform block01ForestPrefab = null;
    public Transform block01MountainPrefab = null;
    public Transform block01CityPrefab = null;
    public Transform block01TunnelPrefab = null;
    public StageHandler()
    {
        // Static fields are initialized before any instance constructor runs, so with STAGE_Z_POS
        // 0 and DEFAULT_BLOCK_LENGTH 100 this starts at 10.
        currentBlockZPos = STAGE_Z_POS + DEFAULT_BLOCK_LENGTH * 0.1f;
    }
    [NonSerialized]
    public static int PLAYER = 8;
    [NonSerialized]
    public static int ENEMY_01 = 9;
    [NonSerialized]
    public static int ENEMY_02 = 10;
    [NonSerialized]
    public static int ENEMY_03 = 14;
    [NonSerialized]
    public static int B_LR = 11;
    [NonSerialized]
    public static int B_UP = 12;
    [NonSerialized]
    public static int BONUS_COIN = 15;
    [NonSerialized]
    public static int BONUS_STAR = 16;
    [NonSerialized]
    public static int BONUS_MAGNET = 17;
    [NonSerialized]
    public static int MAGNET_FIELD = 18;
    [NonSerialized]
    public static int INVINCIBILITY_FIELD = 19;
    [NonSerialized]
    public static int STREET_PLANE = 20;
    [NonSerialized]
    public static int RAGDOLL = 21;
    [NonSerialized]
    public static string NEED_DESTROY = "need_destroy";
    [NonSerialized]
    public static int NONE = -1;
    [NonSerialized]
    public static int WAITING = 1;
    [NonSerialized]
    public static int UPDATING = 2;
    [NonSerialized]
    public static int CLEARING = 3;
    [NonSerialized]
    public static Vector3 CAM_MENU_POS = new Vector3(0, 0, 5.0f);
    [NonSerialized]
    public static Vector3 CAM_MENU_ROT = new Vector3(0, -180.0f, 0);
    [NonSerialized]
    public static Vector3 CAM_INGAME_POS_01 = new Vector3(0, 12.0f, 0);
    /// <summary>
    /// The beginner view sits 12 units up, pitched down 40 degrees and turned to face negative z,
    /// where new blocks are laid. The advanced view is lower and flatter.
    /// </summary>
    [NonSerialized]
    public static Vector3 CAM_INGAME_ROT_01 = new Vector3(40.0f, 180.0f, 0);
    [NonSerialized]
    public static Vector3 CAM_INGAME_POS_02 = new Vector3(0, 8.0f, 0);
    [NonSerialized]
    public static Vector3 CAM_INGAME_ROT_02 = new Vector3(34.5f, 180.0f, 0);
    /// <summary>
    /// The left lane is at positive x because the in-game camera is turned 180 degrees about y,
    /// which puts positive x on the left of the screen.
    /// </summary>
    [NonSerialized]
    public static Vector3 LANE_LEFT_POS = new Vector3(4.0f, 0, 0);
    [NonSerialized]
    public static Vector3 LANE_MIDDLE_POS = new Vector3(0, 0, 0);
    [NonSerialized]
    public static Vector3 LANE_RIGHT_POS = new Vector3(-4.0f, 0, 0);
    /// <summary>
    /// Length of one block along z; all block spacing and recycling steps use it.
    /// </summary>
    [NonSerialized]
    public static float DEFAULT_BLOCK_LENGTH = 100;
    [NonSerialized]
    public static int MOUNTAIN_ENV = 1;
    [NonSerialized]
    public static int CITY_ENV = 2;
    [NonSerialized]
    public static int TUNNEL_ENV = 3;
    [NonSerialized]
    public static float LEVEL_TTL = 20;
    [NonSerialized]
    public static float TUNNEL_TTL = 10.0f;
    [NonSerialized]
    public static int STAGE_ADVANCED_MODE = 1;
    [NonSerialized]
    public static float MIN_DIST_FOR_SCORE = 5.0f;
    [NonSerialized]
    public static int DIST_SCORE = 1;
    /// <summary>
    /// Margin inside the player's x limits where a side warning starts; AdjustToCurrentScreen
    /// rescales it.
    /// </summary>
    [NonSerialized]
    public static float WARN_MSG_X_LIMIT = 1.25f;
    [NonSerialized]
    public static int MSG_NONE = -1;
    [NonSerialized]
    public static int MSG_RIVAL_AHEAD = 1;
    [NonSerialized]
    public static int MSG_COP_AHEAD = 2;
    [NonSerialized]
    public static int MSG_TRAFFIC_AHEAD = 3;
    [NonSerialized]
    public static int stageState = NONE;
    [NonSerialized]
    public static int currentLevel = NONE;
    [NonSerialized]
    public static int lastLevel = NONE;
    [NonSerialized]
    public static int stageMode = NONE;
    [NonSerialized]
    public static int stageStartLevel = 1;
    [NonSerialized]
    public static int currentEnv = NONE;
    [NonSerialized]
    public static int lastEnv = NONE;
    [NonSerialized]
    public static int needMessageType = MSG_NONE;
    [NonSerialized]
    public static int currentVehicleHornType = NONE;
    /// <summary>
    /// Three counters, zeroed by Clear.
    /// </summary>
    [NonSerialized]
    public static int[] currentVehicleEngineSfxCount = new int[3];
    public virtual void Awake()
    {
        // Caches the transforms used every frame. The main camera must exist at Awake, because it
        // is looked up only here.
        objectTransform = transform;
        cameraTransform = Camera.main.transform;
        // The lists start empty here and are filled by BlocksPreallocation.
        forestBlocksList = new ArrayList();
        mountainBlocksList = new ArrayList();
        lakeBlocksList = new ArrayList();
        cityBlocksList = new ArrayList();
        tunnelBlocksList = new ArrayList();
        AdjustToCurrentScreen();
    }
    public virtual void AdjustToCurrentScreen()
    {
        // Height over width, divided by 2/3. For a 1024x768 screen in the 4:3 bucket: 0.75 / 0.667
        // = 1.125, times 0.9 = 1.0125, so the margin goes from 1.25 to about 1.266. A ratio
        // matching no bucket keeps factor 1.
        float inScreenAR = LoopHandler.yHeight / LoopHandler.xWidth;
        float inAR = inScreenAR / (2.0f / 3.0f);
        float factor = 1;
        if (LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_3_2)
            factor = 1.0f;
        else if (LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_4_3)
            factor = 0.9f;
        else if (LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_16_10)
            factor = 0.97f;
        else if (LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_5_3)
            factor = 0.95f;
        else if (LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_5_3_B)
            factor = 0.945f;
        else if (LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_16_9)
            factor = 0.935f;
        inAR *= factor;
        // Scales the static in place rather than starting again from 1.25, so each call multiplies
        // the current value once more.
        WARN_MSG_X_LIMIT *= inAR;
    }
    /// <summary>
    /// Both asset hooks do nothing here; being virtual, they can be overridden.
    /// </summary>
    public virtual void LoadInGameAssets()
    {
    }
    public virtual void UnloadInGameAssets()
    {
    }
    public virtual void WarmUp()
    {
        StartCoroutine(generatorScript.WarmUp());
    }
    public virtual void CreatePlayer()
    {
        // Parented under this object, so the child sweep in ClearFinal destroys the player
        // together with the blocks.
        playerTransform = (Transform)Instantiate(playerPrefab, playerPrefab.position, playerPrefab.rotation);
        playerTransform.parent = objectTransform;
    }
    /// <summary>
    /// For each environment, places one block at z 10 and waits a frame so its renderer's
    /// visibility is updated. If that block is visible, a second one goes one length farther, at z
    /// -90. The Count check caps each list at two, and a block not visible after the frame leaves
    /// its list with one.
    /// </summary>
    public virtual IEnumerator BlocksPreallocation()
    {
        Transform selectedPrefab = null;
        ArrayList selectedBlocksList = null;
        Vector3 newBlockPos = new Vector3();
        Transform newBlockTransform = null;
        MeshRenderer newBlockRenderer = null;
        BlockInfo newBlockScript = null;
        // The loop index is matched against the environment constants, which run 0 to 3.
        for(int blockType = 0; blockType < 4; blockType++)
        {
            float tmpBlockZPos = STAGE_Z_POS + DEFAULT_BLOCK_LENGTH * 0.1f;
            newBlockPos = new Vector3(0, 0, tmpBlockZPos);
            if(blockType == FOREST_ENV)
            {
                selectedPrefab = block01ForestPrefab;
                selectedBlocksList = forestBlocksList;
            }
            else if(blockType == MOUNTAIN_ENV)
            {
                selectedPrefab = block01MountainPrefab;
                selectedBlocksList = mountainBlocksList;
            }
            else if(blockType == CITY_ENV)
            {
                selectedPrefab = block01CityPrefab;
                selectedBlocksList = cityBlocksList;
            }
            else if(blockType == TUNNEL_ENV)
            {
                selectedPrefab = block01TunnelPrefab;
                selectedBlocksList = tunnelBlocksList;
            }
            newBlockTransform = (Transform)Instantiate(selectedPrefab, newBlockPos, selectedPrefab.rotation);
            newBlockTransform.parent = objectTransform;
            newBlockScript = (BlockInfo)newBlockTransform.GetComponent(typeof(BlockInfo));
            newBlockScript.Init();
            newBlockRenderer = newBlockScript.blockRenderer;
            selectedBlocksList.Add(newBlockScript);
            // Yielding lets a frame render, so isVisible in the loop condition reflects the new
            // block.
            yield return null;
            while(newBlockRenderer.isVisible)
            {
    			if(selectedBlocksList.Count == 2)
    				break;
		        tmpBlockZPos -= DEFAULT_BLOCK_LENGTH;
		        newBlockPos.z = tmpBlockZPos;
		        newBlockTransform = (Transform)Instantiate(selectedPrefab, newBlockPos, selectedPrefab.rotation);
		        newBlockTransform.parent = objectTransform;
		        newBlockScript = (BlockInfo)newBlockTransform.GetComponent(typeof(BlockInfo));
		        newBlockScript.Init();
		        newBlockRenderer = newBlockScript.blockRenderer;
		        selectedBlocksList.Add(newBlockScript);
		        yield return null;
            }
        }
        // The start value is recomputed from the forest list. With two forest blocks: 10 - 100 * 1
        // = -90, the z of the farther one.
        currentBlockZPos = STAGE_Z_POS + DEFAULT_BLOCK_LENGTH * 0.1f;
        currentBlockZPos -= DEFAULT_BLOCK_LENGTH * (forestBlocksList.Count - 1);
    }
    public virtual void BlocksPlacement()
    {
        ArrayList selectedBlocksList = null;
        if(currentEnv == FOREST_ENV)
            selectedBlocksList = forestBlocksList;
        else if(currentEnv == MOUNTAIN_ENV)
            selectedBlocksList = mountainBlocksList;
        else if(currentEnv == CITY_ENV)
            selectedBlocksList = cityBlocksList;
        else if(currentEnv == TUNNEL_ENV)
            selectedBlocksList = tunnelBlocksList;
        BlockInfo firstBlockScript = (BlockInfo)selectedBlocksList[0];
        Transform firstBlockTransform = firstBlockScript.blockTransform;
        MeshRenderer firstBlockRenderer = firstBlockScript.blockRenderer;
        // Requiring hasBeenVisible keeps a block that has not yet come into view from being moved.
        if(firstBlockTransform.gameObject.activeSelf && !firstBlockRenderer.isVisible && firstBlockScript.hasBeenVisible)
        {
            currentBlockZPos -= DEFAULT_BLOCK_LENGTH;
            firstBlockTransform.position = new Vector3(0, 0, currentBlockZPos);
            firstBlockScript.hasBeenVisible = false;
            BlockInfo tmpBlockScript = (BlockInfo)selectedBlocksList[0];
            selectedBlocksList.RemoveAt(0);
            selectedBlocksList.Add(tmpBlockScript);
        }
        else if(firstBlockTransform.gameObject.activeSelf && firstBlockRenderer.isVisible)
            firstBlockScript.hasBeenVisible = true;
    }
    public virtual void CheckBlocksActivation(int type)
    {
        for(int i = 0; i < 4; i++)
        {
            ArrayList tmpBlockList = null;
            if(i == FOREST_ENV)
                tmpBlockList = forestBlocksList;
            else if(i == MOUNTAIN_ENV)
                tmpBlockList = mountainBlocksList;
            else if(i == CITY_ENV)
                tmpBlockList = cityBlocksList;
            else if(i == TUNNEL_ENV)
                tmpBlockList = tunnelBlocksList;
            for(int j = 0; j < tmpBlockList.Count; j++)
            {
                BlockInfo tmpBlockScript = (BlockInfo)tmpBlockList[j];
                Transform tmpBlockTransform = tmpBlockScript.blockTransform;
                MeshRenderer tmpBlockRenderer = tmpBlockScript.blockRenderer;
                if(i == currentEnv && !tmpBlockTransform.gameObject.activeSelf)
                    tmpBlockTransform.gameObject.SetActive(true);
                else if(i != currentEnv && tmpBlockTransform.gameObject.activeSelf)
                    if(type == 0)
                        tmpBlockTransform.gameObject.SetActive(false);
                    else if(!tmpBlockRenderer.isVisible)
                        if(tmpBlockScript.hasBeenVisible || (cameraTransform.position.z < tmpBlockTransform.position.z - DEFAULT_BLOCK_LENGTH))
                            tmpBlockTransform.gameObject.SetActive(false);
            }
        }
    }
    public virtual IEnumerator Init()
    {
        currentLevel = stageStartLevel;
        if(stageMode == STAGE_BEGINNER_MODE)
            currentEnv = lastEnv = FOREST_ENV;
        else if(stageMode == STAGE_ADVANCED_MODE)
            currentEnv = UnityEngine.Random.Range(0, 3);
        levelTTL = LEVEL_TTL;
        LoadInGameAssets();
        if(stageMode == STAGE_BEGINNER_MODE)
        {
            cameraTransform.position = CAM_INGAME_POS_01;
            cameraTransform.eulerAngles = CAM_INGAME_ROT_01;
            ElementsGenerator.DEFAULT_ELEMENTS_POS_FACTOR = 80;
        }
        else if(stageMode == STAGE_ADVANCED_MODE)
        {
            cameraTransform.position = CAM_INGAME_POS_02;
            cameraTransform.eulerAngles = CAM_INGAME_ROT_02;
            if(LoopHandler.deviceScreenAR == LoopHandler.SCREEN_AR_4_3)
                cameraTransform.eulerAngles += new Vector3(0.5f, 0, 0);
            ElementsGenerator.DEFAULT_ELEMENTS_POS_FACTOR = 105;
        }
        WarmUp();
        yield return StartCoroutine("BlocksPreallocation");
        // Update runs only while the component is enabled; the CLEARING state turns it off again.
        enabled = true;
        stageState = INITIALIZING;
    }
    public virtual void Update()
    {
        if(LoopHandler.gameInPause)
            return;
        float dt = Time.deltaTime;
        // A long frame adds at most 1/16 second to the level timer.
        if(dt > 0.0625f)
            dt = 0.0625f;
        if(stageState == INITIALIZING)
        {
            // Runs for one frame: shows the start text, creates the player and hides the other
            // environments at once.
            startGameTextScript.Init(Simple2TextHandler.TYPE_NOTIFY_01);
            LoopHandler.needLifeUpButton = true;
            CreatePlayer();
            CheckBlocksActivation(0);
            stageState = WAITING;
        }
        else if(stageState == WAITING)
        {
            CheckBlocksActivation(1);
            BlocksPlacement();
            // Blocks keep recycling while the start text plays; the level, generator and score
            // systems start only once the text reports DONE.
            if(startGameTextScript.state == Simple2TextHandler.DONE)
            {
                startGameTextScript.Clear();
                levelConfigScript.Init();
                generatorScript.Init();
                scoreScript.Init();
                stageState = UPDATING;
            }
        }
        else if(stageState == UPDATING && PlayerHandler.causeOfDeath == PlayerHandler.NONE || 
                stageState == UPDATING && PlayerHandler.cameraAcc > 0)
        {
            // The && pairs bind before ||, so this branch runs while the player is alive, or after
            // a death while cameraAcc is still positive.
            if(currentLevel == 1)
            {
                // On level 1, each how-to entry not yet shown requests a pause and is marked
                // shown, and the mark is stored under a per-index PlayerPrefs key.
                for(int i = 0; i < LoopHandler.HOW_TO_COUNT; i++)
                {
                    if(LoopHandler.enableHowToPlay == 1 && LoopHandler.howToTextsNeededList[i] == 0)
                    {
                        LoopHandler.needHowToPlayPause = true;
                        LoopHandler.howToTextsNeededList[i] = 1;
                        PlayerPrefs.SetInt("howTo" + i + "-show", LoopHandler.howToTextsNeededList[i]);
                    }
                }
            }
            levelUpTimer += dt;
            // Each expiry raises the level once, both when a tunnel starts and when it ends.
            if(levelUpTimer >= levelTTL)
            {
                lastLevel = currentLevel;
                currentLevel++;
                // Levels 5, 10, 15 and so on turn on traffic mode and queue the traffic message.
                if(currentLevel % 5 == 0)
                {
                    trafficMode = true;
                    if(ElementsGenerator.currentBiker == ElementsGenerator.BIKER_COP)
                        PlayerHandler.enableAvoidCop = true;
                }
                else
                    trafficMode = false;
                if(trafficMode)
                    needMessageType = MSG_TRAFFIC_AHEAD;
                // An open environment is always followed by a tunnel lasting TUNNEL_TTL. Only this
                // branch stores lastEnv, which the beginner sequence steps from.
                if(currentEnv != TUNNEL_ENV)
                {
                    lastEnv = currentEnv;
                    currentEnv = TUNNEL_ENV;
                    levelUpTimer = 0;
                    levelTTL = TUNNEL_TTL;
                    // In the tunnel pool, only the first block's first extra renderer is shown,
                    // and all second extra renderers are hidden.
                    for(int i = 0; i < tunnelBlocksList.Count; i++)
                    {
                        BlockInfo tmpBlockScript = (BlockInfo)tunnelBlocksList[i];
                        if(i == 0)
                            tmpBlockScript.blockObject01Renderer.enabled = true;
                        else
                            tmpBlockScript.blockObject01Renderer.enabled = false;
                        tmpBlockScript.blockObject02Renderer.enabled = false;
                    }
                }
                else
                {
                    if(currentEnv == TUNNEL_ENV)
                    {
                        // Leaving the tunnel shows the second extra renderer on the last tunnel
                        // block.
                        BlockInfo tmpBlockScript = (BlockInfo)tunnelBlocksList[tunnelBlocksList.Count - 1];
                        tmpBlockScript.blockObject02Renderer.enabled = true;
                    }
                    // Beginner mode steps through environments up to level 5. From start level 1:
                    // forest, tunnel at 2, mountain at 3, tunnel at 4, city at 5. Past CITY_ENV it
                    // wraps to forest.
                    if(currentLevel <= 5 && stageMode == STAGE_BEGINNER_MODE)
                    {
                        currentEnv = lastEnv + 1;
                        if(currentEnv > CITY_ENV)
                        {
                            currentEnv = FOREST_ENV;
                            lastEnv = FOREST_ENV;
                        }
                    }
                    else
                        currentEnv = UnityEngine.Random.Range(0, 3);
                    levelUpTimer = 0;
                    levelTTL = LEVEL_TTL;
                }
                ArrayList selectedBlocksList = null;
                if(currentEnv == FOREST_ENV)
                    selectedBlocksList = forestBlocksList;
                else if(currentEnv == MOUNTAIN_ENV)
                    selectedBlocksList = mountainBlocksList;
                else if(currentEnv == CITY_ENV)
                    selectedBlocksList = cityBlocksList;
                else if(currentEnv == TUNNEL_ENV)
                    selectedBlocksList = tunnelBlocksList;
                // Lays the new environment's blocks end to end past the current far end. From -190
                // with two blocks, they land at -290 and -390. Resetting hasBeenVisible keeps them
                // from being recycled before they are seen.
                for(int j = 0; j < selectedBlocksList.Count; j++)
                {
                    BlockInfo selectedBlockScript = (BlockInfo)selectedBlocksList[j];
                    selectedBlockScript.hasBeenVisible = false;
                    currentBlockZPos -= DEFAULT_BLOCK_LENGTH;
                    selectedBlockScript.blockTransform.position = new Vector3(0, 0, currentBlockZPos);
                }
                // Level bonus is (level - 1) * 300: reaching level 3 adds 600.
                ScoreHandler.ComputeScore((currentLevel - 1) * 300, false, Vector3.zero);
                LoopHandler.needPlaytimeScoreText = true;
                levelConfigScript.LevelUp(currentLevel);
                StartCoroutine(generatorScript.LevelUp(currentLevel));
            }
            // One point each time the player's z is at least 5 from the last scoring point. The
            // point is then reset to the current z, so a 12-unit move in one frame still scores 1.
            float distance = Mathf.Abs(playerTransform.position.z - lastPlayerZPos);
            if(distance >= MIN_DIST_FOR_SCORE)
            {
                lastPlayerZPos = playerTransform.position.z;
                ScoreHandler.ComputeScore(DIST_SCORE, false, Vector3.zero);
            }
            // Requests come from this method (traffic) or from other code. Setting MSG_WAIT shows
            // each message once; when the text reports DONE, the type returns to MSG_NONE.
            if(needMessageType == MSG_RIVAL_AHEAD)
            {
                needMessageType = MSG_WAIT;
                inGameMsgTextScript.InitAdvanced(Simple2TextHandler.TYPE_NOTIFY_02,
                                                 "Rival  ahead !!", "Kick him!", Color.magenta, Color.magenta);
            }
            else if(needMessageType == MSG_COP_AHEAD)
            {
                needMessageType = MSG_WAIT;
                inGameMsgTextScript.InitAdvanced(Simple2TextHandler.TYPE_NOTIFY_02,
                                                 "Cop  ahead !!", "Speed up!", Color.cyan, Color.cyan);
            }
            else if(needMessageType == MSG_TRAFFIC_AHEAD)
            {
                needMessageType = MSG_WAIT;
                inGameMsgTextScript.InitAdvanced(Simple2TextHandler.TYPE_NOTIFY_01,
                                                 "Traffic  ahead !!", "Slow down!", Color.green, Color.green);
            }
            else if(inGameMsgTextScript.state == Simple2TextHandler.DONE)
            {
                needMessageType = MSG_NONE;
                inGameMsgTextScript.Clear();
            }
            // Within the margin of the max x limit, only the left warning flag is set; within the
            // margin of the min limit, only the right one. Between the two margins both are
            // cleared.
            if(playerTransform.position.x >= PlayerHandler.X_MAX_LIMIT - WARN_MSG_X_LIMIT)
            {
                LoopHandler.needWarningLeftText = true;
                LoopHandler.needWarningRightText = false;
            }
            else if(playerTransform.position.x <= PlayerHandler.X_MIN_LIMIT + WARN_MSG_X_LIMIT)
            {
                LoopHandler.needWarningLeftText = false;
                LoopHandler.needWarningRightText = true;
            }
            else if(playerTransform.position.x < PlayerHandler.X_MAX_LIMIT - WARN_MSG_X_LIMIT && 
                    playerTransform.position.x > PlayerHandler.X_MIN_LIMIT + WARN_MSG_X_LIMIT)
            {
                LoopHandler.needWarningLeftText = false;
                LoopHandler.needWarningRightText = false;
            }
            CheckBlocksActivation(1);
            BlocksPlacement();
        }
        else if(stageState == UPDATING && PlayerHandler.causeOfDeath != PlayerHandler.NONE && 
                PlayerHandler.cameraAcc <= 0)
        {
            // After a death, once cameraAcc has dropped to zero or below, the player is rebuilt
            // and the warning flags are cleared.
            if(playerTransform != null)
                Destroy(playerTransform.gameObject);
            CreatePlayer();
            // The prefab's z is offset by the camera's z, placing the new player relative to where
            // the camera now is.
            float playerZPos = playerTransform.position.z + cameraTransform.position.z;
            Vector3 playerPos = playerTransform.position;
            playerPos.z = playerZPos;
            playerTransform.position = playerPos;
            playerRecreated = true;
            LoopHandler.needWarningLeftText = false;
            LoopHandler.needWarningRightText = false;
        }
        else if(stageState == CLEARING)
        {
            // Stops Update until Init enables the component again.
            enabled = false;
            stageState = NONE;
        }
    }
    /// <summary>
    /// Resets the shared static stage state and sets CLEARING so the next Update disables the
    /// component. With full set it also forgets the mode and resets the start level to 1.
    /// </summary>
    public virtual void Clear(bool full)
    {
        stageState = CLEARING;
        currentLevel = NONE;
        lastLevel = NONE;
        currentEnv = NONE;
        lastEnv = NONE;
        trafficMode = false;
        playerRecreated = false;
        needMessageType = MSG_NONE;
        currentVehicleHornType = NONE;
        currentVehicleEngineSfxCount[0] = 0;
        currentVehicleEngineSfxCount[1] = 0;
        currentVehicleEngineSfxCount[2] = 0;
        if(full)
        {
            stageMode = NONE;
            stageStartLevel = 1;
        }
        lastPlayerZPos = 0;
        levelTTL = 0;
        levelUpTimer = 0;
    }
    public virtual void ClearFinal()
    {
        levelConfigScript.Clear();
        generatorScript.Clear();
        scoreScript.Clear(false);
        currentBlockZPos = STAGE_Z_POS + DEFAULT_BLOCK_LENGTH * 0.1f;
        forestBlocksList.Clear();
        mountainBlocksList.Clear();
        lakeBlocksList.Clear();
        cityBlocksList.Clear();
        tunnelBlocksList.Clear();
        if(playerTransform != null)
            Destroy(playerTransform.gameObject);
        // Passing true includes inactive children, so deactivated blocks are destroyed too. The
        // result also contains this object's own transform, which the loop skips.
        Component[] allChilds = GetComponentsInChildren(typeof(Transform), true);
        Transform childTransform = null;
        foreach(Transform child in allChilds)
        {
            childTransform = child;
            if(childTransform != objectTransform)
                Destroy(childTransform.gameObject);
        }
        cameraTransform.position = CAM_MENU_POS;
        cameraTransform.eulerAngles = CAM_MENU_ROT;
        UnloadInGameAssets();
    }
    public virtual void CleanUpScene()
    {
        Component[] allChilds = GetComponentsInChildren(typeof(Transform), true);
        Transform childTransform = null;
        foreach(Transform child in allChilds)
        {
            childTransform = child;
            if(childTransform != objectTransform && childTransform.CompareTag(NEED_DESTROY))
                Destroy(childTransform.gameObject);
        }
    }
    public virtual void HideTexts()
    {
        // Clears the in-game message only while it is still showing, meaning neither DONE nor
        // NONE.
        if(inGameMsgTextScript.state != Simple2TextHandler.DONE && inGameMsgTextScript.state != Simple2TextHandler.NONE)
            inGameMsgTextScript.Clear();
    }
    public virtual void SaveData()
    {
        if(stageMode == STAGE_BEGINNER_MODE)
            SocialGaming.PostScore((int)ScoreHandler.currentScore, SocialGaming.HIGHSCORES_BEGINNER_LB_ID);
        else if(stageMode == STAGE_ADVANCED_MODE)
            SocialGaming.PostScore((int)ScoreHandler.currentScore, SocialGaming.HIGHSCORES_ADVANCED_LB_ID);
        // Collected coins are added to the stored total, passed to the plugin's award call,
        // written to PlayerPrefs and flushed with Save.
        if(ScoreHandler.coinsCollectedCount > 0)
        {
            LoopHandler.availableCoins += ScoreHandler.coinsCollectedCount;
            LoopHandler.lastAvailableCoins = LoopHandler.availableCoins;
            TapjoyPlugin.AwardTapPoints(ScoreHandler.coinsCollectedCount);
            PlayerPrefs.SetInt("availableCoins", LoopHandler.availableCoins);
            PlayerPrefs.Save();
        }
    }
    public virtual void Main()
    {
    }
}
