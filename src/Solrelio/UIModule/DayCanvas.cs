/*
 * Shows a turn-counter banner: after a 0.1 s wait it activates the window, fades it in over 0.3 s,
 * then at 1 s starts fading out, runs the callback and deactivates the window 0.5 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace Solrelio.UIModule{
	public class DayCanvas : MonoBehaviour {

    	GameObject window;

    	void Awake(){
    		// Needs a child named "Window".
    		this.window = transform.Find ("Window").gameObject;
    	}

    	public void show(int current_day, int max_day, Action callback){
    		ManagerBase<UtilManager>.i.wait (0.1f, () => {
    			this.window.SetActive (true);

	    		string dayText = current_day.ToString() + " / " + max_day.ToString() + "ターン目";

    			Text titleLabel = GameObject.Find ("Window/TitleLabel").transform.GetComponent<Text> ();
	    		Image image = this.window.transform.GetComponent<Image> ();

				titleLabel.text = dayText;
				DOTween.Sequence()
				.OnStart (()=>{ 
					// Zero-length tweens make both invisible so the fade starts from clear.
					image.DOColor(Color.clear, 0f);
					titleLabel.DOColor(Color.clear, 0f);
				})
				.Append(image.DOColor(Pallete.DARK_ALPHA, 0.3f))
				.Join(titleLabel.DOColor(Pallete.WHITE, 0.3f))
				.InsertCallback(1f, ()=>{
					var seq = DOTween.Sequence()
					.Append(image.DOColor(Color.clear, 0.3f))
					.Join(titleLabel.DOColor(Color.clear, 0.3f))
					.InsertCallback(0.5f, ()=>{
						this.hide();
					});

					// Runs as the fade-out begins, before hide.
					callback();

					seq.Play();
				}).Play();
			});
    	}

    	public void hide(){
    		this.window.SetActive (false);
    	}
	}
}
