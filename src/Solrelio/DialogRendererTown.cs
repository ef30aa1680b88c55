/*
 * Renders a select dialog on the town layer: it fills the title and message, builds one clickable
 * row per entry and wires the close button, and each click hides the dialog before calling
 * onClick.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using DG.Tweening;

namespace Solrelio {
    public class DialogRendererTown : DialogRendererSelect
    {

        public override void show(DialogParamAbstact p)
        {
            // The cast throws unless the request is a DialogParamSelect.
            DialogParamSelect selectParam = (DialogParamSelect)p;
            titleLabel.text = p.title;
            messageLabel.text = p.message;

            // The same button is reused across shows, so its old listeners are cleared first to
            // keep one callback per click.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                hide();
                if (p.onClick != null) p.onClick(
                    new DialogCallback() {
                        index = selectParam.dialog_rows.Count,
                    }
                );
            });
            for (int i = 0; i < selectParam.dialog_rows.Count; i++)
            {
                var rowData = selectParam.dialog_rows[i];
                GameObject row = createRow(rowData);
                row.transform.SetParent(selectContainer.transform, false);
                // j copies i for this iteration; a C# for variable is shared across iterations, so
                // capturing i would report the final count for every row.
                var j = i;
                row.GetComponent<Button>().onClick.AddListener(() =>
                {
                    hide();
                    if (p.onClick != null) p.onClick(
                        new DialogCallback()
                        {
                            index = j,
                            row = rowData
                        }
                    );
                });
                this.createdObjects.Add(row);
            }
            // isActive makes DialogManager.check hold further requests for this layer.
            isActive = true;
            gameObject.SetActive(true);
        }

    }
}
