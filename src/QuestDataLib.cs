/*
 * Typed access to the quest table that MyDataLib loads from "data/quest". Each Para member is used
 * as a column index by its position, so the enum order must match the table's column order.
 */
using UnityEngine;

/// <summary>
/// クエストのデータ管理
/// </summary>
public class QuestDataLib : MyDataLib {
    public enum Para { ID, NAME, NAMEEN, DESCRIPTION, DESCRIPTIONEN, MEMO, TYPE, TYPE2,
        ALLAREA, AREA, STARTAREA, ENDAREA, WHEN,
        NEEDLEVEL, SUCCESS, DANGER, GETLEVEL, GETSINDO, MULTIPLE,
        APPEARPROBABILITY, GETITEMMAXNUM, GETITEM, DAYAPPEAR,
        EVENTID, SCENARIOID,
        QUESTID1, SUCCESSNUM1, CHALLEMGENUM1, FAILURENUM1,
        QUESTID2, SUCCESSNUM2, CHALLEMGENUM2, FAILURENUM2,
        BRAVEID
    }

    public QuestDataLib() {
        loadT("data/quest");
    }

    public int get(int id, Para p) {
        return get(id, (int)p);
    }
    public string getS(int id, Para p) {
        return getS(id, (int)p);
    }
}
