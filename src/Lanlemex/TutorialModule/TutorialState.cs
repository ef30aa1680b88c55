/*
 * Holds the tutorial states that TutorialManager runs: enter runs once on a switch, and update
 * runs each frame, returning the next state or null to stay. LevelupState waits just over 1 s and
 * then hands over to MergeState. MergeState finishes the tutorial once no unit has a develop_id.
 * TutorialFinishState marks the tutorial done.
 */
using System.Linq;
using Lanlemex;
using Lanlemex.GameModule;
using Lanlemex.UIModule;
using UnityEngine;

namespace Lanlemex.TutorialModule {
  public class MergeState : ITutorialState {
    public void enter(TutorialManager m) {
      m.tutorialRender.show(this);
    }

    public ITutorialState update(TutorialManager m) {

      // Polled every frame. The tutorial finishes as soon as no unit data entry has a non-null
      // develop_id, which includes an empty list.
      var updateTarget = ManagerBase<DatabaseManager>.i.unitDataList.
        FirstOrDefault(a => a.develop_id != null);

      if (updateTarget == null) {
        return new TutorialFinishState();
      }

      return null;
    }
  }

  public class LevelupState : ITutorialState {
    private float time = 0;
    public void enter(TutorialManager m) {

    }

    public ITutorialState update(TutorialManager m) {
      this.time += Time.deltaTime;

      if (this.time > 1) {
        return new MergeState();
      }

      return null;
    }
  }

  /// <summary>
  /// show returns null for this state, so entering it also hides every tutorial panel.
  /// </summary>
  public class TutorialFinishState : ITutorialState {

    public void enter(TutorialManager m) {
      m.tutorialRender.show(this);
      ManagerBase<DatabaseManager>.i.tutorialData.begginer = true;
    }

    public ITutorialState update(TutorialManager m) {
      return null;
    }
  }

  public class ComboState : ITutorialState {
    public static bool hadShowed;
    public void enter(TutorialManager m) {
      m.tutorialRender.show(this);
      ComboState.hadShowed = true;
    }

    public ITutorialState update(TutorialManager m) {
      return null;
    }
  }

  public class RestState : ITutorialState {
    public void enter(TutorialManager m) {
      // Lifts the move, rotate and put limits on every unit before the panels and highlights are
      // cleared.
      foreach (var unitData in ManagerBase<DatabaseManager>.i.unitDataList) {
        unitData.canMove = true;
        unitData.canRotate = true;
        unitData.canPut = true;
      }

      m.tutorialRender.show(this);
      m.tutorialRender.hideLight();
    }
    public ITutorialState update(TutorialManager m) {
      return null;
    }
  }
}
