using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;

/// <summary>
/// The game's toolbox: chance and random numbers, colours, loading from Resources, the save folder,
/// web requests, the login cache cipher, text widths, the cave maze and small UI helpers. Used as a
/// component or made with new; no member needs a GameObject.
/// </summary>
public class MyWork : MonoBehaviour {

    public delegate void ClickMethod();
    public delegate void ClickMethodInt(int x);

    /// <summary>
    /// The arrow keys and move buttons send these values (MiniDungeon.main_buttonMove).
    /// </summary>
    public enum Direction {
        DOWN,
        LEFT,
        UP,
        RIGHT
    }

    /// <summary>
    /// One step in a Direction: map y grows downward, UI y grows upward.
    /// </summary>
    public static class Dir {
        static int[] X = { 0, -1, 0, 1 };
        static int[] Y = { 1, 0, -1, 0 };

        public static int x(Direction d) { return X[(int)d]; }
        public static int y(Direction d) { return Y[(int)d]; }
        public static int xUI(Direction d) { return X[(int)d]; }
        public static int yUI(Direction d) { return -Y[(int)d]; }
    }

    /// <summary>
    /// A map tile, map[x][y]. Kept in save data, so only plain fields.
    /// </summary>
    public class TilePos {
        public int x, y;

        public TilePos() { }

        public TilePos(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// The tile next to (x, y) in dir.
        /// </summary>
        public TilePos(int x, int y, Direction dir) : this(x + Dir.x(dir), y + Dir.y(dir)) { }

        /// <summary>
        /// Two positions are equal when they name the same tile.
        /// </summary>
        public static bool operator ==(TilePos a, TilePos b)
        {
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return ReferenceEquals(a, b);
            return a.x == b.x && a.y == b.y;
        }
        public static bool operator !=(TilePos a, TilePos b) { return !(a == b); }
        public override bool Equals(object o) { return o is TilePos && this == (TilePos)o; }
        public override int GetHashCode() { return x * 1000 + y; }
    }

    //---確率・乱数

    /// <summary>
    /// True with a chance of per percent.
    /// </summary>
    public bool kakuritu(int per)
    {
        return random(100) < per;
    }

    /// <summary>
    /// 0 to x-1 (0 when x is 0).
    /// </summary>
    public int random(int x)
    {
        return UnityEngine.Random.Range(0, x);
    }

    public float random(float x)
    {
        return UnityEngine.Random.Range(0f, x);
    }

    //---色 (r, g, b from 0 to 255)

    public Color newColor(int r, int g, int b)
    {
        return newColor(r, g, b, 1f);
    }

    /// <summary>
    /// Alpha from 0 to 1.
    /// </summary>
    public Color newColor(int r, int g, int b, float a)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a);
    }

    /// <summary>
    /// Alpha from 0 to 255, like r, g and b.
    /// </summary>
    public Color newColor(int r, int g, int b, int a)
    {
        return newColor(r, g, b, a / 255f);
    }

    //---リソース

    public UnityEngine.Object loadR(string path)
    {
        return Resources.Load(path);
    }

    public Sprite loadRSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// The slices of a sliced sheet, in order.
    /// </summary>
    public Sprite[] loadRSprites(string path)
    {
        return Resources.LoadAll<Sprite>(path);
    }

    //---通信 (one request at a time; poll wwwIsEnd / wwwIsError)

    WWW wwwNow;

    public void www(string url, WWWForm form)
    {
        wwwNow = new WWW(url, form);
    }

    /// <summary>
    /// Done without an error; a failed request is reported by wwwIsError instead.
    /// </summary>
    public bool wwwIsEnd()
    {
        return wwwNow.isDone && string.IsNullOrEmpty(wwwNow.error);
    }

    public bool wwwIsError()
    {
        return !string.IsNullOrEmpty(wwwNow.error);
    }

    public string wwwGetText()
    {
        return wwwNow.text;
    }

    public bool isNet()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    //---ファイル (under Application.persistentDataPath)

    public string getDPathCache(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    public bool isDFile(string path)
    {
        return File.Exists(path);
    }

    public string loadD(string path)
    {
        return File.ReadAllText(path);
    }

    public void saveD(string path, string text)
    {
        File.WriteAllText(path, text);
    }

    //---暗号 (AES-256-CBC, base64 text)

    public string ango(string text, string key, string iv)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(key);
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(iv)));
        }
    }

    public string hukugo(string text, string key, string iv)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(key);
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(iv)));
        }
    }

    /// <summary>
    /// 32 characters, the same every start so the cache stays readable.
    /// </summary>
    public string getSetAngoKey()
    {
        return "SecurityUserCacheKeyForThisGame1";
    }

    /// <summary>
    /// 16 characters.
    /// </summary>
    public string getSetAngoIV()
    {
        return "SecurityUserIV01";
    }

    /// <summary>
    /// Drops padding and control characters, then surrounding blanks.
    /// </summary>
    public string trimSuper(string s)
    {
        return new string(s.Where(c => !char.IsControl(c)).ToArray()).Trim();
    }

    //---文字列

    /// <summary>
    /// Width in half-width units: ASCII and half-width kana count 1, anything else 2.
    /// </summary>
    public int lengthB(string s)
    {
        int n = 0;
        foreach (char c in s)
        {
            n += (c < 0x80 || (c >= 0xFF61 && c <= 0xFF9F)) ? 1 : 2;
        }
        return n;
    }

    /// <summary>
    /// Cuts s into lines of n characters; the last may be shorter.
    /// </summary>
    public string[] splitNum(string s, int n)
    {
        string[] ret = new string[(s.Length + n - 1) / n];
        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = s.Substring(i * n, Math.Min(n, s.Length - i * n));
        }
        return ret;
    }

    //---配列

    /// <summary>
    /// The values of index ordered by key, smallest key first; equal keys keep their order.
    /// </summary>
    public int[] sortSmall(int[] index, int[] key)
    {
        return Enumerable.Range(0, index.Length).OrderBy(i => key[i]).Select(i => index[i]).ToArray();
    }

    /// <summary>
    /// As sortSmall, biggest key first.
    /// </summary>
    public int[] sortBig(int[] index, int[] key)
    {
        return Enumerable.Range(0, index.Length).OrderByDescending(i => key[i]).Select(i => index[i]).ToArray();
    }

    /// <summary>
    /// Fills every row of a with a new zeroed int[n].
    /// </summary>
    public void initJaggedArray(int[][] a, int n)
    {
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = new int[n];
        }
    }

    /// <summary>
    /// The cave maze, map[x][y] with 1 = floor, 0 = wall; w and h odd. Dug from a random odd cell,
    /// two tiles at a time, backing up at dead ends: the border stays wall and every floor tile is
    /// reachable.
    /// </summary>
    public int[][] makeMeroJagged(int w, int h)
    {
        int[][] map = new int[w][];
        initJaggedArray(map, h);

        List<TilePos> stack = new List<TilePos>();
        stack.Add(new TilePos(1 + random((w - 1) / 2) * 2, 1 + random((h - 1) / 2) * 2));
        map[stack[0].x][stack[0].y] = 1;
        while (stack.Count > 0)
        {
            TilePos p = stack[stack.Count - 1];
            List<Direction> dirs = new List<Direction>();
            for (int d = 0; d < 4; d++)
            {
                int x = p.x + Dir.x((Direction)d) * 2;
                int y = p.y + Dir.y((Direction)d) * 2;
                if (x > 0 && x < w - 1 && y > 0 && y < h - 1 && map[x][y] == 0)
                {
                    dirs.Add((Direction)d);
                }
            }
            if (dirs.Count == 0)
            {
                stack.RemoveAt(stack.Count - 1);
                continue;
            }
            Direction dir = dirs[random(dirs.Count)];
            TilePos wall = new TilePos(p.x, p.y, dir);
            TilePos next = new TilePos(wall.x, wall.y, dir);
            map[wall.x][wall.y] = 1;
            map[next.x][next.y] = 1;
            stack.Add(next);
        }
        return map;
    }

    //---時間

    /// <summary>
    /// True when day (yyyyMMdd) is not today; day then becomes today.
    /// </summary>
    public bool isOverTimeDay(ref string day)
    {
        string today = DateTime.Now.ToString("yyyyMMdd");
        if (today == day) { return false; }
        day = today;
        return true;
    }

    //---アニメ

    /// <summary>
    /// The animator is in state (short name or "Layer.name") and has played it to the end.
    /// </summary>
    public bool isAnimatorEnd(Animator anim, string state)
    {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        return info.IsName(state) && info.normalizedTime >= 1f;
    }

    public bool isAnimatorState(Animator anim, string state)
    {
        return anim.GetCurrentAnimatorStateInfo(0).IsName(state);
    }

    //---UI・設定

    /// <summary>
    /// A click on button calls method(x).
    /// </summary>
    public void setButtonClick(Button button, ClickMethodInt method, int x)
    {
        button.onClick.AddListener(() => method(x));
    }

    /// <summary>
    /// -1 is the platform's default rate.
    /// </summary>
    public void changeFramerate(int fps)
    {
        Application.targetFrameRate = fps;
    }

    public void browser(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// One counting step from now toward target: half the gap, at least 1.
    /// </summary>
    public int numUp(int target, int now)
    {
        int d = target - now;
        if (d / 2 != 0) { return d / 2; }
        return d;
    }
}
