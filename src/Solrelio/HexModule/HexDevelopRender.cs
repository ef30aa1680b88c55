/*
 * Puts a building sprite on a nature hex. init adds a child object with a SpriteRenderer, two
 * sorting orders above what HexLoggic gives the cell; render finds the hex's nature detail by
 * hex_detail_id and its develop master by develop_id, and sets that master's sprite. init must run
 * before render.
 */
using System.Linq;
using UnityEngine;

namespace Solrelio.HexModule
{
	/// <summary>
	/// Draws the development of a nature hex: the art of its develop master, over the ground.
	/// </summary>
	public class HexDevelopRender : MonoBehaviour
	{
		SpriteRenderer developRenderer;

		public void init()
		{
			HexAbstractData hexData = GetComponent<Hex>().hexData;
			GameObject developGameObject = new GameObject(gameObject.name + "_DEVELOP");
			developGameObject.transform.position = HexLoggic.getHexSpritePosition();
			// With worldPositionStays false, the position set above becomes the offset from the
			// hex.
			developGameObject.transform.SetParent(transform, false);
			developRenderer = developGameObject.AddComponent<SpriteRenderer>();
			developRenderer.sortingOrder = HexLoggic.toSortingOrder(new Vector2(hexData.x, hexData.y)) + 2;
		}

		public void render()
		{
			HexAbstractData hexData = GetComponent<Hex>().hexData;
			HexNatureData natureData = (HexNatureData)SolrelioDatabaseManager.i.hexDetailDataList.First(a => a.hex_detail_id == hexData.hex_detail_id);
			DevelopMaster developMaster = SolrelioMasterManager.developMasterList.First(a => a.develop_id == natureData.develop_id);
			developRenderer.sprite = SpriteFinder.getSprite("Image/Cover/Building/" + developMaster.sprite_filename);
		}
	}
}
