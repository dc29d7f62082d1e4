using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ranking client. At start it asks for a ranking name once, logs in through CGIctr and registers
/// the name; afterwards it posts scores and fetches the lists, polled through checkEnd like CGIctr.
/// </summary>
public class SimpleRanking {

    MyWork w;
    GameData gd;
    SimpleRankingData rankData;
    Canvas canvas;

    CGIctr cgi;

    string cgiUrl = "https://game.example/unity/mobile/newgacha/";

    Json stockJson;
    bool notinvoke;

    int first_s;
    bool first_end;
    bool first_entry;
    GameObject ob_name;
    bool name_ok;

    public enum Result {
        WAIT,
        OK,
        ERROR
    }

    public void init(GameData gd, SimpleRankingData rankData, Canvas canvas){
        w = new MyWork();
        this.gd = gd;
        this.rankData = rankData;
        this.canvas = canvas;
    }

    public void firstStart(){
        cgi = new CGIctr();
        cgi.init(gd);

        // The name goes to the server when it is new, or when the account is made (or restored)
        // this time, so a name typed while offline is registered at a later start.
        first_entry = rankData.userName.Length == 0 || string.IsNullOrEmpty(gd.sd.userID);
        first_s = 0;
        first_end = false;
    }

    public bool isFirstEnd(){
        return first_end;
    }

    /// <summary>
    /// 0 opens the name entry if there is no name yet, 1 waits for OK with a name, 2 logs in (making
    /// the account the first time), 3 waits for the name registration.
    /// </summary>
    public void firstLoop(){

        switch(first_s){
        case 0:
            if(rankData.userName.Length > 0){
                first_s = 2;
                return;
            }

            ob_name = (GameObject)Object.Instantiate(w.loadR("Prefabs/NameEntry"));
            ob_name.transform.SetParent(canvas.transform);
            ob_name.transform.localPosition = Vector3.zero;
            ob_name.transform.localScale = Vector3.one;
            ob_name.SetActive(true);
            ob_name.transform.Find("OK").GetComponent<Button>().onClick.AddListener(() => { name_ok = true; });
            first_s++;
            break;

        case 1:
            if(!name_ok) return;
            name_ok = false;

            string name = ob_name.transform.Find("InputField").GetComponent<InputField>().text.Trim();
            if(name.Length == 0) return;

            // Kept at once, so a start without the server does not ask again.
            rankData.userName = name;
            gd.save();
            Object.Destroy(ob_name);
            first_s++;
            break;

        case 2:
            cgi.loginAndNewLoop();

            if(cgi.isEndLoginAndNew()){
                if(first_entry && CGIctr.loginOK){
                    cgi.nameEntry(rankData.userName);
                    first_s++;
                }else{
                    first_end = true;
                }
            }
            break;

        case 3:
            if(cgi.checkEnd() != CGIctr.Result.NONE){
                first_end = true;
            }
            break;
        }
    }

    public void rankingScoreAdd(int idx, int score, int score2, SaveData sd){
        WWWForm wf = initForm("add", idx);
        wf.AddField("score", score);
        wf.AddField("chara", score2);
        wf.AddField("mao", sd.kill_mao_num);
        wf.AddField("daimao", sd.kill_daimao_num);
        wf.AddField("aoryu", sd.kill_aoryu_num);
        send(wf);
    }

    /// <summary>
    /// Asks for the rows of ranks from..to; the reply has "top" (one row a line, fields by tab) and
    /// "num".
    /// </summary>
    public void rankingInfoGet(int idx, int from, int to){
        WWWForm wf = initForm("ranking", idx);
        wf.AddField("from", from);
        wf.AddField("to", to);
        send(wf);
    }

    /// <summary>
    /// Asks whether today's rank reward may be paid; the reply's "rankresultok" is 0 when it may.
    /// </summary>
    public void rankingCheckResult(){
        send(initForm("result", 0));
    }

    WWWForm initForm(string mode, int idx){
        WWWForm wf = new WWWForm();
        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);
        wf.AddField("mode", mode);
        wf.AddField("idx", idx);
        return wf;
    }

    void send(WWWForm wf){
        stockJson = null;

        // Like CGIctr, nothing is sent without a login or when banned; checkEnd then answers ERROR.
        notinvoke = !CGIctr.loginOK || gd.sd.networkBan;
        if(notinvoke) return;

        w.www(cgiUrl + "ranking.php", wf);
    }

    public Result checkEnd(){
        if(notinvoke) return Result.ERROR;

        if(w.wwwIsEnd()){
            stockJson = new Json(w.wwwGetText());

            if(stockJson.getInt("id") == 2){
                gd.sd.networkBan = true;
                gd.save();
                return Result.ERROR;
            }
            return Result.OK;
        }else if(w.wwwIsError()){
            return Result.ERROR;
        }
        return Result.WAIT;
    }

    public Json getDownData(){
        return stockJson;
    }

}
