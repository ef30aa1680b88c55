/*
 * End-of-game screen: show reveals the first child and fills two labels, and retry wipes saved
 * data and reloads the current scene.
 */
namespace Solrelio.UIModule
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using Solrelio;

    public class GameEndCanvas : MonoBehaviour
    {
        public Text scoreLabel;
        public Text scoreHighLabel;

        public void retry()
        {
            SaveWrapper.deleteAll();
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }


        public void show(bool isHighScore)
        {
            // The score is always read for player 1; First throws if that player record is
            // missing.
            int player_id = 1;

            this.transform.GetChild(0).gameObject.SetActive(true);

            // A new high score shows the localized "updated" message in the second label;
            // otherwise that label shows the stored high score.
            if (isHighScore)
            {
                this.scoreLabel.text = ManagerBase<SolrelioDatabaseManager>.i.playerDataList.Where(a => a.player_id == player_id).First().score.ToString();
                this.scoreHighLabel.text = StringManager.Instance.get("WORD_HIGHSCORE_UPDATED");
            }
            else
            {
                this.scoreLabel.text = ManagerBase<SolrelioDatabaseManager>.i.playerDataList.Where(a => a.player_id == player_id).First().score.ToString();
                this.scoreHighLabel.text = ManagerBase<SolrelioDatabaseManager>.i.userData.scoreHigh.ToString();
            }
        }
    }
}
