/*
 * Scrolls a map RectTransform so that a route position from 0 to GameData.MAXSINDO is shown, by
 * placing the map at the negated, doubled point along the routePoint path. In MAO mode it steps
 * one position at a time toward the static targetSindo, starting each step when the last move has
 * ended. In ETC mode it heads to random positions at random speeds after random waits. Both modes
 * only queue a target through setMove, and move carries it out each frame.
 */
using UnityEngine;

public class MapWalk : MonoBehaviour {

	MyWork w;

	public RectTransform tra_map;
	public RectTransform[] routePoint;

	static int targetSindo = 0;
	int sindo;
	
	public enum Mode{
		MAO,		//targetSindoに移動する
		ETC,		//ランダムに移動する
	};
	Mode mode;

	public void init(Mode mode, int defaultSindo)
	{
		if (w == null)		w = gameObject.AddComponent<MyWork>();

		this.mode = mode;
		sindo = defaultSindo;
		
		if (this.mode == Mode.MAO)
		{
			setPos(sindo);
		}
		else
		{
			setPos(w.random(GameData.MAXSINDO));
		}
	}

	public static void setSindo(int sindo)
	{
		targetSindo = sindo;
	}


	// Use this for initialization
	void Start () {

		if (w == null)		w = gameObject.AddComponent<MyWork>();
	}
	
	// Update is called once per frame
	void Update () {
		maoWalk();
		etcWalk();

		move ();
	}
	



	public void setPos(int sindo)
	{
		tra_map.localPosition = makePos(sindo);
	}
	

	Vector2 makePos(int sindo)
	{
		// Each 20 positions make up one segment. For example, position 45 lies 25% of the way from
		// routePoint[1] to routePoint[2]. Exact multiples of 20 map to routePoint[sindo/20-1],
		// positions up to 20 map to routePoint[0], and positions past 500 return zero.
		int t = sindo / 20;
		if (t < 1) t = 0;
		if (sindo <= 20)
		{
			return routePoint[0].localPosition*-2;
		}
		
		int b = 0;
		for (int a=20; a<=500; a+=20)
		{
			if (sindo >= a-19 && sindo <= a)
			{
				if (sindo % 20 == 0)
				{
					return routePoint[t-1].localPosition * -2;
				}
				
				Vector2 point1 = routePoint[b-1].localPosition*2;
				Vector2 point2 = routePoint[b].localPosition*2;
				float len = Vector2.Distance(point1, point2);
				Vector2 pos = Vector2.MoveTowards(point1, point2, len * (sindo%20/20f));
				return pos * -1;
			}
			b++;
		}
		return Vector2.zero;
	}




	Vector2 maoWalk_targetPos = Vector2.zero;
	float maoWalk_speed = 10;
	void maoWalk()
	{
		if (mode != Mode.MAO)	return;
		
		if (sindo != targetSindo)
		{
			// A new step starts when the map has reached the last step target, or on the first
			// call, while maoWalk_targetPos is still zero.
			if ((Vector2)tra_map.localPosition == maoWalk_targetPos)
			{
				if (targetSindo > sindo)		sindo ++;
				else if (targetSindo < sindo)	sindo --;
				maoWalk_targetPos = makePos(sindo);
				setMove(maoWalk_targetPos, maoWalk_speed);
			}
			else if (maoWalk_targetPos == Vector2.zero)
			{
				if (targetSindo > sindo)		sindo ++;
				else if (targetSindo < sindo)	sindo --;
				maoWalk_targetPos = makePos(sindo);
				setMove(maoWalk_targetPos, maoWalk_speed);
			}
		}
	}
	float etcWalk_timeC, etcWalk_time;
	void etcWalk()
	{
		if (mode != Mode.ETC)	return;
		
		if (etcWalk_timeC >= etcWalk_time)
		{
			etcWalk_timeC = 0;
			etcWalk_time = 3 + w.random(20);
			setMove(makePos(w.random(GameData.MAXSINDO)), 10+w.random(90));
		}
		etcWalk_timeC += Time.deltaTime;
	}
	Vector2 move_targetPos;
	float move_speed;
	bool moveon = false;
	void setMove(Vector2 v, float speed)
	{
		move_targetPos = v;
		move_speed = speed;
		moveon = true;
	}
	void move()
	{
		if (!moveon)	return;

		if ((Vector2)tra_map.localPosition != move_targetPos)
		{
			tra_map.localPosition = Vector2.MoveTowards(tra_map.localPosition, move_targetPos, move_speed*Time.deltaTime*2);
		}
		else
		{
			moveon = false;
		}
	}
}
