using System;

namespace SpecialTime
{
    /// <summary>
    /// One of the day's special times, saved in SaveData.list_specialTime: its kind (Ctr.Kind, the
    /// index of specialtime_unlock) and the hours its button shows.
    /// </summary>
    public class SpecialTimeData
    {
        public int kind;
        public DateTime start;
        public DateTime end;
    }
}
