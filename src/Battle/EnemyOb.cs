/*
 * Drives an enemy's on-screen view in battle: the HP gauge, animator triggers, two status icons
 * and a repeating tail effect. Once maoTailManyStart sets the flag, Update counts a timer down and
 * fires the "tale_many" trigger each time it runs out, then waits again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
	public class EnemyOb : MonoBehaviour
	{
		MyWork w;
		// Use this for initialization
		public RectTransform rect_pos;
		public GameObject ob_hp;
		public Gauge gauge_hp;
		public Animator animator;
		public int summon_pos_index = -1;
		public AbnormalIcon abnormalIcon;
		public AbnormalIcon abnormalIcon2;

		public Image img_summon;

		void Start ()
		{
			w = new MyWork();
		}
		
		// Update is called once per frame
		void Update ()
		{
			maoEfTailManyLoop();
		}

		public void init(int maxhp)
		{
			// Current and max both start at maxhp, so the gauge begins full.
			gauge_hp.setInit(maxhp,maxhp);
		}

		public Vector2 getPos()
		{
			return rect_pos.position;
		}

		public void setHp(int x)
		{
			gauge_hp.setNum(x);
		}

		public void onHpGauge()
		{
			ob_hp.SetActive(true);
		}

		public void offHpGauge()
		{
			ob_hp.SetActive(false);
		}

		public void efDamage()
		{
			animator.SetTrigger("damage");
		}

		public void efAttack()
		{
			if(!w.isAnimatorState(animator,"Base Layer.attack"))
			{
				return;
			}
			animator.SetTrigger("attack");
		}

		public void ef(string name)
		{
			animator.SetTrigger(name);
		}

		public void setAbnormal(Battle.CharaD.Abnormal ab)
		{
			abnormalIcon.setIcon(ab);
		}
		public void offAbnormal()
		{
			abnormalIcon.offIcon();
		}
		public void setAbnormal2(Battle.CharaD.Abnormal2 ab)
		{
			abnormalIcon2.setIcon(ab);
		}
		public void offAbnormal2()
		{
			abnormalIcon2.offIcon();
		}
		public void maoWingOpen()
		{
			animator.SetBool("wing_open",true);
		}

		public void maoTailManyStart()
		{
			maoEfTailMany_on = true;
		}

		bool maoEfTailMany_on;
		/// <summary>
		/// Seconds left before the next tail trigger; it starts at 0, so the first trigger fires on
		/// the first frame after maoTailManyStart.
		/// </summary>
		float maoEfTailMany_c;

		void maoEfTailManyLoop()
		{
			if(!maoEfTailMany_on)
			{
				return;
			}
			maoEfTailMany_c-=Time.deltaTime;
			if(maoEfTailMany_c<=0)
			{
				// This is the integer overload of Random.Range, so the wait is a whole number from
				// 3 to 9 seconds.
				maoEfTailMany_c=Random.Range(3,10);
				maoEfTailMany();
			}
		}

		public void maoEfTailMany()
		{
			animator.SetTrigger("tale_many");
		}
		
	}
}
