/*
 * Opening tutorial state: it logs START on entry and moves on to DragState once more than one
 * second of frame time has built up.
 */
using UnityEngine;

namespace Lanlemex.TutorialModule
{

    public class TutorialStartState : ITutorialState
    {
        float _time;
        public TutorialStartState()
        {
        }

        public void enter(TutorialManager m)
        {
            m.log("START");
        }

        public ITutorialState update(TutorialManager m)
        {
            _time += Time.deltaTime;
            if(_time > 1.0f)
            {
                return new DragState();
            }

            return null;
        }
    }


}
