/*
 * Talks to the game server's PHP scripts by POSTing WWWForm fields and keeping only the latest
 * reply. Each request method first runs a gate that records any refusal reason in notinvoke:
 * notInvokeLogin for the two login calls, notInvoke for the rest. It then clears the stored reply
 * and posts baseid, basep, usually userid and passCode, and a mode field. Callers poll checkEnd
 * every frame until it returns something other than NONE, then read the reply through getDownData
 * or getDownDataText. loginAndNewLoop is a step machine the caller drives repeatedly until
 * isEndLoginAndNew reports completion; it creates or restores an account, logs in and sets
 * loginOK.
 */
using UnityEngine;

public class CGIctr {

    MyWork w;

    GameData gd;



    string cgiUrl = "https://game.example/unity/mobile/newgacha/";

    string gameID = "GAME_ID_PLACEHOLDER";
    string gamePass = "GAME_PASS_PLACEHOLDER";




    /// <summary>
    /// Refusal reason from the last gate check; checkEnd returns it before anything else, and it
    /// starts as NONE.
    /// </summary>
    Result notinvoke;


    /// <summary>
    /// Last reply as parsed Json and as raw text; every request shares these, so each new request
    /// discards the previous reply.
    /// </summary>
    Json stockJson;
    string stockText = string.Empty;


    /// <summary>
    /// File name given to w.getDPathCache for the stored copy of the account id and pass.
    /// </summary>
    public string securityUserPath = "temp12576.dat";

    /// <summary>
    /// Current step of loginAndNewLoop: 0, 1, 2 or 3, or 999 once finished.
    /// </summary>
    int loginAndNew_s;
    bool loginAndNew_end;

    /// <summary>
    /// Static, and set only when the login step succeeds; until then notInvoke and notNetworkAndEtc
    /// refuse every non-login request.
    /// </summary>
    public static bool loginOK = false;


    /// <summary>
    /// Must run before any other method, since they all dereference w and gd.
    /// </summary>
    public void init(GameData gd){
        w = new MyWork();
        this.gd = gd;
    }

    public Result checkEnd(){
        return checkEnd(false);
    }

    /// <summary>
    /// Checks run in this order: stored refusal, then ban and network (plus loginOK unless loginn
    /// is true), then whether the transfer finished or failed. The login steps pass true because
    /// loginOK is not yet set at that point.
    /// </summary>
    public Result checkEnd(bool loginn){
        if(notinvoke != Result.NONE){
            return notinvoke;
        }


        if(loginn){
            if(notNetworkAndEtcLogin() != Result.NONE){
                return notNetworkAndEtcLogin();
            }
        }else{
            if(notNetworkAndEtc() != Result.NONE){
                return notNetworkAndEtc();
            }
        }


        if(w.wwwIsEnd()){
            
            getWWW();

            // A reply whose id is 2 marks the save as network-banned and saves it, so every later
            // gate check returns BAN.
            if(stockJson.getInt("id") == 2){
                gd.sd.networkBan = true;
                gd.save();

                return Result.BAN;
            }


            return Result.OK;
        }else if(w.wwwIsError()){

            return Result.ERROR;
        }

        return Result.NONE;
    }


    public Json getDownData(){
        return stockJson;
    }

    public string getDownDataText(){
        return stockText;
    }


    /// <summary>
    /// Serialized with LitJson for the cached account file.
    /// </summary>
    public class SecurityUser {
        public string userid = string.Empty;
        public string userp = string.Empty;
    }

    /// <summary>
    /// Step 0 picks a path: a saved id or pass, or a readable cache file, jumps to step 2;
    /// otherwise step 1 waits for a new account. On a first launch, step 0 sends loginNew, step 1
    /// stores the returned id and pass, step 2 sends login, and step 3 stores passCode and sets
    /// loginOK. Every outcome ends at 999 with loginAndNew_end set.
    /// </summary>
    public void loginAndNewLoop(){

        switch(loginAndNew_s){
        case 000:

            // In debug builds no request is made and loginOK stays false.
            if(GameData.DEBUG){
                //何もしない。

                loginAndNew_s = 999;
                loginAndNew_end = true;
            }else{


                // Either field being longer than one character counts as an existing account.
                if((gd.sd.userID != null && gd.sd.userID.Length>1) || (gd.sd.userPass != null && gd.sd.userPass.Length>1)){
                    //ログイン済み
                    loginAndNew_s = 002;
                    return;
                }

                // Restores the id and pass from the cache file into the save data, skipping
                // account creation.
                if(w.isDFile(w.getDPathCache(securityUserPath))){
                    // The file text goes through w.hukugo with the key and IV from w.getSetAngoKey
                    // and w.getSetAngoIV, then through w.trimSuper, before LitJson parses it.
                    string temp = w.hukugo(w.loadD(w.getDPathCache(securityUserPath)), w.getSetAngoKey(), w.getSetAngoIV());
                    temp = w.trimSuper(temp);
                    SecurityUser securityUser = LitJson.JsonMapper.ToObject<SecurityUser>(temp);

                    gd.sd.userID = securityUser.userid;
                    gd.sd.userPass = securityUser.userp;

                    gd.save();
                    loginAndNew_s = 002;

                }else{
                    //はじめて。

                    loginNew();

                    loginAndNew_s++;
                }
            }
            break;





        case 001:
            Result ro = checkEnd(true);

            if(ro != Result.NONE){
                // Stores the new id and pass both in the save data and, via w.ango with the same
                // key and IV, in the cache file that step 0 reads back.
                if(ro == Result.OK){
                    Json loginJson = getDownData();

                    gd.sd.userID = loginJson.getStr("userid");
                    gd.sd.userPass = loginJson.getStr("userp");
                    gd.save();


                    SecurityUser securityUser = new SecurityUser();
                    securityUser.userid = loginJson.getStr("userid");
                    securityUser.userp = loginJson.getStr("userp");
                    string temp = LitJson.JsonMapper.ToJson(securityUser);
                    w.saveD(w.getDPathCache(securityUserPath), w.ango(temp, w.getSetAngoKey(), w.getSetAngoIV()));

                    loginAndNew_s++;
                }else {
                    // Any result other than OK, including ERROR, BAN or NOTNETWORK, ends the
                    // sequence without logging in.
                    loginAndNew_s = 999;
                    loginAndNew_end = true;
                }

            }




            break;



        case 002:
            login();
            loginAndNew_s++;
            break;


        case 003:
            ro = checkEnd(true);

            if(ro != Result.NONE){
                if(ro == Result.OK){
                    Json startJson = getDownData();

                    // passCode is sent as the code field by every later request.
                    gd.passCode = startJson.getStr("code");


                    loginOK = true;
                }

                
                // Also reached on failure, so the sequence ends as soon as the login reply
                // settles; on failure loginOK keeps its earlier value.
                loginAndNew_s = 999;
                loginAndNew_end = true;
            }


            break;



        }


    }


    /// <summary>
    /// Returns true only once per completed sequence and resets the step to 0 so that
    /// loginAndNewLoop can run again.
    /// </summary>
    public bool isEndLoginAndNew(){
        if(loginAndNew_end){
            loginAndNew_end = false;
            loginAndNew_s = 000;
            return true;
        }else{
            return false;
        }
    }

    public void loginNew(){
        // notInvokeLogin skips the loginOK gate, since the login calls are what set it.
        if(notInvokeLogin())return;
        initInvoke();


        WWWForm wf = new WWWForm();


        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        // mode new sends no userid; the reply supplies userid and userp.
        wf.AddField("mode", "new");

        w.www((cgiUrl + "login.php"), wf);
    }

    public void login(){
        if(notInvokeLogin())return;
        initInvoke();


        WWWForm wf = new WWWForm();


        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);


        wf.AddField("userid", gd.sd.userID);
        wf.AddField("userp", gd.sd.userPass);

        wf.AddField("mode", "login");


        w.www((cgiUrl + "login.php"), wf);
    }

    public void nameEntry(string name){
        if(notInvoke()) return;

        initInvoke();




        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "new");
        wf.AddField("name", name);

        w.www((cgiUrl + "name.php"), wf);
    }

    public void netbattleDeckEntry(string deckdata, int deckPower){
        if(notInvoke()) return;

        initInvoke();




        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "add");

        wf.AddField("deck", deckdata);

        wf.AddField("deckp", deckPower);


        w.www((cgiUrl + "netbattle.php"), wf);
    }

    public void netbattleMatching(int matchType, int deckPower){
        if(notInvoke()) return;

        initInvoke();


        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "match");

        wf.AddField("type", matchType);

        wf.AddField("deckp", deckPower);


        w.www((cgiUrl + "netbattle.php"), wf);
    }

    public enum WinInfo {
        WIN,
        LOSE,
        DRAW,
        ESCAPE
    }
    public void netbattleEndCall(WinInfo wininfo, int rankingpoint){
        if(notInvoke()) return;

        initInvoke();


        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "end");

        // The enum is sent as its position: WIN 0, LOSE 1, DRAW 2, ESCAPE 3.
        wf.AddField("win", (int)wininfo);

        wf.AddField("rp", rankingpoint);


        w.www((cgiUrl + "netbattle.php"), wf);
    }


    public void rankingScoreAdd(){
        if(notInvoke()) return;

        initInvoke();




        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "add");

        w.www((cgiUrl + "ranking.php"), wf);
    }


    public void rankingInfoGet(int topx){
        if(notInvoke()) return;

        initInvoke();




        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "ranking");

        wf.AddField("topx", topx);

        w.www((cgiUrl + "ranking.php"), wf);
    }


    public void bugreportListGet(){
        if(notInvoke()) return;

        initInvoke();



        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "get");

        wf.AddField("ver", gd.sd.bugreportListVer);

        w.www((cgiUrl + "bugreport.php"), wf);
    }

    public void bugreportReportSend(int userReportID, int bugID, int reportID, string saveData, string title, string text){
        if(notInvoke()) return;

        initInvoke();



        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "report");
        wf.AddField("repoida", userReportID);

        wf.AddField("bugid", bugID);
        wf.AddField("repoid", reportID);

        wf.AddField("data", saveData);
        wf.AddField("title", title);
        wf.AddField("text", text);

        w.www((cgiUrl + "bugreport.php"), wf);
    }

    public void bugreportButton(int bugID){
        if(notInvoke()) return;

        initInvoke();



        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "button");

        wf.AddField("bugid", bugID);

        w.www((cgiUrl + "bugreport.php"), wf);
    }

    public void infoCheck(){
        if(notInvoke()) return;

        initInvoke();




        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "check");

        wf.AddField("infoid", gd.sd.infoListVer);

        w.www((cgiUrl + "info.php"), wf);
    }




    public void temp(){
        if(notInvoke()) return;

        initInvoke();




        WWWForm wf = new WWWForm();

        //公開鍵
        wf.AddField("baseid", gameID);
        wf.AddField("basep", gamePass);

        wf.AddField("userid", gd.sd.userID);
        wf.AddField("code", gd.passCode);

        wf.AddField("mode", "new");

        wf.AddField(string.Empty, string.Empty);


        w.www((cgiUrl), wf);
    }




    /// <summary>
    /// NONE means the request is still waiting or, when stored in notinvoke, that there is no
    /// refusal.
    /// </summary>
    public enum Result {
        NONE,
        OK,
        ERROR,

        NOTNETWORK,
        NOTLOGIN,
        BAN
    }

    /// <summary>
    /// Clears the previous reply so that getDownData returns null until checkEnd stores the new
    /// one.
    /// </summary>
    void initInvoke(){
        stockJson = null;
        stockText = string.Empty;
    }

    /// <summary>
    /// Checks network before ban; resetting notinvoke to NONE on success clears a refusal left by
    /// an earlier call.
    /// </summary>
    bool notInvokeLogin(){
        if(!w.isNet()){
            notinvoke = Result.NOTNETWORK;
            return true;
        }

        if(gd.sd.networkBan){
            notinvoke = Result.BAN;
            return true;
        }

        notinvoke = Result.NONE;
        return false;
    }

    /// <summary>
    /// Same checks as notInvokeLogin, plus the loginOK requirement.
    /// </summary>
    bool notInvoke(){
        if(!w.isNet()){
            notinvoke = Result.NOTNETWORK;
            return true;
        }

        if(gd.sd.networkBan){
            notinvoke = Result.BAN;
            return true;
        }


        if(!loginOK){
            notinvoke = Result.NOTLOGIN;
            return true;
        }


        notinvoke = Result.NONE;
        return false;
    }

    /// <summary>
    /// Checks ban before network, so a banned save that is offline reports BAN.
    /// </summary>
    Result notNetworkAndEtcLogin(){
        if(gd.sd.networkBan){
            return Result.BAN;
        }

        if(!w.isNet()){
            return Result.NOTNETWORK;
        }

        return Result.NONE;
    }

    Result notNetworkAndEtc(){
        if(gd.sd.networkBan){
            return Result.BAN;
        }


        if(!w.isNet()){
            return Result.NOTNETWORK;
        }


        if(!loginOK){
            return Result.NOTLOGIN;
        }


        return Result.NONE;
    }

    /// <summary>
    /// Runs once the transfer ends and parses the raw text into stockJson.
    /// </summary>
    void getWWW(){
        stockText = w.wwwGetText();
        stockJson = new Json(stockText);
    }

}
