/*
 * Runs the tap step. enter freezes movement of every unit, enables rotation for the index 0 unit,
 * hides the helper and lighting, and after a 0.5 second wait shows a helper and calls scale on it
 * for that unit. update returns RotateState once more than a second has passed and the rotation
 * count leaves remainder 1.
 */
using UnityEngine;
using System.Linq;
using Lanlemex.UnitModule;

namespace Lanlemex.TutorialModule
{

public class TapState : ITutorialState
{
    UnitData unitData;
    GameObject unitObject;

    float _time;

    public TapState()
    {
    }

    public void enter(TutorialManager m)
    {
        ManagerBase<DatabaseManager>.i.unitDataList.ForEach(a =>
        {
            a.canMove = false;
        });
        unitData = ManagerBase<DatabaseManager>.i.unitDataList.First(a => a.index == 0);
        unitData.canMove = false;
        unitData.canRotate = true;

        unitObject = m.unitManager.units.First(a => a.GetComponent<Unit>().unitData == unitData);
        m.tutorialRender.hide();
        Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(0.5f, () =>
        {
            GameObject helperObject = m.tutorialRender.show(this);
            helperObject.GetComponent<TutorialHelper>().scale(unitObject);
        });
        m.tutorialRender.hideLight();
    }

    public ITutorialState update(TutorialManager m)
    {
        _time += Time.deltaTime;

        if(_time > 1.0f)
        {
            // For example, with 3 hexes a rotate_count of 1 or 4 gives remainder 1.
            if(unitData.rotate_count % unitData.hexList.Count == 1)
            {
                return new RotateState();
            }
        }
        return null;
    }
}
}
