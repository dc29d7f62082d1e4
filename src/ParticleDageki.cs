/*
 * Spawns num copies of ob_base at random points within radius of this object, one every time
 * seconds after an initial wait. It then destroys itself once the last spawned particle stops
 * playing. Each copy keeps its children at its own origin and passes its original scale down to
 * them.
 */
using UnityEngine;

public class ParticleDageki : MonoBehaviour
{
    public GameObject ob_base;
    [Tooltip("打撃の発生する範囲　半径")]
    public float radius = 40.0f;
    [Tooltip("打撃の発生間隔")]
    public float time = 0.1f;
    [Tooltip("打撃の数")]
    public int num = 5;

    public float wait = 0.2f;

    private Transform tra;
    private float countTime;
    private float countNum;

    ParticleSystem lastParticle;

	// Use this for initialization
	void Start ()
    {
        tra = transform;

        // Starting the counter at time makes the first copy appear on the first frame after the
        // wait.
        countTime = time;
    }
	
	// Update is called once per frame
	void Update ()
    {
        make();
    }

    void make()
    {

        wait -= Time.deltaTime;

        if (wait > 0.0f)
            return;


        countTime += Time.deltaTime;

        if (countTime >= time)
        {
            countTime = 0;

            countNum++;

            // After num spawns the counter keeps stepping each interval. The destroy check
            // therefore repeats every time seconds until lastParticle stops playing.
            if(countNum > num)
            {
                if (!lastParticle.isPlaying)
                {
                    Destroy(gameObject);
                }

                return;
            }

			GameObject ob = Instantiate(ob_base);
			ob.transform.SetParent(tra);
			ob.transform.localPosition = Random.insideUnitCircle * radius;

                Vector3 sc = ob.transform.localScale;
                ob.transform.localScale = Vector3.one;

                foreach (Transform child in ob.transform)
                {
                child.localPosition = Vector3.zero;
                child.localScale = sc;
                child.gameObject.SetActive(true);
                }

			ob.SetActive(true);

			lastParticle = ob.GetComponent<ParticleSystem>();
            
        }

    }
}
