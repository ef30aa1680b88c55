/*
 * Draws a number on a tile through a Text inside an instantiated HexCanvas prefab, scaling font
 * size, colour and font with the amount.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Lanlemex{public class HexCanvasRenderer:MonoBehaviour{public Canvas canvas;public Text labelRenderer;
public static int DEFAULT_FONT_SIZE=150;
public void init(){var asset=PrefabFinder.getPrefab("Prefab/UI/HexCanvas");GameObject canvasInst=Instantiate(asset);canvasInst.transform.SetParent(transform,false);
canvas=canvasInst.GetComponent<Canvas>();labelRenderer=canvasInst.GetComponentInChildren<Text>();labelRenderer.text=string.Empty;}
public void render(int amount){
// At 100 and above the FugazOne font is loaded; below 100 Quicksand-Bold is restored only if
// FugazOne was in use, and otherwise the current font stays.
labelRenderer.fontSize=getFontSize(amount);labelRenderer.color=getColor(amount);Font asset=null;if(amount>=100){
asset=Resources.Load<Font>("Font/FugazOne-Regular");labelRenderer.font=asset;}else if(labelRenderer.font.name=="FugazOne-Regular"){asset=Resources.Load<Font>("Font/Quicksand-Bold");
labelRenderer.font=asset;}
render(amount.ToString());}
public void render(string str){labelRenderer.text=str;}
/// <summary>
/// Thresholds are checked in rising order, so the last one reached wins; for example, 2500 gives
/// orange text at size 80.
/// </summary>
public static Color getColor(int amount){Color c=Pallete.WHITE;if(amount>=100){c=Pallete.HONEY_ORANGE;}
if(amount>=1000){
}if(amount>=10000){
}return c;}public static int getFontSize(int amount){int fontSize=DEFAULT_FONT_SIZE;if(amount>=100){fontSize=125;}if(amount>=1000){
fontSize=80;}if(amount>=10000){fontSize=70;}return fontSize;}}}
