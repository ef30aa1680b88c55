/*
 * Plain data passed between DialogManager, the renderers and caller callbacks. A request names a
 * layer, its text and an onClick handler, a select request adds rows, and the runtime type of each
 * row decides which layout the renderer builds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solrelio {
    public class DialogCallback
    {
        /// <summary>
        /// Position of the clicked row; DialogRendererTown reports dialog_rows.Count, one past the
        /// last row, with row left null when the close button is pressed.
        /// </summary>
        public int index;
        public DialogRowAbstact row;
    }

    [Serializable]
    public class DialogParamAbstact
    {
        public string layer;
        public string title;
        public string message;
        public Action<DialogCallback> onClick;
    }

    [Serializable]
    public class DialogParamSelect : DialogParamAbstact
    {
        public int cancel;
        public List<DialogRowAbstact> dialog_rows = new List<DialogRowAbstact>();
    }

    [Serializable]
    public class DialogRowAbstact {
        public string title;
        public int star_count;
        public string icon_filename;
        public bool canClick = true;
    }
    [Serializable]
    public class DialogDevelopRow : DialogRowAbstact
    {
        public string need_material;
        public List<string> need_material_id_list;
        /// <summary>
        /// Read in parallel with need_material_id_list by index; its Count sets how many material
        /// entries are drawn.
        /// </summary>
        public List<int> need_material_count_list;
        public int need_turn;
        public string status;
        public int player_id;
        public int point;
        public string description;
    }
    [Serializable]
    public class DialogOfferRow : DialogRowAbstact
    {
        public string need_material;
        public int need_turn;

    }

    [Serializable]
    public class DialogCultivateRow : DialogRowAbstact
    {
        public string message;
    }

    [Serializable]
    public class DialogRoadRow : DialogRowAbstact
    {
        public string need_material;
    }
}
