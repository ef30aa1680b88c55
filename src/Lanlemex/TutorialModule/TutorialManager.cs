/*
 * Runs the tutorial as a state machine. Each frame Update calls the current ITutorialState's
 * update and switches to any non-null state it returns. Game events reach the manager as
 * NotificationCenter messages ("onChangeGameState", "onCombo", "onLevelup") handled by the
 * same-named private methods, which also force state changes. Progress is kept in
 * DatabaseManager's tutorialData: begginer marks the tutorial as finished and combo marks the
 * combo dialog as shown.
 */
using Lanlemex;
using Lanlemex.GameModule;
using Lanlemex.UIModule;
using Lanlemex.UnitModule;
using Tack.GoogleFirebase;
using UnityEngine;

namespace Lanlemex.TutorialModule {
  // チュートリアル全体を管理するマネージャ
  public class TutorialManager : ManagerBase<TutorialManager> {

    public GameManager gameManager;
    public MapManager mapManager;
    public UnitManager unitManager;
    public UIHarvestGaugeManager gaugeManager;
    public TutorialRendererManager tutorialRender;

    private ITutorialState state_;
    public ITutorialState state {
      get {
        return state_;
      }
    }

    void Awake() {
      var renderObject = new GameObject("RENDER");
      renderObject.transform.SetParent(transform, false);
      renderObject.AddComponent<TutorialRendererManager>();

      // The observer names match the private method names below, which receive these
      // notifications.
      NotificationCenter.DefaultCenter.AddObserver(this, "onChangeGameState");
      NotificationCenter.DefaultCenter.AddObserver(this, "onCombo");
      NotificationCenter.DefaultCenter.AddObserver(this, "onLevelup");
    }

    void Update() {

      if (state_ == null) {
        return;
      }

      var s = state_.update(this);
      if (s != null) {
        this.changeState(s);
      }
    }

    /// <summary>
    /// The tutorial starts only while tutorialData.begginer is false. TutorialFinishState sets it
    /// true, so a finished tutorial is not run again.
    /// </summary>
    public void init() {
      gameManager = FindObjectOfType<GameManager>();
      mapManager = FindObjectOfType<MapManager>();
      unitManager = FindObjectOfType<UnitManager>();
      gaugeManager = FindObjectOfType<UIHarvestGaugeManager>();

      tutorialRender = FindObjectOfType<TutorialRendererManager>();

      if (ManagerBase<DatabaseManager>.i.tutorialData.begginer == false) {
        this.changeState(new TutorialStartState());
      }
    }

    /// <summary>
    /// enter runs at once, inside this call, so a state can rely on tutorialRender and the other
    /// fields as soon as it becomes current.
    /// </summary>
    public void changeState(ITutorialState newState) {
      state_ = newState;
      state_.enter(this);
    }

    public void log(string label) {
      AnalyticsWrapper.sendEvent("TUTORIAL", label);
      Debug.Log(label);
    }

    /// <summary>
    /// The combo flag is set before the dialog is queued, so the dialog is shown at most once even
    /// if several combos arrive within the 1.5 s delay. The game is paused while the dialog is open
    /// and resumed by its YES button.
    /// </summary>
    private void onCombo() {
      if (ManagerBase<DatabaseManager>.i.tutorialData.combo == true) {
        return;
      }

      ManagerBase<DatabaseManager>.i.tutorialData.combo = true;

      this.log("COMBO");

      Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(1.5f, () => {
        var param = DialogManager.createParam();
        param.title = StringManager.Instance.get("DIALOG_TUTORIAL_TITLE_COMBO");
        param.message = StringManager.Instance.get("DIALOG_TUTORIAL_COMBO01");
        param.special = "combo";
        param.buttonTypes = new DialogManager.BUTTON_TYPE[] {
          DialogManager.BUTTON_TYPE.YES
        };
        param.callback = (tpe) => {
          switch (tpe) {
            case DialogManager.BUTTON_TYPE.YES:
              ManagerBase<GameStateManager>.i.stop(false);
              break;
          }
        };
        GameObject.FindObjectOfType<DialogManager>().add(param);
        ManagerBase<GameStateManager>.i.stop(true);

        var waitTime = 0.15f;
        Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(waitTime, () => {
          ManagerBase<SoundManager>.i.play("tutorial_dialog");
        });
      });
    }

    /// <summary>
    /// Unlike onCombo there is no per-dialog flag, so this merge dialog appears on every level-up
    /// until the tutorial is marked finished.
    /// </summary>
    private void onLevelup() {

      if (ManagerBase<DatabaseManager>.i.tutorialData.begginer == true) {
        return;
      }

      this.log("LEVELUP");

      Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(1.5f, () => {
        var param = DialogManager.createParam();
        param.title = StringManager.Instance.get("DIALOG_TUTORIAL_TITLE_MERGE_PANEL");
        param.message = StringManager.Instance.get("DIALOG_TUTORIAL_MERGE_PANEL01");
        param.special = "merge";
        param.buttonTypes = new DialogManager.BUTTON_TYPE[] {
          DialogManager.BUTTON_TYPE.YES
        };
        param.callback = (tpe) => {
          switch (tpe) {
            case DialogManager.BUTTON_TYPE.YES:
              ManagerBase<GameStateManager>.i.stop(false);
              break;
          }
        };
        GameObject.FindObjectOfType<DialogManager>().add(param);
        ManagerBase<GameStateManager>.i.stop(true);

        var waitTime = 0.15f;
        Tack.SingletonMonoBehaviour<GameUtil>.Instance.wait(waitTime, () => {
          ManagerBase<SoundManager>.i.play("tutorial_dialog");
        });
      });
    }

    /// <summary>
    /// The order of checks matters. At turn end a DragState is finished and a RotateState moves on
    /// to RestState. In ActionableState, a DragState moves on to TapState. Entering the game's
    /// LevelupState finishes the tutorial.
    /// </summary>
    private void onChangeGameState() {

      if (ManagerBase<DatabaseManager>.i.tutorialData.begginer == true) {
        return;
      }

      if (ManagerBase<GameStateManager>.i.state is TurnEndState) {
        if (this.state_ is DragState) {
          ((DragState)this.state_).finish();
        }

        if (this.state_ is RotateState) {
          this.log("REST_START");
          this.changeState(new RestState());
          return;
        }
      }

      if (ManagerBase<GameStateManager>.i.state is ActionableState && this.state_ is DragState) {
        this.log("ROTATE_START");
        this.changeState(new TapState());
        return;
      }

      // Written as GameModule.LevelupState because TutorialModule also has a LevelupState.
      if (ManagerBase<GameStateManager>.i.state is GameModule.LevelupState) {
        this.changeState(new TutorialFinishState());
        return;
      }

    }
  }
}
