using System;

/// <summary>
/// Saved ranking state: the player's ranking name and, for each ranking, the last rank, score and
/// lists the server sent.
/// </summary>
public class SimpleRankingData {

    public static int RANKING_NUM = 1;

    public RankingData[] rankData;
    public string userName = string.Empty;
    public DateTime limit_hour = DateTime.MinValue;

    public class RankingData {
        public int rank;
        public int lastRank;
        public int score;
        public int lastScore;
        public int entryNum;
        public bool error;
        public string limit_lastday = string.Empty;
        public string rankingdata = string.Empty;
        public string rankingdataMy = string.Empty;
    }

    public SimpleRankingData(){
        rankData = new RankingData[RANKING_NUM];
        for(int i = 0; i < rankData.Length; i++){
            rankData[i] = new RankingData();
        }
    }

}
