/*
 * Draws short coloured links from a tile toward neighbouring tiles of the same nature type. init
 * builds one hidden connector sprite per direction from HexLogic.getDirections, and render shows
 * or hides each one by looking up the neighbour in DatabaseManager's hex data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Lanlemex.UnitModule;
namespace Lanlemex{public class HexConnectRenderer:MonoBehaviour{[System.Serializable]
public class Connecter{
public int x;public int y;public GameObject gameObject;public Vector2 position;
}
public List<Connecter>connecterList=new List<Connecter>();
public void init(){
HexAbstractData hexData=GetComponent<Hex>().getHexData();GameObject wrapper=new GameObject("CONNECTER_WRAPPER");wrapper.transform.SetParent(transform,false);
List<Vector2>directions=HexLogic.getDirections();float deg=0f;foreach(Vector2 dir in directions){
GameObject connectObject=new GameObject("CONNECTER");SpriteRenderer connectRenderer=connectObject.AddComponent<SpriteRenderer>();
connectRenderer.sprite=SpriteFinder.getSprite("Image/Cover/Other/filler_");connectRenderer.color=Pallete.HEX_FOUNDATION;
// The sorting order is 10 above HexLogic.toSortingOrder for this tile's coordinates.
connectRenderer.sortingOrder=HexLogic.toSortingOrder(new Vector2(hexData.x,hexData.y))+10;connectObject.transform.SetParent(wrapper.transform,false);connectObject.SetActive(false);
var connecter=new Connecter();connecter.x=(int)dir.x;connecter.y=(int)dir.y;connecter.gameObject=connectObject;
// Each link sits halfway toward its neighbour's world offset and is rotated 60 degrees further
// clockwise than the previous direction.
connecter.position=HexLogic.toWorldPosition(dir)*0.5f;connectObject.transform.rotation=Quaternion.Euler(new Vector3(0f,0f,deg));
connecterList.Add(connecter);deg-=60f;}}
public void hide(){foreach(Connecter i in connecterList){i.gameObject.SetActive(false);}}
public void render(){HexAbstractData hexData=GetComponent<Hex>().getHexData();
if(hexData.hexType==HexType.PORTAL){foreach(Connecter cnt in connecterList){cnt.gameObject.SetActive(false);}return;}
List<GameObject>hexObjectList=FindObjectOfType<MapManager>().getHexObjectList();foreach(var cnt in connecterList){
int _x=cnt.x+hexData.x;int _y=cnt.y+hexData.y;
// A link needs a non-portal neighbour with the same natureType at this tile's coordinates plus the
// direction offset.
HexAbstractData _data=ManagerBase<DatabaseManager>.i.hexDataList.FirstOrDefault(a=>a.x==_x&&a.y==_y&&a.hexType!=HexType.PORTAL&&a.natureType==hexData.natureType);
if(_data==null){cnt.gameObject.SetActive(false);}else{
// Only a link that was hidden is recoloured and grown from zero scale over 0.3 s, so links already
// shown do not replay the animation.
if(! cnt.gameObject.activeSelf){cnt.gameObject.SetActive(true);cnt.gameObject.GetComponent<SpriteRenderer>().color=getPallet(hexData.natureType);
cnt.gameObject.transform.localPosition=cnt.position;cnt.gameObject.transform.localScale=Vector2.zero;cnt.gameObject.transform.DOScale(Vector2.one,0.3f);}}}
}
/// <summary>
/// Any nature type other than red, green or blue logs an error and falls back to foundation gray.
/// </summary>
Color getPallet(NatureType natureType){if(natureType==NatureType.RED){return Pallete.FIRE_RED;}if(natureType==NatureType.GREEN){
return Pallete.LEAF_GREEN;}if(natureType==NatureType.BLUE){return Pallete.WATER_BLUE;}Debug.LogError("例外発生");return Pallete.FOUNDATION_GRAY;}}}
