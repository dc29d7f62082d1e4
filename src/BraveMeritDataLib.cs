/*
 * Typed access to the merit table loaded from data/brave_merit_data, with overloads that take
 * either an int id or a CharacterData.BraveID cast to int.
 */
using UnityEngine;

public class BraveMeritDataLib : MyDataLib {

    /// <summary>
    /// BraveNewCard reads merit columns as LUCKY plus an offset, so the merit columns must stay
    /// contiguous after LUCKY, in this order.
    /// </summary>
    public enum Para {
        ID,
        NAME,
        MEMO,
        LUCKY,
        GOD,
        QUEST,
        TAPLEVEL,

        LUCKYTIME,
        GODTIME,

        GODDESS,

        DUN_RICEBALL,
        DUN_NAKAMA,

        
    }

    public BraveMeritDataLib(){
        loadT("data/brave_merit_data");
    }

    public int get(int id, Para p){
        return get (id, (int)p);
    }

    public string getS(int id, Para p){
        return getS (id, (int)p);
    }

    public int get(CharacterData.BraveID id, Para p){
        return get ((int)id, (int)p);
    }

    public string getS(CharacterData.BraveID id, Para p){
        return getS ((int)id, (int)p);
    }

}
