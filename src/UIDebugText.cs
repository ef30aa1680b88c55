/*
 * A text label that shows messages posted under "onDebug" and clears itself after about 10
 * seconds. onDebug reads the "message" entry that makeTable builds, and render resets the timer.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIDebugText : MonoBehaviour {

  float time;
  public string eventName = "default";

  void Awake()
  {
    NotificationCenter.DefaultCenter.AddObserver(this, "onDebug");
    this.GetComponent<Text>().text = string.Empty;
  }

  void Update()
  {
    this.time += Time.deltaTime;

    // time keeps growing after the label clears, so the text is reset to empty every frame until
    // the next message arrives.
    if(this.time > 10.0f)
    {
      this.GetComponent<Text>().text = string.Empty;
    }
  }

  void render(string mes)
  {
    this.time = 0.0f;
    this.GetComponent<Text>().text = mes;
  }

  void onDebug(NotificationCenter.Notification n)
  {
    this.render((string)n.data["message"]);
  }

  public static Hashtable makeTable(string mes)
  {
    var table = new Hashtable();
    table.Add("message", mes);
    return table;
  }
}
