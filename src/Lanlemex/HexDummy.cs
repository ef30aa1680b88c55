/*
 * Builds a separate tile object on the FX sorting layer that can mirror another tile's look and
 * number. Awake creates ground and cover sprites and a HexCanvas label, and render copies the
 * transform, sprites and label from an origin that has a HexRenderer. mergePlus tracks the shown
 * number minus one.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Lanlemex{public class HexDummy:MonoBehaviour{public GameObject ground;public GameObject cover;GameObject hexCanvasInst;Text labelRenderer;public int mergePlus=0;
private void Awake(){ground=new GameObject("GROUND");ground.transform.SetParent(transform,false);
var groundRenderer=ground.AddComponent<SpriteRenderer>();groundRenderer.sortingLayerName="FX";groundRenderer.sortingOrder=1;cover=new GameObject("COVER");
cover.transform.localScale=Vector2.one*0.15f;cover.transform.SetParent(transform,false);var coverRenderer=cover.AddComponent<SpriteRenderer>();
coverRenderer.sortingLayerName="FX";coverRenderer.sortingOrder=2;GameObject label=new GameObject(gameObject.name+"_LABEL");
label.transform.position=new Vector2(0f,0f);label.transform.SetParent(transform,false);var asset=PrefabFinder.getPrefab("Prefab/UI/HexCanvas");
hexCanvasInst=Instantiate(asset);hexCanvasInst.transform.SetParent(label.transform,false);
var hexCanvas=hexCanvasInst.GetComponent<Canvas>();hexCanvas.sortingLayerName="FX";
labelRenderer=hexCanvasInst.GetComponentInChildren<Text>();labelRenderer.text=string.Empty;mergePlus=0;}
public void hide(){mergePlus=0;gameObject.SetActive(false);}public void render(GameObject origin){
transform.position=origin.transform.position;transform.rotation=origin.transform.rotation;transform.localScale=origin.transform.localScale;
// Transform.rotation is the world rotation, so this keeps the ground and cover sprites upright
// even when the copied parent is rotated.
ground.transform.rotation=Quaternion.Euler(Vector3.zero);cover.transform.rotation=Quaternion.Euler(Vector3.zero);
var _groundSprite=origin.GetComponent<HexRenderer>().groundRenderer.sprite;var _coverSprite=origin.GetComponent<HexRenderer>().coverRenderer.sprite;
var _labelRenderer=origin.GetComponent<HexRenderer>().hexCanvasRenderer.labelRenderer;ground.GetComponent<SpriteRenderer>().sprite=_groundSprite;
cover.GetComponent<SpriteRenderer>().sprite=_coverSprite;labelRenderer.text=_labelRenderer.text;labelRenderer.fontSize=_labelRenderer.fontSize;
labelRenderer.color=_labelRenderer.color;labelRenderer.font=_labelRenderer.font;
// The label shows mergePlus plus one, so "3" gives mergePlus 2; an empty label leaves mergePlus
// unchanged, and int.Parse throws on non-numeric text.
if(! string.IsNullOrEmpty(_labelRenderer.text)){mergePlus=int.Parse(_labelRenderer.text)-1;}
}
/// <summary>
/// Sets both sprites to white with the given alpha, which replaces any tint.
/// </summary>
public void alpha(float a){Color c=Color.white;c.a=a;ground.GetComponent<SpriteRenderer>().color=c;cover.GetComponent<SpriteRenderer>().color=c;}
public void renderCoverSprite(GameObject dummy){
cover.GetComponent<SpriteRenderer>().sprite=dummy.GetComponent<HexDummy>().cover.GetComponent<SpriteRenderer>().sprite;}
public void setLabel(int i){mergePlus=i;
// Uses the same size and colour rules as HexCanvasRenderer; setLabel(99) shows "100" at size 125
// in orange.
int number=mergePlus+1;labelRenderer.fontSize=HexCanvasRenderer.getFontSize(number);
labelRenderer.color=HexCanvasRenderer.getColor(number);labelRenderer.text=number.ToString();}}}
