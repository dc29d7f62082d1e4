/*
 * Cycles the sprites loaded from one Resources path on this object's Image, one frame every
 * frameTime seconds. init can be called before Start to pick another path. initOK then stops Start
 * from loading spriteName over it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageEffectAnime : MonoBehaviour
{
    public string spriteName = "img/BadState_Poison";
    public float frameTime = 0.2f;

    private Sprite[] sprites;
    private Image baseImage;
    private float time = 0.0f;
    private int animeC;
    private bool initOK = false;


    // Use this for initialization
    void Start ()
    {
        if (initOK)
            return;

        init(spriteName);
    }

    public void init(string spritename)
    {
        initOK = true;

        spriteName = spritename;

        sprites = Resources.LoadAll<Sprite>(spriteName);

        baseImage = transform.GetComponent<Image>();

        // The path must yield at least one sprite, and the image is sized to the first one.
        baseImage.sprite = sprites[0];
        baseImage.SetNativeSize();

        animeC = 0;

        time = 0.0f;
    }
	
	// Update is called once per frame
	void Update ()
    {
        time += Time.deltaTime;

        if (time >= frameTime)
        {
            time = 0.0f;

            baseImage.sprite = sprites[animeC];

            animeC++;
            if(animeC >= sprites.GetLength(0))
            {
                animeC = 0;
            }
        }
	}
}
