/*
 * Plays board effects with DOTween tweens and coroutines: a looping sweep sprite, dummies merging
 * into a hex, cleared hexes falling away, material icons appearing, and icons flying to a gauge.
 * Three Pooler instances made in Awake recycle objects: one for flying icons, one for merge
 * dummies (createMergeDummy takes from it, merge gives back dummies and target), and one for reset
 * dummies. Effects signal completion through a callback once their last tween or wait ends, so
 * callers chain game logic after the animation.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UI = UnityEngine.UI;
using Solrelio;
using Lanlemex.UIModule;

namespace Lanlemex
{
	public class VisitorEffectManager : ManagerBase<VisitorEffectManager>
	{
		public VisitorEffectManager() { }

		/// <summary>
		/// Recycles flying material icons between animation calls.
		/// </summary>
		private Pooler pooler = null;

		private Pooler mergeDummyPooler = null;
		private Pooler resetDummyPooler = null;

		/// <summary>
		/// First-in-first-out store of inactive objects; getGameObject returns null when empty, and
		/// each caller then builds a fresh object.
		/// </summary>
		public class Pooler
		{
			private List<GameObject> objectList = new List<GameObject>();

			public Pooler()
			{
			}

			public GameObject getGameObject()
			{
				if (this.objectList.Count > 0)
				{
					GameObject go = this.objectList[0];
					this.objectList.RemoveAt(0);
					return go;
				}
				return null;
			}

			public void addGameObject(GameObject o)
			{
				this.objectList.Add(o);
			}
		}

		/// <summary>
		/// Effect methods use these pools, so they need Awake to have run first.
		/// </summary>
		private void Awake()
		{
			this.pooler = new Pooler();
			this.mergeDummyPooler = new Pooler();
			this.resetDummyPooler = new Pooler();
		}

		public void gaugeLevelUp( UIHarvestGauge gauge )
		{
			float scale = 1.01f;
			gauge.transform.DOPunchScale( new Vector3( scale , scale , scale ) , 0.5f , 10 , 1 );
		}

		/// <summary>
		/// Plays the start sound and returns a sprite on the FX layer whose move, widen and rotate
		/// tweens loop forever; hideSweep fades it out and destroys it.
		/// </summary>
		public GameObject createSweep()
		{
			GameObject o = new GameObject( "SWEEP" );
			ManagerBase<SoundManager>.i.play( "clean_up_start" );
			
			SpriteRenderer renderer = o.AddComponent<SpriteRenderer>();
			renderer.sortingLayerName = "FX";

			renderer.sortingOrder = 9999;
			renderer.sprite = SpriteFinder.getSprite( "Image/UI/sweep_exec" );
			
			float time = 0.6f;
			o.transform.position = new Vector3( 0.5f , 14f , 0f );
			o.transform.DOLocalMoveX( -0.5f , time ).SetLoops( -1 , LoopType.Restart );
			o.transform.localScale = new Vector2( 0.6f , 0.8f );
			o.transform.DOScaleX( 0.8f , time ).SetLoops( -1 , LoopType.Restart );
			o.transform.Rotate( new Vector3( 0f , 0f , 15f ) );
			o.transform.DORotate( new Vector3( 0f , 0f , -45f ) , time ).SetLoops( -1 , LoopType.Restart ).SetEase( Ease.InExpo );

			return o;
		}

		public void hideSweep( GameObject o )
		{
			// Destroys the object only after the 0.5 s fade, playing the end sound at that moment.
			o.GetComponent<SpriteRenderer>().DOFade( 0f , 0.5f ).OnComplete( () =>
			{
				ManagerBase<SoundManager>.i.play( "clean_up_end" );
				Object.Destroy( o );
			} );
			
		}

		/// <summary>
		/// Calls callback once: at once, after destroying hexObject, when there are no dummies,
		/// else when the merge coroutine's final tween completes. Dummies are first reordered by
		/// HexLogic.sortRoundList.
		/// </summary>
		public void mergeEffect( List<GameObject> dummyList , GameObject hexObject , int index , System.Action callback )
		{
			if( dummyList.Count == 0 )
			{
				GameObject.Destroy( hexObject );
				callback();
				return;
			}

			List<GameObject> sortList = HexLogic.sortRoundList( hexObject , dummyList );


			StartCoroutine( merge( sortList , hexObject , index , callback ) );
		}

		private IEnumerator merge( List<GameObject> list , GameObject hexObject , int index , System.Action callback )
		{
			string start_se = "merge_start";
			string end_se = "merge_end";

			// A non-negative index selects a numbered end sound, e.g. index 0 → clean_up01; a
			// negative index keeps merge_end.
			if( index >= 0 )
			{
				end_se = "clean_up0" + ( index + 1 ).ToString();
			}
			ManagerBase<SoundManager>.i.play( start_se );

			hexObject.GetComponent<HexDummy>().cover.transform.DORotate( new Vector3( 0f , 0f , -360f ) , 1f , RotateMode.FastBeyond360 ).SetEase( Ease.OutBack );

			float time = 0.3f;
			hexObject.transform.DOScale( Vector2.one * 1.2f , time );
			foreach ( GameObject dummy in list )
			{
				// Pushes each dummy one unit directly away from hexObject, plus jitter of up to ±1
				// in x and 0–1 upward, before they are pulled in.
				Vector3 currentVector = hexObject.transform.position - dummy.transform.position;
				Vector3 reverseVector = dummy.transform.position + currentVector.normalized * -1f + new Vector3( Random.Range( -1f , 1f ) , Random.Range( 0f , 1f ) , 0f );
				dummy.transform.DOMove( reverseVector , time );
				dummy.transform.DORotate( new Vector3( 0f , 0f , Random.Range( -45f , 45f ) ) , time );
				dummy.transform.DOScale( Vector2.one * 0.8f , time );
			}
			yield return new WaitForSeconds( time );

			int count = 0;
			float scaleMax = 4f;
			float attachScalePerOnce = 0.2f;
			float scale = 1f;
			foreach ( GameObject dummy in list )
			{
				count++;
				// Each pull is shorter and starts half its time after the previous: 0.35, 0.175,
				// 0.117 s, so later dummies overlap and speed up.
				time = 0.35f / count;
				dummy.transform.DOMove( hexObject.transform.position , time ).SetEase( Ease.InBack ).OnComplete( () =>
				 {
					 // The label shows the hex's mergePlus, plus one for this dummy, plus whatever
					 // mergePlus the dummy itself carried.
					 int m = hexObject.GetComponent<HexDummy>().mergePlus;
					 m += 1;
					 m += dummy.GetComponent<HexDummy>().mergePlus;
					 hexObject.GetComponent<HexDummy>().setLabel( m );
					 hexObject.GetComponent<HexDummy>().renderCoverSprite( dummy );

					 // scale is shared by all completion handlers, growing 0.1 per absorbed dummy
					 // up to 4.
					 scale += 0.1f;
					 scale = Mathf.Min( scale , scaleMax );
					 hexObject.transform.DOScale( Vector2.one * ( scale ) , 0.1f ).SetEase( Ease.OutBack );

					 dummy.GetComponent<HexDummy>().hide();
					 this.mergeDummyPooler.addGameObject( dummy );
				 } );
				yield return new WaitForSeconds( time / 2f );
			}

			float punch_scale = 1.01f;
			// The hex is hidden and pooled, and callback fires, only after this final punch; the
			// end sound starts immediately without waiting for it.
			hexObject.transform.DOPunchScale( new Vector3( punch_scale , punch_scale , punch_scale ) , 0.5f , 10 , 1 ).OnComplete( () =>
			{
				hexObject.GetComponent<HexDummy>().hide();
				this.mergeDummyPooler.addGameObject( hexObject );
				callback();
			} );
			ManagerBase<SoundManager>.i.play( end_se );
		}

		public void resetHexObjectList( List<GameObject> hexObjectList, System.Action callback )
		{
			this.StartCoroutine( this._resetHexObjectList( hexObjectList , callback ) );
		}

		/// <summary>
		/// Builds one dummy per non-NONE hex, from the reset pool or as a clone of the hex, and
		/// copies the hex data into it. It then clears the real hexes to NONE, so only the dummies
		/// shake and fall away.
		/// </summary>
		private IEnumerator _resetHexObjectList( List<GameObject> hexObjectList , System.Action callback )
		{
			List<GameObject> dummyList = new List<GameObject>();
			List<GameObject> objectList = hexObjectList.Where( a => a.GetComponent<Hex>().getHexData().hexType != HexType.NONE ).ToList();
			foreach ( GameObject hexObject in objectList )
			{
				GameObject dummy = this.resetDummyPooler.getGameObject();
				if( dummy == null )
				{
					dummy = Object.Instantiate( hexObject );
				}
				dummy.SetActive( true );
				dummy.transform.position = hexObject.transform.position;

				HexAbstractData hexData = hexObject.GetComponent<Hex>().getCloneHexData();
				dummy.GetComponent<Hex>().setCloneHexData( hexData );
				dummyList.Add( dummy );
			}
			// dummyList was filled in objectList order, so index i pairs each cleared hex with its
			// own dummy.
			for( int i = 0; i < objectList.Count; i++ )
			{
				HexAbstractData hexData = objectList[i].GetComponent<Hex>().getHexData();
				hexData.hexType = HexType.NONE;
				objectList[i].GetComponent<HexRenderer>().render();
				objectList[i].GetComponent<HexConnectRenderer>().hide();

				dummyList[i].GetComponent<HexRenderer>().render();
				dummyList[i].GetComponent<HexConnectRenderer>().hide();
				dummyList[i].GetComponent<HexRenderer>().sortingLayer( "UnitHand" );
			}

			// Start delays shrink by 10% per dummy with a 0.01 s floor: 0.1, 0.09, 0.081 s and so
			// on.
			float time = 0.1f;
			foreach( GameObject dummy in dummyList )
			{
				dummy.transform.DOShakePosition( 0.5f , 0.3f , 10 , 90 ).SetEase( Ease.InOutCubic ).OnComplete( () =>
				{
					dummy.transform.DOLocalMoveY( -30f , 1f ).SetEase( Ease.InCubic ).OnComplete( () =>
					{
						dummy.SetActive( false );
						this.resetDummyPooler.addGameObject( dummy );
					} );
				} );
				yield return new WaitForSeconds( time );
				time *= 0.9f;
				time = Mathf.Clamp( time , 0.01f , 1f );
			}
			// The fixed 2 s wait covers the last dummy's 0.5 s shake and 1 s fall before callback.
			yield return new WaitForSeconds( 2f );

			callback();
		}

		/// <summary>
		/// Reuses a pooled merge dummy or creates an empty object with a HexDummy, then renders it
		/// to look like origin.
		/// </summary>
		public GameObject createMergeDummy( GameObject origin )
		{
			GameObject o = this.mergeDummyPooler.getGameObject();
			if( o == null )
			{
				o = new GameObject( "DUMMY" );
				o.AddComponent<HexDummy>();
			}
			o.SetActive( true );
			o.GetComponent<HexDummy>().render( origin );
			return o;
		}

		public void materialAppear( List<GameObject> chainList , int combo , System.Action callback )
		{
			// With no chain, the put sound plays and callback fires at once.
			if( chainList.Count <= 0 )
			{
				ManagerBase<SoundManager>.i.play( "put" );
				callback();
				return;
			}
			StartCoroutine( _materialAppear( chainList , combo , () =>
			 {
				 callback();
			 } ) );
		}

		/// <summary>
		/// Reveals icons 0.05 s apart, then waits 0.8 s before signalling completion.
		/// </summary>
		private IEnumerator _materialAppear( List<GameObject> chainList , int combo , System.Action callback )
		{
			foreach ( GameObject chain in chainList )
			{
				chain.GetComponent<HexRenderer>().renderIcon( combo );
				yield return new WaitForSeconds( 0.05f );
			}
			yield return new WaitForSeconds( 0.8f );
			callback();
		}

		/// <summary>
		/// Converts the gauge's RectTransform position into a world point under Camera.main and
		/// uses it as the flight target.
		/// </summary>
		public void animationFromHex( Transform targetGaugeTransform , NatureType targetNatureType , GameObject hexObject , int amount , int combo )
		{
			Vector3 worldPosition = RectTransformUtility.WorldToScreenPoint( Camera.main , hexObject.transform.position );
			RectTransform rectTransform = targetGaugeTransform.GetComponent<RectTransform>();
			Vector3 t_position = Vector3.one;
			RectTransformUtility.ScreenPointToWorldPointInRectangle( rectTransform , rectTransform.position , Camera.main , out t_position );
			Transform parentTransform = transform;
			this.animation( hexObject , targetNatureType , amount , combo , t_position , targetGaugeTransform );
		}

		/// <summary>
		/// Takes an icon from the pool or instantiates the IconAnimation prefab under this manager,
		/// and picks the level 01 sprite for the nature's material. It then runs a sequence: pop to
		/// a size set by amount, fly to the gauge while shrinking back to 1, vanish, then hide and
		/// return to the pool.
		/// </summary>
		private void animation(
			GameObject hexObject ,
			NatureType targetNatureType ,
			int amount ,
			int combo ,
			Vector3 worldPosition ,
			Transform gaugeTransform
		)
		{
			// プレハブを複製
			GameObject iconObject = this.pooler.getGameObject();
			if( iconObject == null )
			{
				iconObject = GameObject.Instantiate( PrefabFinder.getPrefab( "Prefab/IconAnimation" ) );
				iconObject.transform.SetParent( this.transform , false );
			}
			int level = 1;
			Sprite sprite = SpriteFinder.getSprite( "Image/Cover/Building/nature_icon_" + MaterialLogic.convertMaterialIdToMaterialName( MaterialLogic.getMateriaMasterIdFromNatureType( targetNatureType ) ) + level.ToString( "00" ) );

			iconObject.GetComponent<IconAnimationRenderer>().show( amount , combo , sprite );

			iconObject.transform.position = hexObject.transform.position;
			iconObject.transform.localScale = Vector2.one;

			Vector2 start_pos = iconObject.transform.position;
			Vector2 end_pos = worldPosition;

			float iconScale = MaterialLogic.getMaterialIconScale( amount );

			Sequence sequence = DOTween.Sequence();
			sequence.Append( iconObject.transform.DOScale( iconScale , 0.3f ).SetEase( Ease.OutBack ) );
			sequence.Append( iconObject.transform.DOMove( end_pos , 0.5f ).SetEase( Ease.InBack ) );
			sequence.Join( iconObject.transform.DOScale( Vector2.one , 0.3f ) );
			sequence.Append( iconObject.transform.DOScale( Vector2.zero , 0.1f ) );
			sequence.OnComplete( () =>
			 {
				 iconObject.GetComponent<IconAnimationRenderer>().hide();
				 sequence.Kill();
				 this.pooler.addGameObject( iconObject );
			 } );
		}

		/// <summary>
		/// Gives origin × 1 for every combo, since cases 2 and 3 also end on 1.
		/// </summary>
		private float _getAnimationFirstScale( int combo , int order , float origin )
		{
			float baseScale = 1f;
			switch ( combo )
			{
				case 3:
					baseScale = 0.6f;
					baseScale = 1f;
					break;
				case 2:
					baseScale = 0.6f;
					baseScale = 1f;
					break;
			}
			baseScale = baseScale * origin;
			return baseScale;
		}

		/// <summary>
		/// Gives origin × 0.8 for every combo, since cases 2 and 3 also end on 0.8.
		/// </summary>
		private float _getAnimationFromScale( int combo , int order , float origin )
		{
			float baseScale = 0.8f;
			switch ( combo )
			{
				case 3:
					baseScale = 0.4f;
					baseScale = 0.8f;
					break;
				case 2:
					baseScale = 0.4f;
					baseScale = 0.8f;
					break;
			}
			baseScale = baseScale * origin;
			return baseScale;
		}

		/// <summary>
		/// order is made 1-based. Combo 3 puts icon 1 above, 2 lower right and 3 lower left; combo
		/// 2 puts 1 right and 2 left, each 0.5 units off. Any other combo or order returns
		/// startPos.
		/// </summary>
		private Vector2 _getAnimationSpreadPos( Vector2 startPos , int combo , int order )
		{
			float x_diff = 0f;
			float y_diff = 0f;
			float spread_value = 0f;
			order += 1;
			//multi animation
			if ( combo == 3 )
			{
				spread_value = 0.5f;
				switch ( order )
				{
					case 3:
						x_diff = spread_value * -1;
						y_diff = spread_value * -1;
						break;
					case 2:
						x_diff = spread_value * 1;
						y_diff = spread_value * -1;
						break;
					case 1:
						x_diff = 0f;
						y_diff = spread_value * 1;
						break;
				}
			}
			if ( combo == 2 )
			{
				spread_value = 0.5f;
				switch ( order )
				{
					case 2:
						x_diff = spread_value * -1;
						y_diff = 0f;
						break;
					case 1:
						x_diff = spread_value * 1;
						y_diff = 0f;
						break;
				}
			}
			return new Vector2( startPos.x + x_diff , startPos.y + y_diff );
		}

		/// <summary>
		/// Amounts of 10 or more shake for 0.025 s, 2–9 for 0.05 s, and below 2 for 0.15 s.
		/// </summary>
		private float _getHexShakeDuration( int amount )
		{
			if( amount >= 10 )
			{
				return 0.025f;
			}
			if ( amount >= 2 )
			{
				return 0.05f;
			}
			return 0.15f;

		}
	}
}
