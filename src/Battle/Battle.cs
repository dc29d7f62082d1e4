/*
 * Runs one boss battle as a Unity component. Start builds a roster of party and enemy entries, and
 * Update then drives a main scene machine from fade-in through appearance, command input and turn
 * resolution to a win, lose or escape ending. The main scenes, the command sub-steps and the
 * battle sub-steps each store a requested next state and run its entry method only after the
 * current state's per-frame method. Each turn, enemy AI picks skills, an action order is built,
 * and each action is computed in full into a queue of BattleD steps that are then replayed one per
 * frame, pausing for taps on text. All fighters share list_c, and their positions in it serve as
 * targets, so entries are appended but never removed. Mode picks the mao, daimao or aoryu fight;
 * the aoryu fight also runs its own phase machine and a renderer blink.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Battle
{
	/// <summary>
	/// init must be called before Unity's Start for its mode and quest ID to count, because Start
	/// reads mode to build the roster and show the backdrop; if init is never called, the fight
	/// runs as aoryu.
	/// </summary>
	public class Battle:MonoBehaviour {

		/// <summary>
		/// w and s are added to this game object in Start, while gd is looked up from the scene
		/// object named GameData, so that object must exist before the battle starts.
		/// </summary>
		private MyWork w;
		private GameData gd;
		private MySound s;

		private Mode mode = Mode.AORYU;

		//mao
		public AnimeMaoIn anime_mao_in;
		public AnimeMaoOut anime_mao_out;
		public EnemyOb eob_mao;
		public GameObject ob_back_mao;

		//daimao
		public AnimeDaimaoIn anime_daimao_in;
		public AnimeDaimaoOut anime_daimao_out;
		//body
		public EnemyOb eob_daimao;
		//sword
		public EnemyOb eob_daimao_sword;
		//shield
		public EnemyOb eob_daimao_shield;
		public GameObject ob_back_daimao;
		public Bom bom_daimao;
		/// <summary>
		/// Handed only to the sword and shield entries; their damage animation swaps to this
		/// texture once they are dead.
		/// </summary>
		public Texture tex_daimao_damaged;


		//aoryu
		public AnimeAoryuIn anime_aoryu_in;
		public AnimeAoryuOut anime_aoryu_out;
		//head
		public EnemyOb eob_aoryu;
		public EnemyOb eob_aoryu_head;
		public EnemyOb eob_aoryu_wing;
		public EnemyOb eob_aoryu_tail;
		public GameObject ob_back_aoryu;
		/// <summary>
		/// One flag per summon position in pos_summon, so pos_summon needs at least this many
		/// entries. A flag is set when a summon is placed there and cleared when that summon's
		/// death step is replayed, which caps how many summons can be out at once.
		/// </summary>
		public bool[] pos_summon_used = new bool[4];

		/// <summary>
		/// Every fighter: party first, then enemies, with summons appended later. Each entry's
		/// index equals its position, and targets, battle_order and BattleD.target all store these
		/// positions, which is why dead summons stay in the list.
		/// </summary>
		private List<CharaD> list_c = new List<CharaD>();

		/// <summary>
		/// Body entry (ID 10) whose HP drives the aoryu phase changes at turn end; it is set only
		/// when the aoryu roster is built.
		/// </summary>
		CharaD aoryu_c;
		/// <summary>
		/// Set when the aoryu fight enters its escape phase, so escapeInit reports the foe leaving
		/// instead of the party fleeing.
		/// </summary>
		bool aoryu_escape;
		/// <summary>
		/// Aoryu phases: APPEAR until the body takes damage or five turns pass, ESCAPE after that,
		/// SUMMON until no summon is left alive, then BATTLE1 to BATTLE3 by the body's remaining
		/// HP.
		/// </summary>
		public enum AoryuS {
			NONE=0
			,APPEAR
			,ESCAPE
			,SUMMON
			,BATTLE1
			,BATTLE2
			,BATTLE3
		}
		AoryuS aoryu_s = AoryuS.APPEAR;
		/// <summary>
		/// False during the first SUMMON turn, when each part uses skill 3006 and becomes
		/// untargetable. It is set at the end of that turn, after which the parts sit out until the
		/// summons fall.
		/// </summary>
		bool aoryu_firstSummon = false;


		/// <summary>
		/// Template cloned for each summon; pos_summon gives the screen positions that the flags in
		/// pos_summon_used refer to.
		/// </summary>
		public EnemyOb eob_summon_e_base;
		public RectTransform[] pos_summon;



		public GameObject ob_battle2;
		public CanvasGroup canvasG;
		public CanvasGroup canvasG2;
		public TextWindowCtr textw;
		public SkillBar skillbar;
		public FaceIcon faceIcon_base;
		public TargetIcon tagetIcon_base;
		public GameObject layer_ef;

		/// <summary>
		/// Set while makeCharacter builds the roster; partyNum decides whether the arrival text
		/// shows and how many choices the command step waits for, and enemyNum follows summons as
		/// they appear and die.
		/// </summary>
		private int partyNum;	//パーティの人数
		private int enemyNum;	//敵の数

		/// <summary>
		/// Completed turns, raised at each turn end; the aoryu body's opening skill and its escape
		/// after the fifth turn both read it.
		/// </summary>
		private int turn;


		//シーン管理
		public enum Scene {
			NONE=0
			,FADEIN
			,HELP
			,APPEAR
			,COME_BRAVES
			,OP
			,COMMAND	//スキル選択
			,BATTLE		//戦闘中
			,DISAPPEAR
			,WIN
			,LOSE
			,ESCAPE
			,END
		}
		/// <summary>
		/// scene is the running scene and nextScene the requested one; initScene copies one into
		/// the other and calls the entry method once, so requesting the running scene again does
		/// nothing.
		/// </summary>
		private Scene scene;
		private Scene nextScene;


		/// <summary>
		/// Values are cast from item and skill table codes, so the order must match those codes
		/// (PARTY 0 through NONE 5). For an enemy user, PARTY means the enemy's own side.
		/// </summary>
		enum Target {
			PARTY=0
			,PARTY_ALL	//味方全体
			,ENEMY		//敵単体
			,ENEMY_ALL	//敵全体
			,MYSELF		//自分
			,NONE		//指定しない
		}
		/// <summary>
		/// Outcome written to gd.battleWin by the ending scenes; ESCAPE_AORYU marks the aoryu
		/// leaving rather than the party fleeing.
		/// </summary>
		public enum Win {
			NONE=0
			,WIN
			,LOSE
			,ESCAPE
			,ESCAPE_AORYU
		}
		


		//簡単なアイテム、スキル情報を返す
		public int getItemNumInParty(int itemid) {
			// Sums this item's count over party entries only; a member without the item adds 0.
			int num = 0;
			foreach(CharaD cd in list_c) {
				if (cd.type == CharaD.Type.PARTY) {
					num += cd.getItemNum(itemid); 
				}
			}
			return num;
		}

		/// <summary>
		/// Rewrites each entry's index to its position, restoring the rule that an index equals the
		/// entry's place in list_c.
		/// </summary>
		private void list_c_upIndex() {
			for(int i = 0; i < list_c.Count; i++) {
				list_c[i].index = i;
			}
		}

		private ItemDataLib lib_i;
		private EnemyDataLib lib_e;
		private int questID;

		/// <summary>
		/// The order matters here: sound setup comes first, makeCharacter needs lib_i and lib_e,
		/// and the request for FADEIN is picked up by initScene on the first Update.
		/// </summary>
		private void Start() {
			w = gameObject.AddComponent<MyWork>();
			s = gameObject.AddComponent<MySound>();
			s.init();
			gd = GameObject.Find("GameData").GetComponent<GameData>();
			lib_i = gd.lib_item;
			lib_e = new EnemyDataLib();

			// Five sound effects. BattleD.seID and escapeInit pass 0 to 4 to se2, matching these
			// positions in order; for example, seID 3 goes with damage text and 4 with a fall.
			string[] se = new string[]
			{  
				"escape"
				,"se_mb_critical"
				,"se_mb_miss"
				,"se_mb_damage"
				,"se_mb_kill"
			};
			// With five names every index is below 5, so every entry gets the minibattle folder
			// prefix.
			for(int i=0;i<se.Length;i++) {
				if (i < 5) {
					se[i] = "sound/se/minibattle/"+se[i];
				}
				else if(i == 10) {
					se[i] = "sound/se/"+se[i];
				}
				else {
					se[i] = "sound/se/minidungeon/"+se[i];
				}
			}
			s.seLoad(se);

			s.setVolumeBgm(gd.sd.volumeBgm);
			s.setVolumeSe(gd.sd.volumeSe);

			makeCharacter();

			if (mode == Mode.MAO) {
				ob_back_mao.SetActive(true);
			}
			else if (mode == Mode.DAIMAO) {
				ob_back_daimao.SetActive(true);
			}
			else if (mode == Mode.AORYU) {
				ob_back_aoryu.SetActive(true);
			}

			gd.battleMode = mode;

			changeScene(Scene.FADEIN);
		}

		/// <summary>
		/// Each frame runs the current scene, then applies any requested change, then advances the
		/// wait timer and the blink. Because the entry method runs after the loop, a new scene's
		/// first loop call comes on the frame after its entry.
		/// </summary>
		private void Update() {
			loopScene();
			initScene();
			loopWait();
			blinkLoop();
		}

		int op_s;

		/// <summary>
		/// list_c index of the party member whose skill is being chosen; -1 while none is picked.
		/// </summary>
		int command_chara_select = -1;
		/// <summary>
		/// command_skill_select tracks the item shown in the description window, while
		/// command_skill_selectSkill is set only when the same item is tapped a second time.
		/// </summary>
		int command_skill_selectSkill = -1;
		Target command_skill_target = Target.NONE;
		int command_skill_select = -1;
		/// <summary>
		/// True only for items whose DEAD flag is 1; it lets dead party members appear as targets
		/// and be counted in the _ALL target lists.
		/// </summary>
		bool command_skill_deadOK;
		/// <summary>
		/// Filled by a target tap and then copied into the chooser's targets, so clearing it for
		/// the next member leaves earlier choices intact.
		/// </summary>
		List<int> command_target_list = new List<int>();
		List<TargetIcon> command_target_icon = new List<TargetIcon>();
		/// <summary>
		/// Next order number to hand out; command_upOrder renumbers chosen members so the numbers
		/// stay gapless from 0.
		/// </summary>
		int command_order_c;



		/// <summary>
		/// One replay step, built by battle_make_init and applied by battleDplay. Text waits for a
		/// tap, and any field left at -1, 0, false, null or NONE means the step does nothing of
		/// that kind. target is the list_c index used by the damage, recover, SP, status and effect
		/// fields.
		/// </summary>
		class BattleD {
			public string text = string.Empty;
			public string textEn = string.Empty;
			public int seID = -1;
			public int effectID = -1;
			public int target = -1;
			public int damage = -1;
			public int recover = -1;
			public int useSp;
			public int recoverSp;
			public int ef_attack = -1;
			public int summonDel = -1;
			public Battle.CharaD.Abnormal abnormal=Battle.CharaD.Abnormal.NONE;
			public Battle.CharaD.Abnormal2 abnormal2 = Battle.CharaD.Abnormal2.NONE;
			public bool recoverAbnormal = false;
			public bool recoverAbnormal2 = false;
			public Scene scene = Battle.Scene.NONE;
			public GameObject ob_appear_mon;
			public bool mao_wingopen;
			public bool mao_tailmany;
			public bool daimao_shield;
		}
		/// <summary>
		/// First-in, first-out queue: battle_make_init appends all steps of one action, battleDplay
		/// takes them from the front, and an empty queue hands the turn to NEXT.
		/// </summary>
		private List<BattleD> list_bd = new List<BattleD>();
		/// <summary>
		/// list_c indexes still to act this turn, front first; battle_next_init may push a fallen
		/// boss's final action to the front.
		/// </summary>
		private List<int> battle_order = new List<int>();
		private int battle_order_now = -1;
			
		/// <summary>
		/// Party attacks turned onto all enemies: 0 means none, a positive count is spent by each
		/// party attack, and -1 applies to every party attack. It is reset to 0 each time a turn
		/// order is built.
		/// </summary>
		private int battle_toall;
		/// <summary>
		/// Same scheme for a +100 damage percent, except that a count is spent per hit on each
		/// target, not per attack; for example, a two-hit skill on one enemy spends two.
		/// </summary>
		private int battle_powerUp;
		private bool battleDplay_textwait;

		/// <summary>
		/// Each turn flows ENEMYSETTING, MAKEORDER, then MAKE, PLAY and NEXT repeated once per
		/// actor, then TURNEND.
		/// </summary>
		private enum BattleS {
			NONE=0
			,ENEMYSETTING	//敵のスキル決め
			,MAKEORDER		//行動順を決める
			,MAKE			//ダメージ計算等、内部計算を行う
			,PLAY			//各キャラ行動を再生する
			,NEXT			//行動順にキャラがいるかをチェックし、なければ敵の湧き確認
			,TURNEND		//ターン終了
		}

		private enum ComS {
			NONE=0
			,CHARA		//バトルするキャラを選ぶ
			,SKILL		//スキル選択
			,TARGET		//ターゲット選択
		}

		public enum Mode {
			NONE=0
			,MAO
			,DAIMAO			//大魔王

			,AORYU			//魔界アオリュウ
		}

		private BattleS battle_s;
		private BattleS battle_s_next;

		private ComS command_s;
		private ComS command_s_next;




		/// <summary>
		/// One fighter's battle state: its CharacterData stats, the face icon or enemy object that
		/// shows it, its chosen skill, targets and order, its equipment totals and its status
		/// effects. Party entries use braveFace and enemies use enemyOb, and the display methods
		/// branch on type, so type must match whichever is set.
		/// </summary>
		public class CharaD {
			public enum Type {
				NONE=0
				,PARTY
				,ENEMY
			}
			public CharaD(ItemDataLib lib) {
				lib_i = lib;
			}
			/// <summary>
			/// Only the daimao sword and shield are built with this constructor, so only they can
			/// switch to the damaged texture.
			/// </summary>
			public CharaD(ItemDataLib lib, Texture tex_daimao_damaged) {
				lib_i = lib;
				this.tex_daimao_damaged = tex_daimao_damaged;
			}

			/// <summary>
			/// Position in list_c; -1 until placed.
			/// </summary>
			public int index = -1;
			/// <summary>
			/// For party entries this is the same object as braveData.cData, so HP and SP changes
			/// in battle land directly in the brave's data.
			/// </summary>
			public CharacterData c;
			public FaceIcon braveFace;
			public BraveData braveData;
			public EnemyOb enemyOb;
			/// <summary>
			/// Built with BattleItemData.copy from the brave's item list, and left null for
			/// enemies; setEquip, the element checks and getHaveAbilityEquip all return early on
			/// null.
			/// </summary>
			public BattleItemData[] items;
			/// <summary>
			/// Item or skill ID for this turn. Items and skills share one table and are told apart
			/// by Para.TYPE, where 0 means item.
			/// </summary>
			public int skill=-1;
			public List<int> targets=new List<int>();
			/// <summary>
			/// Party pick order this turn, starting at 0; the face shows it as order+1.
			/// </summary>
			public int order=-1;
			public Type type;
			/// <summary>
			/// True once this turn's action is fixed. Only entries with it set join the turn order,
			/// and commandInit clears it for every entry at the start of each turn.
			/// </summary>
			public bool skillOK;
			/// <summary>
			/// Keeps the entry out of target lists and out of the turn-end tick; the aoryu parts
			/// set it during their first summon turn.
			/// </summary>
			public bool targetOff;
			/// <summary>
			/// Only set back to 5 by any skill of type ITEM.
			/// </summary>
			public int mao_spiritgrass_num=5;



			/// <summary>
			/// Indexed by the Abnormal and Abnormal2 values, so entries must stay in enum order;
			/// index 0 stands for NONE and is empty.
			/// </summary>
			public static string[] AbnormalName={
				string.Empty
				,"毒"
				,"マヒ"
				,"弱体化"
				,"炎"
			};
			public static string[] Abnormal2Name={
				string.Empty
				,"濡れ"
			};
			public static string[] AbnormalNameEn={
				string.Empty
				,"Poison"
				,"Paralysis"
				,"Weakening"
				,"Flame"
			};
			public static string[] Abnormal2NameEn={
				string.Empty
				,"Water"
			};
			/// <summary>
			/// Set in battle_makeorder_init for guard skills, so it halves every hit for the whole
			/// turn, and cleared in turnEnd.
			/// </summary>
			public bool skill_guard;

			/// <summary>
			/// Sums of equipped ATTACK_PER and GUARD_PER values divided by 100; for example, 30 and
			/// 20 give 0.5. A value of 0 skips the equipment branches in the damage formula.
			/// </summary>
			public float equip_powerNum;
			public float equip_guardNum;

			ItemDataLib lib_i;
			public Texture tex_daimao_damaged;

			/// <summary>
			/// Adds to the current totals, so it must run once per entry, as makeCharacter does.
			/// Only items with Para.TYPE 0 and a nonzero ParaItem.TYPE count; of those, equip type
			/// 1 adds to attack and type 2 adds to guard.
			/// </summary>
			public void setEquip() {
				if (items == null) {
					return;
				}
				foreach(BattleItemData bd in items) {
					if (lib_i.get(bd.ID, ItemDataLib.Para.TYPE) == 0 && lib_i.get(bd.ID, ItemDataLib.ParaItem.TYPE) != 0) {
						//装備アイテム
						if (lib_i.get(bd.ID, ItemDataLib.ParaItemEq.TYPE) == 1) {
							equip_powerNum += lib_i.get(bd.ID, ItemDataLib.ParaItemEq.ATTACK_PER);
						}
						else if (lib_i.get(bd.ID, ItemDataLib.ParaItemEq.TYPE) == 2) {
							equip_guardNum += lib_i.get(bd.ID, ItemDataLib.ParaItemEq.GUARD_PER);
						}
					}
				}
				equip_powerNum /= 100;
				equip_guardNum /= 100;
			}

			/// <summary>
			/// Returns the zero vector for a type that is neither party nor enemy; callers pass the
			/// entry's own type.
			/// </summary>
			public Vector3 getPos(Type type) {
				if (type == Type.PARTY) {
					return braveFace.gameObject.transform.position;
				}
				else if (type == Type.ENEMY) {
					return enemyOb.rect_pos.position;
				}
				return Vector3.zero;
			}

			/// <summary>
			/// Set once, so the anger message and the wing and tail animations fire a single time.
			/// </summary>
			public bool mao_wingopen;	//残りhpが40%以下になると開く
			/// <summary>
			/// Marks that a fallen boss's final action has been queued, so battle_next_init adds it
			/// only once.
			/// </summary>
			public bool bom;

			public void setBrave(int index, CharacterData c, FaceIcon icon, BraveData bd) {
				this.index = index;
				this.c = c;
				this.braveFace = icon;
				this.braveData = bd;
			}
			public void setEnemy(int index, CharacterData c, EnemyOb eob) {
				this.index = index;
				this.c = c;
				this.enemyOb = eob;
			}
		


			/// <summary>
			/// Linear search by item ID; returns -1 when the item is absent.
			/// </summary>
			int getItemIndex(int itemid) {
				for(int i = 0; i < items.Length; i++) {
					if (items[i].ID == itemid) {
						return i;
					}
				}
				return -1;
			}

			/// <summary>
			/// Returns 0 instead of failing when the item is absent.
			/// </summary>
			public int getItemNum(int itemid) {
				int index = getItemIndex(itemid);
				if (index == -1) {
					return 0;
				}
				return items[index].num;
			}

			/// <summary>
			/// The item must be present in items, because getItemIndex's result is used as an index
			/// here; the count is clamped at 0.
			/// </summary>
			public void addItemNum(int itemid, int x) {
				items[getItemIndex(itemid)].num += x;
				if (items[getItemIndex(itemid)].num < 0) {
					items[getItemIndex(itemid)].num = 0;
				}
			}


			//アイテムで属性攻撃武器を持っているか
			public bool isHaveElementWeapon(Element ele) {
				// True if any item has equip type 1 and the given element. Unlike setEquip, this
				// does not check Para.TYPE first.
				if (items == null) {
					return false;
				}
				foreach(BattleItemData bd in items) {
					if (lib_i.get(bd.ID, ItemDataLib.ParaItemEq.TYPE) == 1 && (int)ele == lib_i.get(bd.ID, ItemDataLib.ParaItemEq.ELEMENT)) {
						return true;
					}
				}
				return false;
			}

			//アイテムで属性防具を持っているか
			public bool isHaveElementArmor(Element ele) {
				// Same as the weapon check but for equip type 2.
				if (items == null) {
					return false;
				}
				foreach(BattleItemData bd in items) {
					if (lib_i.get(bd.ID, ItemDataLib.ParaItemEq.TYPE) == 2 && (int)ele == lib_i.get(bd.ID, ItemDataLib.ParaItemEq.ELEMENT)) {
						return true;
					}
				}
				return false;
			}

			//アイテムで指定アビリティを持っているか
			public int[] getHaveAbilityEquip(ItemDataLib.Ability ability) {
				// Each equip has three ability slots spaced three parameters apart from
				// ABILITY1_ID, and an item is listed once even if several slots match. Returns
				// null rather than an empty array when nothing matches, so callers test for null.
				if (items == null) {
					return null;
				}
				List<int> list = new List<int>();
				foreach(BattleItemData bd in items) {
					if (lib_i.get(bd.ID, ItemDataLib.Para.TYPE)==0 && lib_i.get(bd.ID, ItemDataLib.ParaItemEq.TYPE)>0) {
						for(int i=0;i<3;i++) {
							if ((int)ability == lib_i.get(bd.ID, ItemDataLib.ParaItemEq.ABILITY1_ID+3*i)) {
								list.Add(bd.ID);
								break;
							}
						}
					}
				}
				if (list.Count > 0) {
					return list.ToArray();
				}
				return null;
			}


			//アニメ部
			public void damage() {
				// Pushes the new HP to the display and plays a hit effect chosen by enemy ID. The
				// body, sword, shield and aoryu parts have named effects; the sword and shield
				// also swap to the damaged texture once dead; all other enemies use the generic
				// effect.
				if (type == Type.PARTY) {
					braveFace.setHp(c.getHp());
					braveFace.efDamage();
				}
				else {
					enemyOb.setHp(c.getHp());
					if (c.ID == 5) {
						enemyOb.ef("damage_body");
					}
					else if (c.ID == 6) {
						enemyOb.ef("damage_sword");
						if (c.isDead()) {
							enemyOb.gameObject.GetComponent<Renderer>().material.mainTexture = tex_daimao_damaged;
						}
					}
					else if (c.ID == 7) {
						enemyOb.ef("damage_shield");
						if (c.isDead()) {
							enemyOb.gameObject.GetComponent<Renderer>().material.mainTexture = tex_daimao_damaged;
						}
					}
					else if (c.ID == 10) {
						enemyOb.ef("damage_body");
					}
					else if (c.ID == 11) {
						enemyOb.ef("damage_head");
					}
					else if (c.ID == 12) {
						enemyOb.ef("damage_wing");
						enemyOb.ef("damage_wingL");
					}
					else if (c.ID == 13) {
						enemyOb.ef("damage_tail");
					}
					else {
						enemyOb.efDamage();
					}
					
				}
			}
			/// <summary>
			/// Only refreshes the HP display; the HP itself was already changed in
			/// battle_make_init.
			/// </summary>
			public void recover() {
				if (type == Type.PARTY) {
					braveFace.setHp(c.getHp());
				}
				else {
					enemyOb.setHp(c.getHp());
				}
			}
			/// <summary>
			/// Only party faces show SP, so enemies ignore this.
			/// </summary>
			public void useSp() {
				if (type == Type.PARTY) {
					braveFace.setSp(c.getSp());
				}
			}
			public void recoverSp() {
				if (type == Type.PARTY) {
					braveFace.setSp(c.getSp());
				}
			}

			/// <summary>
			/// abnormal_per is the chance used by recoverAbnormalAuto at each turn end; setAbnormal
			/// rolls it as 20 plus 0 to 24, giving 20 to 44.
			/// </summary>
			public Abnormal abnormal;
			public int abnormal_per;

			public Abnormal2 abnormal2;
			public int abnormal2_per;

			public void setAbnormal(Abnormal ab) {
				abnormal = ab;

				abnormal_per = 20+UnityEngine.Random.Range(0, 25);
			}
			public void setAbnormal2(Abnormal2 ab) {
				abnormal2 = ab;

				abnormal2_per = 20+UnityEngine.Random.Range(0, 25);
			}
			public void recoverAbnormal() {
				abnormal = Abnormal.NONE;
				abnormal_per = 0;
			}
			public void recoverAbnormal2() {
				abnormal2 = Abnormal2.NONE;
				abnormal2_per = 0;
			}

			/// <summary>
			/// Clears the status when the roll passes; with abnormal_per 30, draws 0 to 30 pass,
			/// which is 31 chances in 100.
			/// </summary>
			public bool recoverAbnormalAuto() {
				if (kakuritu(abnormal_per)) {
					recoverAbnormal();
					return true;
				}
				return false;
			}
			public bool recoverAbnormal2Auto() {
				if (kakuritu(abnormal2_per)) {
					recoverAbnormal2();
					return true;
				}
				return false;
			}

			public bool isAbnormal(Abnormal ab) {
				if (abnormal == ab) {
					return true;
				}
				return false;
			}

			public bool isAbnormal() {
				if (abnormal != Abnormal.NONE) {
					return true;
				}
				return false;
			}

			public bool isAbnormal2(Abnormal2 ab) {
				if (abnormal2 == ab) {
					return true;
				}
				return false;
			}
			public bool isAbnormal2() {
				if (abnormal2 != Abnormal2.NONE) {
					return true;
				}
				return false;
			}

			public void onAbnormalIcon(Abnormal ab) {
				if (type == Type.PARTY) {
					braveFace.setAbnormal(ab);
				}
				else {
					enemyOb.setAbnormal(ab);
				}
			}
			public void offAbnormalIcon() {
				if (type == Type.PARTY) {
					braveFace.offAbnormal();
				}
				else {
					enemyOb.offAbnormal();
				}
			}
			public void onAbnormal2Icon(Abnormal2 ab) {
				if (type == Type.PARTY) {
					braveFace.setAbnormal2(ab);
				}
				else {
					enemyOb.setAbnormal2(ab);
				}
			}
			public void offAbnormalIcon2() {
				if (type == Type.PARTY) {
					braveFace.offAbnormal2();
				}
				else {
					enemyOb.offAbnormal2();
				}
			}


			/// <summary>
			/// Random.Range with ints excludes 100, so draws run 0 to 99 and per+1 of them pass:
			/// per 0 still passes 1 time in 100, and per 99 or more always passes.
			/// </summary>
			bool kakuritu(int per) {
				if (UnityEngine.Random.Range(0, 100) <= per) {
					return true;
				}
				return false;
			}


			/// <summary>
			/// nextUp_per is a damage percent, so 150 adds 50 to a hit's percent; nextUp_turn
			/// counts turn ends since the bonus was set.
			/// </summary>
			int nextUp_per;
			int nextUp_turn;
			/// <summary>
			/// Called at each turn end for living, targetable entries only.
			/// </summary>
			public void turnEnd() {
				upNextUp();
				skill_guard = false;
			}
			public void setNextUp(int per) {
				nextUp_per = per;
				nextUp_turn = 0;
			}
			/// <summary>
			/// Example: set during turn 1, the end of turn 1 raises the count to 1 and the end of
			/// turn 2 raises it to 2, which resets the bonus; it therefore covers the rest of turn
			/// 1 and all of turn 2.
			/// </summary>
			public void upNextUp() {
				if (nextUp_per == 0) {
					return;
				}
				nextUp_turn++;
				if (nextUp_turn >= 2) {
					resetNextUp();
				}
			}
			public void resetNextUp() {
				nextUp_per = 0;
				nextUp_turn = 0;
			}
			public bool isNextUp() {
				if (nextUp_per > 0) {
					return true;
				}
				return false;
			}
			public int getNextUp() {
				return nextUp_per;
			}


			/// <summary>
			/// Values match the table ELEMENT and WEAK_ELEMENT codes; the weakness check loops over
			/// 1 to 3 to cover FIRE, THUNDER and WATER.
			/// </summary>
			public enum Element {
				NONE=0
				,FIRE
				,THUNDER
				,WATER
			}

			/// <summary>
			/// Table codes are compared against these values; for example, WEAK_ABNORMAL 4 is FLAME
			/// and 2 is PARALYSIS in the damage code.
			/// </summary>
			public enum Abnormal {
				NONE=0
				,POISON
				,PARALYSIS
				,WEAKENING
				,FLAME
			}
			public enum Abnormal2 {
				NONE=0
				,WATER
			}
		};
		




		private enum BlinkVolume {
			LITTLE=0
			,MANY
		}
		/// <summary>
		/// blink_c is the time into the current half cycle, blink_v is the brightness swing above
		/// 128, and blink_rends holds the renderers being tinted. It starts empty, so calling
		/// blinkOff before blinkStart touches nothing.
		/// </summary>
		private bool blink_on;
		private float blink_c;
		public Renderer[] rend_aoryu;
		private Renderer[] blink_rends = new Renderer[0];
		private int blink_v;




		#region シーン
		/// <summary>
		/// Stores the fight and quest for Start; questID is used only for the success and failure
		/// counts.
		/// </summary>
		public void init(Mode mode, int questID) {
			this.mode = mode;
			this.questID = questID;
		}

		//シーン用
		public void changeScene(Scene scene) {
			// Only records the request; initScene applies it. A call made inside an entry method
			// therefore takes effect on the next frame, and the last request in a frame wins.
			nextScene = scene;
		}

		/// <summary>
		/// Returns at once unless a change is pending, so each entry method runs exactly once per
		/// change.
		/// </summary>
		public void initScene() {
			if (scene == nextScene) {return;}
			scene = nextScene;

			switch (scene) {
				case Scene.FADEIN:fadeinInit();break;
				case Scene.HELP:helpInit();break;
				case Scene.APPEAR:appearInit();break;
				case Scene.COME_BRAVES:comeBraveInit();break;
				case Scene.OP:opInit();break;
				case Scene.COMMAND:commandInit();break;
				case Scene.BATTLE:battleInit();break;
				case Scene.DISAPPEAR:disappearInit();break;
				case Scene.WIN:winInit();break;
				case Scene.LOSE:loseInit();break;
				case Scene.ESCAPE:escapeInit();break;
				case Scene.END:endInit();break;
				default:
					break;
			}
		}
		public void loopScene() {
			switch (scene) {
				case Scene.FADEIN:fadeinLoop();break;
				case Scene.HELP:helpLoop();break;
				case Scene.APPEAR:appearLoop();break;
				case Scene.COME_BRAVES:comeBraveLoop();break;
				case Scene.OP:opLoop();break;
				case Scene.COMMAND:commandLoop();break;
				case Scene.BATTLE:battleLoop();break;
				case Scene.DISAPPEAR:disappearLoop();break;
				case Scene.WIN:winLoop();break;
				case Scene.LOSE:loseLoop();break;
				case Scene.ESCAPE:escapeLoop();break;
				case Scene.END:endLoop();break;
				default:
					break;
			}
		}
		#endregion


		#region フェードイン
		/// <summary>
		/// Half-second pause before the battle UI appears, timed by loopWait.
		/// </summary>
		private void fadeinInit() {
			setWait(0.5f);
		}
		private void fadeinLoop() {
			if (isWaitEnd()) {
				ob_battle2.SetActive(true);
				changeScene(Scene.HELP);
			}
		}
		#endregion


		#region ヘルプ
		GameObject ob_help;
		/// <summary>
		/// Shows the help panel once per save and hides the text window meanwhile; helpLoop waits
		/// until the panel object is destroyed, at which point it compares equal to null.
		/// </summary>
		private void helpInit() {
			if (!gd.sd.lastBattle_firstHelp) {
				gd.sd.lastBattle_firstHelp = true;
				textw.gameObject.SetActive(false);
				ob_help = gd.showHelp(7, GameObject.Find("CanvasHome").transform);
			}
			else {
				changeScene(Scene.APPEAR);
			}
		}

		private void helpLoop() {
			if (ob_help == null) {
				textw.gameObject.SetActive(true);
				changeScene(Scene.APPEAR);
			}
		}
		#endregion



		#region 登場
		/// <summary>
		/// Starts the entry animation for the mode; appearLoop polls its isEnd.
		/// </summary>
		private void appearInit() {
			if (mode == Mode.MAO) {
				anime_mao_in.enabled=true;
			}
			if (mode == Mode.DAIMAO) {
				anime_daimao_in.enabled=true;
			}
			else if (mode == Mode.AORYU) {
				anime_aoryu_in.enabled=true;
			}
		}

		/// <summary>
		/// When the animation ends, shows the enemy HP gauges that makeCharacter hid and starts the
		/// mode's music.
		/// </summary>
		private void appearLoop() {
			if (mode == Mode.MAO && anime_mao_in.isEnd()
				|| mode == Mode.DAIMAO && anime_daimao_in.isEnd()
				|| mode == Mode.AORYU && anime_aoryu_in.isEnd()
			) {
				switch (mode) {
					case Mode.MAO:
						eob_mao.onHpGauge();
						s.bgm("sound/bgm/battle/battle_mao");
						break;
					case Mode.DAIMAO:
						eob_daimao.onHpGauge();
						eob_daimao_shield.onHpGauge();
						eob_daimao_sword.onHpGauge();
						s.bgm("sound/bgm/battle/battle_daimao");
						break;
					case Mode.AORYU:
						s.bgm("sound/bgm/battle/battle_aoryu");
						eob_aoryu.onHpGauge();
						eob_aoryu_head.onHpGauge();
						eob_aoryu_tail.onHpGauge();
						eob_aoryu_wing.onHpGauge();
						break;
					default:
						break;
				}
				changeScene(Scene.COME_BRAVES);
			}
		}
		#endregion

		#region 勇者が駆けつけるシーン
		/// <summary>
		/// Mao fights and single-member parties go straight to the opening; otherwise the arrival
		/// text waits for a tap in comeBraveLoop.
		/// </summary>
		private void comeBraveInit() {
			if (mode == Mode.MAO) {
				changeScene(Scene.OP);
				return;
			}

			if (partyNum > 1) {
				if(!SaveData.english){textw.addText("歴代勇者が駆けつけた！！");}
				else{textw.addText("Come here old braves!!");}
			}
			else {
				changeScene(Scene.OP);
			}
		}
		private void comeBraveLoop() {
			// After a skip, the loop still runs once before that change is applied; returning here
			// keeps a tap in that frame from playing the select sound.
			if (nextScene == Scene.OP) {return;}

			if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
				gd.seSelect();
				changeScene(Scene.OP);
			}
		}
		#endregion


		#region オープニング
		/// <summary>
		/// Tap waiting is switched off for the opening text; the line shown depends on the mode and
		/// the language setting.
		/// </summary>
		public void opInit() {
			textw.tapOff();
			switch (mode) {
			case Mode.MAO:
				if(!SaveData.english){textw.addText("魔王があらわれた！！");}
				else{textw.addText("Appeared Devil lord!");}
				break;
			case Mode.DAIMAO:
				if(!SaveData.english){textw.addText("大魔王があらわれた！！");}
				else{textw.addText("Appeared Deep devil lord!");}
				break;
			case Mode.AORYU:
				if(!SaveData.english){textw.addText("アオリュウがあらわれた！！");}
				else{textw.addText("Appeared Aoryu!");}
				break;
			default:
				break;
			}
			op_s = 0;
		}
		/// <summary>
		/// A tap after the text finishes resets the window and moves on to command input.
		/// </summary>
		public void opLoop() {
			if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
				gd.seSelect();
				op_s++;
				textw.reset();
				setWait(0.5f);
				changeScene(Scene.COMMAND);
			}
		}
		#endregion


		#region コマンド
		/// <summary>
		/// Starts each player turn. It clears skillOK on every entry, enemies included, so last
		/// turn's choices never carry over; it removes the party's order badges and restarts
		/// numbering at 0.
		/// </summary>
		private void commandInit() {

			//バトル順が前々回からしか対応してないと、
			//遅い勇者がバトル順カードだけ表示され
			//行動してくれないケースがあるので、
			//開始時にリセットしておく
			foreach (CharaD c in list_c) {
				c.skillOK	= false;
				if(c.type == CharaD.Type.PARTY){
					c.braveFace.offOrder();
				}
			}
			command_order_c = 0;

			textw.reset();
			if(!SaveData.english){
				textw.addText("勇者のスキルを選んでください！");
				if (partyNum > 1) {
					textw.addText("ｽｷﾙを決めた勇者から順番に行動します!");
				}
			}
			else{
				textw.addText("Please select skill of brave");
			}

			command_changeScene(ComS.CHARA);
		}
		private void commandLoop() {
			command_loop();
			command_init();
		}

		private void command_changeScene(ComS scene) {
			command_s_next = scene;
		}
		/// <summary>
		/// Same pattern as initScene: runs the sub-step's entry only when a new step has been
		/// requested.
		/// </summary>
		private void command_init() {
			if (command_s == command_s_next) {return;}
			command_s = command_s_next;

			switch (command_s) {
				case ComS.CHARA:command_charaInit();break;
				case ComS.SKILL:command_skillInit();break;
				case ComS.TARGET:command_targetInit();break;
				default:
					break;
			}
		}
		private void command_loop() {
			switch (command_s) {
				case ComS.CHARA:command_charaLoop();break;
				case ComS.SKILL:command_skillLoop();break;
				case ComS.TARGET:command_targetLoop();break;
				default:
					break;
			}
		}

		#region キャラ選択
		private void command_charaInit() {
			command_chara_select = -1;
		}
		private void command_charaLoop() {

		}


		/// <summary>
		/// Tap handler for face icons, ignored outside the CHARA step. A dead member is refused;
		/// tapping a member who has already chosen undoes the choice and closes the numbering gap;
		/// otherwise the member moves on to the skill bar.
		/// </summary>
		public void command_chara_tap(int index) {
			if (command_s != ComS.CHARA) {return;}

			if (list_c[index].c.isDead()) {
				gd.seCancel();
				return;
			}
			if (list_c[index].skillOK) {
				gd.seCancel();
				list_c[index].skillOK = false;
				list_c[index].braveFace.offSkillIcon();
				//選択済みの味方の行動順は詰め直す
				list_c[index].braveFace.offOrder();
				command_upOrder();
				return;
			}
			gd.seOK();
			command_chara_select = index;


		
			
			//スキル選択へ
			command_changeScene(ComS.SKILL);

			list_c[index].braveFace.showItemWindow();
			list_c[index].braveFace.onBlink();
		}

		#endregion

		#region スキル選択
		/// <summary>
		/// Resets both skill selections and the target type, then fills the skill bar with this
		/// member's items and current SP.
		/// </summary>
		private void command_skillInit() {

			command_skill_selectSkill = -1;
			command_skill_select = -1;
			skillbar.offDescriptionWindow();

			command_skill_target = Target.NONE;
			command_skill_deadOK = false;

			skillbar.init(gd, list_c[command_chara_select].items, command_skill_tap, list_c[command_chara_select].c.getSp());
			skillbar.gameObject.SetActive(true);
		}
		
		private void command_skillLoop() {
			
		}

		/// <summary>
		/// Confirming takes two taps on the same item: the first opens its description, and a
		/// second tap on that item selects it. Tapping a different item only moves the description.
		/// </summary>
		public void command_skill_tap(int itemid) {
			if (command_s != ComS.SKILL) {return;}

			//詳細未表示ならまず開く
			if (command_skill_select != itemid) {
				command_skill_select = itemid;
				gd.seSelect();

				skillbar.onDescriptionWindow(itemid);
				return;
			}
			
			
			//スキル決定
			gd.seOK();
			command_skill_selectSkill = itemid;


			//どのターゲットを取るか
			if (lib_i.get(itemid, ItemDataLib.Para.TYPE) == 0) {
				command_skill_target = (Target)lib_i.get(itemid, ItemDataLib.ParaItem.TARGET);
			}
			else {
				command_skill_target = (Target)lib_i.get(itemid, ItemDataLib.ParaSkill.TARGET);
			}
			
			//アイテムなら死亡者許可を聞いておく
			if (lib_i.get(itemid, ItemDataLib.Para.TYPE) == 0 
				&& lib_i.get(itemid, ItemDataLib.ParaItem.DEAD) == 1) {
					command_skill_deadOK = true;
				}	


			skillbar.offDescriptionWindow();

			//詳細表示を閉じ、ターゲット選びへ
			command_changeScene(ComS.TARGET);
		}

		#endregion

		#region ターゲット選択
		/// <summary>
		/// Builds one target icon per valid candidate; Target.NONE skips straight to committing the
		/// choice. Enemies with targetOff are never offered, dead entries are offered only when
		/// deadOK is set, and MYSELF offers the chooser alone.
		/// </summary>
		private void command_targetInit() {
			skillbar.gameObject.SetActive(false);


			command_target_list.Clear();
			command_target_icon.Clear();


			if (command_skill_target == Target.NONE) {
				//ターゲットなしならターゲット選びをスキップして決定
				command_skillOK();
				return;
			}

		

			List<Vector3> poss = new List<Vector3>();
			List<int> indexs = new List<int>();

			switch (command_skill_target) {
				case Target.PARTY:
				case Target.PARTY_ALL:
					foreach(CharaD cd in list_c) {
						if (cd.type == CharaD.Type.PARTY) {
							if (cd.c.isDead() && !command_skill_deadOK) {continue;}
							poss.Add(cd.braveFace.gameObject.transform.position);
							indexs.Add(cd.index);
						}
					}
					break;
				case Target.ENEMY:
				case Target.ENEMY_ALL:
					foreach(CharaD cd in list_c) {
						if (cd.type == CharaD.Type.ENEMY) {
							if (cd.c.isDead() && !command_skill_deadOK) {continue;}
							if (cd.targetOff) {continue;}
							poss.Add(cd.enemyOb.rect_pos.position);
							indexs.Add(cd.index);
						}
					}
					break;
				case Target.MYSELF:
					CharaD mine = list_c[command_chara_select];
					poss.Add(mine.braveFace.gameObject.transform.position);
					indexs.Add(mine.index);
					break;
				default:
					break;
			}


			for(int i = 0; i < poss.Count; i++) {
				command_target_icon.Add(command_target_makeIcon(poss[i], indexs[i]));
			}
		}

		/// <summary>
		/// Clones the icon template beside it at the candidate's screen position; the icon's tap
		/// reports the list_c index it was given.
		/// </summary>
		private TargetIcon command_target_makeIcon(Vector3 pos, int index) {
			GameObject ob = Instantiate(tagetIcon_base.gameObject);
			TargetIcon ti = ob.GetComponent<TargetIcon>();
			ti.init(command_target_button, index);

			ob.transform.SetParent(tagetIcon_base.transform.parent);
			ob.transform.position = pos;
			ob.transform.localScale = Vector3.one;
			ob.SetActive(true);
			return ti;
		}
	
		private void command_targetLoop() {
			
		}

		/// <summary>
		/// Tap handler for target icons. Single-target types record the tapped index, while the
		/// _ALL types ignore it and add every living member of that side (dead ones too if deadOK).
		/// Each icon is then marked where it applies and set to destroy itself after 1, and the
		/// choice is committed.
		/// </summary>
		public void command_target_button(int index) {
			gd.seOK();
		
			switch (command_skill_target) {
				case Target.PARTY:
					command_target_list.Add(index);
					break;
				case Target.PARTY_ALL:
					foreach(CharaD cd in list_c) {
						if (cd.type == CharaD.Type.PARTY) {
							if (cd.c.isDead() && !command_skill_deadOK) {continue;}
							command_target_list.Add(cd.index);
						}
					}
					break;
				case Target.ENEMY:
					command_target_list.Add(index);
					break;
				case Target.ENEMY_ALL:
					foreach(CharaD cd in list_c) {
						if (cd.type == CharaD.Type.ENEMY) {
							if (cd.c.isDead() && !command_skill_deadOK) {continue;}
							command_target_list.Add(cd.index);
						}
					}
					break;
				case Target.MYSELF:
					command_target_list.Add(index);
					break;
				default:
					break;
			}


			foreach(TargetIcon ti in command_target_icon) {
				switch (command_skill_target) {
					case Target.PARTY:
						if (ti.index == index) {
							ti.select();
						}
						break;
					case Target.PARTY_ALL:
						foreach(CharaD cd in list_c) {
							if (cd.type == CharaD.Type.PARTY) {
								if (cd.c.isDead() && !command_skill_deadOK) {continue;}
								ti.select();
							}
						}
						break;
					case Target.ENEMY:
						if (ti.index == index) {
							ti.select();
						}
						break;
					case Target.ENEMY_ALL:
						foreach(CharaD cd in list_c) {
							if (cd.type == CharaD.Type.ENEMY) {
								if (cd.c.isDead() && !command_skill_deadOK) {continue;}
								ti.select();
							}
						}
						break;
					case Target.MYSELF:
						if (ti.index == index) {
							ti.select();
						}
						break;
					default:
						break;
				}
				ti.setDestroyTime(1);
			}

			command_skillOK();
		}
	
		/// <summary>
		/// Copies the target list so later clears of command_target_list leave it intact, and hands
		/// out the next order number. The turn moves to BATTLE once every living party member has
		/// chosen; dead members count as done.
		/// </summary>
		private void command_skillOK() {
			CharaD c = list_c[command_chara_select];
			c.skill = command_skill_selectSkill;
			c.targets = new List<int>(command_target_list);
			c.order = command_order_c;
			command_order_c++;
			c.skillOK = true;
			c.braveFace.offBlink();
			c.braveFace.offItemWindow();
			c.braveFace.setSkillIcon(c.skill);
			c.braveFace.onSkillIcon();
			c.braveFace.setOrder(c.order+1);
			c.braveFace.onOrder();


			//全勇者がスキル選択を終えたかチェック
			int count = partyNum;
			foreach(CharaD cd in list_c) {
				if (cd.type == CharaD.Type.PARTY) {
					if (cd.skillOK || cd.c.isDead()) {
						count--;
					}
				}
			}
			// Example: with three members, one dead and one who has chosen, count ends at 1, so
			// choosing continues.
			if(count<=0){changeScene(Scene.BATTLE);}
			else{command_changeScene(ComS.CHARA);}
		}

		/// <summary>
		/// Renumbers chosen members by walking old order values upward and giving each match the
		/// next number from 0; for example, orders 0, 2 and 3 after an undo become 0, 1 and 2. The
		/// walk stops after ten old values in a row match no one, so gaps of up to nine are
		/// bridged.
		/// </summary>
		void command_upOrder() {
			command_order_c = 0;
			int sm = 0;
			int c = 0;
			while(true) {

				bool find=false;
				foreach(CharaD cd in list_c) {
					if (cd.type == CharaD.Type.PARTY && !cd.c.isDead() && cd.skillOK && cd.order == sm) {
						cd.order = command_order_c;
						cd.braveFace.setOrder(cd.order + 1);
						command_order_c++;
						find = true;
						c=0;
						break;
					}
				}
				sm++;
				if (!find) {
					c++;
				}
				if(c>=10){break;}
			}
		}

		#endregion


		#region コマンド・ボタン

		//キャンセルボタン
		public void command_button_cancel() {
			// Steps back one level: from SKILL it closes the item window and returns to CHARA, and
			// from TARGET it destroys the icons and reopens SKILL, whose entry resets the skill
			// choice. It is ignored outside COMMAND and in the CHARA step.
			if (scene != Scene.COMMAND) {return;}

			if (command_s == ComS.SKILL) {
				gd.seCancel();
				list_c[command_chara_select].braveFace.offBlink();
				list_c[command_chara_select].braveFace.offItemWindow();

				skillbar.offDescriptionWindow();

				skillbar.gameObject.SetActive(false);
				command_changeScene(ComS.CHARA);
			}
			else if (command_s == ComS.TARGET) {
				gd.seCancel();
				foreach(TargetIcon ti in command_target_icon) {
					if (ti != null) {
						GameObject.Destroy(ti.gameObject);
					}
				}
				command_changeScene(ComS.SKILL);
			}
		}











		#endregion
		#endregion
		#region バトル
		/// <summary>
		/// Both battle sub-states start at NONE, so the request for ENEMYSETTING always counts as a
		/// change and its entry runs.
		/// </summary>
		private void battleInit() {
			textw.reset();

			battle_s = BattleS.NONE;
			battle_s_next = BattleS.NONE;
			battle_changeScene(BattleS.ENEMYSETTING);
		}
		private void battleLoop() {
			battle_loop();
			battle_init();
		}

		private void battle_changeScene(BattleS scene) {
			battle_s_next = scene;
		}
		private void battle_init() {
			if (battle_s == battle_s_next) {return;}
			battle_s = battle_s_next;

			switch (battle_s) {
				case BattleS.ENEMYSETTING:battle_enemysetting_init();break;
				case BattleS.MAKEORDER:battle_makeorder_init();break;
				case BattleS.MAKE:battle_make_init();break;
				case BattleS.PLAY:battle_play_init();break;
				case BattleS.NEXT:battle_next_init();break;
				case BattleS.TURNEND:battle_turnend_init();break;
				default:
					break;
			}
		}
		private void battle_loop() {
			switch (battle_s) {
				case BattleS.ENEMYSETTING:battle_enemysetting_loop();break;
				case BattleS.MAKEORDER:battle_makeorder_loop();break;
				case BattleS.MAKE:battle_make_loop();break;
				case BattleS.PLAY:battle_play_loop();break;
				case BattleS.NEXT:battle_next_loop();break;
				case BattleS.TURNEND:battle_turnend_loop();break;
				default:
					break;
			}
		}


		#region 敵のスキル選択
		/// <summary>
		/// Picks an action for every living enemy in list_c order, then goes straight to ordering.
		/// The order matters for summons, because later parts count slots claimed by earlier ones.
		/// </summary>
		private void battle_enemysetting_init() {
			foreach(CharaD c in list_c) {
				battle_enemy_AI(c);
			}

			battle_changeScene(BattleS.MAKEORDER);
		}
		private void battle_enemysetting_loop() {
			
		}

		#region 敵のAI
		/// <summary>
		/// Gives an enemy its skill and targets by ID: 1 is the mao, 5 the daimao body, 6 the
		/// sword, 10 to 13 the aoryu body and parts, and any other ID, 7 included, uses its own
		/// lib_e table. IDs 6 and 7 get skills here, but battle_makeorder_init leaves them out of
		/// the order.
		/// </summary>
		private void battle_enemy_AI(CharaD c) {
			if (c.type != CharaD.Type.ENEMY || c.c.isDead()) {
				return;
			}

			int id = c.c.ID;
			// Set when a part should sit out: it then gets no targets, and skillOK stays false
			// after commandInit cleared it, so it is left out of the order.
			bool doug = false;
			if (id == 1) {
				//魔王
				//体力30%[回復][やみ][床パワー]バイデ

				int[] skills = {10001,1000,1001,1002,1003,1004,1005};
				// Skills and acceptance rates are paired by position. At 30% HP or less, three
				// rates change; for example, with HPMAX 1000 this applies at 300 HP or below.
				int[] pers = {50,40,30,10,40,30,40};
				if (c.c.getHp() <= c.c.getPara(CharacterData.Para.HPMAX) * 30 / 100) {
					pers[0] = 30;
					pers[2] = 50;
					pers[3] = 45;
				}

				// Rejection sampling: a uniformly picked index is kept if its rate passes, so each
				// skill's share is proportional to its rate, and the loop ends only because some
				// rate is nonzero.
				while (true) {
					int index = w.random(skills.Length);
					if (w.kakuritu(pers[index])) {
						c.skill = skills[index];
						break;
					}
				}
			}
			else if (id == 5) {
				//大魔王本
				//ガード(30%)→前半：はおう、痺れ、毒、弱体
				//全ﾌﾞｰｽﾄ、たたきつけ、ｶｳﾝﾀ、墜とす
				CharaD swordNow = null;
				// Found by ID; the daimao roster always has both. A living sword adds four skills
				// and a dead one adds two others, a dead shield adds three, and both dead add two
				// more.
				CharaD shieldNow = null;
				foreach(CharaD c2 in list_c) {
					if (c2.c.ID == 6) {
						swordNow = c2;
					}
					else if (c2.c.ID == 7) {
						shieldNow = c2;
					}
				}

				// Built fresh each turn, so the table always reflects which of the sword and
				// shield are still alive.
				List<int> skills = new List<int>();
				List<int> pers = new List<int>();
				skills.Add(10001);pers.Add(45);
				if (!swordNow.c.isDead()) {
					skills.Add(2000);pers.Add(40);
					skills.Add(2001);pers.Add(40);
					skills.Add(2002);pers.Add(40);
					skills.Add(2003);pers.Add(30);
				}
				else {
					skills.Add(2005);pers.Add(40);
					skills.Add(2006);pers.Add(30);
				}
				if (shieldNow.c.isDead()) {
					skills.Add(2007);pers.Add(40);
					skills.Add(2008);pers.Add(35);
					skills.Add(2009);pers.Add(30);
				}
				if (swordNow.c.isDead() && shieldNow.c.isDead()) {
					skills.Add(2010);pers.Add(40);
					skills.Add(2012);pers.Add(40);
				}

				while (true) {
					int index = w.random(skills.Count);
					if (w.kakuritu(pers[index])) {
						c.skill = skills[index];
						break;
					}
				}
			}
			else if (id == 6) {
				//大魔王剣
				//固定でﾊﾞｲﾃﾞ
				c.skill = 3001;
			}
			else if (id == 10) {
				//アオリュウ本
				switch (aoryu_s) {
					// turn stays 0 until the first turn end, so skill 3000 is used on the opening
					// turn only and 3001 after that.
					case AoryuS.APPEAR:
						if (turn == 0) {
							//最初のﾀｰﾝならﾊﾞｲﾃﾞ
							c.skill = 3000;
						}
						else {
							//以外ならﾕｻﾞｲ
							c.skill = 3001;
						}
						break;
					case AoryuS.ESCAPE:
						//逃げるだけ
						c.skill = 10000;
						break;
					case AoryuS.SUMMON:
						if (!aoryu_firstSummon) {
							c.skill = 3006;
							c.targetOff = true;		//脅し完了するまではターゲットにされない
						}
						else {
							//キャラが生き残っていたらすぐに日照り
							doug = true;
						}
						break;
					case AoryuS.BATTLE1:
						{
							int[] skills = {
								10001,
								3006,
								3010
							};
							int[] pers = {
								50,
								15,
								40
							};

							// The summon weight is 20 per free slot after slots already claimed
							// this turn, so 3 free slots give 60, and it is 0 when none are free.
							pers[1] = battle_summon_get_emptySlotNum()*20;
							if (battle_summon_get_emptySlotNum() == 0) {
								pers[1] = 0;
							}

							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE2:
						{
							int[] skills = {
								10001,
								3007,3010,3011,3013
							};
							int[] pers = {
								40,
								15,40,40,35
							};
							pers[1] = battle_summon_get_emptySlotNum()*20;
							if (battle_summon_get_emptySlotNum() == 0) {
								pers[1] = 0;
							}
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE3:
						{
							int[] skills = {
								10001,
								3008,3010,3011,3012,3013,3014
							};
							int[] pers = {
								40,
								15,35,35,40,40,35
							};
							pers[1] = battle_summon_get_emptySlotNum()*20;
							if (battle_summon_get_emptySlotNum() == 0) {
								pers[1] = 0;
							}
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					default:
						break;
				
				}
			}
			else if (id == 11) {
				//アオリュウ頭
				switch (aoryu_s) {
					case AoryuS.APPEAR:
						c.skill = 3001;
						break;
					case AoryuS.ESCAPE:
						c.skill = 3001;
						break;
					case AoryuS.SUMMON:
						if (!aoryu_firstSummon) {
							c.skill = 3006;
							c.targetOff = true;		//脅し完了するまではターゲットにされない
						}
						else {
							//キャラが生き残っていたらすぐに日照り
							doug = true;
						}
						break;
					case AoryuS.BATTLE1:
						{
							int[] skills = {
								10001,
								3005,
							};
							int[] pers = {
								50,
								40, 
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE2:
						{
							int[] skills = {
								10001,
								3005,
								3023,3026
							};
							int[] pers = {
								40,
								35,
								40,40
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE3:
						{
							int[] skills = {
								10001,
								3005,
								3023,3026,
								3025,3027
							};
							int[] pers = {
								40,
								35,
								35,35,
								40,40,
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					default:
						break;
				}
			}
			else if (id == 12) {
				//アオリュウ羽
				switch (aoryu_s) {
					case AoryuS.APPEAR:
						c.skill = 3001;
						break;
					case AoryuS.ESCAPE:
						c.skill = 3001;
						break;
					case AoryuS.SUMMON:
						if (!aoryu_firstSummon) {
							c.skill = 3006;
							c.targetOff = true;		//脅し完了するまではターゲットにされない
						}
						else {
							//キャラが生き残っていたらすぐに日照り
							doug = true;
						}
						break;
					case AoryuS.BATTLE1:
						{
							int[] skills = {
								10001,
								3002,
							};
							int[] pers = {
								50,
								40,
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE2:
						{
							int[] skills = {
								10001,
								3002,
								3015,3018
							};
							int[] pers = {
								40,
								35,
								40,40
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE3:
						{
							int[] skills = {
								10001,
								3002,
								3015,3018,
								3017,3019
							};
							int[] pers = {
								40,
								35,
								35,35,
								40,40,
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					default:
						break;
				}
			}
			else if (id == 13) {
				//アオリュウ尻尾
				switch (aoryu_s) {
					case AoryuS.APPEAR:
						c.skill = 3001;
						break;
					case AoryuS.ESCAPE:
						c.skill = 3001;
						break;
					case AoryuS.SUMMON:
						if (!aoryu_firstSummon) {
							c.skill = 3006;
							c.targetOff = true;		//脅し完了するまではターゲットにされない
						}
						else {
							//キャラが生き残っていたらすぐに日照り
							doug = true;
						}
						break;
					case AoryuS.BATTLE1:
						{
							int[] skills = {
								10001,
								3020
							};
							int[] pers = {
								50,
								40
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE2:
						{
							int[] skills = {
								10001,
								3020,3021,
								3007
							};
							// The tail's summon weight is a flat 10 whenever a slot is free,
							// instead of scaling with the count.
							int[] pers = {
								40,
								35,40,
								battle_summon_get_emptySlotNum() == 0 ? 0 : 10
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					case AoryuS.BATTLE3:
						{
							int[] skills = {
								10001,
								3020,3021,3022,3008
							};
							int[] pers = {
								40,
								35,35,40,
								battle_summon_get_emptySlotNum() == 0 ? 0 : 10
							};
							c.skill = selectSkillRandom(skills, pers);
						}
						break;
					default:
						break;
				}
			}
			else {
				//ザコ
				while (true) {
					// Six candidates: index 5 is skill 10001 at a rate of 50, and lower indexes
					// read SKILLn and its rate from lib_e, whose columns alternate skill and rate,
					// hence the step of 2.
					int index = w.random(6);
					if (index == 5 && w.kakuritu(50)) {
						c.skill = 10001;
						break;
					}
					else if (index <= 4 && w.kakuritu(lib_e.get(id, EnemyDataLib.Para.SKILL1_PER + index*2))) {
						c.skill = lib_e.get(id, EnemyDataLib.Para.SKILL1 + index*2);
						break;
					}
				}
			}
			// Targets are cleared and rebuilt from the skill's target type. For an enemy user,
			// PARTY picks from its own side and ENEMY picks from the party, and the _ALL types
			// list every living, targetable entry of that side.
			c.targets.Clear();
			if (doug == false) {
				Target t = Target.PARTY;
				if (lib_i.get(c.skill, ItemDataLib.Para.TYPE) == 0) {
					t = (Target)lib_i.get(c.skill, ItemDataLib.ParaItem.TARGET);
				}
				else {
					t = (Target)lib_i.get(c.skill, ItemDataLib.ParaSkill.TARGET);
				}
	
				switch (t) {
					case Target.PARTY:
						c.targets.Add(battle_enemy_AI_randomTarget(t));
						break;
					case Target.PARTY_ALL:
						for(int i = 0; i < list_c.Count; i++) {
							CharaD other = list_c[i];
							if (other.type == CharaD.Type.ENEMY && !other.c.isDead() && !other.targetOff) {
								c.targets.Add(i);
							}
						}
						break;
					case Target.ENEMY:
						c.targets.Add(battle_enemy_AI_randomTarget(t));
						break;
					case Target.ENEMY_ALL:
						for(int i = 0; i < list_c.Count; i++) {
							CharaD other = list_c[i];
							if (other.type == CharaD.Type.PARTY && !other.c.isDead() && !other.targetOff) {
								c.targets.Add(i);
							}
						}
						break;
					case Target.MYSELF:
						for(int i = 0; i < list_c.Count; i++) {
							CharaD other = list_c[i];
							if (other == c) {
								c.targets.Add(i);
								break;
							}
						}
						break;
					default:
						break;
				}
				// Only reached when the entry acts, so a part that sits out keeps skillOK false
				// and stays out of the order.
				c.skillOK = true;
			}
		}
		/// <summary>
		/// Target values are relative to the side of the user. For an enemy, PARTY picks from
		/// ENEMY-type entries (its own side) and ENEMY picks from PARTY-type entries. Each branch
		/// tries at most 50 random indices, then takes the first living, targetable entry, and
		/// returns -1 if there is none.
		/// </summary>
		private int battle_enemy_AI_randomTarget(Target tage) {
			if (tage == Target.PARTY) {
				int forStop=50;
				while(true) {
					int i = w.random(list_c.Count);
					CharaD other = list_c[i];
					if (other.type == CharaD.Type.ENEMY && !other.c.isDead() && !other.targetOff) {
						return i;
					}
					forStop--;if(forStop <= 0) {break;}
				}
			}
			else if (tage == Target.ENEMY) {
				int forStop=50;
				while(true) {
					int i = w.random(list_c.Count);
					CharaD other = list_c[i];
					if (other.type == CharaD.Type.PARTY && !other.c.isDead() && !other.targetOff) {
						return i;
					}
					forStop--;if(forStop <= 0) {break;}
				}
			}
			// With many fallen entries all tries may miss: the first fitting entry is taken then.
			for(int i = 0; i < list_c.Count; i++) {
				CharaD other = list_c[i];
				if (other.type == (tage == Target.PARTY ? CharaD.Type.ENEMY : CharaD.Type.PARTY) && !other.c.isDead() && !other.targetOff) {
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Same rejection sampling as the inline loops; each table passed here keeps a nonzero rate
		/// for skill 10001, so the loop ends.
		/// </summary>
		private int selectSkillRandom(int[] skills, int[] pers) {
			while (true) {
				int index = w.random(skills.Length);
				if (w.kakuritu(pers[index])) {
					return skills[index];
				}
			}
		}

		#endregion

		#endregion

		#region  行動順を決める
		/// <summary>
		/// Builds the turn order from entries that are alive and have skillOK. Party members go
		/// first in the order they chose, then each enemy is inserted before the first entry with
		/// lower speed.
		/// </summary>
		private void battle_makeorder_init() {
			battle_order.Clear();


			//勇者が選択したのをとって小さい順に
			List<int> list = new List<int>();
			List<int> list_speed = new List<int>();
			List<int> order = new List<int>();
			List<int> order_order = new List<int>();
			for(int i = 0; i < list_c.Count; i++) {
				CharaD c = list_c[i];
				if (c.c.isDead()) {continue;}
				if (!c.skillOK) {continue;}
				if (c.type == CharaD.Type.PARTY) {
					//勇者のみチェック
					order.Add(i);
					order_order.Add(c.order);
				}
			}
			// w.sortSmall reorders the party's list_c indexes by their chosen order values,
			// smallest first.
			int[] index = w.sortSmall(order.ToArray(), order_order.ToArray());
			for(int i = 0; i < index.Length; i++) {
				CharaD c = list_c[index[i]];
				list.Add(index[i]);
				list_speed.Add(c.c.getPara(CharacterData.Para.SPEED));
			}

			//敵を行動順に混ぜる
			for(int i = 0; i < list_c.Count; i++) {
				CharaD c = list_c[i];
				if (c.c.isDead()) {continue;}
				if (!c.skillOK) {continue;}
				if (c.type == CharaD.Type.ENEMY) {
					//とりあえず最終決戦時は敵が先に行動しちゃいけない奴がまぎれているのでチームに混ぜない
					if (c.c.ID == 6 || c.c.ID == 7) {
						continue;
					}

					
					// Example: party speeds 30 and 20 with an enemy at 25 give 30, 25, 20. An
					// enemy at 10 finds no slower entry and is inserted just before the last one,
					// and an enemy with equal speed goes after.
					int speed = c.c.getPara(CharacterData.Para.SPEED);
					for(int i2 = 0; i2 < list.Count; i2++) {
						if (speed > list_speed[i2]) {
							list.Insert(i2, i);
							list_speed.Insert(i2, speed);
							break;
						}
						else if (i2 == list.Count - 1) {
							list.Insert(i2, i);
							list_speed.Insert(i2, speed);
							break;
						}
					}

				}
			}


			for(int i=0;i<list.Count;i++) {
				battle_order.Add(list[i]);
			}

		

			//行動順を決める際に、最初に消しておきたかったけど
			//味方全員をとるのが見やすいのでここで
			//続けてﾊﾞﾄﾙ順カードの行動ｱｲｺﾝも全部消す
			for(int i = 0; i < list_c.Count; i++) {
				//最初に使っているアイコン全員消しておく
				CharaD  c = list_c[i];
				if (c.type == CharaD.Type.PARTY) {
					c.braveFace.offSkillIcon();
				}

				//ガード
				if (!c.c.isDead() && !c.targetOff && c.skillOK) {
					// Guard is flagged before anyone acts, so it cuts every hit this turn, even
					// from foes acting earlier in the order.
					if (lib_i.get(c.skill, ItemDataLib.Para.TYPE) == 1 && lib_i.get(c.skill, ItemDataLib.ParaSkill.SKILL_TYPE) == (int)ItemDataLib.SkillType.GUARD) {
						c.skill_guard = true;
					}
				}

			}



			// Both party-wide buffs last only within the turn in which they are used.
			battle_toall = 0;
			battle_powerUp = 0;


			battle_changeScene(BattleS.MAKE);
		}
		private void battle_makeorder_loop() {
		}
		#endregion
		
		#region 内部計算を行う
		/// <summary>
		/// Resolves the front entry of battle_order in full, appending every replay step to
		/// list_bd, then hands off to PLAY. It does not skip a dead actor; battle_next_init relies
		/// on this when it queues a fallen boss's final action.
		/// </summary>
		private void battle_make_init() {
			CharaD thisC = list_c[battle_order[0]];
			battle_order_now = battle_order[0];
			battle_order.RemoveAt(0);


			int skill = thisC.skill;

			BattleD bd = null;

			bool doneParalysis = false;
			// Paralysis stops the action 40% of the time, but status damage and the recover
			// abilities below still run.
			if (thisC.isAbnormal(CharaD.Abnormal.PARALYSIS)) {
				if (w.kakuritu(40)) {
					doneParalysis = true;
					bd = new BattleD();
					bd.text = thisC.c.name+"はマヒで動けない！！";
					bd.textEn = thisC.c.name+" can not action by Paralysis!";
					list_bd.Add(bd);
				}
			}

			if (!doneParalysis) {

				//アイテム
				if (lib_i.get(skill, ItemDataLib.Para.TYPE) == 0) {

					// Items use up one from the stack, then apply to each target: HP and SP are
					// restored as a percent of the max (HPMAX 250 at 30 restores 75), and a
					// nonzero ABNORMAL clears only the primary status.
					bd = new BattleD();
					bd.text = thisC.c.name+"は"+lib_i.getS(skill, ItemDataLib.Para.NAME)+"を使った！";
					bd.textEn = thisC.c.name+" used "+lib_i.getS(skill, ItemDataLib.Para.NAMEEN)+"!";
					bd.ef_attack = thisC.index;
					list_bd.Add(bd);


					//アイテムは使用消費
					thisC.addItemNum(skill, -1);
					

					for(int i=0;i<thisC.targets.Count;i++) {
						CharaD target = list_c[thisC.targets[i]];
						// A dead target gets only a no-effect message unless the item's DEAD flag
						// allows it.
						if (target.c.isDead() && lib_i.get(skill, ItemDataLib.ParaItem.DEAD) == 0) {
							bd = new BattleD();
							bd.text = "しかし"+target.c.name+"は効果がなかった！";
							bd.textEn = "But don't recover!";
							list_bd.Add(bd);
							continue;
						}


						//回復
						int per = lib_i.get(skill, ItemDataLib.ParaItem.RECOVER_PER);
						if (per > 0) {
							int num = target.c.getPara(CharacterData.Para.HPMAX) * per/100;
							target.c.recoverHpPer(per);
							bd = new BattleD();
							bd.text = target.c.name+"のHpが"+num+"回復した！";
							bd.textEn = "Recovered "+num+" Hp of "+target.c.name+"!";
							bd.target = target.index;
							bd.recover = num;
							list_bd.Add(bd);
						}


						//回復SP
						per = lib_i.get(skill, ItemDataLib.ParaItem.RECOVER_PER_SP);
						if (per > 0) {
							int num = target.c.getPara(CharacterData.Para.SPMAX) * per/100;
							target.c.recoverSpPer(per);
							bd = new BattleD();
							bd.text = target.c.name+"のSpが"+num+"回復した！";
							bd.textEn = "Recovered "+num+" Sp of "+target.c.name+"!";
							bd.target = target.index;
							bd.recover = num;
							list_bd.Add(bd);
						}


						if (lib_i.get(skill, ItemDataLib.ParaItem.ABNORMAL) > 0) {
							//状態異常回復

							if (target.isAbnormal()) {
								target.recoverAbnormal();
								bd = new BattleD();
								bd.text = target.c.name+"の状態異常が回復した！";
								bd.textEn = "Recovered Abnormal of "+target.c.name+"!";
								bd.target = target.index;
								bd.recoverAbnormal = true;
								list_bd.Add(bd);
							}
						}
					}
				}

				else {
					//スキル---------------------


					bd = new BattleD();
					// TYPE_MAGIC changes only the verb in the message.
					if (lib_i.get(skill, ItemDataLib.ParaSkill.TYPE_MAGIC) == 0) {
						bd.text = thisC.c.name+"は"+lib_i.getS(skill, ItemDataLib.Para.NAME)+"！";
						bd.textEn = thisC.c.name+" used "+lib_i.getS(skill, ItemDataLib.Para.NAMEEN)+"!";
					}
					else {
						bd.text = thisC.c.name+"は"+lib_i.getS(skill, ItemDataLib.Para.NAME)+"を唱えた！";
						bd.textEn = thisC.c.name+" chanted "+lib_i.getS(skill, ItemDataLib.Para.NAMEEN)+"!";
					}
					bd.ef_attack = thisC.index;

					//SP消費
					int usesp = ItemDataLib.makeSPValue(
						lib_i.get(skill, ItemDataLib.ParaSkill.SP_LV), 
						lib_i.get(skill, ItemDataLib.ParaSkill.SP_NUM)
					);
					// The SP cost comes from the level and count columns through makeSPValue;
					// bd.target points at the user so the replay refreshes its SP gauge.
					if (usesp > 0) {
						bd.useSp = usesp;
						bd.target = thisC.index;
						thisC.c.useSp(usesp);
					}	



					list_bd.Add(bd);



					//スキルの効果
					ItemDataLib.SkillType st = (ItemDataLib.SkillType)lib_i.get(skill, ItemDataLib.ParaSkill.SKILL_TYPE);
					// Attack resolution: an optional switch to all enemies, then for each hit and
					// each living target, a power value and a damage percent are built, the damage
					// is applied, and status effects may follow.
					if (st == ItemDataLib.SkillType.ATTACK) {	
						bool attackAll_done = false;
						//味方の攻撃なら、全体化してるかもしれない
						if (thisC.type == CharaD.Type.PARTY) {
							// A pending to-all turns a party attack whose raw target code is 2
							// (Target.ENEMY) onto every living, targetable enemy. One use is spent
							// even when the skill targets something else.
							if (battle_toall == -1 || battle_toall > 0) {
								if(battle_toall>0){battle_toall--;}

								//敵なら
								if (lib_i.get(skill, ItemDataLib.ParaSkill.TARGET) == 2) {
									attackAll_done = true;
									thisC.targets.Clear();
									for(int i = 0; i < list_c.Count; i++) {
										CharaD trg = list_c[i];
										
										if (!trg.c.isDead() 
											&& trg.type == CharaD.Type.ENEMY 
											&& !trg.targetOff
										) {
											thisC.targets.Add(i);
										}
									}
								}
							}
						}
	
						if (!attackAll_done) {
							//なぎ払い優先と、equip攻撃全体では
							//なぎ払いが優先される
							int[] abis = thisC.getHaveAbilityEquip(ItemDataLib.Ability.TOALL);
							// Each TOALL equip rolls its own rate, and the first success switches
							// the targets to all enemies.
							if (abis != null) {
								for(int abilI = 0; abilI < abis.Length; abilI++) {
									if (w.kakuritu(lib_i.getAbilityPer(abis[abilI], ItemDataLib.Ability.TOALL))) {
										bd = new BattleD();
										bd.text = thisC.c.name+"の攻撃全体化が発動！";
										bd.textEn = thisC.c.name+" triggered AttackAll!";
										list_bd.Add(bd);

										thisC.targets.Clear();
										for(int i = 0; i < list_c.Count; i++) {
											CharaD trg = list_c[i];
											
											if (!trg.c.isDead() 
												&& trg.type == CharaD.Type.ENEMY 
												&& !trg.targetOff
											) {
												thisC.targets.Add(i);
											}
										}
										break;
									}
								}
							}
						}

						// Each hit loops over all targets and skips those already dead, so a
						// multi-hit skill stops landing on a target once it falls.
						for(int atNum = lib_i.get(skill, ItemDataLib.ParaSkill.ATTACK_NUM), hit=0;hit < atNum;hit++) {

							for(int i = 0; i < thisC.targets.Count; i++) {
								CharaD target = list_c[thisC.targets[i]];
								if (target.c.isDead()) {continue;}

					
								//スキルの効果（drop系）
								int efID = lib_i.get(skill, ItemDataLib.ParaSkill.EFFECT_ID);
								// The effect plays on the target, or on the user when EFFECT_MINE
								// is 1.
								if (efID > 0) {
									bd = new BattleD();
									bd.effectID = efID;
									bd.target = target.index;
									
									if (lib_i.get(skill, ItemDataLib.ParaSkill.EFFECT_MINE) == 1) {
										bd.target = thisC.index;
									}
									list_bd.Add(bd);
								}
			

								int power = thisC.c.getPara(CharacterData.Para.POWER);

								//装備で威力上昇
								if (thisC.type == CharaD.Type.PARTY && thisC.equip_powerNum > 0) {
									// Party equipment recomputes power from the target's level.
									// Example: default 100 and POWER 150 give a ratio of 100/50 =
									// 2; an equip total of 0.5 with sityu 5 lowers it to 1.9;
									// power becomes 100/1.9 + 100, or 152. A negative ratio
									// becomes 200 and the floor is 1.
									int lv = target.c.getPara(CharacterData.Para.LV);

									float targetPower = CharacterData.makeDefaultPara(lv) / (thisC.c.getPara(CharacterData.Para.POWER) - CharacterData.makeDefaultPara(lv));
									if (targetPower < 0) {targetPower = 200;}
									int sityu = 5;
									if (mode == Mode.AORYU) {
										sityu = 8;
										if (thisC.c.ID >= 50) {
											sityu = 4;
										}
									}
									targetPower -= thisC.equip_powerNum*1/sityu;
									if (targetPower < 1) {targetPower = 1;}

									power = (int)(CharacterData.makeDefaultPara(lv) / targetPower + CharacterData.makeDefaultPara(lv));
								}
								//装備レジストも同様に
								if (thisC.type == CharaD.Type.ENEMY && target.equip_guardNum > 0) {
									// For an enemy hitting a guarded target, power is rebuilt from
									// the enemy's table POWER plus the guard total divided by
									// sityu, then passed through makeEnemyPower with the default
									// guard part added. Example: table 40, guard 0.5 and sityu 5
									// give 40.1.
									float targetGuard = lib_e.get(thisC.c.ID, EnemyDataLib.Para.POWER);
									int sityu = 5;
									if (mode == Mode.AORYU) {
										sityu = 1;
										if (thisC.c.ID >= 50) {
											sityu = 5;
										}
									}
									targetGuard += target.equip_guardNum*1/sityu;
									if (targetGuard < 1) {targetGuard++;}

									int lv = thisC.c.getPara(CharacterData.Para.LV);
									power = CharacterData.makeEnemyPower(lv, targetGuard)
										+ CharacterData.makeDefaultParaGuard(lv);
								}


								//吹き飛ばし、魔法などの攻撃威力倍率
								power = power * lib_i.get(skill, ItemDataLib.ParaSkill.ATTACK_PER) /100;


								// per is the damage percent. The bonuses below add to it in steps,
								// and it is applied once as power*per/100 before guard; power has
								// already been scaled by ATTACK_PER, so 152 at 150 became 228.
								int per = 100;


								//ﾀﾞﾒｰｼﾞ増加アビ持ち
								int[] damage_abis = thisC.getHaveAbilityEquip(ItemDataLib.Ability.DAMAGEUP);
								// Each DAMAGEUP equip rolls in turn, and the first success adds 35
								// per copy held; for example, two copies add 70.
								if (damage_abis != null) {
									for(int abii=0;abii<damage_abis.Length;abii++) {
										if (w.kakuritu(lib_i.getAbilityPer(damage_abis[abii], ItemDataLib.Ability.DAMAGEUP))) {
											bd = new BattleD();
											bd.text = thisC.c.name+"のﾀﾞﾒｰｼﾞ倍増が発動！";
											bd.textEn = thisC.c.name+" triggered DamageUp!";
											list_bd.Add(bd);
								
											per += 35*thisC.getItemNum(damage_abis[abii]);
											break;
										}
									}
								}


								//弱点属性攻撃
								CharaD.Element element = (CharaD.Element)lib_i.get(skill, ItemDataLib.ParaSkill.ELEMENT);
								
								// Against the target's single weak element, either the skill's
								// element or an equipped weapon of that element adds 100.
								if (thisC.type == CharaD.Type.PARTY) {
									for(int i2=1;i2<4;i2++) {
										CharaD.Element ele = (CharaD.Element)i2;
										if (lib_e.get(target.c.ID, EnemyDataLib.Para.WEAK_ELEMENT) == (int)ele) {
											if (thisC.isHaveElementWeapon(ele) || element == ele) {
												per += 100;
											}
										}
									}
								}


								//氷>雷or氷>武器雷
								if (target.isAbnormal2(CharaD.Abnormal2.WATER)) {
									// A wet target takes +100 from thunder, whether it comes from
									// the skill's element or, for the party, an equipped weapon.
									bool thunder = false;
									if (element == CharaD.Element.THUNDER) {thunder = true;}
									if (thisC.type == CharaD.Type.PARTY) {
										if (thisC.isHaveElementWeapon(CharaD.Element.THUNDER)) {thunder = true;}
									}
									if (thunder) {
										per += 100;
									}
								}


								//次ターン威力アップ
								if (thisC.isNextUp()) {
									// The stored bonus is a full percent, so ACCUMLATE 200 adds
									// 100 here.
									per += thisC.getNextUp()-100;
								}


								//攻撃威力アップ
								if (thisC.type == CharaD.Type.PARTY && (battle_powerUp > 0 || battle_powerUp == -1)) {
									// -1 means unlimited, so only positive counts are spent.
									if (battle_powerUp != -1) {
										battle_powerUp--;
									}
									per += 100;
								}		



								// クリティカル
								int criticalPer = lib_i.get(skill, ItemDataLib.ParaSkill.CRITICAL_PER);
								if (criticalPer == 0) {
									criticalPer = 15;
								}
								//特定のスキルはクリティカル不可
								if (skill == 3009 || skill == 2013) {
									criticalPer = 0;
								}
								if (w.kakuritu(criticalPer)) {
									bd = new BattleD();
									bd.text = "クリティカル！！";
									bd.textEn = "Critical hit!!!";
									bd.seID = 1;
									list_bd.Add(bd);
									per += 100;
								}



								//MISS
								int missPer = lib_i.get(skill, ItemDataLib.ParaSkill.MISS_PER);
								if (missPer == 0) {
									missPer = w.random(10);
								}
								bool miss=false;
								if (w.kakuritu(missPer)) {
									miss = true;
									bd = new BattleD();
									bd.text = thisC.c.name+"の攻撃はミス！";
									bd.textEn = "Missed attack of "+thisC.c.name+"!";
									bd.seID = 2;
									list_bd.Add(bd);
								}



								//ここから先はヒットの処理

								if (!miss) {
									//弱体
									if (target.isAbnormal(CharaD.Abnormal.WEAKENING)) {
										// Weakening adds 100 only on a hit, after the miss roll.
										per += 100;
									}
									//ガードアビ持ち
									int[] abis = target.getHaveAbilityEquip(ItemDataLib.Ability.GUARD);
									if (abis != null) {
										for(int abilI = 0; abilI < abis.Length; abilI++) {
											if (w.kakuritu(lib_i.getAbilityPer(abis[abilI], ItemDataLib.Ability.GUARD))) {
												bd = new BattleD();
												bd.text = target.c.name+"のﾀﾞﾒｰｼﾞ軽減が発動！";
												bd.textEn = target.c.name+" triggered DamageDown!";
												list_bd.Add(bd);
									
												// Each GUARD equip rolls in turn, and the first
												// success removes 7 per copy held; any result below
												// 1 becomes 0.
												per -= 7*target.getItemNum(abis[abilI]);
												break;
											}
										}
									}
									if (per < 1) {per = 0;}
	
									//氷＜火or氷<武器火
									if (target.isAbnormal2(CharaD.Abnormal2.WATER)) {
										// A wet target takes half from fire, and the halving
										// happens after all the additions.
										bool fire = false;
										if (element == CharaD.Element.FIRE) {fire = true;}
										if (thisC.type == CharaD.Type.PARTY) {
											if (thisC.isHaveElementWeapon(CharaD.Element.FIRE)) {fire = true;}
										}
										if (fire) {
											per /= 2;
										}
									}


									//ガード中はﾀﾞﾒｰｼﾞ半減
									if (target.skill_guard) {
										// Integer halving, so a per of 255 becomes 127.
										per /= 2;
									}



									//大魔王体への攻撃は50%で大魔王盾がｶﾞｰﾄﾞする
									if (mode == Mode.DAIMAO
										&& target.c.ID == 5
										&& w.kakuritu(50)
									) {
										// Half the time a hit on the daimao body, while the shield
										// lives, has per halved, and the shield takes 30% of that
										// hit minus its own GUARD without dropping below 1 HP.
										// Example: power 200 and per 100 halve to 50; 100 × 0.3 =
										// 30, minus GUARD 10, gives 20.
										CharaD sh = null;
										foreach(CharaD c in list_c) {
											if (c.c.ID == 7) {
												sh = c;
												break;
											}
										}
										if (!sh.c.isDead()) {
											per /= 2;

											int shDamage = (int)(power*per/100*0.3f - sh.c.getPara(CharacterData.Para.GUARD));
											if (shDamage < 1) {shDamage = 0;}

											if(shDamage>0){
												//ダメージ
												sh.c.damage(shDamage);
												//0を下回ったら1にしておく
												if(sh.c.getPara(CharacterData.Para.HP) < 1){
													sh.c.setPara(CharacterData.Para.HP, 1);
												}

												bd = new BattleD();
												bd.text = sh.c.name+"は攻撃をｶﾞｰﾄﾞした！";
												bd.textEn = sh.c.name+" guarded!";
												bd.target = sh.index;
												bd.daimao_shield = true;
												list_bd.Add(bd);
									
												bd = new BattleD();
												bd.text = sh.c.name+"は"+shDamage+"ﾀﾞﾒｰｼﾞ！";
												bd.textEn = sh.c.name+" received "+shDamage+" damage!!";
												bd.damage = shDamage;
												bd.target = sh.index;
												bd.seID = 3;
												list_bd.Add(bd);
											}
										}
									}
									

									//攻撃と相殺：ｶﾞｰﾄﾞ量による軽減
									power = power * per /100;

									// Guard is subtracted after the percent, with a floor of 0.
									// Example: power 228 at per 200 gives 456, and GUARD 50 leaves
									// 406.
									int standardGuard = target.c.getPara(CharacterData.Para.GUARD);
									
									power = power - standardGuard;
									if (power < 0) {
										power = 0;
									}

									int damage = power;

									//ダメージ
									target.c.damage(damage);
								
									//ダメージの表示

									bd = new BattleD();
									bd.text = target.c.name+"は"+damage+"ﾀﾞﾒｰｼﾞ！";
									bd.textEn = target.c.name+" received "+damage+" damage!!";
									bd.damage = damage;
									bd.target = target.index;
									bd.seID = 3;
									list_bd.Add(bd);



									//魔王反逆
									if (!target.mao_wingopen && mode == Mode.MAO && target.type == CharaD.Type.ENEMY && !target.c.isDead() && target.c.getHp() <= target.c.getPara(CharacterData.Para.HPMAX) * 0.4f) {
										target.mao_wingopen = true;

										bd = new BattleD();
										bd.text = target.c.name+"の眼光が怒りに染まった！！";
										bd.textEn = target.c.name+" become angry!";
										bd.target = target.index;
										bd.mao_wingopen = true;
										bd.mao_tailmany = true;
										list_bd.Add(bd);
									}






									bool died=false;
									//死亡テキスト
									if(target.c.isDead()){
										died=true;
										bd = new BattleD();
										// Party members, summons and IDs 1, 5 and 10 fall; every
										// other enemy collapses. The English text is the same for
										// both.
										if (target.type == CharaD.Type.PARTY || target.c.ID >= 50 || target.c.ID == 1 || target.c.ID == 5 || target.c.ID == 10) {
											bd.text = target.c.name+"は倒れた！";
											bd.textEn = target.c.name+" fell down!!";
										}
										else {
											//それ以外は崩壊
											bd.text = target.c.name+"は崩壊した！";
											bd.textEn = target.c.name+" fell down!!";
										}
										bd.seID = 4;

										//召喚獣
										if (target.c.ID >= 50 && target.c.ID <= 58) {
											// Summon IDs 50 to 58 also free their slot and object
											// when this step is replayed.
											bd.summonDel = target.index;
										}
										list_bd.Add(bd);
									}
									//異常攻撃(死んだら無し)
									if(!died){
										if (element == CharaD.Element.FIRE 
											|| (thisC.type == CharaD.Type.PARTY && thisC.isHaveElementWeapon(CharaD.Element.FIRE))
										) {
											//氷が火を消す
											if (target.isAbnormal2(CharaD.Abnormal2.WATER)) {
												if (w.kakuritu(40)) {
													target.recoverAbnormal2();
													bd = new BattleD();
													bd.text = target.c.name+"は濡れが炎で蒸発した！";
													bd.textEn = "Moisture of "+target.c.name+" has evaporated!";
													bd.target = target.index;
													bd.recoverAbnormal2 = true;

													list_bd.Add(bd);
												}
											}
											else {
												// Flame lands 30% of the time, never on IDs 1, 5 or
												// 10, and always on an enemy whose WEAK_ABNORMAL is
												// 4, the FLAME value.
												int attackPer = 30;
												if (target.c.ID == 1 || target.c.ID == 5 || target.c.ID == 10) {
													attackPer = 0;
												}
												//弱点状態異常
												if (target.type == CharaD.Type.ENEMY && lib_e.get(target.c.ID, EnemyDataLib.Para.WEAK_ABNORMAL) == 4) {
													attackPer = 100;
												}
												if (w.kakuritu(attackPer)) {
													// Assigning the field directly, unlike setAbnormal,
													// leaves abnormal_per as it was, and that value is
													// what the turn-end recovery roll uses.
													target.abnormal = CharaD.Abnormal.FLAME;

													bd = new BattleD();
													bd.text = target.c.name+"から炎が燃え上がる！";
													bd.textEn = target.c.name+" is burning!";
													bd.target = target.index;
													bd.abnormal = CharaD.Abnormal.FLAME;

													list_bd.Add(bd);
												}
											}
										}
										if (element == CharaD.Element.THUNDER 
											|| (thisC.type == CharaD.Type.PARTY && thisC.isHaveElementWeapon(CharaD.Element.THUNDER))
										) {
											int attackPer = 30;
											//弱点状態異常
											if (target.type == CharaD.Type.ENEMY && lib_e.get(target.c.ID, EnemyDataLib.Para.WEAK_ABNORMAL) == 2) {
												attackPer = 100;
											}
											if (w.kakuritu(attackPer)) {
												target.abnormal = CharaD.Abnormal.PARALYSIS;

												bd = new BattleD();
												bd.text = target.c.name+"はマヒした！";
												bd.textEn = target.c.name+" become paralysis!";
												bd.target = target.index;
												bd.abnormal = CharaD.Abnormal.PARALYSIS;
												list_bd.Add(bd);
											}
										}
										if (element == CharaD.Element.WATER 
											|| (thisC.type == CharaD.Type.PARTY && thisC.isHaveElementWeapon(CharaD.Element.WATER))
										) {
											//炎に水を掛けると消える
											if (target.isAbnormal(CharaD.Abnormal.FLAME)) {
												if (w.kakuritu(40)) {
													target.recoverAbnormal();
													bd = new BattleD();
													bd.text = target.c.name+"の炎が消え去った！";
													bd.textEn = "Flame of "+target.c.name+" has disappeared!";
													bd.target = target.index;
													bd.recoverAbnormal = true;

													list_bd.Add(bd);
												}
											}
											else {
												if (w.kakuritu(40)) {
													target.abnormal2 = CharaD.Abnormal2.WATER;

													bd = new BattleD();
													bd.text = target.c.name+"は濡れ状態になった！";
													bd.textEn = target.c.name+" become wet!";
													bd.target = target.index;
													bd.abnormal2 = CharaD.Abnormal2.WATER;
													list_bd.Add(bd);
												}
											}
										}



										//異常攻撃
										if (lib_i.get(skill, ItemDataLib.ParaSkill.ATTACK_ABNORMAL) > 0) {
											// Lands 80% of the time. The table value is cast to
											// Abnormal and also indexes the name arrays, and
											// setAbnormal rolls a fresh recovery chance. It comes
											// after the element effects, so it can replace a flame
											// or paralysis just applied.
											if (w.kakuritu(80)) {
												CharaD.Abnormal ab = (CharaD.Abnormal)lib_i.get(skill, ItemDataLib.ParaSkill.ATTACK_ABNORMAL);
												target.setAbnormal(ab);
												bd = new BattleD();
												bd.text = target.c.name+"は"+CharaD.AbnormalName[(int)ab]+"になった！";
												bd.textEn = target.c.name+" become "+CharaD.AbnormalNameEn[(int)ab]+"!";
												bd.target = target.index;
												bd.abnormal = ab;

												list_bd.Add(bd);
											}
										}
									}
								}
							}
						}
					}
					else if (st == ItemDataLib.SkillType.RECOVER) {
						//回復、バイデ
		
						int recover = lib_i.get(skill, ItemDataLib.ParaSkill.RECOVER_PER);
						// Heals each listed target by a percent of its max without checking for
						// death.
						for(int i = 0; i < thisC.targets.Count; i++) {
							CharaD target = list_c[thisC.targets[i]];
							int num = target.c.getPara(CharacterData.Para.HPMAX) * recover/100;
							target.c.recoverHpPer(recover);
							bd = new BattleD();
							bd.text = target.c.name+"のHpが"+num+"回復した！";
							bd.textEn = "Recovered "+num+" Hp of "+target.c.name+"!";
							bd.target = target.index;
							bd.recover = num;
							list_bd.Add(bd);
						}
					}
					else if (st == ItemDataLib.SkillType.NEXTTURNUP) {
						//次ターン威力上昇

						CharaD target = list_c[thisC.targets[0]];

						// Only the first target receives the bonus, and the message is split
						// across two steps.
						bd = new BattleD();
						bd.text = target.c.name+"の次のﾀｰﾝの";
						bd.textEn = "Up Power of "+target.c.name;
						list_bd.Add(bd);
						bd = new BattleD();
						bd.text = "攻撃威力がｱｯﾌﾟした！";
						bd.textEn = "on next turn!";
						list_bd.Add(bd);
						target.setNextUp(lib_i.get(skill, ItemDataLib.ParaSkill.ACCUMLATE));
					}
					else if (st == ItemDataLib.SkillType.ITEM) {
						//アイテム
						thisC.mao_spiritgrass_num = 5;
					}
					else if (st == ItemDataLib.SkillType.TOALL) {
						// A TARGET_ALL_NUM of 1 covers the next party attack only; any other value
						// is stored as is, with -1 meaning every party attack this turn.
						int num = lib_i.get(skill, ItemDataLib.ParaSkill.TARGET_ALL_NUM);
						battle_toall = num;

						bd = new BattleD();
						if (num == 1) {
							bd.text = "この次の仲間の攻撃が全体化！";
							bd.textEn = "Attack be to all from next ally!";
						}
						else {
							bd.text = "この次からの全仲間の攻撃が全体化！";
							bd.textEn = "Attack be to all from next all ally!";
						}
						list_bd.Add(bd);
					}
					else if (st == ItemDataLib.SkillType.ATTACKUP) {
						//攻撃全体上昇

						int num = lib_i.get(skill, ItemDataLib.ParaSkill.ATTACK_UP_NUM);
						// Same scheme as the to-all count, but spent per hit on each target.
						battle_powerUp = num;

						bd = new BattleD();
						if (num == 1) {
							bd.text = "この次の仲間の攻撃の威力がｱｯﾌﾟ！";
							bd.textEn = "Attack be to up from next ally!";
						}
						else {
							bd.text = "この次からの全仲間の攻撃威力がｱｯﾌﾟ！";
							bd.textEn = "Attack be to up from next all ally!";
						}
						list_bd.Add(bd);

					}
					else if (st == ItemDataLib.SkillType.SUMMON) {
						//召喚

						int monNum = 50;
						// The summon ID picks a band of three enemy IDs starting at 50, and
						// w.random(3) picks within it; for example, summon ID 2 with an offset of
						// 1 gives 54, inside the 50 to 58 range treated as summons.
						int summonID = lib_i.get(skill, ItemDataLib.ParaSkill.SUMMON_ID);
						monNum+=w.random(3)+(summonID-1)*3;
					
						GameObject ob_e = GameObject.Instantiate(eob_summon_e_base.gameObject);
						ob_e.transform.SetParent(eob_summon_e_base.transform.parent);

						// The AI gives summons a weight of 0 when no slot is free, so a slot index
						// is expected here.
						int pos_id = battle_summon_pos_get();
						ob_e.transform.position = pos_summon[pos_id].transform.position;
						pos_summon_used[pos_id] = true;

						ob_e.transform.localScale = Vector3.one;
						// Kept inactive until its replay step shows it.
						ob_e.SetActive(false);
						EnemyOb eob = ob_e.GetComponent<EnemyOb>();
						eob.summon_pos_index = pos_id;
						eob.img_summon.sprite = w.loadRSprite("img/enemyL/dan_e"+lib_e.get(monNum, EnemyDataLib.Para.IMG) + "@2x");

						CharaD charaD = new CharaD(lib_i);
						// Appended at the end, so its index equals its position. It is not in this
						// turn's order and acts from the next turn.
						charaD.index = list_c.Count;
						CharacterData c = new CharacterData();
						c.ID = monNum;
						int lv = lib_e.get(monNum, EnemyDataLib.Para.LV);
						if (!SaveData.english) {
							c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAME);
						}
						else {
							c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAMEEN);
						}
			
						c.setPara(CharacterData.Para.LV, lv);
						c.setPara(CharacterData.Para.HPMAX, CharacterData.makeEnemyHp(lv, lib_e.get(monNum, EnemyDataLib.Para.HP)));
						// Unlike the bosses built in makeCharacter, summons do not add the default
						// guard part to POWER.
						c.setPara(CharacterData.Para.POWER, CharacterData.makeEnemyPower(lv, lib_e.get(monNum, EnemyDataLib.Para.POWER)));
						c.setPara(CharacterData.Para.SPMAX, CharacterData.makeDefaultPara(lv));
						c.setPara(CharacterData.Para.SPEED, CharacterData.makeDefaultPara(lv+lib_e.get(monNum, EnemyDataLib.Para.SPEED)));
						c.setPara(CharacterData.Para.GUARD, CharacterData.makeEnemyGuard(lv, c.getPara(CharacterData.Para.HPMAX), lib_e.get(monNum, EnemyDataLib.Para.GUARD)));


						c.recoverHpPer(100);
						c.recoverSpPer(100);

						charaD.c = c;
						charaD.enemyOb = eob;
						charaD.enemyOb.init(c.getHp());
						charaD.type = CharaD.Type.ENEMY;
						list_c.Add(charaD);
						enemyNum++;

						bd = new BattleD();
						bd.text = lib_e.getS(monNum, EnemyDataLib.Para.NAME)+"を召喚した！";
						bd.textEn = "Appeared "+lib_e.getS(monNum, EnemyDataLib.Para.NAMEEN)+"!";
						bd.ob_appear_mon = ob_e;
						list_bd.Add(bd);
					}
					else if (st == ItemDataLib.SkillType.NONE) {
						//なし
					}
					else if (st == ItemDataLib.SkillType.PROTECT) {
						//防御
					}
					else if (st == ItemDataLib.SkillType.GUARD) {
						//ガード
					}
					else if (st == ItemDataLib.SkillType.ESCAPE) {

						//力を溜めてる辺りは関係なしに逃げる

						//逃げるセリフ
						bd = new BattleD();
						// When replayed, this step switches the main scene to ESCAPE and leaves
						// the battle machine.
						bd.scene = Scene.ESCAPE;
						list_bd.Add(bd);
					}
				}
			}






			//毒・炎のﾀﾞﾒｰｼﾞ処理
			if (!thisC.c.isDead()) {
				// Status damage runs after the action, even when paralysis stopped it, and only
				// while the actor is alive: poison takes 25% of HPMAX and flame 30%, so 100 and
				// 120 at HPMAX 400.
				if (thisC.isAbnormal(CharaD.Abnormal.POISON)) {
					int dmg = thisC.c.getPara(CharacterData.Para.HPMAX) * 25/100;
					thisC.c.damage(dmg);
					bd = new BattleD();
					bd.text = thisC.c.name+"は毒で"+dmg+"ﾀﾞﾒｰｼﾞ！";
					bd.textEn = thisC.c.name+" received "+dmg+" damage by Poison!";
					bd.damage = dmg;
					bd.target = thisC.index;
					bd.seID = 3;
					list_bd.Add(bd);
					if(thisC.c.isDead()){
						bd = new BattleD();

						if (thisC.type == CharaD.Type.PARTY || thisC.c.ID >= 50 || thisC.c.ID == 1 || thisC.c.ID == 5 || thisC.c.ID == 10) {
							bd.text = thisC.c.name+"は倒れた！";
							bd.textEn = thisC.c.name+" fell down!!";
						}
						else {
							//それ以外は崩壊
							bd.text = thisC.c.name+"は崩壊した！";
							bd.textEn = thisC.c.name+" fell down!!";
						}
						bd.seID = 4;
						//召喚獣
						if (thisC.c.ID >= 50 && thisC.c.ID <= 58) {
							bd.summonDel = thisC.index;
						}
						list_bd.Add(bd);
					}
				}

				if (thisC.isAbnormal(CharaD.Abnormal.FLAME)) {
					int dmg = thisC.c.getPara(CharacterData.Para.HPMAX) * 30/100;
					thisC.c.damage(dmg);
					bd = new BattleD();
					bd.text = thisC.c.name+"は炎で"+dmg+"ﾀﾞﾒｰｼﾞ！";
					bd.textEn = thisC.c.name+" received "+dmg+" damage by Flame!";
					bd.damage = dmg;
					bd.target = thisC.index;
					bd.seID = 3;
					list_bd.Add(bd);
					if(thisC.c.isDead()){
						bd = new BattleD();

						if (thisC.type == CharaD.Type.PARTY || thisC.c.ID >= 50 || thisC.c.ID == 1 || thisC.c.ID == 5 || thisC.c.ID == 10) {
							bd.text = thisC.c.name+"は倒れた！";
							bd.textEn = thisC.c.name+" fell down!!";
						}
						else {
							//それ以外は崩壊
							bd.text = thisC.c.name+"は崩壊した！";
							bd.textEn = thisC.c.name+" fell down!!";
						}
						bd.seID = 4;
						//召喚獣
						if (thisC.c.ID >= 50 && thisC.c.ID <= 58) {
							bd.summonDel = thisC.index;
						}
						list_bd.Add(bd);
					}
				}
			}


			//HP回復アビ
			if (!thisC.c.isDead()) {
				//回復小
				int[] recover_abis = thisC.getHaveAbilityEquip(ItemDataLib.Ability.RECOVER);
				// Recover abilities work only below max HP; each roll is tried in turn and the
				// first success ends the loop.
				if (recover_abis != null && thisC.c.getHp() < thisC.c.getPara(CharacterData.Para.HPMAX)) {
					for(int abii=0;abii<recover_abis.Length;abii++) {
						if (w.kakuritu(lib_i.getAbilityPer(recover_abis[abii], ItemDataLib.Ability.RECOVER))) {
							// The small recover heals three times its ability rate as a percent,
							// so a rate of 5 heals 15%.
							int recover = 3*lib_i.getAbilityPer(recover_abis[abii], ItemDataLib.Ability.RECOVER);
							int num = thisC.c.getPara(CharacterData.Para.HPMAX) * recover/100;
							thisC.c.recoverHpPer(recover);

							bd = new BattleD();
							bd.text = thisC.c.name+"のHP回復が発動！";
							bd.textEn = thisC.c.name+" triggered Recover!";
							list_bd.Add(bd);

							bd = new BattleD();
							bd.text = thisC.c.name+"のHPが回復した！";
							bd.textEn = "Recovered Hp of "+thisC.c.name+"!";
							bd.target = thisC.index;
							bd.recover = num;
							list_bd.Add(bd);

							break;
						}
					}
				}
				//回復大
				recover_abis = thisC.getHaveAbilityEquip(ItemDataLib.Ability.RECOVER2);
				if (recover_abis != null && thisC.c.getHp() < thisC.c.getPara(CharacterData.Para.HPMAX)) {
					for(int abii=0;abii<recover_abis.Length;abii++) {
						if (w.kakuritu(lib_i.getAbilityPer(recover_abis[abii], ItemDataLib.Ability.RECOVER2))) {
							// The large recover heals a flat 12% whatever its rate.
							int recover = 12;
							int num = thisC.c.getPara(CharacterData.Para.HPMAX) * recover/100;
							thisC.c.recoverHpPer(recover);

							bd = new BattleD();
							bd.text = thisC.c.name+"のHP大回復が発動！";
							bd.textEn = thisC.c.name+" triggered BigRecover!";
							list_bd.Add(bd);

							bd = new BattleD();
							bd.text = thisC.c.name+"のHPが回復した！";
							bd.textEn = "Recovered Hp of "+thisC.c.name+"!";
							bd.target = thisC.index;
							bd.recover = num;
							list_bd.Add(bd);

							break;
						}
					}
				}

				//状態異常回復
				recover_abis = thisC.getHaveAbilityEquip(ItemDataLib.Ability.RECOVER_AB);
				if (recover_abis != null && thisC.isAbnormal()) {
					for(int abii=0;abii<recover_abis.Length;abii++) {
						if (w.kakuritu(lib_i.getAbilityPer(recover_abis[abii], ItemDataLib.Ability.RECOVER_AB))) {
							thisC.recoverAbnormal();

							bd = new BattleD();
							bd.text = thisC.c.name+"の異常回復が発動！";
							bd.textEn = thisC.c.name+" triggered RecoverAbnormal!";
							list_bd.Add(bd);

							bd = new BattleD();
							bd.text = thisC.c.name+"の状態異常が回復した！";
							bd.textEn = "Recovered Abnormal of "+thisC.c.name+"!";
							bd.target = thisC.index;
							bd.recoverAbnormal = true;
							list_bd.Add(bd);

							break;
						}
					}
				}
			}


			battle_changeScene(BattleS.PLAY);
		}
		private void battle_make_loop() {
		}
		#endregion

		#region アオリュウ召喚場所
		/// <summary>
		/// First free slot, or -1 when all are taken.
		/// </summary>
		private int battle_summon_pos_get() {
			for(int i = 0; i < pos_summon_used.Length; i++) {
				if (!pos_summon_used[i]) {
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Counts free slots minus enemies already set to summon this turn, so parts earlier in
		/// list_c are counted by those after them.
		/// </summary>
		private int battle_summon_get_emptySlotNum() {
			int num = 0;
			for(int i = 0; i < pos_summon_used.Length; i++) {
				if (!pos_summon_used[i]) {
					num++;
				}
			}
			// A summon another part already picked this turn takes its slot when it is played.
			foreach(CharaD c in list_c) {
				if (c.type == CharaD.Type.ENEMY && c.skillOK && lib_i.get(c.skill, ItemDataLib.ParaSkill.SKILL_TYPE) == (int)ItemDataLib.SkillType.SUMMON) {
					num--;
				}
			}
			return num;
		}
		#endregion

		#region 行動を再生する

		private void battle_play_init() {

		}
		private void battle_play_loop() {
			battleDplay();
		}


		/// <summary>
		/// Replays at most one step per frame. A step with text shows it and blocks later steps
		/// until the text window finishes and the screen is tapped; a step without text applies at
		/// once, and the next one follows on the next frame.
		/// </summary>
		private void battleDplay() {
			if (battleDplay_textwait) {
				if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
					gd.seSelect();
					battleDplay_textwait = false;
				}
				else {
					return;
				}
			}
		

			//最後
			if (list_bd.Count == 0) {
				// Once every step of this action has been replayed, control returns to
				// battle_next_init to choose the next actor.
				battle_changeScene(BattleS.NEXT);
				return;
			}
			BattleD bd = list_bd[0];
			list_bd.RemoveAt(0);

			//文章
			if (bd.text.Length>0) {
				if(!SaveData.english){textw.addText(bd.text);}
				else{textw.addText(bd.textEn);}
				battleDplay_textwait = true;
			}

			//BattleD
			if (bd.ef_attack >= 0) {
				CharaD c = list_c[bd.ef_attack];
				if (c.type == CharaD.Type.PARTY) {
					c.braveFace.efAttack();
				}
				else {
					c.enemyOb.efAttack();
				}

			}
			if (bd.seID >= 0) {
				s.se2(bd.seID);
			}
		
			// Only damage above 0 plays the hit effect; a zero-damage hit shows its text alone.
			if (bd.damage > 0) {
				list_c[bd.target].damage();
			}
			if (bd.recover > 0) {
				list_c[bd.target].recover();
			}
			if (bd.useSp > 0) {
				list_c[bd.target].useSp();
			}
			if (bd.recoverSp > 0) {
				list_c[bd.target].recoverSp();
			}

			if (bd.abnormal != Battle.CharaD.Abnormal.NONE) {
				list_c[bd.target].onAbnormalIcon(bd.abnormal);
			}
			if (bd.recoverAbnormal) {
				list_c[bd.target].offAbnormalIcon();
			}
			if (bd.abnormal2 != Battle.CharaD.Abnormal2.NONE) {
				list_c[bd.target].onAbnormal2Icon(bd.abnormal2);
			}
			if (bd.recoverAbnormal2) {
				list_c[bd.target].offAbnormalIcon2();
			}

			// Effects 1000 and 1001 start the explosion with the aoryu settings for 1001; effects
			// 1 to 99 load a particle prefab named by the ID.
			if (bd.effectID >= 0) {
				if (bd.effectID == 1000) {
					bom_daimao.enabled=true;
					list_c[bd.target].enemyOb.ef("bom");
				}
				else if (bd.effectID == 1001) {
					bom_daimao.enabled=true;
					bom_daimao.setMode(Mode.AORYU);
					bom_daimao.setVolume(Bom.Volume.MANY);
					list_c[bd.target].enemyOb.ef("bom");
				}

				// The particle is placed on the target, at the face for party members or at the
				// enemy's position marker.
				if (bd.effectID >= 1 && bd.effectID < 100) {
					//ガード等
					CharaD c = list_c[bd.target];
					GameObject ef = (GameObject)GameObject.Instantiate(w.loadR("Prefabs/Battle/Particles/ef"+bd.effectID));
					ef.transform.SetParent(layer_ef.transform);
					ef.transform.localScale = Vector3.one;
					ef.transform.position = c.getPos(c.type);
					ef.SetActive(true);
				}
			}


			if (bd.ob_appear_mon != null) {
				bd.ob_appear_mon.SetActive(true);
			}

			// The main scene change takes effect on the next frame and ends the battle machine.
			if (bd.scene != Scene.NONE) {
				changeScene(bd.scene);
			}

			if (bd.mao_wingopen) {
				list_c[bd.target].enemyOb.maoWingOpen();
			}
			if (bd.mao_tailmany) {
				list_c[bd.target].enemyOb.maoTailManyStart();
			}

			if (bd.daimao_shield) {
				list_c[bd.target].enemyOb.ef("guard");
			}

			// Frees the slot, destroys the object and lowers enemyNum, but keeps the dead entry in
			// list_c so indexes stay valid.
			if (bd.summonDel > -1) {
				//消滅演出みたいなのがあったらここでやる

				CharaD c = list_c[bd.summonDel];
				pos_summon_used[c.enemyOb.summon_pos_index] = false;
				Destroy(c.enemyOb.gameObject);
				enemyNum--;
			}
		}
		#endregion
		#region 次
		/// <summary>
		/// Decides what follows an action, in priority order: a wiped party goes to LOSE; a dead
		/// daimao or aoryu body not yet given its final action is queued first; all enemies dead
		/// goes to DISAPPEAR; an empty order goes to TURNEND; otherwise the next entry able to act
		/// goes to MAKE.
		/// </summary>
		private void battle_next_init() {

			//勇者全滅ならLOSE
			bool defeat = true;
			foreach(CharaD c in list_c) {
				if (c.type == CharaD.Type.PARTY) {
					if (!c.c.isDead()) {
						defeat = false;
						break;
					}
				}
			}
			if (defeat) {
				changeScene(Scene.LOSE);
				return;
			}


			//大魔王ならば、死んだ後にﾎﾞﾑを入れてあげる
			if (mode == Mode.DAIMAO) {
				// The fallen body gets skill 2013 against each living party member and is put at
				// the front. Every enemy's HP is set to 0 at once, so after the final action
				// plays, the fight ends in victory; bom keeps this to one time.
				int bomIndex = -1;
				foreach(CharaD c in list_c) {
					if (c.type == CharaD.Type.ENEMY && c.c.isDead() && c.c.ID == 5) {
						if (!c.bom) {
							bomIndex = c.index;
						}
						break;
					}
				}
				// battle_make_init does not skip dead actors, so the fallen body still acts.
				if (bomIndex > -1) {
					list_c[bomIndex].bom = true;
					battle_order.Insert(0, bomIndex);
					list_c[bomIndex].skill = 2013;
					list_c[bomIndex].targets.Clear();
					foreach (CharaD c in list_c) {
						if (c.type == CharaD.Type.PARTY && !c.c.isDead()) {
							list_c[bomIndex].targets.Add(c.index);
						}
					}
					list_c[bomIndex].skillOK = true;
					foreach (CharaD c in list_c) {
						if (c.type == CharaD.Type.ENEMY) {
							c.c.setPara(CharacterData.Para.HP, 0);
						}
					}

					battle_changeScene(BattleS.MAKE);
					return;
				}
			}

			//アオリュウ本体が倒れたら最後の攻撃を入れる
			if (mode == Mode.AORYU) {
				// Same final-action scheme for the aoryu body, with skill 3009.
				int aorIndex = -1;
				foreach(CharaD c in list_c) {
					if (c.type == CharaD.Type.ENEMY && c.c.isDead() && c.c.ID == 10) {
						if (!c.bom) {
							aorIndex = c.index;
						}
						break;
					}
				}
				if (aorIndex > -1) {
					list_c[aorIndex].bom = true;
					battle_order.Insert(0, aorIndex);
					list_c[aorIndex].skill = 3009;
					list_c[aorIndex].targets.Clear();
					foreach (CharaD c in list_c) {
						if (c.type == CharaD.Type.PARTY && !c.c.isDead()) {
							list_c[aorIndex].targets.Add(c.index);
						}
					}
					list_c[aorIndex].skillOK = true;
					foreach (CharaD c in list_c) {
						if (c.type == CharaD.Type.ENEMY) {
							c.c.setPara(CharacterData.Para.HP, 0);
						}
					}

					battle_changeScene(BattleS.MAKE);
					return;
				}
			}



			//敵全滅はWIN
			bool victory = true;
			// Summons count as enemies, so a living summon delays victory.
			foreach(CharaD c in list_c) {
				if (c.type == CharaD.Type.ENEMY) {
					if (!c.c.isDead()) {
						victory = false;
						break;
					}
				}
			}
			if (victory) {
				changeScene(Scene.DISAPPEAR);
				return;
			}





			//この時点でオーダーがないならターンエンドへ
			if (battle_order.Count == 0) {
				// With nothing left in the order, the turn ends here.
				battle_changeScene(BattleS.TURNEND);
				return;
			}

			//誰も行動させる必要がない場合は（全員ガードなど）抜ける
	
			bool masatu = false;
			// Drops entries from the front until one can act: alive, targetable and with skillOK
			// set, or an aoryu part (IDs 10 to 13) running skill 3006 while untargetable.
			while(true) {
				CharaD c = list_c[battle_order[0]];

				// This exception lets the untargetable parts still carry out skill 3006 during
				// their first summon turn.
				if (!c.c.isDead() && c.targetOff && c.skillOK && c.c.ID >= 10 && c.c.ID <= 13 && c.skill == 3006) {
					//アオリュウ召喚かつ脅し中
					battle_changeScene(BattleS.MAKE);
					masatu = true;
					break;
				}
				else if (!c.c.isDead() && !c.targetOff && c.skillOK) {
					battle_changeScene(BattleS.MAKE);
					masatu = true;
					break;
				}
				else {
					battle_order.RemoveAt(0);
					if(battle_order.Count == 0){break;}
				}
			}
			if (masatu) {return;}



			//誰もいなければターン終了へ
			battle_changeScene(BattleS.TURNEND);
		}
		private void battle_next_loop() {
		}
		#endregion

		#region ターン終了
		/// <summary>
		/// turn is raised first, so the aoryu escape check sees 5 at the end of the fifth turn.
		/// </summary>
		private void battle_turnend_init() {
			turn++;

			foreach(CharaD c in list_c) {
				if (!c.c.isDead() && !c.targetOff) {
					c.turnEnd();
				}
			}

			bool showMes = false;
			for(int i = 0; i < list_c.Count; i++) {
				CharaD c = list_c[i];
				if (c.c.isDead()) {continue;}


				// At most one status clears per entry per turn: the primary status is tried first,
				// and wetness is rolled only when there is no primary status.
				if (c.isAbnormal()) {
					if(c.recoverAbnormalAuto()){
						if(!SaveData.english){textw.addText(c.c.name+"の状態異常が回復した！");}
						else{textw.addText("Recovered abnormal of "+c.c.name+"!");}
						showMes = true;
					}
				}
				else if (c.isAbnormal2()) {
					if(c.recoverAbnormal2Auto()){
						if(!SaveData.english){textw.addText(c.c.name+"の濡れ状態が回復した！");}
						else{textw.addText("Recovered water of "+c.c.name+"!");}
						showMes = true;
					}
				}
			}

			if (mode == Mode.AORYU) {
				switch (aoryu_s) {
					case AoryuS.APPEAR:
						// Any damage beyond 0.5% moves APPEAR to SUMMON; at HPMAX 2000, a drop to
						// 1990 or less does it. Otherwise the fight turns to escape from the fifth
						// turn end onward.
						if (aoryu_c.c.getHp() <= aoryu_c.c.getPara(CharacterData.Para.HPMAX) * 0.995f) {
							aoryu_s = AoryuS.SUMMON;
							//脅し開始
							if(!SaveData.english){textw.addText("アオリュウがさらに近づいてきた！！");}
							else{textw.addText("Aoryu more approached!!");}
							showMes = true;
						}
						else {
							//前半は逃げる
							if (turn >= 5) {
								// The ESCAPE phase has no exit; the body's AI then uses skill
								// 10000 every turn.
								aoryu_s = AoryuS.ESCAPE;
								aoryu_escape = true;
								if(!SaveData.english){textw.addText("アオリュウが離れていく！！");}
								else{textw.addText("Aoryu go away!!");}
								showMes = true;
							}
						}
						break;
					case AoryuS.ESCAPE:
						break;
					case AoryuS.SUMMON:

						// At the end of the first summon turn, the HP gauges of the non-summon
						// enemies are hidden, and their AI then sits out until the summons fall.
						if (!aoryu_firstSummon) {
							aoryu_firstSummon = true;

							foreach(CharaD c in list_c) {
								if (c.type == CharaD.Type.ENEMY) {
									if (c.c.ID >= 50 && c.c.ID <= 58) {continue;}
									c.enemyOb.ob_hp.SetActive(false);
								}
							}
						}

						//召喚終了条件
						bool summonAlive = false;
						// When no summon is left alive, BATTLE1 begins: the parts become
						// targetable again and their gauges return.
						foreach(CharaD c in list_c) {
							if (c.type == CharaD.Type.ENEMY && c.c.ID >= 50 && c.c.ID <= 58 && !c.c.isDead()) {
								summonAlive = true;
								break;
							}
						}
						if (!summonAlive) {
							aoryu_s = AoryuS.BATTLE1;

							if(!SaveData.english){textw.addText("アオリュウが唸りを上げた！！");}
							else{textw.addText("Aoryu roared!!");}
							showMes = true;


							// Sets the body's animator flag for the larger idle pose as the main
							// fight begins.
							aoryu_c.enemyOb.animator.SetBool("waitBig", true);
							foreach(CharaD c in list_c) {
								if (c.type == CharaD.Type.ENEMY) {
									if (c.c.ID >= 50 && c.c.ID <= 58) {continue;}
									c.enemyOb.ob_hp.SetActive(true);
									c.targetOff = false;
								}
							}
						}

						break;
					case AoryuS.BATTLE1:
						// BATTLE1 gives way to BATTLE2 at 75% HP and starts a light blink; BATTLE2
						// gives way to BATTLE3 at 40% and strengthens it.
						if (aoryu_c.c.getHp() <= aoryu_c.c.getPara(CharacterData.Para.HPMAX) * 0.75f) {
							aoryu_s = AoryuS.BATTLE2;
							if(!SaveData.english){textw.addText("アオリュウが発光しはじめた！");}
							else{textw.addText("Aoryu began to flash!");}
							showMes = true;

							blinkStart(rend_aoryu, BlinkVolume.LITTLE);
						}
						break;
					case AoryuS.BATTLE2:
						if (aoryu_c.c.getHp() <= aoryu_c.c.getPara(CharacterData.Para.HPMAX) * 0.4f) {
							aoryu_s = AoryuS.BATTLE3;
							if(!SaveData.english){textw.addText("アオリュウがさらに発光する！！");}
							else{textw.addText("Aoryu began to more flash!");}
							showMes = true;
							blinkVolumeChange(BlinkVolume.MANY);
						}
						break;
					case AoryuS.BATTLE3:
						break;
					default:
						break;
				}
			}



			// With no messages the next command turn starts at once; otherwise turnend_loop waits
			// for a tap.
			if (!showMes) {
				changeScene(Scene.COMMAND);
			}
			else {
				textw.tapOn();
			}
		}

		/// <summary>
		/// The tap ends the turn-end messages and starts the next command turn.
		/// </summary>
		private void battle_turnend_loop() {
			if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
				gd.seSelect();
				textw.tapOff();
				changeScene(Scene.COMMAND);
			}
		}
		#endregion




		/// <summary>
		/// Plays the mode's exit animation with a larger explosion; the aoryu blink is switched off
		/// first, restoring the plain grey tint.
		/// </summary>
		private void disappearInit() {
			if (mode == Mode.MAO) {
				bom_daimao.setVolume(Bom.Volume.MANY);
				anime_mao_out.enabled = true;
			}
			else if (mode == Mode.DAIMAO) {
				bom_daimao.setVolume(Bom.Volume.MANY);
				anime_daimao_out.enabled = true;
			}
			else if (mode == Mode.AORYU) {
				bom_daimao.setVolume(Bom.Volume.MANY);
				bom_daimao.setMode(Mode.AORYU);
				blinkOff();
				anime_aoryu_out.enabled = true;
			}
		}
		private void disappearLoop() {
			// Moves on when any one of the three exit animations reports that it has ended.
			if (anime_mao_out.isEnd() || anime_daimao_out.isEnd() || anime_aoryu_out.isEnd()) {
				bom_daimao.enabled = false;
				anime_mao_out.enabled = false;
				changeScene(Scene.WIN);
			}
		}



		//シーン遷移間
		private void winInit() {
			// Records a quest success and the boss kill, gives each mode's password only the first
			// time, and saves at the end.
			textw.tapOn();
			if(!SaveData.english){textw.addText("勇者は勝利した！");}
			else{textw.addText("Brave won!");}

			gd.addQuestSuccessNum(questID);


			gd.battleWin = Battle.Win.WIN;



			//暗号
			int angoId = -1;
			// The first win against each boss unlocks password 0, 1 or 2, and angoId stays -1 on
			// repeat wins.
			if (mode == Mode.MAO) {
				if (gd.sd.ango[0] == false) {
					gd.sd.ango[0] = true;
					angoId = 0;
				}

				gd.sd.kill_mao = true;
				gd.sd.kill_mao_num++;
				gd.setQuestBossKill(gd.getSindo());
				gd.sd.daimao_killMao = true;

				//女勇者で倒す
				if (gd.getBraveData().getBraveID() == CharacterData.BraveID.BRAVE2) {
					gd.sd.daimao_killMaoByGirl = true;
				}
				
				//魔王討伐した勇者が持ってるMerit一時開放
				gd.learnMerit(gd.getBraveData().getBraveID());
			}
			else if (mode == Mode.DAIMAO) {
				if (gd.sd.ango[1] == false) {
					gd.sd.ango[1] = true;
					angoId = 1;
				}
				gd.sd.kill_daimao = true;
				gd.sd.kill_daimao_num++;
				gd.sd.aoryu_killDaimao = true;
			}
			else if (mode == Mode.AORYU) {
				if (gd.sd.ango[2] == false) {
					gd.sd.ango[2] = true;
					angoId = 2;
				}
				gd.sd.kill_aoryu = true;
				gd.sd.kill_aoryu_num++;
			}




			// Shows the password text from SaveData in the current language.
			if (angoId >= 0) {
				gd.sd.ango[angoId] = true;


				if(!SaveData.english){textw.addText("暗号を入手！");}
				else{textw.addText("Get password!");}

				if(!SaveData.english){textw.addText("「"+SaveData.angoJp[angoId]+"」");}
				else{textw.addText("[ "+SaveData.angoEn[angoId]+" ]");}
			}

			// Saving happens after all the kill flags and counters are set.
			gd.save();
		}
		private void winLoop() {
			if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
				textw.tapOff();
				gd.seSelect();

				changeScene(Scene.END);
			}
		}

		/// <summary>
		/// Records a quest failure and saves before setting the outcome.
		/// </summary>
		private void loseInit() {
			if(!SaveData.english){textw.addText("勇者は敗北した！");}
			else{textw.addText("Brave lost!");}

			gd.addQuestFailureNum(questID);
			gd.save();

			gd.battleWin = Battle.Win.LOSE;
		}
		private void loseLoop() {
			if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
				gd.seSelect();
				changeScene(Scene.END);
			}
		}



	

		/// <summary>
		/// Shows the party-fled text with the escape sound, or the aoryu-left text when
		/// aoryu_escape was set by the phase machine.
		/// </summary>
		private void escapeInit() {

			if(!aoryu_escape){
				if(!SaveData.english){textw.addText("勇者は逃げ出した！");}
				else{textw.addText("Brave escaped!");}
				s.se2(0);
				gd.battleWin = Battle.Win.ESCAPE;
			}
			else {
				if(!SaveData.english){textw.addText("アオリュウは遠くへ消えた！！");}
				else{textw.addText("Aoryu disappeared!!");}
				gd.battleWin = Battle.Win.ESCAPE_AORYU;
			}
		}
		private void escapeLoop() {
			if (textw.isEnd() && Input.GetMouseButtonDown(0)) {
				gd.seSelect();
				changeScene(Scene.END);
			}
		}










		



		//終了演出ありバージョン
		float end_a=1;
		/// <summary>
		/// Stops the music and starts the fade from full alpha.
		/// </summary>
		private void endInit() {
			end_a = 1;
			s.bgmStop();
		}
		/// <summary>
		/// Fades both canvases at 5 alpha per second, about 0.2 seconds, then destroys the
		/// grandparent object, which ends this component as well.
		/// </summary>
		private void endLoop() {
			canvasG.alpha = end_a;
			canvasG2.alpha = end_a;
			end_a -= 5 * Time.deltaTime;
			if (end_a <= 0) {
				Destroy(transform.parent.parent.gameObject);
			}
		}

		#endregion

		#region キャラクター生成

		/// <summary>
		/// Builds list_c: the active brave first, then, outside the mao fight, up to four of the
		/// strongest other saved braves, then the mode's enemies. The active brave's SP is filled
		/// but its HP is kept, while helpers start with full HP and SP.
		/// </summary>
		private void makeCharacter() {
			CharaD cdTmp = null;
			list_c.Clear();

			//勇者
			partyNum = 0;
			enemyNum = 0;

			cdTmp = new CharaD(lib_i);
			cdTmp.index = list_c.Count;
			cdTmp.braveData = gd.getBraveData();
			cdTmp.c = cdTmp.braveData.cData;
			cdTmp.c.recoverSpPer(100);

			// Each party entry gets its equipment totals right after its items are set, since
			// setEquip reads items.
			cdTmp.items = BattleItemData.copy(cdTmp.braveData.items.ToArray());
			cdTmp.setEquip();
			
			cdTmp.braveFace = makeFaceIcon(
				cdTmp.index, cdTmp.c, cdTmp.braveData, cdTmp
			);
			cdTmp.braveFace.gameObject.SetActive(true);
			cdTmp.type = CharaD.Type.PARTY;
			
			list_c.Add(cdTmp);
			partyNum++;



			if (mode != Mode.MAO) {
				if (gd.sd.brave.Length > 1) {
					// Null save slots keep a strength of 0 and sort last.
					int[] otherBraveIndexs = new int[gd.sd.brave.Length];
					int[] otherBraveTuyosa = new int[otherBraveIndexs.Length];
					for(int i = 0; i < otherBraveIndexs.Length; i++) {
						otherBraveIndexs[i] = i;
						if (gd.sd.brave[i] != null) {
							otherBraveTuyosa[i] = gd.sd.brave[i].cData.getTuyosa();
						}
					}
					otherBraveIndexs = w.sortBig(otherBraveIndexs, otherBraveTuyosa);

					//強い順に最初の４人を使う
					for(int i = 0; i < 4; i++) {
						// Only the top four strength ranks are looked at, and the active brave is
						// skipped among them, so at most four helpers join.
						if (i >= otherBraveIndexs.Length) {break;}
						int index = otherBraveIndexs[i];
						if (index == gd.sd.braveActiveIndex) {continue;}
						cdTmp = new CharaD(lib_i);
						cdTmp.index = list_c.Count;
						cdTmp.braveData = gd.sd.brave[index];
						cdTmp.c = cdTmp.braveData.cData;

						cdTmp.items = BattleItemData.copy(cdTmp.braveData.items.ToArray());
						cdTmp.setEquip();

						cdTmp.braveFace = makeFaceIcon(
							cdTmp.index, cdTmp.c, cdTmp.braveData, cdTmp
						);
						cdTmp.braveFace.gameObject.SetActive(true);
						cdTmp.type = CharaD.Type.PARTY;


						// Helpers are fully restored, unlike the active brave, whose HP carries
						// over.
						cdTmp.c.recoverHpPer(100);
						cdTmp.c.recoverSpPer(100);

						list_c.Add(cdTmp);
						partyNum++;
					}
				}
			}


			//敵
			if (mode == Mode.MAO) {
				cdTmp = new CharaD(lib_i);
				cdTmp.index = list_c.Count;
				CharacterData c = new CharacterData();
				c.ID = 1;
				int lv = lib_e.get(c.ID, EnemyDataLib.Para.LV);
				c.setPara(CharacterData.Para.LV, lv);
				if (!SaveData.english) {
					c.name = lib_e.getS(1, EnemyDataLib.Para.NAME);
				}
				else {
					c.name = lib_e.getS(1, EnemyDataLib.Para.NAMEEN);
				}
				c.setPara(CharacterData.Para.HPMAX, CharacterData.makeEnemyHp(lv, lib_e.get(c.ID, EnemyDataLib.Para.HP)));
				// Boss power adds the default guard part for the level on top of makeEnemyPower.
				c.setPara(CharacterData.Para.POWER, 
					CharacterData.makeEnemyPower(lv, lib_e.get(c.ID, EnemyDataLib.Para.POWER))
					+ CharacterData.makeDefaultParaGuard(lv)
				);
				c.setPara(CharacterData.Para.SPMAX, CharacterData.makeDefaultPara(lv));
				c.setPara(CharacterData.Para.SPEED, CharacterData.makeDefaultPara(lv+lib_e.get(c.ID, EnemyDataLib.Para.SPEED)));
				c.setPara(CharacterData.Para.GUARD, CharacterData.makeEnemyGuard(lv, c.getPara(CharacterData.Para.HPMAX), lib_e.get(c.ID, EnemyDataLib.Para.GUARD)));
				
				
				c.recoverHpPer(100);
				c.recoverSpPer(100);
				cdTmp.c = c;
				cdTmp.enemyOb = eob_mao;
				cdTmp.enemyOb.init(c.getHp());
				cdTmp.enemyOb.offHpGauge();
				cdTmp.type = CharaD.Type.ENEMY;
				list_c.Add(cdTmp);
				enemyNum++;
			}

			else if (mode == Mode.DAIMAO) {
				//大魔王
				cdTmp = new CharaD(lib_i);
				cdTmp.index = list_c.Count;
				CharacterData c = new CharacterData();
				c.ID = 5;	//大魔王
				int lv = lib_e.get(c.ID, EnemyDataLib.Para.LV);
				c.setPara(CharacterData.Para.LV, lv);
				if (!SaveData.english) {
					c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAME);
				}
				else {
					c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAMEEN);
				}
				c.setPara(CharacterData.Para.HPMAX, CharacterData.makeEnemyHp(lv, lib_e.get(c.ID, EnemyDataLib.Para.HP)));
				c.setPara(CharacterData.Para.POWER, 
					CharacterData.makeEnemyPower(lv, lib_e.get(c.ID, EnemyDataLib.Para.POWER))
					+ CharacterData.makeDefaultParaGuard(lv)
				);
				c.setPara(CharacterData.Para.SPMAX, CharacterData.makeDefaultPara(lv));
				c.setPara(CharacterData.Para.SPEED, CharacterData.makeDefaultPara(lv+lib_e.get(c.ID, EnemyDataLib.Para.SPEED)));
				c.setPara(CharacterData.Para.GUARD, CharacterData.makeEnemyGuard(lv, c.getPara(CharacterData.Para.HPMAX), lib_e.get(c.ID, EnemyDataLib.Para.GUARD)));
				
				
				
				c.recoverHpPer(100);
				c.recoverSpPer(100);
				cdTmp.c = c;
				cdTmp.enemyOb = eob_daimao;
				cdTmp.enemyOb.init(c.getHp());
				cdTmp.enemyOb.offHpGauge();
				cdTmp.type = CharaD.Type.ENEMY;
				list_c.Add(cdTmp);
				enemyNum++;

				//剣
				cdTmp = new CharaD(lib_i, tex_daimao_damaged);
				cdTmp.index = list_c.Count;
				c = new CharacterData();
				c.ID = 6;
				lv = lib_e.get(c.ID, EnemyDataLib.Para.LV);
				c.setPara(CharacterData.Para.LV, lv);
				if (!SaveData.english) {
					c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAME);
				}
				else {
					c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAMEEN);
				}
				c.setPara(CharacterData.Para.HPMAX, CharacterData.makeEnemyHp(lv, lib_e.get(c.ID, EnemyDataLib.Para.HP)));
				c.setPara(CharacterData.Para.POWER, 
					CharacterData.makeEnemyPower(lv, lib_e.get(c.ID, EnemyDataLib.Para.POWER))
					+ CharacterData.makeDefaultParaGuard(lv)
				);
				c.setPara(CharacterData.Para.SPMAX, CharacterData.makeDefaultPara(lv));
				c.setPara(CharacterData.Para.SPEED, CharacterData.makeDefaultPara(lv+lib_e.get(c.ID, EnemyDataLib.Para.SPEED)));
				c.setPara(CharacterData.Para.GUARD, CharacterData.makeEnemyGuard(lv, c.getPara(CharacterData.Para.HPMAX), lib_e.get(c.ID, EnemyDataLib.Para.GUARD)));
				
				
				c.recoverHpPer(100);
				c.recoverSpPer(100);
				cdTmp.c = c;
				cdTmp.enemyOb = eob_daimao_sword;
				cdTmp.enemyOb.init(c.getHp());
				cdTmp.enemyOb.offHpGauge();
				cdTmp.type = CharaD.Type.ENEMY;
				list_c.Add(cdTmp);
				enemyNum++;


				//盾
				cdTmp = new CharaD(lib_i, tex_daimao_damaged);
				cdTmp.index = list_c.Count;
				c = new CharacterData();
				c.ID = 7;
				lv = lib_e.get(c.ID, EnemyDataLib.Para.LV);
				c.setPara(CharacterData.Para.LV, lv);
				if (!SaveData.english) {
					c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAME);
				}
				else {
					c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAMEEN);
				}
				c.setPara(CharacterData.Para.HPMAX, CharacterData.makeEnemyHp(lv, lib_e.get(c.ID, EnemyDataLib.Para.HP)));
				c.setPara(CharacterData.Para.POWER, 
					CharacterData.makeEnemyPower(lv, lib_e.get(c.ID, EnemyDataLib.Para.POWER))
					+ CharacterData.makeDefaultParaGuard(lv)
				);
				c.setPara(CharacterData.Para.SPMAX, CharacterData.makeDefaultPara(lv));
				c.setPara(CharacterData.Para.SPEED, CharacterData.makeDefaultPara(lv+lib_e.get(c.ID, EnemyDataLib.Para.SPEED)));
				c.setPara(CharacterData.Para.GUARD, CharacterData.makeEnemyGuard(lv, c.getPara(CharacterData.Para.HPMAX), lib_e.get(c.ID, EnemyDataLib.Para.GUARD)));
				
				
				c.recoverHpPer(100);
				c.recoverSpPer(100);
				cdTmp.c = c;
				cdTmp.enemyOb = eob_daimao_shield;
				cdTmp.enemyOb.init(c.getHp());
				cdTmp.enemyOb.offHpGauge();
				cdTmp.type = CharaD.Type.ENEMY;
				list_c.Add(cdTmp);
				enemyNum++;
			}

			else if (mode == Mode.AORYU) {

				// The aoryu roster is built by makeEnemy; the body is kept in aoryu_c for the
				// phase checks.
				aoryu_c = makeEnemy(10, eob_aoryu);
				makeEnemy(11, eob_aoryu_head);
				makeEnemy(12, eob_aoryu_wing);
				makeEnemy(13, eob_aoryu_tail);
			}
		}


		/// <summary>
		/// Builds one enemy from its lib_e row: level-based HP, power, SP, speed and guard through
		/// the CharacterData helpers, with the default guard part added to power. It starts at full
		/// HP and SP with its gauge hidden until appearLoop shows it.
		/// </summary>
		private CharaD makeEnemy(int id, EnemyOb eob) {
			CharaD cdTmp = new CharaD(lib_i);
			cdTmp.index = list_c.Count;
			CharacterData c = new CharacterData();
			c.ID = id;
			int lv = lib_e.get(c.ID, EnemyDataLib.Para.LV);
			c.setPara(CharacterData.Para.LV, lv);
			if (!SaveData.english) {
				c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAME);
			}
			else {
				c.name = lib_e.getS(c.ID, EnemyDataLib.Para.NAMEEN);
			}
			c.setPara(CharacterData.Para.HPMAX, CharacterData.makeEnemyHp(lv, lib_e.get(c.ID, EnemyDataLib.Para.HP)));
			c.setPara(CharacterData.Para.POWER, 
				CharacterData.makeEnemyPower(lv, lib_e.get(c.ID, EnemyDataLib.Para.POWER))
				+ CharacterData.makeDefaultParaGuard(lv)
			);
			c.setPara(CharacterData.Para.SPMAX, CharacterData.makeDefaultPara(lv));
			c.setPara(CharacterData.Para.SPEED, CharacterData.makeDefaultPara(lv+lib_e.get(c.ID, EnemyDataLib.Para.SPEED)));
			c.setPara(CharacterData.Para.GUARD, CharacterData.makeEnemyGuard(lv, c.getPara(CharacterData.Para.HPMAX), lib_e.get(c.ID, EnemyDataLib.Para.GUARD)));
				
				
			c.recoverHpPer(100);
			c.recoverSpPer(100);
			cdTmp.c = c;
			cdTmp.enemyOb = eob;
			cdTmp.enemyOb.init(c.getHp());
			cdTmp.enemyOb.offHpGauge();
			cdTmp.type = CharaD.Type.ENEMY;
			list_c.Add(cdTmp);
			enemyNum++;
			return cdTmp;
		}
		/// <summary>
		/// Clones the face template beside it and shifts the clone 100 units right per list index.
		/// The clone stays inactive for the caller to show, and its tap reports the same index to
		/// command_chara_tap.
		/// </summary>
		private FaceIcon makeFaceIcon(int index, CharacterData chara, BraveData bd, CharaD cd) {
			GameObject ob = Instantiate(faceIcon_base.gameObject);
			FaceIcon fi = ob.GetComponent<FaceIcon>();
	
			fi.init(
				(CharacterData.BraveID)bd.ID
				, bd.braveImgStep
				, chara.getHp(), chara.getHpMax(), chara.getPara(CharacterData.Para.SP)
				, cd.items
				, command_chara_tap
				, index
			);
			
			RectTransform rec = ob.GetComponent<RectTransform>();
			rec.SetParent(faceIcon_base.transform.parent);
			Vector3 pos = faceIcon_base.gameObject.GetComponent<RectTransform>().localPosition;	//そのまま渡すと、prefabがこわれる
			pos.x += 100*(index);
			rec.localPosition = pos;
			rec.localScale = Vector3.one;
			ob.SetActive(false);
			return fi;
		}

		#endregion



		#region 点滅

		/// <summary>
		/// Takes over the given renderers, sets the swing and restarts the cycle from the bottom.
		/// </summary>
		void blinkStart(Renderer[] rends, BlinkVolume v) {
			blink_rends = rends;
			setBlinkVolume(v);
			blink_on = true;
			blink_c = 0;
		}
		void blinkVolumeChange(BlinkVolume v) {
			setBlinkVolume(v);
		}
		/// <summary>
		/// Stops the cycle and sets the blinking renderers back to a 0.5 grey.
		/// </summary>
		void blinkOff() {
			blink_on = false;
			setBlinkColor(new Color(0.5f, 0.5f, 0.5f, 1), blink_rends);
		}
		void blinkLoop() {
			if (!blink_on) {return;}
			blinking();
		}
		int blink_dir=1;
		float blink_t=0.3f;
		/// <summary>
		/// Triangle wave: every blink_t (0.3 s) the direction flips, and the grey level ramps
		/// between 128 and 128 plus blink_v. With LITTLE, for example, it rises from 128 to 148
		/// over 0.3 seconds and then falls back.
		/// </summary>
		private void blinking() {
			blink_c += Time.deltaTime;
			if (blink_c >= blink_t) {
				blink_c = 0;
				if (blink_dir == 1) {
					blink_dir = -1;
				}
				else {
					blink_dir = 1;
				}
			}
			// blink_c runs from 0 to blink_t, so rising uses its fraction and falling uses the
			// remainder.
			int v = blink_dir==1 ? (int)(128+(blink_v*blink_c/blink_t)) : (int)(128+(blink_v*((blink_t-blink_c)/blink_t)));
			setBlinkColor(w.newColor(v, v, v), blink_rends);
		}
		private void setBlinkVolume(BlinkVolume v) {
			if (v == BlinkVolume.LITTLE) {
				blink_v = 20;
			}
			else {
				blink_v = 35;
			}
		}
		/// <summary>
		/// Writes to sharedMaterial, so every object using that material changes colour too.
		/// </summary>
		private void setBlinkColor(Color c, Renderer[] rends) {
			foreach(Renderer r in rends) {
				r.sharedMaterial.color = c;
			}
		}


		#endregion


		#region ウェイト


		float wait_time;
		float wait_time_c;
		private bool wait_on = false;
		/// <summary>
		/// Starts a pause of the given seconds, which loopWait advances in Update.
		/// </summary>
		void setWait(float time){
			wait_on=true;
			wait_time = time;
			wait_time_c = 0;
		}
		/// <summary>
		/// True when no pause is running, including before any pause has been set.
		/// </summary>
		bool isWaitEnd(){
			if(!wait_on){return true;}
			else{return false;}
		}
		/// <summary>
		/// Ends the pause once the elapsed time reaches the set length.
		/// </summary>
		void loopWait(){
			if(!wait_on){return;}
			wait_time_c += Time.deltaTime;
			if(wait_time_c >= wait_time){
				wait_on=false;
			}	
		}	
		#endregion
	}
}
