/*
 * Builds and runs one modal dialog from a DialogManager.Param. render fills or hides the title,
 * image and message, clones the hidden button and spacer templates into _container, wires each
 * button to the param callback, and then calls show. show tweens the window to the anchor origin
 * and calls GameStateManager stop(true). close tweens the window back, calls stop(false) and
 * destroys this whole object when the tween ends, so each instance serves a single dialog.
 * is_moving blocks a new tween while one runs and also makes button taps do nothing during a
 * tween.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanlemex;
using Lanlemex.GameModule;
using DG.Tweening;
using Tack;


namespace Lanlemex.UIModule
{
  public class UIDialogCanvas : MonoBehaviour
  {
    /// <summary>
    /// This object itself, which close destroys once its tween finishes.
    /// </summary>
    Transform wrapper;
    public Transform window;
    /// <summary>
    /// Seconds used by both the show tween and the close tween.
    /// </summary>
    float base_duration = 0.5f;

    bool is_moving;
    /// <summary>
    /// The window's localPosition at Awake, the point that close tweens back to.
    /// </summary>
    Vector3 originalMenuPos;

    public Transform _container;
    public Transform _title;
    public Transform _image;
    public Transform _message;
    public Transform _button;
    public Transform _spacer;

    public Transform _animationMerge;
    public Transform _animationCombo;

    void Awake()
    {
      this.wrapper = transform;
      originalMenuPos = window.GetComponent<RectTransform>().localPosition;
    }

    /// <summary>
    /// Both animations start hidden; render's delayed calls turn one of them on later.
    /// </summary>
    void Start()
    {
      showMergeAnimation(false);
      showComboAnimation(false);
    }

    public void showMergeAnimation(bool is_show)
    {
      _animationMerge.gameObject.SetActive(is_show);
    }

    public void showComboAnimation(bool is_show)
    {
      _animationCombo.gameObject.SetActive(is_show);
    }

    /// <summary>
    /// If a tween is already running, this returns without showing the window or changing the game
    /// state.
    /// </summary>
    public void show()
    {
      if(is_moving) return;
      is_moving = true;
      wrapper.gameObject.SetActive(true);
      Sequence seq = DOTween.Sequence();
      seq.Append(window.GetComponent<RectTransform>().DOAnchorPos( new Vector2(0,0), base_duration).SetEase(Ease.OutBack));
      seq.Join(window.GetComponent<RectTransform>().DORotate(new Vector3(0,0,0), base_duration).SetEase(Ease.OutBack).OnComplete(
        () => {
          is_moving = false;
        }
      ));

      // stop(true) is called as the show tween begins, not when it ends.
      ManagerBase<GameStateManager>.i.stop(true);
    }

    public void close()
    {
      if(is_moving) return;
      is_moving = true;
      Sequence seq = DOTween.Sequence();
      seq.Append(window.GetComponent<RectTransform>().DOAnchorPos( originalMenuPos, base_duration).SetEase(Ease.InBack));
      seq.Join(window.GetComponent<RectTransform>().DORotate(new Vector3(0,0,270), base_duration).SetEase(Ease.InBack).OnComplete(
        () => {
          showMergeAnimation(false);
          showComboAnimation(false);
          Destroy(wrapper.gameObject);
          is_moving = false;
        }
      ));

      // stop(false) is called as close begins, while the window is still animating out.
      ManagerBase<GameStateManager>.i.stop(false);

    }

    /// <summary>
    /// A null title, image or message hides its element. The first spacer goes to sibling index 1,
    /// right after _container's first child, and the second spacer is appended after the message.
    /// Buttons are then appended in buttonTypes order, which must not be null.
    /// </summary>
    public void render(DialogManager.Param param)
    {
      if(param.title != null)
      {
        _title.GetComponent<Text>().text = param.title;
      }
      else
      {
        _title.gameObject.SetActive(false);
      }

      if(param.image_path != null)
      {
        _image.GetComponent<Image>().sprite = Resources.Load<Sprite>(param.image_path);
      }
      else
      {
        _image.gameObject.SetActive(false);
      }

      {
        //親オブジェクトの下にスペーサーを入れる
        Transform obj = _createSpacer();
        obj.SetParent(_container,false);
        obj.transform.SetSiblingIndex(1);
      }

      if(param.message != null)
      {
        _message.GetComponent<Text>().text = param.message;
      }
      else
      {
        _message.gameObject.SetActive(false);
      }

      {
        //下にスペーサーを入れる
        Transform obj = _createSpacer();
        obj.SetParent(_container,false);
      }

      for(int i = 0; i < param.buttonTypes.Length; i++)
      {
        Transform button = _createButton();
        // type is declared inside the loop, so each listener closure captures its own value.
        DialogManager.BUTTON_TYPE type = param.buttonTypes[i];
        switch(type)
        {
          // OK and DOWNLOAD share the green check look and CANCEL gets the gray cross; any other
          // type keeps the template's look.
          case DialogManager.BUTTON_TYPE.OK:
          case DialogManager.BUTTON_TYPE.DOWNLOAD:
          {
            this._setButtonView(button, Pallete.LEAF_GREEN, null, "icon_ok");
            break;
          }
          case DialogManager.BUTTON_TYPE.CANCEL:
          {
            this._setButtonView(button, Pallete.FOUNDATION_GRAY, null, "icon_ng");
            break;
          }
          default:break;
        }

        button.GetComponent<Button>().onClick.AddListener(
          () => {
            // A tap while the show or close tween runs is ignored, as close could not run then.
            if(is_moving) return;
            // Disabling the button stops the same button from firing again before the dialog is
            // destroyed.
            button.GetComponent<Button>().enabled = false;
            if(param.callback != null)
            {
              param.callback(type);
            }
            this.close();
          }
        );
        button.SetParent(_container,false);
      }
      if( param.special == "combo" )
      {
        // The 0.1 s delay lets the show tween start first.
        SingletonMonoBehaviour<GameUtil>.Instance.wait( 0.1f, () => {
          this.showComboAnimation(true);
        });
      }

      if( param.special == "merge" )
      {
        SingletonMonoBehaviour<GameUtil>.Instance.wait( 0.1f, () => {
          this.showMergeAnimation(true);
        });
      }

      // The templates are hidden only after cloning, so the clones, copied while the templates
      // were still active, stay visible.
      _button.gameObject.SetActive(false);
      _spacer.gameObject.SetActive(false);

      this.show();
    }

    /// <summary>
    /// Loads the icon from Resources under Image/UI/puppo_info_icon, and DOFade(1,0) makes it fully
    /// opaque at once. A message of 8 or more characters gets font size 30 and a shorter one gets
    /// 35; for example, "Cancel" (6 characters) gets 35. Both calls in render pass a null message,
    /// so only the icon branch runs.
    /// </summary>
    private void _setButtonView(Transform button, Color color,string message = null ,string image_name = null)
    {
      button.GetComponent<Image>().color = color;
      Transform icon = button.transform.Find("Icon");
      Text text = button.transform.Find("Text").transform.GetComponent<Text>();

      if(image_name != null)
      {
        icon.GetComponent<Image>().sprite
        = Resources.Load<Sprite>("Image/UI/puppo_info_icon/"+image_name);
        icon.GetComponent<Image>().DOFade(1,0);
      }

      if(message != null)
      {
        text.text = message;
        if(message.Length >= 8)
        {
          text.fontSize = 30;
        }
        else
        {
          text.fontSize = 35;
        }
      }

      // With both text and icon, the text is left-aligned at x 65 and the icon is moved to x -80,
      // putting them side by side.
      if(message != null && image_name != null)
      {
        text.alignment = TextAnchor.MiddleLeft;
        text.GetComponent<RectTransform>().DOAnchorPosX(65,0);
        icon.GetComponent<RectTransform>().DOAnchorPosX(-80,0);
      }
    }

    private Transform _createButton()
    {
      GameObject obj = Instantiate(_button.gameObject);
      return obj.transform;
    }

    private Transform _createSpacer()
    {
      GameObject obj = Instantiate(_spacer.gameObject);
      return obj.transform;
    }

  }




}
