using UnityEngine;

/// <summary>
/// クエスト情報やボタン情報を管理・保存するクラス
/// </summary>
public class QuestSaveData {
    public int successNum = new int();//クエストに勝利した回数
    public int failureNum = new int();//クエストに敗北した回数
    public int challengeNum = new int();//クエストに挑戦した回数

    /// <summary>
    /// Shared by every instance, since it is static and not readonly.
    /// </summary>
    public static int NUMMAX = 3;
}
