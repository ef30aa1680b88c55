/*
 * Keeps a tile's HexAbstractData; getCloneHexData returns a field-by-field copy that callers can
 * edit without touching the stored data, and setCloneHexData swaps in a replacement.
 */
using UnityEngine;
namespace Lanlemex{public class Hex:MonoBehaviour{[SerializeField]private HexAbstractData hexData;
public void init(HexAbstractData hexData){this.hexData=hexData;}
public HexAbstractData getHexData(){return hexData;}public HexAbstractData getCloneHexData(){
var clone=new HexAbstractData{develop_id=hexData.develop_id,hexType=hexData.hexType,map_id=hexData.map_id,mergePlus=hexData.mergePlus,
natureType=hexData.natureType,x=hexData.x,y=hexData.y};return clone;}public void setCloneHexData(HexAbstractData cloneData){hexData=cloneData;}}}
