/*
 * Drives the tutorial step in which the index 0 unit is dragged onto a second pair of hexes while
 * rotation is turned off. Setup mirrors the drag step. Each frame, update pauses the helper during
 * a drag and resumes it afterwards, relights the targets and sets canPut the same way. When the
 * rotation count is a whole multiple of the unit's hex count, update hands over to TapState.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Lanlemex.UnitModule;

namespace Lanlemex.TutorialModule
{
public class RotateState : ITutorialState
{
    enum Faze
    {
        ROTATE,
        MOVE
    }
    Faze faze;


    List<GameObject> targetHexObjectList;
    UnitData unitData;
    GameObject unitObject;
    List<GameObject> unitHexObjectList;

    GameObject helperObject;


    public RotateState()
    {
    }

    public void enter(TutorialManager m)
    {
        ManagerBase<DatabaseManager>.i.unitDataList.ForEach(a =>
        {
            a.canMove = false;
        });

        unitData = ManagerBase<DatabaseManager>.i.unitDataList.First(a => a.index == 0);
        unitData.canMove = true;
        // Rotation is blocked here, so moving is the only action left for this unit while this
        // step is active.
        unitData.canRotate = false;

        unitObject = m.unitManager.units.First(a => a.GetComponent<Unit>().unitData == unitData);
        unitHexObjectList = unitObject.GetComponent<Unit>().hexObjectList;

        targetHexObjectList = makeTargetHexObjectList( m.mapManager.getHexObjectList() );

        helperObject = m.tutorialRender.show(this);
        helperObject.GetComponent<TutorialHelper>().move(unitObject, targetHexObjectList);
        m.tutorialRender.showLight(unitObject, targetHexObjectList);
    }

    public ITutorialState update(TutorialManager m)
    {
        if (unitData.isMoving && helperObject.activeSelf)
        {
            helperObject.GetComponent<TutorialHelper>().stop();
        }
        if (!unitData.isMoving && !helperObject.activeSelf)
        {
            helperObject.GetComponent<TutorialHelper>().restart();
        }


        // With 3 hexes, a rotate_count of 3 or 6 gives remainder 0 and switches to TapState.
        // hexList must not be empty, because a zero count throws DivideByZeroException.
        if(unitData.rotate_count % unitData.hexList.Count == 0)
        {
            return new TapState();
        }

        // Target hexes are highlighted again on every frame rather than once in enter.
        targetHexObjectList.ForEach(a =>
        {
            a.GetComponent<HexRenderer>().highright(true);
        });

        bool isOK = true;
        // As in the drag step, a lambda return only ends the check for that hex, and any hex far
        // from the board or off the targets leaves canPut false.
        unitHexObjectList.ForEach(a => {

           GameObject near = HexLogic.getNearHexObjectFromWorldPosition(m.mapManager.getHexObjectList(), a.transform.position);
            if(near == null)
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

    /// <summary>
    /// Targets are the hexes at (1,2) and (1,1); First throws if either is absent.
    /// </summary>
    List<GameObject> makeTargetHexObjectList(List<GameObject> hexObjectList)
    {
        List<GameObject> retList = new List<GameObject>();
        {
            int x = 1;
            int y = 2;
            GameObject targetObject = hexObjectList.First(a => a.GetComponent<Hex>().getHexData().x == x && a.GetComponent<Hex>().getHexData().y == y);
            retList.Add(targetObject);
        }
        {
            int x = 1;
            int y = 1;
            GameObject targetObject = hexObjectList.First(a => a.GetComponent<Hex>().getHexData().x == x && a.GetComponent<Hex>().getHexData().y == y);
            retList.Add(targetObject);
        }
        return retList;
    }
}
}
