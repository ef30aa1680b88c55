/*
 * Queues dialog requests and shows them one at a time. add pushes a Param, and Update, whenever no
 * dialog object exists, pops the latest request and instantiates the wrapper prefab into the
 * dialog canvas. Because requests sit on a stack, the most recently added one is shown first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanlemex.UIModule
{
    public class DialogManager : MonoBehaviour
    {
        public static int CANCEL_INDEX = 1;
        public static string UI_CANVAS_NAME = "Canvases/DialogCanvas";

        public class Param
        {
            public string id;
            public string title;
            public string image_path;
            public string message;
            public string sound;
            public BUTTON_TYPE[] buttonTypes;
            public int cancel_index;
            public System.Action<BUTTON_TYPE> callback;
            public string special;
        }
        public enum BUTTON_TYPE
        {
            OK,CANCEL,DOWNLOAD,RETRY,NEXT,TWEET,SHARE,MOVIE,REVIEW,PRIVACY,TOS,MAIL,YES
        }

        public GameObject prefab;
        Stack<Param> task = new Stack<Param>();

        GameObject ui;

        void Start()
        {
            // The prefab is loaded from Resources at Start, replacing any value set in the
            // inspector.
            prefab = (GameObject)Resources.Load("Prefab/UI/DialogWrapper");
        }

        void Update()
        {
            // Unity reports a destroyed object as null, so the next dialog appears only after the
            // current one is destroyed.
            if(ui == null)
            {
                Param param = _getCurrentTask();
                if(param != null)
                {
                    _doTask(param);
                }
            }
        }

        public static Param createParam()
        {
            // Defaults are a cancel_index of -1 and an empty button list, so callers must set the
            // buttons they need.
            return new Param()
            {
                cancel_index = -1,
                buttonTypes = new BUTTON_TYPE[]{
                }
            };
        }

        public void add(Param param)
        {
            task.Push(param);
        }

        Param _getCurrentTask()
        {
            if(task.Count == 0)
            {
                return null;
            }
            return task.Pop();
        }

        void _doTask(Param param)
        {
            ui = Instantiate(prefab);
            Transform uiTransform = ui.transform;
            // The dialog is rendered before it is parented. SetParent with false keeps the
            // prefab's local layout instead of preserving its world position.
            uiTransform.GetComponent<UIDialogCanvas>().render(param);

            uiTransform.SetParent(GameObject.Find(UI_CANVAS_NAME).transform, false);
        }


        public static void showNetworkOfflineDialog()
        {
            
            Param param = DialogManager.createParam();
            param.title = "Info";
            param.message = StringManager.Instance.get("DIALOG_NETWORK_OFFLINE");
            param.buttonTypes = new BUTTON_TYPE[]{
                    BUTTON_TYPE.OK
            };
            param.cancel_index = CANCEL_INDEX;
            param.callback = (type) =>
            {
                if(type == BUTTON_TYPE.OK)
                {
                }
            };
            // This is a static helper, so it has to look up the scene's DialogManager; if none
            // exists, FindObjectOfType returns null and this call throws.
            GameObject.FindObjectOfType<DialogManager>().add(param);


        }
    }
}
