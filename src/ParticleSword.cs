/*
 * Moves this object along its local back axis after a wait and snaps it back to its start position
 * slice_num times over time seconds. After time seconds it destroys itself.
 */
using UnityEngine;

public class ParticleSword : MonoBehaviour
{
    public float wait = 0.2f;
    public float speed = 10;
    public float time = 1.0f;
    public int slice_num = 1;

    private Transform tra;
    private float timeC;

    private Vector3 base_pos;

    private float timeC_num;

	// Use this for initialization
	void Start ()
    {
        tra = transform;
        base_pos = tra.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        move();
    }

    void move()
    {
        wait -= Time.deltaTime;

        if (wait > 0.0f)
            return;

        timeC_num += Time.deltaTime;

        if(timeC_num >= time / slice_num)
        {
            timeC_num = 0;

            tra.position = base_pos;
        }


        // Speed is multiplied by slice_num so each shorter pass covers the same distance. With
        // time 1 and slice_num 2, each 0.5 second pass travels speed units.
        tra.Translate(-Vector3.forward * speed * Time.deltaTime * slice_num);



        timeC += Time.deltaTime;
        if(timeC >= time)
        {
            Destroy(gameObject);
            return;
        }
    }

    
}
