/*
 * Drives the game's turn flow as a state machine: each frame Update asks the current IGameState
 * for a successor, and changeState installs it, runs its enter unless silent, and posts
 * onChangeGameState. All states act through the manager references that Start finds in the scene.
 * A turn runs TurnStart to Actionable; TurnEndState, given a placed unit, resolves merges or
 * chains and passes through Levelup or Unit back to TurnStart, while Actionable drops to GameOver
 * once no unit can be placed. stop parks the running state inside a StopState and restores it
 * later.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Lanlemex.GameModule{public class GameStateManager:ManagerBase<GameStateManager>{public GameManager gameManager;public MapManager mapManager;public UnitModule.UnitManager unitManager;
public UIModule.UIHarvestGaugeManager gaugeManager;
public VisitorEffectManager visitorEffectManager;
public bool isStop=false;IGameState state_;public IGameState state{get{return state_;}}
private void Awake(){NotificationCenter.DefaultCenter.AddObserver(this,"onClosePurchase");
NotificationCenter.DefaultCenter.AddObserver(this,"onCloseGift");
}
void Start(){gameManager=FindObjectOfType<GameManager>();mapManager=FindObjectOfType<MapManager>();unitManager=FindObjectOfType<UnitModule.UnitManager>();
gaugeManager=FindObjectOfType<UIModule.UIHarvestGaugeManager>();
visitorEffectManager=FindObjectOfType<VisitorEffectManager>();
// A saved state of "revival" rebuilds the units and replays forced level-ups; otherwise the first
// turn starts with isStartAction set, so nextTurn is skipped.
if(ManagerBase<DatabaseManager>.i.gameData.state=="revival"){unitManager.createUnitObjects();LevelupForceState state=new LevelupForceState();changeState(state);
}else{TurnStartState state=new TurnStartState();state.isStartAction=true;changeState(state);}}
/// <summary>
/// update returns null to stay in a state, or returns the next state.
/// </summary>
void Update(){if(state_==null){return;}var res=state_.update(this);if(res!=null){changeState(res);}}
public void changeState(IGameState newState){changeState(newState,false);}public void changeState(IGameState newState,bool silent){state_=newState;if(silent==false){
// Pausing twice keeps the first StopState, so prevState never points at another StopState;
// resuming restores it silently, which skips its enter.
state_.enter(this);}Debug.Log("STATE CHANGE : "+state_.ToString());NotificationCenter.DefaultCenter.PostNotification(this,"onChangeGameState");}public void stop(bool b){if(b){if(state_ is StopState){}else{var state=new StopState();
state.prevState=state_;changeState(state);}}else{if(state_ is StopState){var state=(StopState)state_;changeState(state.prevState,true);}}
// Revives only in RevivalState, either directly or paused inside a StopState; onCloseGift below
// applies the same check.
isStop=b;}private void onClosePurchase(){bool flag=false;if(state is RevivalState){flag=true;}if(state is StopState){var state=(StopState)this.state;
if(state.prevState is RevivalState){flag=true;}}if(flag){FindObjectOfType<GameManager>().revival();}
}
private void onCloseGift(){bool flag=false;if(state is RevivalState){flag=true;}if(state is StopState){var state=(StopState)this.state;
if(state.prevState is RevivalState){flag=true;}}if(flag){FindObjectOfType<GameManager>().revival();}
}}public class ActionableState:IGameState{public ActionableState(){}public void enter(GameStateManager m){}public IGameState update(GameStateManager m){if(! m.unitManager.isExistSetableUnit()){
// ActionableState checks each frame for a placeable unit; StopState never leaves by itself.
return new GameOverState();}return null;}}public class StopState:IGameState{public IGameState prevState;
public StopState(){}
public void enter(GameStateManager m){}
public IGameState update(GameStateManager m){return null;}}public class GameRestartState:IGameState{float time;bool hasAnimeFinished=false;public GameRestartState(){}
/// <summary>
/// Waits for the tile reset animation's callback, then re-initialises the managers and starts a
/// turn whose TurnStartState calls nextTurn.
/// </summary>
public void enter(GameStateManager m){m.unitManager.dropUnitsForce();m.visitorEffectManager.resetHexObjectList(m.mapManager.getHexObjectList(),()=>{hasAnimeFinished=true;});}public IGameState update(GameStateManager m){time+=Time.deltaTime;
if(hasAnimeFinished){reset(m);return new TurnStartState();}return null;}private void reset(GameStateManager m){m.mapManager.destroyHexObjectList();m.gameManager.reset();
m.gameManager.init();m.gameManager.initNotify();m.unitManager.init();m.gaugeManager.init();}}public class TurnEndState:IGameState{GameObject unitObject;
List<GameObject>hexObjectList;
/// <summary>
/// setUnitObject must be called before this state is installed, because enter places that unit.
/// </summary>
enum Faze{NONE,SET,GET,GAUGE,FINISH}Faze _faze;float _time;public void setUnitObject(GameObject unitObject){this.unitObject=unitObject;}
public void enter(GameStateManager m){
m.unitManager.setUnitToMap(unitObject);}public IGameState update(GameStateManager m){_time+=Time.deltaTime;if(_faze==Faze.NONE&&_time>0.3f){
_changeFaze(Faze.SET);}if(_faze==Faze.SET){
// Chains are checked only when nothing merged, so one placement never both merges and chains.
hexObjectList=m.unitManager.getTargetHexObjectList(unitObject);List<GameObject>mergedList=m.unitManager.checkMerge(hexObjectList);List<GameObject>chaindList=new List<GameObject>();if(mergedList.Count==0){
chaindList=m.unitManager.checkChain(hexObjectList);}m.unitManager.finishSetUnitToMap(unitObject,chaindList);if(mergedList.Count==0&&chaindList.Count==0){
// With a merge or chain and a gauge that can level up, GAUGE waits one second before LevelupState;
// otherwise FINISH returns UnitState in this same frame.
_changeFaze(Faze.FINISH);}else{if(m.gaugeManager.canLevelup()){_changeFaze(Faze.GAUGE);}else{_changeFaze(Faze.FINISH);}}
}if(_faze==Faze.GAUGE&&_time>1f){return new LevelupState();}if(_faze==Faze.FINISH){return new UnitState();}return null;
}void _changeFaze(Faze f){_faze=f;_time=0;}}public class GameOverState:IGameState{const float SHAKE_TIME=1.0f;enum Faze {START,EFFECT,DROP,OVERLAY}Faze _faze;float _time;public GameOverState(){}
/// <summary>
/// Phases: START until a tap or one second, EFFECT while the units shake, then either RevivalState
/// or the game-over overlay held in a StopState without prevState.
/// </summary>
public void enter(GameStateManager m){ManagerBase<DatabaseManager>.i.gameData.game_over_count++;}public IGameState update(GameStateManager m){_time+=Time.deltaTime;
if(_faze==Faze.START){if(TapWrapper.getMouseButton()||_time>1.0f){m.unitManager.shake(SHAKE_TIME);setFaze(Faze.EFFECT);}}if(_faze==Faze.EFFECT&&_time>SHAKE_TIME){
// A non-negative gem cost for the next revival offers RevivalState.
int count=RevivalLogic.getRevivalCountUsed();int gem=RevivalLogic.getRevivalGem(count);if(gem>=0){
return new RevivalState();}
m.unitManager.hideUnitObjects();m.gameManager.gameOver();setFaze(Faze.OVERLAY);}if(_faze==Faze.OVERLAY){return new StopState();}return null;}
void setFaze(Faze f){_faze=f;_time=0;}}public class UnitState:IGameState{float _time;public UnitState(){}
/// <summary>
/// On the next frame this hands over to TurnStartState, which calls nextTurn.
/// </summary>
public void enter(GameStateManager m){m.unitManager.createUnitObjects();
m.gaugeManager.renderStanbyList();}public IGameState update(GameStateManager m){return new TurnStartState();}}public class LevelupState:IGameState{float _time;const float ANIME_TIME=0.5f;
public LevelupState(){}
public void enter(GameStateManager m){m.gaugeManager.levelup();}
public IGameState update(GameStateManager m){_time+=Time.deltaTime;if(_time>ANIME_TIME){return new UnitState();}return null;}
}public class RevivalState:IGameState{public RevivalState(){}
/// <summary>
/// RevivalState never leaves by itself; only a changeState call from elsewhere ends it.
/// </summary>
public void enter(GameStateManager m){m.gameManager.revival();}
public IGameState update(GameStateManager m){return null;}
}public class LevelupForceState:IGameState{enum Faze{START,LEVELUP,IDLE_01,MERGE,IDLE_02,UNIT}
/// <summary>
/// natureIndex walks UnitLogic.getNatureTypeList, with one forced level-up per type.
/// </summary>
Faze faze;float _time;int natureIndex;GameObject unitObject;GameObject sweepObject;
public LevelupForceState(){
}public void enter(GameStateManager m){m.gaugeManager.hide();}
public IGameState update(GameStateManager m){
// After 0.7 s the sweep appears. LEVELUP then waits 0.5 s, levels up the most merged group of the
// current type and creates a unit. IDLE_01 waits with no timeout until setUnitObject moves the
// state to MERGE.
_time+=Time.deltaTime;if(faze==Faze.START&&_time>0.7f){sweepObject=m.visitorEffectManager.createSweep();
changeFaze(Faze.LEVELUP);}if(faze==Faze.LEVELUP&&_time>0.5f){List<GameObject>hexObjectList=m.mapManager.getHexObjectList();List<NatureType>typeList=UnitLogic.getNatureTypeList();NatureType type=typeList[natureIndex];List<GameObject>mostMergedHexObjectList=HexLogic.getMostMergedHexObjectList(hexObjectList,type);
// A colour with no tile on the board has nothing to merge and is skipped.
if(mostMergedHexObjectList.Count==0){changeFaze(Faze.IDLE_02);return null;}
m.gaugeManager.levelupForce(mostMergedHexObjectList);m.unitManager.createUnitObjectForce(mostMergedHexObjectList);changeFaze(Faze.IDLE_01);}if(faze==Faze.IDLE_01){
}if(faze==Faze.MERGE){m.unitManager.setUnitToMap(unitObject);List<GameObject>hexObjectList=m.unitManager.getTargetHexObjectList(unitObject);List<GameObject>mergedList=m.unitManager.checkMerge(hexObjectList,natureIndex);UnityEngine.Object.Destroy(unitObject);
// After one second the next type follows; with three types, index 3 fails the count check and UNIT
// restores the gauge and returns UnitState.
changeFaze(Faze.IDLE_02);}if(faze==Faze.IDLE_02&&_time>1f){natureIndex++;List<NatureType>typeList=UnitLogic.getNatureTypeList();if(natureIndex<typeList.Count){
changeFaze(Faze.LEVELUP);}else{changeFaze(Faze.UNIT);}}if(faze==Faze.UNIT){m.visitorEffectManager.hideSweep(sweepObject);m.gaugeManager.show();return new UnitState();}return null;}
public void setUnitObject(GameObject o){unitObject=o;changeFaze(Faze.MERGE);}void changeFaze(Faze f){faze=f;_time=0f;}}public class LevelupForceOnceState:IGameState{enum Faze{LEVELUP,UNIT}
/// <summary>
/// Starts in LEVELUP by default. After one second it levels up the most merged group across all
/// types, then sits in UNIT, because update never returns a next state.
/// </summary>
Faze faze;float _time;const float ANIME_TIME=0.5f;List<GameObject>mostChainList;List<GameObject>mostMergedList;
public LevelupForceOnceState(){
}public void enter(GameStateManager m){}public IGameState update(GameStateManager m){
_time+=Time.deltaTime;if(faze==Faze.LEVELUP&&_time>1f){List<GameObject>hexObjectList=m.mapManager.getHexObjectList();mostMergedList=HexLogic.getMostMergedHexObjectList(hexObjectList);
m.gaugeManager.levelupForce(mostMergedList);m.unitManager.createUnitObjectForce(mostMergedList);changeFaze(Faze.UNIT);
}return null;}void changeFaze(Faze f){faze=f;_time=0;}}public class TurnStartState:IGameState{public bool isStartAction=false;public TurnStartState(){}
/// <summary>
/// isStartAction skips nextTurn for the first turn after load.
/// </summary>
public void enter(GameStateManager m){if(! isStartAction){m.gameManager.nextTurn();}m.unitManager.createUnitObjects();}public IGameState update(GameStateManager m){return new ActionableState();
}}}
