/*
 * Animates img together with num's digit images: it fades them in to 0.95 alpha over 0.15 seconds,
 * then moves them up 200 units per second for one second while fading them out, and then destroys
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LviconEf : MonoBehaviour {
    public MyUIImageNum num;

    public Image img;
    float a = 0f;
    float timeC, timeT;
    int scene = 0;
    Transform tra;
    bool initOK;

    float maxAlpha = 0.95f;

    // Use this for initialization
    void Start () {
        tra = transform;
        timeT = 0.15f;

        // Falls back to showing 1 when nothing called init(x) before Start.
        if(!initOK)init();

        setAlpha(0f);
    }

    // Update is called once per frame
    void Update () {
	    if(scene==0){
            setAlpha(maxAlpha * timeC / timeT);
            if(timeC>=timeT){
                setAlpha(maxAlpha);
                timeC=0;
                timeT=1.0f;
                scene+=2;
            }
        }else if(scene==2){
            tra.Translate(new Vector3(0,200.0f*Time.deltaTime,0));

            if(timeC<timeT/2){
                // The first half fades slowly and the second half linearly: at timeC 0.25 alpha is
                // about 0.89, just under 0.5 it is about 0.83, and at 0.5 it drops to 0.475.
                setAlpha(maxAlpha-(maxAlpha*timeC/timeT/4.0f));
            }else{
                setAlpha(maxAlpha-(maxAlpha*timeC/timeT));
            }
            
            if(timeC>=timeT){
                timeC=0;
                timeT=0;
                scene++;
            }
        }else if(scene==3){
            Destroy(gameObject);
        }
        // Time is added after the checks, so the first frame draws alpha 0.
        timeC+=Time.deltaTime;
	}

    void setAlpha(float aa){
            Color c = img.color;
            c.a = aa;
            img.color = c;

        for(int i=0; i<num.makeImages.Length; i++){
            // Stops at the first empty entry.
            if(num.makeImages[i]==null)break;

            Color cc = num.makeImages[i].color;
            cc.a = aa;
            num.makeImages[i].color = cc;
        }
    }

    void init(){
        init(1);
    }

    public void init(int x){
        num.init();
        num.setNum(x);
        
        initOK = true;
    }
}
