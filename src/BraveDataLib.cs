/*
 * Typed access to the table loaded from data/brave; each Para member is cast to its column index,
 * so the enum order must match the table's columns.
 */
using UnityEngine;

public class BraveDataLib : MyDataLib {

    public enum Para {
        ID,
        NAME,
        NAMEEN,
        MEMO,
        MINIBATTLE_CRITICAL,
        MINIBATTLE_AVOID,
    }

    public BraveDataLib(){
        loadT("data/brave");
    }

    public int get(int id, Para p){
        return get (id, (int)p);
    }

    public string getS(int id, Para p){
        return getS (id, (int)p);
    }

}
