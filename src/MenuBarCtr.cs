/*
 * Runs a menu panel through a fade-in, wait and fade-out cycle and routes its buttons to game
 * scenes. changeScene only records a request. The next Update first runs taskScene for the current
 * scene and then lets initScene apply the change. inTask and outTask wait for the fade components
 * added to ob_menu to compare equal to null: in_ef then leads to WAIT and out_ef to off. Each
 * feature button plays a sound, checks its unlock, switches GameMain's scene and marks the feature
 * as seen.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuBarCtr : MonoBehaviour {

	MyWork w;
	GameData gd;
	
	public GameObject ob_menu;
	public RectTransform rtra_menubase;
	enum Scene{
		NONE,
		IN,
		WAIT,
		OUT
	};
	Scene scene = Scene.NONE;
	Scene nextScene = Scene.NONE;
	public MenuIconCtr[] icons;
	CanvasGroup canvasG;
	MyWork.ClickMethod returnHome;
	GameMain gameCtr;
	
	void Start () {
		// The panel starts fully transparent. inInit sets alpha to 1, and off sets it back to 0.
		canvasG = gameObject.AddComponent<CanvasGroup>();
		canvasG.alpha = 0;
		gd = GameObject.Find("GameData").GetComponent<GameData>();
		w = gameObject.AddComponent<MyWork>();
		gameCtr = GameObject.Find("GameCtr").GetComponent<GameMain>();
	}
	
	void Update () {

		taskScene();
		initScene();
		upShowLoop();
	}



	void changeScene(Scene scene)
	{
		nextScene = scene;
	}
	void initScene()
	{
		// The matching init runs once per change, and NONE and WAIT have no init step.
		if (scene == nextScene)		return;
		scene = nextScene;
		
		switch (scene)
		{
		case Scene.IN:	inInit();	break;
		case Scene.WAIT:break;
		case Scene.OUT:	outInit();	break;
		}
	}
	void taskScene()
	{
		switch (scene)
		{
		case Scene.IN:		inTask();	break;
		case Scene.WAIT:	break;
		case Scene.OUT:		outTask();	break;
		}
	}


	GOEffectFadeInThinToNormal in_ef;
	GOEffectFadeOutNormalToThin out_ef;
	void inInit()
	{
		in_ef = ob_menu.AddComponent<GOEffectFadeInThinToNormal>();
		in_ef.time = 0.2f;
		canvasG.alpha = 1;
		upShow();
	}
	void inTask()
	{
		if (in_ef == null)
		{
			changeScene(Scene.WAIT);
		}
	}
	void outInit()
	{
		out_ef = ob_menu.AddComponent<GOEffectFadeOutNormalToThin>();
		out_ef.time = 0.2f;
	}
	void outTask()
	{
		if (out_ef == null)
		{
			off ();
		}
	}

	
	public void on(MyWork.ClickMethod click)
	{
		changeScene(Scene.IN);
		
		gameObject.SetActive(true);
		
		ob_menu.transform.localScale = Vector3.one;
		rtra_menubase.localPosition = new Vector3(-270, 0, 0);
		
		
		// tapEnd calls returnHome, so on must supply it before a tap can close the panel.
		returnHome = click;
	}	
	public void off()
	{
		changeScene(Scene.NONE);
		canvasG.alpha = 0;
		gameObject.SetActive(false);
	}	

	public void tapEnd()
	{
		// Taps are ignored until the fade-in has finished, so the panel cannot be closed during
		// its animation or closed twice.
		if (scene != Scene.WAIT)	return;
		gd.seCancel();
		changeScene(Scene.OUT);
		returnHome();
	}

	public void buttonTower()
	{
		gd.seOK();
		// The OK sound plays before the checks, so a locked, cleared or blocked button still
		// sounds but does nothing.
		if (!gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME1))	return;
		if (gd.sd.minib_clear)		return;

		// minigameHp0 both checks and shows the notice. It returns true when the brave is dead,
		// and then the minigame is not entered.
		if (minigameHp0())		return;

		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.MINIBATTLE);
		tapButtonFirst(MenuIconCtr.Type.TOWER);
		BottomBar.Ctr.setText("魔物を倒しまくって塔の最上階を目指せ！", "Let's challenge top floor of tower by kill monsters!");
	}
	public void buttonCave()
	{
		gd.seOK();
		if (!gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME2))	return;
		if (gd.sd.minid_clear)		return;
		
		if (minigameHp0())		return;
		
		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.MINIDUNGEON);
		tapButtonFirst(MenuIconCtr.Type.CAVE);
		BottomBar.Ctr.setText("魔物を仲間にしながら、洞窟の最下層を目指せ！", "Let's challenge lowest layer of cave by add monster to your party!");
	}
	public void buttonPub()
	{
		gd.seOK();
		if (!gd.isUnlockFunction(SaveData.UnlockFunction.MINIGAME3))	return;
		if (gd.sd.minic_clear)		return;
		
		if (minigameHp0())		return;
		
		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.MINICARD);
		tapButtonFirst(MenuIconCtr.Type.PUB);
		BottomBar.Ctr.setText("カードゲームで目指せ１００人抜き！", "Let's play card game and win in 100 people!");
	}
	public void buttonShop()
	{
		gd.seOK();
		if (!gd.isUnlockFunction(SaveData.UnlockFunction.SHOP))	return;

		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.SHOP);
		tapButtonFirst(MenuIconCtr.Type.SHOP);
		BottomBar.Ctr.setText("オーブを買って育成環境を整えていこう！", "Let's grow nurturing environment by buy orbs!");
	}
	public void buttonRanking()
	{
		gd.seOK();
		if (!gd.isUnlockFunction(SaveData.UnlockFunction.RANKING))	return;

		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.RANKING);
		tapButtonFirst(MenuIconCtr.Type.RANKING);
		BottomBar.Ctr.setText("一日一回順位報酬がもらえるぞ！", "Get ranking reward every day!");
	}
	public void buttonInfo()
	{
	}
	public void buttonNewBrave()
	{
		gd.seOK();
		if (!gd.isUnlockFunction(SaveData.UnlockFunction.BRAVENEW))	return;

		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.NEW);
		tapButtonFirst(MenuIconCtr.Type.NEW);
		BottomBar.Ctr.setText("勇者を選んで最初からプレイできる。オーブは引き継がれるぞ。", "Can play new game.");
	}
	public void buttonBraveBox()
	{
		gd.seOK();
		if (!gd.isUnlockFunction(SaveData.UnlockFunction.BRAVEBOX))	return;

		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.BOX);
		tapButtonFirst(MenuIconCtr.Type.BOX);
		BottomBar.Ctr.setText("現在の勇者が魔王を倒し済みなら、過去の勇者と交代することができる！", "Can exchange old brave if active brave killed Devil lord!");
	}
	/// <summary>
	/// Config has no unlock check and no seen flag, because tapButtonFirst returns at once for
	/// CONFIG.
	/// </summary>
	public void buttonConfig()
	{
		gd.seOK();
		changeScene(Scene.OUT);
		GameMain.changeScene(GameMain.Scene.CONFIG);
		tapButtonFirst(MenuIconCtr.Type.CONFIG);
		BottomBar.Ctr.setText("サウンドや言語設定などできる。？？？はこのゲーム中で暗号を入手すると、その暗号が表示されるぞ。", "Can customize sound and language. ??? is password.");
	}
	bool minigameHp0()
	{
		if (gd.getBraveData().cData.isDead())
		{
			if (SaveData.english == false)
				InfoWindow.makeOK ("勇者はHPが0で倒れている…。", transform.parent);
			else
				InfoWindow.makeOK ("Brave is dead. So can not challenge...", transform.parent);
			return true;
		}
		return false;
	}
	void tapButtonFirst(MenuIconCtr.Type type){
		if (type == MenuIconCtr.Type.CONFIG)		return;
		// Sets the seen flag only once per feature, using MenuIconCtr's type-to-unlock table.
		if (gd.isUnlockFunctionNewComp(MenuIconCtr.typeToUnlockFunction(type)))		return;
		gd.setUnlockFunctionNewComp(MenuIconCtr.typeToUnlockFunction(type));
	}

	/// <summary>
	/// upShow is static so that any code can ask for an icon refresh. The flag is cleared by the
	/// next upShowLoop, which calls up on every icon.
	/// </summary>
	static bool upShow_on = false;
	public static void upShow()
	{
		upShow_on = true;
	}
	public void upShowLoop()
	{
		if (!upShow_on)		return;
		upShow_on = false;
		foreach (MenuIconCtr ic in icons)
		{
			ic.up();
		}
	}
}
