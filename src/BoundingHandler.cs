/*
 * Tracks enemy vehicles around a parent vehicle through a trigger volume whose role is set by
 * boundingType. Up, left and right volumes add ENEMY_01 colliders to their own list on enter and
 * remove them on exit. A brake volume sets brake when another enemy stays less than 4 units ahead
 * on z. The up volume also lists a lane-changing enemy, seen through its B_LR child collider, once
 * its target x lines up with the parent's x, and drops it when that collider leaves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class BoundingHandler: MonoBehaviour
{
    //type
    public static int TYPE_UP = 0;
    public static int TYPE_LEFT = 1;
    public static int TYPE_RIGHT = 2;
    public static int TYPE_ARROW_ACTIVATION = 3;
    public static int TYPE_BRAKE = 4;
    /// <summary>
    /// Must be one of the TYPE_ constants; no method here checks TYPE_ARROW_ACTIVATION, so a volume
    /// of that type collects nothing.
    /// </summary>
    public int boundingType = TYPE_UP;
    public UnityScript.Lang.Array aheadVehicleList = new UnityScript.Lang.Array(); //ahead vehicle list
    public UnityScript.Lang.Array onTheLeftVehicleList = new UnityScript.Lang.Array(); //on the left lane vehicle list
    public UnityScript.Lang.Array onTheRightVehicleList = new UnityScript.Lang.Array(); //on the right lane vehicle list
    public bool arrowActive = false;
    public bool brake = false;
    public Transform objectTransform;
    public Transform parentTransform;
    public EnemyHandler eh;


    //BB
    public BoxCollider boxCollider;


    /// <summary>
    /// brake is only ever set to true in OnTriggerStay, so it stays set until this reset runs.
    /// </summary>
    public virtual void InitElement()
    {
        aheadVehicleList.Clear();
        onTheLeftVehicleList.Clear();
        onTheRightVehicleList.Clear();
        arrowActive = false;
        brake = false;
    }
    //Defaults
    public virtual void Start() {
        objectTransform = this.transform;
        parentTransform = this.transform.parent;
        // Only the up volume caches its BoxCollider; for the other types boxCollider keeps
        // whatever was assigned.
        if(boundingType==TYPE_UP)
            boxCollider = (BoxCollider)collider;
    }
    public virtual void OnTriggerEnter (Collider other) {
        int layer = other.gameObject.layer;
        if(layer==StageHandler.ENEMY_01) {
            if(boundingType==TYPE_UP)
                aheadVehicleList.Add((EnemyHandler)other.gameObject.GetComponent(typeof(EnemyHandler)));
            else if(boundingType==TYPE_LEFT)
                onTheLeftVehicleList.Add((EnemyHandler)other.gameObject.GetComponent(typeof(EnemyHandler)));
            else if(boundingType==TYPE_RIGHT)
                onTheRightVehicleList.Add((EnemyHandler)other.gameObject.GetComponent(typeof(EnemyHandler)));
        }
    }
    public virtual void OnTriggerStay (Collider other) {
       int layer = other.gameObject.layer;
        EnemyHandler eh = null;
        if(layer==StageHandler.ENEMY_01) {
            
            if(boundingType==TYPE_BRAKE) {
                eh=(EnemyHandler)other.gameObject.GetComponent(typeof(EnemyHandler));
                // Skips the enemy whose transform is this volume's own parent vehicle.
                if(eh.objectTransform!=parentTransform) {
                    // Example: parent z 10, enemy z 14 gives 14-4=10>=10, so no brake; an enemy at
                    // z 13.9, or any enemy behind, sets brake.
                    if(eh.objectTransform.position.z-4>=parentTransform.position.z) {
                    }
                    else
                        brake=true;
                }
            }
        }
        else if(layer==StageHandler.B_LR) {
            if(boundingType==TYPE_UP) {
                eh=(EnemyHandler)other.gameObject.transform.parent.GetComponent(typeof(EnemyHandler));
                // A B_LR collider whose parent has no EnemyHandler is ignored.
                if(eh==null)
                    return;
                if(eh.arrowState==EnemyHandler.STEER_RIGHT||eh.arrowState==EnemyHandler.STEER_LEFT) {
                    // The enemy counts only while its target x is within 0.1 of the parent's x;
                    // with parent x 2.0, xToReach from 1.9 to 2.1 passes both checks.
                    if(parentTransform.position.x+0.1f>=eh.xToReach) {
                        if(parentTransform.position.x-0.1f<=eh.xToReach) {
                            // Entries that compare equal to null are removed and i steps back so
                            // the next entry is not skipped. The method returns if the enemy is
                            // already listed, so repeated stay calls add it only once.
                            for(int i=0; i<aheadVehicleList.length; i++) {
                                EnemyHandler eh2 = aheadVehicleList[i] as EnemyHandler;
                                if(eh2==null) {
                                    aheadVehicleList.RemoveAt(i);
                                    i-=1;
                                }
                                else if(eh2==eh)
                                    return;
                            }
                            aheadVehicleList.Add(eh);
                        }
                    }
                }
            }
        }
    }
    public virtual void OnTriggerExit (Collider other) {
        int layer = other.gameObject.layer;
        if(layer==StageHandler.ENEMY_01) {
            if(boundingType==TYPE_UP)
            {
                aheadVehicleList.Remove((EnemyHandler)other.gameObject.GetComponent(typeof(EnemyHandler)));
            }
            else if(boundingType==TYPE_LEFT)
                onTheLeftVehicleList.Remove((EnemyHandler)other.gameObject.GetComponent(typeof(EnemyHandler)));
            else if(boundingType==TYPE_RIGHT)
                onTheRightVehicleList.Remove((EnemyHandler)other.gameObject.GetComponent(typeof(EnemyHandler)));
        }
        else if(layer==StageHandler.B_LR) {
            if(boundingType==TYPE_UP) {
                // As in OnTriggerStay, the collider sits on a child object, so the handler is
                // looked up on the parent.
                EnemyHandler eh = (EnemyHandler)other.gameObject.transform.parent.GetComponent(typeof(EnemyHandler));
                if(eh==null)
                    return;
                // Mirrors the add in OnTriggerStay, so the lane-changer is dropped once its B_LR
                // collider leaves the up volume.
                aheadVehicleList.Remove(eh);
            }
        }
    }
}
