using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
	public class FaceIconSkillIcon : MonoBehaviour
	{
		public Sprite[] sprite;
		public Image img;

		// Use this for initialization
		void Start ()
		{

		}
		
		// Update is called once per frame
		void Update ()
		{

		}

		public void init(int iconIndex)
		{
			img.sprite = sprite[iconIndex];
		}
	}
}
