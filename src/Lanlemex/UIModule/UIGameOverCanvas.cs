/*
 * Game-over panel: Awake hides its first child, and show makes it visible and fills the labels.
 * The score comes from the playerDataList entry whose player_id matches PlayerLogic.getPlayerId,
 * and First throws if no entry matches.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanlemex.GameModule;
using System.Linq;

namespace Lanlemex.UIModule
{
  public class UIGameOverCanvas : MonoBehaviour
  {
    Transform wrapper;
    public Text scoreLabel;
    public Text bestScoreLabel;
    void Awake()
    {
      this.wrapper = this.transform.GetChild(0);
      wrapper.gameObject.SetActive(false);
    }

    public void show()
    {
      wrapper.gameObject.SetActive(true);
      render();
    }

    public void onClickButton( GameObject button )
    {
    }

    void render()
    {
      var player_id = PlayerLogic.getPlayerId();
      scoreLabel.text = ManagerBase<DatabaseManager>.i.playerDataList.First(data => data.player_id == player_id).score.ToString();
      if(ManagerBase<DatabaseManager>.i.gameData.is_best_score)
      {
        bestScoreLabel.text = StringManager.Instance.get("WORD_HIGHSCORE_UPDATED");
      }
      else
      {
        bestScoreLabel.text = "BEST\n" + ManagerBase<DatabaseManager>.i.userData.best_score.ToString();
        // A best score of 0 leaves the label blank instead of showing "BEST 0".
        if(ManagerBase<DatabaseManager>.i.userData.best_score == 0)
        {
          bestScoreLabel.text = string.Empty;
        }
      }
    }



  }




}
