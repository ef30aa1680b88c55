/*
 * Queues dialog requests and hands each one to the first on-screen renderer whose layer matches.
 * Static helpers build the request, choose its layer ("message", "town" or "nature") and push it
 * through the singleton i. Start gathers the renderers from the dialog canvas, and on every tenth
 * Update frame check shows what it can and drops the shown requests from the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Solrelio {
    public class DialogManager : ManagerBase<DialogManager>
    {
        public List<DialogParamAbstact> paramList = new List<DialogParamAbstact>();
        public List<DialogRendererAbstract> rendererList = new List<DialogRendererAbstract>();
        int _frame = 0;
        void Start()
        {
            // Each direct child of Canvases/DialogCanvas is expected to carry a
            // DialogRendererAbstract, and the canvas must exist when Start runs.
            GameObject canvas = GameObject.Find("Canvases/DialogCanvas");
            foreach (Transform child in canvas.transform)
            {
                rendererList.Add(child.GetComponent<DialogRendererAbstract>());
            }
        }

        void Update()
        {
            _frame++;
            if (_frame % 10 == 0) {
                check();
            }
        }

        void check()
        {
            List<DialogParamAbstact> showed = new List<DialogParamAbstact>();
            foreach (var p in paramList)
            {
                // A request whose layer has no renderer leaves renderer null, so reading isActive
                // throws; a busy renderer leaves the request queued for a later check.
                var renderer = rendererList.Where(a => a.layer == p.layer).FirstOrDefault();
                if (!renderer.isActive)
                {
                    renderer.show(p);
                    showed.Add(p);
                }
            }
            // Removal waits until after the loop because changing paramList inside the foreach
            // would make its enumerator throw.
            foreach (var p in showed) {
                paramList.Remove(p);
            }
        }

        // ====================

        /// <summary>
        /// NOT BUTTON
        /// </summary>
        public static void message(string title, string message)
        {
            DialogParamAbstact param = new DialogParamAbstact();
            // Only an exact empty string becomes "No Title"; a null title passes through
            // unchanged.
            param.title = title != string.Empty ? title : "No Title";
            param.message = message;
            param.layer = "message";
            DialogManager.i.add(param);
        }

        public static void message(string title, string message, Action<DialogCallback> callback)
        {
            DialogParamAbstact param = new DialogParamAbstact();
            param.title = title != string.Empty ? title : "No Title";
            param.message = message;
            param.layer = "message";
            param.onClick = callback;
            DialogManager.i.add(param);
        }

        /// <summary>
        /// BUTTON
        /// </summary>
        public static void select(string title, string message ,List<DialogRowAbstact> dialog_rows, Action<DialogCallback> callback)
        {
			SoundManager.i.play("dialog");
            DialogParamSelect param = new DialogParamSelect();
            param.title = title != string.Empty ? title : "No Title";
            param.message = message;
            param.layer = "town";
            param.dialog_rows = dialog_rows;
            param.onClick = callback;
            DialogManager.i.add(param);
        }
        public static void nature(string title, string message, List<DialogRowAbstact> dialog_rows, Action<DialogCallback> callback)
        {
            DialogParamSelect param = new DialogParamSelect();
            param.title = title != string.Empty ? title : "No Title";
            param.message = message;
            param.layer = "nature";
            param.dialog_rows = dialog_rows;
            param.onClick = callback;
            DialogManager.i.add(param);
        }


        /// <summary>
        /// add puts the newest request first, so when two requests wait on the same layer the later
        /// one is shown first: adding A and then B gives [B, A].
        /// </summary>
        public void add(DialogParamAbstact p) {
            addHead(p);
        }

        public void addTail(DialogParamAbstact p) {
            paramList.Add(p);
        }

        public void addHead(DialogParamAbstact p) {
            paramList.Insert(0, p);
        }

    }
}
