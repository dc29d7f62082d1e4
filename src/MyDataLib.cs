using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the data tables. Table format: Resources/PATH.txt, TAB-separated UTF-8, a header line of
/// column names (skipped), then one row per non-empty line with the row id (an int) in column 0.
/// </summary>
public class MyDataLib {

    /// <summary>
    /// rows x columns in file order; short rows are filled with empty strings.
    /// </summary>
    public string[,] data;

    Dictionary<int, int> rowOfId = new Dictionary<int, int>();

    public void loadT(string path)
    {
        string[] lines = Resources.Load<TextAsset>(path).text.Replace("\r", "").Split('\n');
        List<string[]> rows = new List<string[]>();
        int cols = lines[0].Split('\t').Length;
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length < 1) { continue; }
            string[] row = lines[i].Split('\t');
            rows.Add(row);
            if (row.Length > cols) { cols = row.Length; }
        }

        data = new string[rows.Count, cols];
        for (int i = 0; i < rows.Count; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                data[i, j] = (j < rows[i].Length) ? rows[i][j] : string.Empty;
            }
            rowOfId[int.Parse(data[i, 0])] = i;
        }
    }

    /// <summary>
    /// Looks the row up by the id in column 0, not by row index.
    /// </summary>
    public int get(int id, int col)
    {
        return int.Parse(getS(id, col));
    }

    public string getS(int id, int col)
    {
        return data[rowOfId[id], col];
    }
}
