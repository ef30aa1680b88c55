/*
 * Shows a sliding panel that lists either language choices or credits. showLanguage and showCredit
 * fill rowList, clone a hidden template row per entry under rowParent, name each clone by its id
 * and then call _show, which tweens the wrapper into place. Clicks hand back the clicked row, so
 * its name is the id: a language row saves and applies that language and moves the check icon, and
 * a credit row opens the URL that getCreditUrl maps to it. The close button shakes and then calls
 * close, which tweens the wrapper back, destroys the active rows and hides it. The is_moving flag
 * keeps a show tween and a close tween from overlapping.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanlemex;
using Lanlemex.GameModule;
using DG.Tweening;
using System.Linq;

namespace Lanlemex.UIModule
{
  public class UIConfigDetailCanvas : MonoBehaviour
  {
    /// <summary>
    /// First child of this object, hidden in Awake and shown only while a list is open.
    /// </summary>
    Transform wrapper;
    public Transform rowParent;
    public Transform closeButton;
    public GameObject langRowBase;
    public GameObject creditRowBase;
    /// <summary>
    /// Show tween length in seconds; close uses base_duration - 0.4, so 0.7 gives a 0.3 s exit.
    /// </summary>
    float base_duration = 0.7f;

    /// <summary>
    /// Set when a show or close tween starts and cleared when its rotate tween completes; both
    /// entry points return early while it is true.
    /// </summary>
    bool is_moving;
    /// <summary>
    /// The wrapper's localPosition captured in Awake, used as the target that close tweens back to.
    /// </summary>
    Vector3 originalMenuPos;

    /// <summary>
    /// Rows of the list built last; each row getter replaces it with a new list.
    /// </summary>
    List<row> rowList;

    /// <summary>
    /// Data for one row; id becomes the clone's GameObject name, which the click handlers read
    /// back.
    /// </summary>
    private class row
    {
      public string id;
      public string title;
      public string description;
      public string icon;
    }

  /// <summary>
  /// Templates are hidden so that only their clones show, and the start position is read before any
  /// tween moves the wrapper.
  /// </summary>
  void Awake()
    {
      wrapper = transform.GetChild(0);
      wrapper.gameObject.SetActive(false);
      langRowBase.gameObject.SetActive(false);
      creditRowBase.gameObject.SetActive(false);
      originalMenuPos = wrapper.GetComponent<RectTransform>().localPosition;
    }
    void render()
    {
    }

    /// <summary>
    /// The move and rotate tweens are joined so they run together, and only the rotate tween's
    /// completion clears is_moving.
    /// </summary>
    void _show()
    {
      if(is_moving) return;
      is_moving = true;
      wrapper.gameObject.SetActive(true);
      Sequence seq = DOTween.Sequence();
      // Target is anchored position (0,0) with zero rotation, eased OutBack so it overshoots
      // slightly before settling.
      seq.Append(wrapper.GetComponent<RectTransform>().DOAnchorPos( new Vector2(0,0), base_duration).SetEase(Ease.OutBack));
      seq.Join(wrapper.GetComponent<RectTransform>().DORotate(new Vector3(0,0,0), base_duration).SetEase(Ease.OutBack).OnComplete(
        () => {
          is_moving = false;
        }
      ));
       render();
    }

    /// <summary>
    /// go is the clicked row, named with its language id in showLanguage.
    /// </summary>
    public void onClickLanguageButton(GameObject go)
    {
      SaveWrapper.setString( KeyDefine.SELECTED_LANG, go.name );
      _languageChange(go.name);

      // Only the clicked row keeps its Icon; for example, tapping "fr" hides the Icon on "en" and
      // on every other row.
      foreach(Transform child in rowParent)
      {
        child.Find("Icon").gameObject.SetActive(child.gameObject == go);
      }
    }

    public void onClickCreditButton(GameObject go)
    {
      // Ids that are missing from getCreditUrl's table give an empty string, so rows such as the
      // test and translation credits open nothing.
      string path = this.getCreditUrl(go.name);
      if(path != string.Empty)
      {
        Application.OpenURL(path);
      }
    }

    /// <summary>
    /// Maps a credit id to a URL with a switch; any unknown id falls to default and returns
    /// string.Empty, which both onClickCreditButton and showCredit treat as "no link".
    /// </summary>
    string getCreditUrl(string id)
    {
      string result = string.Empty;
      switch(id)
      {
        case "flow"       : result = "https://studio-one.example/"; break;
        case "draretor"  : result = "http://studio-two.example/"; break;
        case "flaticon"   : result = "https://www.flaticon.com/"; break;
        default: break;
      }
      return result;
    }

    /// <summary>
    /// Builds one row per language; if the current language is "ja", only the 日本語 row keeps its
    /// Icon visible.
    /// </summary>
    public void showLanguage()
    {
      string current_lang = GameUtil.getLang();
      this.rowList = getLanguageRowList();
      foreach(row row_data in this.rowList)
      {
        var obj = GameObject.Instantiate(langRowBase).gameObject;
        obj.transform.Find("TitleLabel").GetComponent<Text>().text = row_data.title;
        // Passing false keeps the template's local layout values instead of its world position
        // under the new parent.
        obj.transform.SetParent(this.rowParent, false);
        obj.SetActive(true);

        if(current_lang != row_data.id)
        {
          obj.transform.Find("Icon").gameObject.SetActive(false);
        }

        obj.name = row_data.id;
      }
      this._show();
    }

    /// <summary>
    /// Builds one row per credit entry, in the order given by getCreditRowList.
    /// </summary>
    public void showCredit()
    {
      this.rowList = getCreditRowList();
      foreach(row row_data in this.rowList)
      {
        var obj = GameObject.Instantiate(creditRowBase).gameObject;
        obj.transform.Find("TitleLabel").GetComponent<Text>().text = row_data.title;
        obj.transform.Find("DescriptionLabel").GetComponent<Text>().text = row_data.description;
        obj.transform.SetParent(this.rowParent, false);
        obj.SetActive(true);

        obj.name = row_data.id;

        // The Icon stays visible only on rows whose id has a URL, which are the rows
        // onClickCreditButton can open.
        if(getCreditUrl(row_data.id) == string.Empty)
        {
          obj.transform.Find("Icon").gameObject.SetActive(false);
        }
      }
      this._show();
    }

    /// <summary>
    /// Dispatches on the button's name; "CloseButton" is the only case, so any other name is just
    /// logged.
    /// </summary>
    public void onClickButton( GameObject button)
    {
      Debug.Log(button.name);
      switch( button.name )
      {
        case "CloseButton" :
        {
          // A 0.2 s scale shake (strength 1, vibrato 10, randomness 90) plays fully before close
          // starts.
          closeButton.DOShakeScale(0.2f,1.0f,10,90.0f).OnComplete( () => {
            this.close();
            });
          break;
        }
      }
    }

    /// <summary>
    /// Runs the reverse of _show with InBack easing: it moves the wrapper back to originalMenuPos
    /// and turns it to 270 degrees over base_duration - 0.4 seconds.
    /// </summary>
    void close()
    {
      if(is_moving) return;
      is_moving = true;
      Sequence seq = DOTween.Sequence();
      seq.Append(wrapper.GetComponent<RectTransform>().DOAnchorPos( originalMenuPos, base_duration - 0.4f).SetEase(Ease.InBack));
      seq.Join(wrapper.GetComponent<RectTransform>().DORotate(new Vector3(0,0,270), base_duration - 0.4f).SetEase(Ease.InBack).OnComplete(
        () => {

          // Only active children are destroyed, and row clones were activated when built. Destroy
          // takes effect at the end of the frame, so removing children during this loop is fine.
          foreach( Transform child in rowParent)
          {
            if(child.gameObject.activeSelf)
              Destroy(child.gameObject);
          }
          wrapper.gameObject.SetActive(false);
          is_moving = false;
        }
      ));
    }

    //言語を変える
    void _languageChange(string lang)
    {
      // Only these eleven ids reach _setLang; any other name does nothing.
      switch(lang)
      {
        case "ja":{ this._setLang("ja");break;}
        case "en":{ this._setLang("en");break;}
        case "zh_Hans":{ this._setLang("zh_Hans");break;}
        case "zh_Hant":{ this._setLang("zh_Hant");break;}
        case "kr":{ this._setLang("kr");break;}
        case "de":{ this._setLang("de");break;}
        case "es":{ this._setLang("es");break;}
        case "fr":{ this._setLang("fr");break;}
        case "it":{ this._setLang("it");break;}
        case "pt":{ this._setLang("pt");break;}
        case "ru":{ this._setLang("ru");break;}
      }
    }

    //実際に言語を変更する
    void _setLang(string lang = "")
    {
      // An empty id ends the call here, so calling without an argument changes nothing.
      if(lang == string.Empty) return;

      SaveWrapper.setString( KeyDefine.SELECTED_LANG, lang);
      StringManager.refreshLang();

      // After the language is saved and refreshed, an info dialog with one OK button is queued on
      // the scene's DialogManager, and then "onLanguageChanged" is posted for observers.
      var param = DialogManager.createParam();
      param.title = "Info";
      param.message = StringManager.Instance.get("DIALOG_LANGUAGE_CHANGED");
      param.buttonTypes = new DialogManager.BUTTON_TYPE[]{DialogManager.BUTTON_TYPE.OK,};

      GameObject.FindObjectOfType<DialogManager>().add(param);
      NotificationCenter.DefaultCenter.PostNotification(this, "onLanguageChanged" );

    }

    /// <summary>
    /// Eleven languages in display order; each id must match a case in _languageChange, or
    /// selecting it has no effect.
    /// </summary>
    List<row> getLanguageRowList()
    {
      this.rowList = new List<row>();
      rowList.Add( new row() {id = "en", title = "English", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "es", title = "Español", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "de", title = "Deutsch", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "fr", title = "Français", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "it", title = "Italiano", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "pt", title = "Português", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "ru", title = "Русский язык", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "ja", title = "日本語", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "zh_Hans", title = "中文（简体）", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "zh_Hant", title = "中文（繁體）", description = string.Empty, icon = string.Empty});
      rowList.Add( new row() {id = "kr", title = "한국어", description = string.Empty, icon = string.Empty});
      return rowList;
    }

    /// <summary>
    /// Only the first three ids here have URLs in getCreditUrl; the other rows are text only.
    /// </summary>
    List<row> getCreditRowList()
    {
      this.rowList = new List<row>();
      rowList.Add( new row() {id = "flow"         , title = "Design, Program", description = "Studio One", icon = string.Empty});
      rowList.Add( new row() {id = "draretor"    , title = "Program, Design", description = "Studio Two", icon = string.Empty});
      rowList.Add( new row() {id = "flaticon"     , title = "Icon Design", description = "flaticon (flaticon.com)", icon = string.Empty});
      rowList.Add( new row() {id = "tester_a"     , title = "Test Play", description = "Tester A", icon = string.Empty});
      rowList.Add( new row() {id = "tester_b"     , title = "Test Play", description = "Tester B", icon = string.Empty});
      rowList.Add( new row() {id = "tester_c"     , title = "Test Play", description = "Tester C", icon = string.Empty});
      rowList.Add( new row() {id = "tester_d"     , title = "Test Play", description = "Tester D", icon = string.Empty});
      rowList.Add( new row() {id = "tester_e"     , title = "Test Play", description = "Tester E", icon = string.Empty});
      rowList.Add( new row() {id = "translator_a" , title = "Translation", description = "Translator A", icon = string.Empty});
      rowList.Add( new row() {id = "translator_b" , title = "Translation", description = "Translator B", icon = string.Empty});
      rowList.Add( new row() {id = "translator_c" , title = "Translation", description = "Translator C", icon = string.Empty});
      rowList.Add( new row() {id = "translator_d" , title = "Translation", description = "Translator D", icon = string.Empty});
      rowList.Add( new row() {id = "translator_e" , title = "Translation", description = "Translator E", icon = string.Empty});
      rowList.Add( new row() {id = "translator_f" , title = "Translation", description = "Translator F", icon = string.Empty});
      rowList.Add( new row() {id = "translator_g" , title = "Translation", description = "Translator G", icon = string.Empty});
      rowList.Add( new row() {id = "translator_h" , title = "Translation", description = "Translator H", icon = string.Empty});
      return rowList;
    }


  }




}
