/*
 * Runs the drag step of the tutorial for the unit with index 0. enter locks every other unit,
 * picks two fixed target hexes and shows the helper and lighting on them. update then runs each
 * frame. finish stops the helper and hides the lighting through the manager saved in enter, so
 * enter must come first.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lanlemex.UnitModule;

namespace Lanlemex.TutorialModule
{
public class DragState : ITutorialState
{

    List<GameObject> targetHexObjectList;
    UnitData unitData;
    GameObject unitObject;

    List<GameObject> unitHexObjectList;

    GameObject helperObject;
    TutorialManager manager;

    public DragState()
    {
    }

    public void enter(TutorialManager m)
    {
        manager = m;

        // Every unit is locked before the index 0 unit is unlocked below, so that unit is the only
        // one that can be dragged.
        ManagerBase<DatabaseManager>.i.unitDataList.ForEach(a =>
        {
            a.canMove = false;
        });

        unitData = ManagerBase<DatabaseManager>.i.unitDataList.First( a => a.index == 0);
        unitData.canMove = true;

        unitObject = m.unitManager.units.First(a => a.GetComponent<Unit>().unitData == unitData);
        unitHexObjectList = unitObject.GetComponent<Unit>().hexObjectList;

        targetHexObjectList = makeTargetHexObjectList( m.mapManager.getHexObjectList() );

        helperObject = m.tutorialRender.show(this);
        helperObject.GetComponent<TutorialHelper>().move(unitObject, targetHexObjectList);
        m.tutorialRender.showLight(unitObject, targetHexObjectList);

        m.log("MOVE_START");
    }

    public ITutorialState update(TutorialManager m)
    {
        // Stop the helper when a drag starts while it is visible, and restart it when the drag
        // ends while it is hidden.
        if(unitData.isMoving && helperObject.activeSelf)
        {
            helperObject.GetComponent<TutorialHelper>().stop();
        }
        if(!unitData.isMoving && !helperObject.activeSelf)
        {
            helperObject.GetComponent<TutorialHelper>().restart();
        }


        if(unitObject == null)
        {
            return null;
        }

        bool isOK = true;
        // A return inside the lambda only skips to the next hex, and once isOK is false it stays
        // false. A single hex with no nearby board hex, or one that lands off the targets, is
        // enough to block placement.
        unitHexObjectList.ForEach(a => {

            GameObject near = HexLogic.getNearHexObjectFromWorldPosition(m.mapManager.getHexObjectList(), a.transform.position);
            if (near == null)
            {
                isOK = false;
                return;
            }

            if(!targetHexObjectList.Exists(targetHex => targetHex == near))
            {
                isOK = false;
                return;
            }
        });

        unitData.canPut = isOK;

        return null;
    }

    public void finish()
    {
        helperObject.GetComponent<TutorialHelper>().stop();
        manager.tutorialRender.hideLight();
    }

    /// <summary>
    /// Targets are the hexes at (-1,3) and (0,3); First throws if either is missing from the map.
    /// </summary>
    List<GameObject> makeTargetHexObjectList(List<GameObject> hexObjectList)
    {
        List<GameObject> retList = new List<GameObject>();
        {
            int x = -1;
            int y = 3;
            GameObject targetObject = hexObjectList.First(a => a.GetComponent<Hex>().getHexData().x == x && a.GetComponent<Hex>().getHexData().y == y);
            retList.Add(targetObject);
        }
        {
            int x = 0;
            int y = 3;
            GameObject targetObject = hexObjectList.First(a => a.GetComponent<Hex>().getHexData().x == x && a.GetComponent<Hex>().getHexData().y == y);
            retList.Add(targetObject);
        }
        return retList;
    }
}
}
