/*
 * Reads a dungeon table loaded from "data/dungeon_dungeon" through the MyDataLib base. The table's
 * rows are keyed in steps of ten floors. get and getS turn a floor number into a row key with
 * fToID, then read the column chosen by Para.
 */
using UnityEngine;

public class MiniDungeonDungeonDataLib : MyDataLib
{
    public enum Para
    {
        FLOOR = 0,
        MEMO = 1,
        GIMMICK_STEPS = 2,
        GIMMICK_POISON = 3,
        GIMMICK_DARK = 4,
        GIMMICK_DEVIL = 5,
        BOSS = 6,
        MONSTER1 = 7,
        MONSTER2 = 8,
        MONSTER3 = 9,
        MONSTER4 = 10,
        MONSTER5 = 11,
    }

    public MiniDungeonDungeonDataLib()
        : base()
    {
        loadT("data/dungeon_dungeon");
    }

    public int get(int id, Para p)
    {
        id = fToID(id);

        return base.get(id, (int)p);
    }

    public string getS(int id, Para p)
    {
        id = fToID(id);

        return base.getS(id, (int)p);
    }

    public int fToID(int f)
    {
        // Rounds a floor up to the next multiple of ten. Floor 23 gives 30, floor 30 gives 30, and
        // 0 or a negative floor gives 10. Any floor above 100 gives 0.
        for (int a = 10; a <= 100; a += 10)
        {
            if (f <= a)
            {
                return a;
            }
        }

        return 0;
    }

}
