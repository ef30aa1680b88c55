/*
 * Animates a tutorial hint on UI transforms that follow world objects, converting their positions
 * with UILogic.worldToRectPosition. One shared DOTween sequence, seq, holds the current animation.
 * move and scale kill it and build a new looping one, stop hides the helper, and restart replays
 * seq.
 */
using Lanlemex;
using DG.Tweening;
using System.Collections.Generic;
using Tack;
using UnityEngine;
using UnityEngine.UI;

namespace Lanlemex.TutorialModule {
  public class TutorialHelper : MonoBehaviour {

    public Transform target;
    public Transform pointer;
    public Transform label;

    private Sequence seq;

    /// <summary>
    /// seq is created empty here so that Kill and Restart in the other methods always have a
    /// sequence to act on.
    /// </summary>
    void Awake() {
      target.gameObject.SetActive(false);
      label.gameObject.SetActive(false);

      seq = DOTween.Sequence();
    }

    /// <summary>
    /// Needs at least two entries in to, because the goal is the midpoint between to[0] and to[1].
    /// The pointer and label stay hidden in this mode.
    /// </summary>
    public void move(GameObject from, List<GameObject> to) {

      Debug.Log("move");

      target.gameObject.SetActive(true);
      target.GetComponent<RectTransform>().DOKill();
      seq.Kill();

      pointer.gameObject.SetActive(false);
      label.gameObject.SetActive(false);

      var fromRectPos = UILogic.worldToRectPosition(from.transform.position);
      var diff = to[1].transform.position - to[0].transform.position;
      var middle = diff / 2f + to[0].transform.position;
      var middleRectPos = UILogic.worldToRectPosition(middle);

      target.GetComponent<RectTransform>().position = fromRectPos;
      target.GetComponent<RectTransform>().localScale = Vector3.one;

      // After a 1 s delay the target glides to the midpoint over 2 s. The second DOMove to the
      // same point holds it there for 0.5 s. SetLoops(-1) repeats the sequence forever.
      seq = DOTween.Sequence();
      seq.SetDelay(1f);
      seq.Append(target.GetComponent<RectTransform>().
        DOMove(middleRectPos, 2f, false));
      seq.Append(target.GetComponent<RectTransform>().
        DOMove(middleRectPos, 0.5f, false));
      seq.SetLoops(-1);
    }

    public void stop() {
      gameObject.SetActive(false);
    }

    /// <summary>
    /// After 0.5 s the helper is reactivated and seq is replayed from the start, including its
    /// delay.
    /// </summary>
    public void restart() {
      GameUtil.Instance.wait(0.5f, () => {
        gameObject.SetActive(true);
        seq.Restart(true, -1);
      });
    }

    /// <summary>
    /// The target starts at double size and shrinks to normal over 0.5 s. The pointer starts
    /// invisible at scale zero, fades in from 0.4 s, then fades out over 1 s while growing to
    /// double size, looping forever. The label sits 70 units above the object.
    /// </summary>
    public void scale(GameObject from) {

      target.gameObject.SetActive(true);
      target.GetComponent<RectTransform>().DOKill();

      pointer.gameObject.SetActive(true);
      pointer.GetComponent<Image>().DOKill();

      label.gameObject.SetActive(true);

      seq.Kill();

      var fromRectPos = UILogic.worldToRectPosition(from.transform.position);

      target.GetComponent<RectTransform>().position = fromRectPos;
      target.GetComponent<RectTransform>().localScale = Vector3.one * 2.0f;

      pointer.GetComponent<RectTransform>().position = fromRectPos;
      pointer.GetComponent<RectTransform>().localScale = Vector2.zero;

      label.GetComponent<RectTransform>().position = fromRectPos + Vector3.up * 70;

      var pc = pointer.GetComponent<Image>().color;
      pc.a = 0;
      pointer.GetComponent<Image>().color = pc;


      seq = DOTween.Sequence();
      seq.Append(target.GetComponent<RectTransform>().
        DOScale(Vector3.one, 0.5f).
        SetEase(Ease.InBack));
      seq.Join(pointer.GetComponent<Image>().DOFade(1, 0.1f).SetDelay(0.4f));
      seq.Append(pointer.GetComponent<Image>().DOFade(0, 1f).
        SetEase(Ease.InOutCubic));
      seq.Join(pointer.GetComponent<RectTransform>().DOScale(Vector2.one * 2, 1f));
      seq.SetLoops(-1);
    }
  }
}
