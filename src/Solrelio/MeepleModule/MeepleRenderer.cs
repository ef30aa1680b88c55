/*
 * Sets up a SpriteRenderer on a meeple and picks its sprite and tint from the color number.
 */
namespace Solrelio.MeepleModule{
	using UnityEngine;

	public class MeepleRenderer : MonoBehaviour{
		public int meeple_number;
		public int color_number;

		private SpriteRenderer spriteRenderer;
		
		public void init(int meeple_number, int color_number){
			this.meeple_number = meeple_number;
			this.color_number = color_number;

			// Rendererを取得
			this.spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
			if(this.spriteRenderer == null){
				this.spriteRenderer = this.gameObject.AddComponent<SpriteRenderer>();
			}

			// A very high sorting order draws the meeple above sprites with a lower order in the
			// same sorting layer.
			this.spriteRenderer.sortingOrder = 9999;

			string filename = string.Empty;
			// Colors 1 to 4 all load the same blue sprite; 2, 3 and 4 tint it black, magenta or
			// green.
			if(color_number == 1) filename = "meeple_blue";
			if(color_number == 2){
				filename = "meeple_blue";
				this.spriteRenderer.color = Color.black;
			}
			if(color_number == 3){
				filename = "meeple_blue";
				this.spriteRenderer.color = Color.magenta;
			}
			if(color_number == 4){
				filename = "meeple_blue";
				this.spriteRenderer.color = Color.green;
			}
			this.spriteRenderer.sprite = SpriteFinder.getSprite("Image/Meeple/" + filename);
		}
		
	}
}
