/*
 * Controls one map tile: an optional sprite animation advanced in Update, an HP gauge and boss
 * mark for enemy tiles, Animator effects for damage, attack and death, and a set of "up" markers
 * shown by count. The map creates these tiles and calls initTileAnime or initEnemy before using
 * the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniDungeonMapTipCtr : MonoBehaviour
{
    public GameObject ob_hpbar;
    public Gauge gauge;
    public GameObject ob_boss;

    public Animator anime;

    public GameObject[] obs_up;

    public Image img_self;
    Sprite[] sprites_anime;
    float anime_timeC;
    int anime_c;
    bool anime_on;
    float anime_time = 0.25f;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        animeLoop();
    }

    public void initTileAnime(Sprite[] sprites)
    {
        // Frame 0 is assumed to be on screen already, because the first step shows index 1.
        sprites_anime = sprites;
        anime_on = true;
    }

    public void initEnemy(int hp, int hpmax,bool boss)
    {
        ob_hpbar.SetActive(true);
        gauge.setInit(hpmax, hp);
        if (boss)
        {
            ob_boss.SetActive(true);
        }
    }

    public void addHp(int x)
    {
        gauge.addNum(x);
    }

    public void efDamage()
    {
        anime.SetTrigger("damage");
    }

    public void efAttack()
    {
        anime.SetTrigger("attack");
    }

    public void efDead()
    {
        anime.SetBool("dead", true);
    }

    public void efNoDead()
    {
        anime.SetBool("dead", false);
    }

    void animeLoop()
    {
        if (!anime_on)
        {
            return;
        }

        anime_timeC += Time.deltaTime;
        // Every 0.25 seconds the frame advances and wraps. With three sprites the order is 1, 2,
        // 0, 1 and so on.
        if (anime_timeC >= anime_time)
        {
            anime_timeC = 0f;
            anime_c++;
            if (anime_c >= sprites_anime.Length)
            {
                anime_c = 0;
            }

            img_self.sprite = sprites_anime[anime_c];
        }
    }

    /// <summary>
    /// Shows the first num markers, so num must not exceed the length of obs_up. Markers already
    /// showing beyond num stay on until efUpOff hides them all.
    /// </summary>
    public void efUpOn(int num)
    {
        for (int a = 0; a < num; a++)
        {
            obs_up[a].SetActive(true);
        }
    }

    public void efUpOff()
    {
        for (int a = 0; a < obs_up.Length; a++)
        {
            obs_up[a].SetActive(false);
        }
    }
}
