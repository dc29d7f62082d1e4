/*
 * Spawns copies of a template object at random each frame, choosing the template by battle mode.
 * Each copy takes the base object's parent and scale, and lands at its local position shifted on x
 * and y by up to the two marker objects' local coordinates either way. MyWork is added lazily, so
 * setVolume works even before Start.
 */
using UnityEngine;

namespace Battle
{
	public class Bom : MonoBehaviour
	{
		MyWork w;
		public GameObject bom_base;
		public GameObject bom_base_aoryu;
		public GameObject pos_x;
		public GameObject pos_y;

		/// <summary>
		/// Chance passed to w.kakuritu each frame; setVolume sets it to 10 for FEW or 30 for MANY.
		/// </summary>
		int per = 10;

		Battle.Mode mode =Battle.Mode.DAIMAO;

		public enum Volume
		{
			FEW,MANY	
		}

		// Use this for initialization
		void Start ()
		{
			initTool();	
		}
		
		// Update is called once per frame
		void Update ()
		{
			make();	
		}

		void initTool()
		{
			if(w==null)
			{
				w = gameObject.AddComponent<MyWork>();
			}
		}

		public void setMode(Battle.Mode mode)
		{
			this.mode = mode;
		}

		public void setVolume(Bom.Volume vol)
		{
			initTool();
			int[] era = new int[]{
				10,30
			};
			// The enum value is the index into era: FEW is 0 and gives 10, MANY is 1 and gives 30.
			per = era[(int)vol];
		}

		void make()
		{
			if(!w.kakuritu(per))
			{
				return;
			}

			GameObject ob_obj = null;

			if(this.mode ==Battle.Mode.DAIMAO )
			{
				ob_obj= GameObject.Instantiate(bom_base);
			}
			else if(this.mode == Battle.Mode.AORYU )
			{
				ob_obj= GameObject.Instantiate(bom_base_aoryu);
			}

			ob_obj.transform.SetParent(bom_base.transform.parent);
			ob_obj.transform.localScale = bom_base.transform.localScale;

			Vector3 pos = bom_base.transform.localPosition;
			// Example: with pos_x at local x 100, the copy lands anywhere from 100 left to 100
			// right of the base.
			pos.x += Random.Range(- pos_x.transform.localPosition.x,
				pos_x.transform.localPosition.x);
			pos.y += Random.Range(- pos_y.transform.localPosition.y,
			                     pos_y.transform.localPosition.y);

			ob_obj.transform.localPosition = pos;


			ob_obj.SetActive(true);




		}


	}
}
