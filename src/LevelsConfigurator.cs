/*
 * Holds the traffic and bonus tuning for the current level in static integer fields that other
 * code can read, and recalculates them when LevelUp is called with a level number. LevelUp first
 * zeroes every value through Reset, then picks one set of numbers from StageHandler.stageMode and
 * the level, so any value the chosen branch leaves untouched keeps its Reset default. Init turns
 * the component on and applies level 1, while Clear only turns it off and leaves the values as
 * they were. Because the fields are static, all instances share one set of values, and the last
 * LevelUp call on any instance wins.
 */
using UnityEngine;

[System.Serializable]
public class LevelsConfigurator : MonoBehaviour {

    [System.NonSerialized] public static int MIN_DIST_BTW_VEHICLES;
    [System.NonSerialized] public static int MAX_DIST_BTW_VEHICLES;
    [System.NonSerialized] public static int VEHICLES_DIST_FACTOR;
    [System.NonSerialized] public static int DIST_EMPTY_LANE; // Mairo distancia, vazio de veiculos

    /// <summary>
    /// Every branch of LevelUp gives the three lanes the same value, between 75 and 100.
    /// </summary>
    [System.NonSerialized] public static int LANE_LEFT_PROB;
    [System.NonSerialized] public static int LANE_RIGHT_PROB;
    [System.NonSerialized] public static int LANE_MIDDLE_PROB;

    [System.NonSerialized] public static int BIKER_RIVAL_PROB;
    [System.NonSerialized] public static int BIKER_COP_PROB;
    /// <summary>
    /// In each branch the four car-type values BASIC_CAR_PROB, SPORT_CAR_PROB, VAN_PROB and
    /// TRUCK_PROB add up to 100, for example 70+15+10+5 at beginner levels 2 and 3.
    /// BIKER_RIVAL_PROB is set on its own, outside that sum.
    /// </summary>
    [System.NonSerialized] public static int BASIC_CAR_PROB;
    [System.NonSerialized] public static int SPORT_CAR_PROB;
    [System.NonSerialized] public static int VAN_PROB;
    [System.NonSerialized] public static int TRUCK_PROB;

    [System.NonSerialized] public static int BONUS_STAR_PROB;
    [System.NonSerialized] public static int BONUS_MAGNET_PROB;

    /// <summary>
    /// Reset sets this to 1 rather than 0, so branches that do not assign it, such as the
    /// multiple-of-5 levels, run with cop level 1.
    /// </summary>
    [System.NonSerialized] public static int COP_LEVEL;

    [System.NonSerialized] public static int VEHICLE_ARROW_PROB;

    /// <summary>
    /// Unlike the other fields, this has an initializer, and Reset does not change it.
    /// </summary>
    [System.NonSerialized] public static int MAX_LEVEL = 9;

    /// <summary>
    /// Enabling the component lets Unity resume its update callbacks. The level 1 settings are then
    /// applied for whatever stage mode is current.
    /// </summary>
    public virtual void Init()
    {
        enabled = true;
        LevelUp(1);
    }

    // Faz o calibramento das variaveis de acordo com o level
    // Verifica o modo, sprits atual, e calibra as variaveis
    public virtual void LevelUp(int currentLevel)
    {
        // Without this, a value set by an earlier level would leak into a branch that does not
        // assign it. For example, the DIST_EMPTY_LANE of 100 from level 5 would carry into level
        // 6.
        Reset();

        // The mode is read at call time, so it must be set before Init or LevelUp. If it matches
        // neither mode, every value stays at its Reset default.
        if (StageHandler.stageMode == StageHandler.STAGE_BEGINNER_MODE)
        {
            // The beginner branches are tested in order. Levels 1 to 8 are named one by one, with
            // 5 handled apart from 4 and 6. From 9 up, multiples of 5 skip the general branch and
            // fall to the last one.
            if (currentLevel == 1)
            {
                MIN_DIST_BTW_VEHICLES = 50;
                MAX_DIST_BTW_VEHICLES = 300;
                VEHICLES_DIST_FACTOR = 150;

                LANE_LEFT_PROB = 80;
                LANE_RIGHT_PROB = 80;
                LANE_MIDDLE_PROB = 80;

                BIKER_RIVAL_PROB = 50;
                BASIC_CAR_PROB = 90;
                SPORT_CAR_PROB = 10;
                VAN_PROB = 0;
                TRUCK_PROB = 0;

                BONUS_STAR_PROB = 40;
                BONUS_MAGNET_PROB = 60;

                COP_LEVEL = 1;

                VEHICLE_ARROW_PROB = 5;

            }
            else if (currentLevel == 2 || currentLevel == 3)
            {
                MIN_DIST_BTW_VEHICLES = 40;
                MAX_DIST_BTW_VEHICLES = 200;
                VEHICLES_DIST_FACTOR = 75;

                LANE_LEFT_PROB = 85;
                LANE_RIGHT_PROB = 85;
                LANE_MIDDLE_PROB = 85;

                BIKER_RIVAL_PROB = 60;
                BASIC_CAR_PROB = 70;
                SPORT_CAR_PROB = 15;
                VAN_PROB = 10;
                TRUCK_PROB = 5;

                BONUS_STAR_PROB = 60;
                BONUS_MAGNET_PROB = 80;

                COP_LEVEL = 1;

                VEHICLE_ARROW_PROB = 10;

            }
            else if (currentLevel == 4 || currentLevel == 6)
            {
                MIN_DIST_BTW_VEHICLES = 30;
                MAX_DIST_BTW_VEHICLES = 150;
                VEHICLES_DIST_FACTOR = 50;

                LANE_LEFT_PROB = 85;
                LANE_RIGHT_PROB = 85;
                LANE_MIDDLE_PROB = 85;

                BIKER_RIVAL_PROB = 70;
                BASIC_CAR_PROB = 60;
                SPORT_CAR_PROB = 15;
                VAN_PROB = 15;
                TRUCK_PROB = 10;

                BONUS_STAR_PROB = 70;
                BONUS_MAGNET_PROB = 90;

                COP_LEVEL = 2;

                VEHICLE_ARROW_PROB = 25;

            }
            else if (currentLevel == 7 || currentLevel == 8)
            {
                MIN_DIST_BTW_VEHICLES = 20; // mais perto
                MAX_DIST_BTW_VEHICLES = 100;
                VEHICLES_DIST_FACTOR = 25;

                LANE_LEFT_PROB = 80;
                LANE_RIGHT_PROB = 80;
                LANE_MIDDLE_PROB = 80;

                BIKER_RIVAL_PROB = 90;
                BASIC_CAR_PROB = 50;
                SPORT_CAR_PROB = 15;
                VAN_PROB = 20;
                TRUCK_PROB = 15;

                BONUS_STAR_PROB = 90;
                BONUS_MAGNET_PROB = 90;

                COP_LEVEL = 2;

                VEHICLE_ARROW_PROB = 35;
            }
            else if (currentLevel >= 9 && (currentLevel % 5) != 0)
            {
                // Level 12 lands here because 12 >= 9 and 12 % 5 is 2. Level 10 gives 10 % 5 = 0,
                // so it moves on to the last branch.
                MIN_DIST_BTW_VEHICLES = 20;
                MAX_DIST_BTW_VEHICLES = 80;
                VEHICLES_DIST_FACTOR = 15;

                LANE_LEFT_PROB = 75;
                LANE_RIGHT_PROB = 75;
                LANE_MIDDLE_PROB = 75;
                
                BIKER_RIVAL_PROB = 90;
                BASIC_CAR_PROB = 50;
                SPORT_CAR_PROB = 15;
                VAN_PROB = 20;
                TRUCK_PROB = 15;
                
                BONUS_STAR_PROB = 90;
                BONUS_MAGNET_PROB = 90;

                COP_LEVEL = 3;

                VEHICLE_ARROW_PROB = 50;

            }
            else if (currentLevel == 5)
            {
                // Level 5 uses a spacing of 0 to 5 and a DIST_EMPTY_LANE of 100. It leaves
                // VEHICLES_DIST_FACTOR at 0, COP_LEVEL at 1 and VEHICLE_ARROW_PROB at 0 from
                // Reset, and sets rival bikers and magnets to 0.
                MIN_DIST_BTW_VEHICLES = 0;
                MAX_DIST_BTW_VEHICLES = 5;
                DIST_EMPTY_LANE = 100;
                LANE_LEFT_PROB = 90;
                LANE_RIGHT_PROB = 90;
                LANE_MIDDLE_PROB = 90;
                
                BIKER_RIVAL_PROB = 0;
                BASIC_CAR_PROB = 75;
                SPORT_CAR_PROB = 20;
                VAN_PROB = 5;
                TRUCK_PROB = 0;
                
                BONUS_STAR_PROB = 80;
                BONUS_MAGNET_PROB = 0;

            }
            else if ((currentLevel % 5) == 0 && currentLevel != 5)
            {
                // This branch is reached by 10, 15, 20 and so on, and also by 0, since 0 % 5 is 0.
                // The distance fields stay 0 from Reset, and only DIST_EMPTY_LANE is set.
                DIST_EMPTY_LANE = 75;
                LANE_LEFT_PROB = 100;
                LANE_RIGHT_PROB = 100;
                LANE_MIDDLE_PROB = 100;

                BIKER_RIVAL_PROB = 0;
                BASIC_CAR_PROB = 65;
                SPORT_CAR_PROB = 20;
                VAN_PROB = 15;
                TRUCK_PROB = 0;

                BONUS_STAR_PROB = 80;
                BONUS_MAGNET_PROB = 0;

            }

        }
        else if (StageHandler.stageMode == StageHandler.STAGE_ADVANCED_MODE)
        {
            // In advanced mode, every level from 1 up that is not a multiple of 5 (for example 3,
            // 7 or 11) gets the same values as beginner level 9 and up. A negative level that is
            // not a multiple of 5 matches neither branch and keeps the Reset values.
            if (currentLevel >= 1 && (currentLevel % 5) != 0)
            {
                MIN_DIST_BTW_VEHICLES = 20;
                MAX_DIST_BTW_VEHICLES = 80;
                VEHICLES_DIST_FACTOR = 15;

                LANE_LEFT_PROB = 75;
                LANE_RIGHT_PROB = 75;
                LANE_MIDDLE_PROB = 75;
                
                BIKER_RIVAL_PROB = 90;
                BASIC_CAR_PROB = 50;
                SPORT_CAR_PROB = 15;
                VAN_PROB = 20;
                TRUCK_PROB = 15;
                
                BONUS_STAR_PROB = 90;
                BONUS_MAGNET_PROB = 90;

                COP_LEVEL = 3;

                VEHICLE_ARROW_PROB = 50;

            }
            else if ((currentLevel % 5) == 0)
            {
                // Any multiple of 5, including 0, lands here. DIST_EMPTY_LANE is 50 here, against
                // 75 for the same levels in beginner mode.
                DIST_EMPTY_LANE = 50;
                LANE_LEFT_PROB = 100;
                LANE_RIGHT_PROB = 100;
                LANE_MIDDLE_PROB = 100;

                BIKER_RIVAL_PROB = 0;
                BASIC_CAR_PROB = 60;
                SPORT_CAR_PROB = 20;
                VAN_PROB = 20;
                TRUCK_PROB = 0;

                BONUS_STAR_PROB = 80;
                BONUS_MAGNET_PROB = 0;

            }

        }
     }

    /// <summary>
    /// This only disables the component. The static values keep the last level's settings until
    /// Reset or LevelUp runs again.
    /// </summary>
    public virtual void Clear ()
    {
        enabled = false;
    }

    /// <summary>
    /// Zeroes every tuning value except COP_LEVEL, which goes to 1. Because this method is virtual
    /// and runs at the start of LevelUp, an override changes the defaults that every branch builds
    /// on.
    /// </summary>
    public virtual void Reset()
    {
        MIN_DIST_BTW_VEHICLES = 0;
        MAX_DIST_BTW_VEHICLES = 0;
        VEHICLES_DIST_FACTOR = 0;
        DIST_EMPTY_LANE = 0;
        LANE_LEFT_PROB = 0;
        LANE_RIGHT_PROB = 0;
        LANE_MIDDLE_PROB = 0;
        BIKER_RIVAL_PROB = 0;
        BIKER_COP_PROB = 0;
        BASIC_CAR_PROB = 0;
        SPORT_CAR_PROB = 0;
        VAN_PROB = 0;
        TRUCK_PROB = 0;
        BONUS_STAR_PROB = 0;
        BONUS_MAGNET_PROB = 0;

        COP_LEVEL = 1;

        VEHICLE_ARROW_PROB = 0;
    }

    public virtual void Main() { }
}
