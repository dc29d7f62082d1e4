/*
 * Draws an 11 by 9 window of 48-pixel tiles centred on the player's map position. The window has
 * four layers taken from jagged [x][y] int arrays: base ground, poison overlay, enemies and
 * objects. init stores the arrays and builds every cell. move shifts the player position, slides
 * the container one tile, destroys the row or column that leaves, shifts the cell references and
 * builds the row or column that enters. The enemy and object methods convert a map position to a
 * window cell so they can reach that cell's MiniDungeonMapTipCtr, and they change both the tile
 * and the backing arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MiniDungeonMap : MonoBehaviour
{
    public enum MapImgType
    {
        GRASSLAND = 0,
        FOREST = 1,
        CAVE = 2,
        CAVE2 = 3,
        SNOW = 4,
        MAGMA = 5,
        FOREST2 = 6,
        CEMETERY = 7,
        REDSEA = 8,
        BLUE = 9,
    }

    MyWork w;

    public GameObject ob_brave;
    public RectTransform rect_layer_map;
    public RectTransform rect_layer_mapUp;
    public RectTransform rect_layer_objects;

    public GameObject ob_base_maptip;
    /// <summary>
    /// Container position of window cell (0,0), the top-left cell. With 11 × 48 and 9 × 48 this is
    /// (-240, 192), so cell (b,a) is at (-240 + 48b, 192 - 48a) and the centre cell (5,4) is at
    /// (0,0).
    /// </summary>
    Vector2 basePos = new Vector2(-tileW * tileSizeW / 2 + tileSizeW / 2, tileH * tileSizeH / 2 - tileSizeH / 2);

    /// <summary>
    /// These grids are indexed by window cell [column, row], not by map coordinate. They hold the
    /// live tile objects of the current window. Enemy and object tiles of a cell are both stored in
    /// obs_objects.
    /// </summary>
    GameObject[,] obs_map = new GameObject[tileW, tileH];
    GameObject[,] obs_mapUp = new GameObject[tileW, tileH];
    GameObject[,] obs_objects = new GameObject[tileW, tileH];

    Sprite[] sprite_map;
    Sprite[] sprite_ob;

    /// <summary>
    /// The player's map tile, which is always the centre cell of the window.
    /// </summary>
    MyWork.TilePos bravePosNow = new MyWork.TilePos();

    RectTransform this_rect;

    static int tileW = 11;
    static int tileH = 9;
    static int tileSizeW = 48;
    static int tileSizeH = 48;

    MapImgType mapImgType;

    /// <summary>
    /// Indexed [x][y]. mapW comes from the outer length and mapH from the first inner array, so
    /// every column is read as having mapH entries.
    /// </summary>
    int[][] map_map;
    int[][] map_mapUp;
    int[][] map_enemy;
    int[][] map_objects;

    int mapW;
    int mapH;

    /// <summary>
    /// Enemy records are matched to cells by their minid_pos.
    /// </summary>
    List<CharacterData> enemys = new List<CharacterData>();
    // Use this for initialization
    void Start()
    {
        initTool();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void initTool()
    {
        // init may run before Start, so both call this. The null check on w keeps the component
        // from being added twice and the sprite sheets from being loaded twice.
        if (w == null)
        {
            w = this.gameObject.AddComponent<MyWork>();
            sprite_map = w.loadRSprites("img/MiniDungeon/minidungeon_maptip");
            sprite_ob = w.loadRSprites("img/MiniDungeon/minidungeon_objects");
            this_rect = this.gameObject.GetComponent<RectTransform>();
        }
    }

    public void init(int[][] map, MapImgType type, MyWork.TilePos startPos,int[][] mapup, int[][] mape, int[][] mapobs, List<CharacterData> enemys)
    {
        initTool();
        map_map = map;
        bravePosNow = startPos;
        map_mapUp = mapup;
        map_enemy = mape;
        map_objects = mapobs;
        this.enemys = enemys;

        mapW = map_map.Length;
        mapH = map_map[0].Length;

        mapImgType = type;

        // Clears the offset that earlier move calls built up on the container, so a fresh build
        // lines up with basePos.
        this_rect.localPosition = Vector3.zero;
        makeAll(bravePosNow);

        ob_brave.SetActive(true);
    }

    enum TipType
    {
        MAP=0,
        POISON=1,
        ENEMY=2,
        OBJECT=3,
    }

    void makeAll(MyWork.TilePos basePos)
    {
        for (int a = 0; a < tileH; a++)
        {
            for (int b = 0; b < tileW; b++)
            {
                // Window to map mapping. With the player at (10,7), column b covers x = 5 + b and
                // row a covers y = 3 + a, so row 0 is the smallest y.
                int masuX = bravePosNow.x - tileW / 2 + b;
                int masuY = bravePosNow.y - tileH / 2 + a;

                int mapID = 0;
                if (masuX < 0 || masuX >= mapW || masuY < 0 || masuY >= mapH)
                {

                }
                else
                {
                    mapID = map_map[masuX][masuY];
                }

                makeTileAll(b, a, this.basePos.x + tileSizeW * b, this.basePos.y - tileSizeH * a, masuX, masuY);
            }
        }
    }

    void makeTileAll(int x,int y,float posX,float posY,int masuX,int masuY)
    {
        // Clears the cell first, so calling init again does not leave old tiles behind.
        removeTile(x, y);
        makeTile(TipType.MAP, x, y, posX, posY, masuX, masuY);
        makeTile(TipType.POISON, x, y, posX, posY, masuX, masuY);
        makeTile(TipType.ENEMY, x, y, posX, posY, masuX, masuY);
        makeTile(TipType.OBJECT, x, y, posX, posY, masuX, masuY);

    }

    void makeTile(TipType type,int x,int y,float posX,float posY,int masuX,int masuY)
    {
        int newX=x, newY=y;
        int mapID = 0;
        switch (type)
        {
            case TipType.MAP://基本マップ
                // Cells outside the map read as 0, which draws the plain ground sprite and no
                // overlay.
                if (masuX < 0 || masuX >= mapW || masuY < 0 || masuY >= mapH)
                {
                    mapID = 0;
                }
                else
                {
                    mapID = map_map[masuX][masuY];
                }
                break;
            case TipType.POISON://毒マップ
                if (masuX < 0 || masuX >= mapW || masuY < 0 || masuY >= mapH)
                {
                    mapID = 0;
                }
                else
                {
                    mapID = map_mapUp[masuX][masuY];
                }
                break;
            case TipType.ENEMY://敵
                if (masuX < 0 || masuX >= mapW || masuY < 0 || masuY >= mapH)
                {
                    mapID = 0;
                }
                else
                {
                    mapID = map_enemy[masuX][masuY];
                }
                break;
            case TipType.OBJECT://オブジェクト
                if (masuX < 0 || masuX >= mapW || masuY < 0 || masuY >= mapH)
                {
                    mapID = 0;
                }
                else
                {
                    mapID = map_objects[masuX][masuY];
                }
                break;
        }

        GameObject newTile = null;
        RectTransform rectTile = null;
        MiniDungeonMapTipCtr ctrTile = null;
        Image imgTile = null;

        if (type == TipType.MAP)
        {
            newTile = (GameObject)Instantiate(ob_base_maptip);
            rectTile = newTile.GetComponent<RectTransform>();
            ctrTile = newTile.GetComponent<MiniDungeonMapTipCtr>();
            imgTile = ctrTile.img_self;
        }
        else
        {
            // Only the base layer always gets a tile. The other layers make one only for a nonzero
            // id, so their later steps stay inside mapID > 0 checks.
            if (mapID > 0)
            {
                newTile = (GameObject)Instantiate(ob_base_maptip);
                rectTile = newTile.GetComponent<RectTransform>();
                ctrTile = newTile.GetComponent<MiniDungeonMapTipCtr>();
                imgTile = ctrTile.img_self;
            }
        }

        if (type == TipType.MAP)//通常マップ
        {
            if (mapID == 0)
            {
                // Each map type owns a block of ten sprites in the sheet. For CAVE (2), ground is
                // sprite 20 and any nonzero cell is sprite 24.
                imgTile.sprite = sprite_map[(int)mapImgType * 10];
            }
            else
            {
                imgTile.sprite = sprite_map[(int)mapImgType * 10 + 4];
            }

            if (mapID == 0)
            {
                // REDSEA ground cycles through sprites 80–82 and BLUE ground through sprites
                // 90–91.
                if (mapImgType == MapImgType.REDSEA || mapImgType == MapImgType.BLUE)
                {
                    ctrTile = newTile.GetComponent<MiniDungeonMapTipCtr>();
                    Sprite[] spr = null;
                    if (mapImgType == MapImgType.REDSEA)
                    {
                        spr = new Sprite[]{
        sprite_map[(int)mapImgType * 10],
        sprite_map[(int)mapImgType * 10+1],
        sprite_map[(int)mapImgType * 10+2]
    };
    }
    if (mapImgType == MapImgType.BLUE)
        {
            spr = new Sprite[]{
        sprite_map[(int)mapImgType * 10],
        sprite_map[(int)mapImgType * 10+1]
    };
}
ctrTile.initTileAnime(spr);


   }
  }

  rectTile.SetParent(rect_layer_map.transform);

  obs_map[newX, newY] = newTile;
  }
  else if (type == TipType.POISON)//毒マップ
 {
  if (mapID > 0)
                {
                    // The poison overlay always uses the first three object sprites as an
                    // animation.
                    imgTile.sprite = sprite_ob[0];
                    ctrTile = newTile.GetComponent<MiniDungeonMapTipCtr>();
                    Sprite[] spr = new Sprite[]{
        sprite_ob[0],
        sprite_ob[1],
        sprite_ob[2]
    };
    ctrTile.initTileAnime(spr);

    rectTile.SetParent(rect_layer_mapUp.transform);

    obs_mapUp[newX, newY] = newTile;
   }
  }
  else if (type == TipType.ENEMY)//敵
 {
  if (mapID > 0)
                {
                    // Enemy ids 54 to 58 alternate between two resource images. Any other id shows
                    // one static image.
                    if (mapID >= 54 && mapID <= 58)
                    {
                        ctrTile = newTile.GetComponent<MiniDungeonMapTipCtr>();
                        Sprite[] spr = new Sprite[]{
        w.loadRSprite("img/enemy/dan_e" + mapID),
        w.loadRSprite("img/enemy/dan_e" + mapID + "_2")
    };
    ctrTile.initTileAnime(spr);
}
else
{
    imgTile.sprite = w.loadRSprite("img/enemy/dan_e" + mapID);
}

// The enemy list must hold a record at this map position, because the record's HP, max HP and boss
// flag fill the tile's gauge.
CharacterData enemyData = getEnemyData(masuX, masuY);
                    ctrTile.initEnemy(enemyData.getPara(CharacterData.Para.HP), enemyData.getPara(CharacterData.Para.HPMAX),
        enemyData.minid_boss);

    rectTile.SetParent(rect_layer_objects.transform);

    obs_objects[newX, newY] = newTile;
}
  }
  else if (type == TipType.OBJECT)//オブジェクト
 {
  if (mapID > 0)
                {

                    // Object id n uses sprite_ob[n - 1].
                    imgTile.sprite = sprite_ob[mapID - 1];

                    // Object 17 cycles its own sprite and the next two, sprites 16 to 18.
                    if (mapID == 17)
{
    ctrTile = newTile.GetComponent<MiniDungeonMapTipCtr>();
    Sprite[] spr = new Sprite[]{
        sprite_ob[16],
        sprite_ob[17],
        sprite_ob[18]
    };
    ctrTile.initTileAnime(spr);
}

rectTile.SetParent(rect_layer_objects.transform);

// This shares the slot with an enemy tile built for the same cell just before.
obs_objects[newX, newY] = newTile;
   }
  }

  if (type == TipType.MAP)
 {
  rectTile.localPosition = new Vector3(posX, posY, 0f);
  rectTile.localScale = Vector3.one ;
  newTile.SetActive(true);
 }
 else if (type != TipType.MAP)
 {
  if (mapID > 0)
                {
                    rectTile.localPosition = new Vector3(posX, posY, 0f);
                    rectTile.localScale = Vector3.one ;
                    newTile.SetActive(true);
                }
  }
  }

void removeTile(int x,int y)
 {
     removeTile(x, y, true);
 }

void removeTile(int x,int y,bool destroy)
 {
     // With destroy false, only the references are cleared. move uses this for a slot whose tiles
     // now belong to a neighbouring cell.
     if (destroy)
     {
         if (obs_map[x, y] != null)
         {
             Destroy(obs_map[x, y]);
         }
         if (obs_mapUp[x, y] != null)
         {
             Destroy(obs_mapUp[x, y]);
         }
         if (obs_objects[x, y] != null)
         {
             Destroy(obs_objects[x, y]);
         }
     }

     obs_map[x, y] = null;
     obs_mapUp[x, y] = null;
     obs_objects[x, y] = null;
 }

/// <summary>
/// Copies references without clearing the source. The caller either overwrites or clears the source
/// next.
/// </summary>
void mapArrayTo(int x,int y,int toX,int toY)
 {
     obs_map[toX, toY] = obs_map[x, y];
     obs_mapUp[toX, toY] = obs_mapUp[x, y];
     obs_objects[toX, toY] = obs_objects[x, y];
 }

public void move(MyWork.Direction dir)
 {
     bravePosNow.x += MyWork.Dir.x(dir);
     bravePosNow.y += MyWork.Dir.y(dir);

     // The whole container slides one tile, while the tiles keep their container positions. This
     // offset builds up until init resets it.
     this_rect.localPosition += new Vector3(0 - tileSizeW*MyWork.Dir.xUI(dir), 0 - tileSizeH*MyWork.Dir.yUI(dir), 0f);

     for (int a = 0; a < tileH; a++)
     {
         for (int b = 0; b < tileW; b++)
         {
             int masuX = bravePosNow.x - tileW / 2 + b;
             int masuY = bravePosNow.y - tileH / 2 + a;

             int mapID = 0;
             if (masuX < 0 || masuX >= mapW || masuY < 0 || masuY >= mapH)
             {

             }
             else
             {
                 mapID = map_map[masuX][masuY];
             }


                 // Step one: destroy the edge that leaves. For DOWN that is row 0, for UP the last
                 // row, for LEFT the last column and for RIGHT column 0. This must happen before
                 // the shift, which overwrites these references.
                 switch (dir)
                 {
                     case MyWork.Direction.DOWN://下方向
                         if (a == 0)
                         {
                             removeTile(b, a);
                         }
                         break;
                     case MyWork.Direction.UP://上方向
                         if (a == tileH - 1)
                         {
                             removeTile(b, a);
                         }
                         break;
                     case MyWork.Direction.LEFT://左方向
                         if (b == tileW - 1)
                         {
                             removeTile(b, a);
                         }
                         break;
                     case MyWork.Direction.RIGHT://右方向
                         if (b == 0)
                         {
                             removeTile(b, a);
                         }
                         break;
                 }

         }
     }

     // Step two: move each reference one cell toward the leaving edge. The far edge is then
     // cleared without destroying anything, because its tiles are now referenced one cell inward.
     switch (dir)
             {
                 case MyWork.Direction.DOWN://下方向
         for(int a=0;a<tileW;a++)
                     {
                         for(int b=0;b<tileH;b++)
                         {
                             if(b!=tileH-1)
                             {
                                 mapArrayTo(a, b + 1, a, b);
                             }
                             else
                             {
                                 removeTile(a, b, false);
                             }
                         }
                     }
                         break;
                     case MyWork.Direction.UP://上方向
         for(int a=0;a<tileW;a++)
                     {
                         for(int b=tileH-1;b>=0;b--)
                         {
                             if(b!=0)
                             {
                                 mapArrayTo(a, b - 1, a, b);
                             }
                             else
                             {
                                 removeTile(a, b, false);
                             }
                         }
                     }
                         break;
                     case MyWork.Direction.LEFT://左方向
         for(int a=0;a<tileH;a++)
                     {
                         for(int b=tileW-1;b>=0;b--)
                         {
                             if(b!=0)
                             {
                                 mapArrayTo(b - 1, a, b, a);
                             }
                             else
                             {
                                 removeTile(b, a, false);
                             }
                         }
                     }
                         break;
                     case MyWork.Direction.RIGHT://右方向
         for(int a=0;a<tileH;a++)
                     {
                         for(int b=0;b<tileW;b++)
                         {
                             if(b!=tileW-1)
                             {
                                 mapArrayTo(b + 1, a, b, a);
                             }
                             else
                             {
                                 removeTile(b, a, false);
                             }
                         }
                     }
                         break;
                 }
     
     for (int a = 0; a < tileH; a++)
     {
         for (int b = 0; b < tileW; b++)
         {
             int masuX = bravePosNow.x - tileW / 2 + b;
             int masuY = bravePosNow.y - tileH / 2 + a;

             int mapID = 0;
             if (masuX < 0 || masuX >= mapW || masuY < 0 || masuY >= mapH)
             {

             }
             else
             {
                 mapID = map_map[masuX][masuY];
             }

                 // Step three: build the entering edge at the cells that the shift left empty.
                 switch (dir)
                 {
                     case MyWork.Direction.DOWN://下方向
                         if (a == tileH - 1)
                         {
                             // The new tile is placed one tile beyond its neighbour's position,
                             // not at basePos, because the container has moved. For example, after
                             // DOWN the new row 8 sits 48 below the old row 8, which is now row 7.
                             RectTransform fromRect = obs_map[b, a-1].GetComponent<RectTransform>();
                             makeTileAll(b, a, fromRect.localPosition.x, fromRect.localPosition.y - tileSizeH, masuX, masuY);
                         }
                         break;
                     case MyWork.Direction.UP://上方向
                         if (a == 0)
                         {
                             RectTransform fromRect = obs_map[b, a+1].GetComponent<RectTransform>();
                             makeTileAll(b, a, fromRect.localPosition.x, fromRect.localPosition.y + tileSizeH, masuX, masuY);
                         }
                         break;
                     case MyWork.Direction.LEFT://左方向
                         if (b == 0)
                         {
                             RectTransform fromRect = obs_map[b+1, a].GetComponent<RectTransform>();
                             makeTileAll(b, a, fromRect.localPosition.x-tileSizeW, fromRect.localPosition.y, masuX, masuY);
                         }
                         break;
                     case MyWork.Direction.RIGHT://右方向
                         if (b == tileW - 1)
                         {
                             RectTransform fromRect = obs_map[b-1, a].GetComponent<RectTransform>();
                             makeTileAll(b, a, fromRect.localPosition.x + tileSizeW, fromRect.localPosition.y, masuX, masuY);
                         }
                         break;
                 }

         }
     }
 }

CharacterData getEnemyData(int masuX, int masuY)
 {
     foreach (CharacterData c in enemys)
     {
         if (c.minid_pos.x == masuX && c.minid_pos.y == masuY)
         {
             return c;
         }
     }
     return null;
 }

MiniDungeonMapTipCtr getEnemy(MyWork.TilePos p)
 {
     // Converts a map position to a window cell. With the player at (10,7), map (12,5) is cell
     // (7,2). Positions outside the window or empty cells give null.
     int x = p.x - (bravePosNow.x - tileW / 2);
     int y = p.y - (bravePosNow.y - tileH / 2);
     if (x < 0 || x >= obs_objects.GetLength(0) || y < 0 || y >= obs_objects.GetLength(1))
     {
         return null;
     }
     if (obs_objects[x, y] == null)
     {
         return null;
     }
     return obs_objects[x, y].GetComponent<MiniDungeonMapTipCtr>();
 }

public void enemyDamage(MyWork.TilePos p, int x)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     m.efDamage();
     m.addHp(-x);
 }

public void enemyRecover(MyWork.TilePos p, int x)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     m.addHp(x);
 }

public void enemyRecoverPer(MyWork.TilePos p, int x)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     CharacterData c = getEnemyData(p.x, p.y);
     // Heals a percentage of max HP, using whole-number division. For example, HPMAX 250 at x = 10
     // heals 25. An enemy record must exist at p.
     m.addHp(c.getPara(CharacterData.Para.HPMAX) * x / 100);
 }

public void enemyEfAttack(MyWork.TilePos p)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     m.efAttack();
 }

public void enemyEfDead(MyWork.TilePos p)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     m.efDead();
 }

public void enemyEfNoDead(MyWork.TilePos p)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     m.efNoDead();
 }

public void enemyEfUpOn(MyWork.TilePos p, int num)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     m.efUpOn(num);
 }

public void enemyEfUpOff(MyWork.TilePos p)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m == null)
     {
         return;
     }
     m.efUpOff();
 }

public void enemyDestroy(MyWork.TilePos p)
 {
     removeObject(p);
 }

public void removeObject(MyWork.TilePos p)
 {
     MiniDungeonMapTipCtr m = getEnemy(p);
     if (m != null)
     {
         Destroy(m.gameObject);
     }
     // Clears both arrays, so the enemy or object is not rebuilt when this cell scrolls out of
     // view and back in.
     map_enemy[p.x][p.y] = 0;
     map_objects[p.x][p.y] = 0;
 }

/// <summary>
/// Rebuilds the object tile of one visible cell at the base tile's position. Nothing happens if p
/// is outside the window.
/// </summary>
public void changeObject(MyWork.TilePos p,int objectid)
 {
     for (int a = 0; a < tileH; a++)
     {
         for (int b = 0; b < tileW; b++)
         {
             int masuX = bravePosNow.x - tileW / 2 + b;
             int masuY = bravePosNow.y - tileH / 2 + a;
             if (masuX == p.x && masuY == p.y)
             {
                 RectTransform fromRect = obs_map[b, a].GetComponent<RectTransform>();
                 if (obs_objects[b, a] != null)
                 {
                     Destroy(obs_objects[b, a]);
                 }
                 // The tile is built from the current map_objects value at this cell, so that
                 // array decides the new sprite.
                 makeTile(TipType.OBJECT, b, a, fromRect.localPosition.x, fromRect.localPosition.y, masuX, masuY);
             }
         }
     }
 }

public void showEnemy(MyWork.TilePos p)
 {
     for (int a = 0; a < tileH; a++)
     {
         for (int b = 0; b < tileW; b++)
         {
             int masuX = bravePosNow.x - tileW / 2 + b;
             int masuY = bravePosNow.y - tileH / 2 + a;
             if (masuX == p.x && masuY == p.y)
             {
                 RectTransform fromRect = obs_map[b, a].GetComponent<RectTransform>();
                 // Builds the enemy tile from map_enemy without destroying what obs_objects
                 // already holds for this cell.
                 makeTile(TipType.ENEMY, b, a, fromRect.localPosition.x, fromRect.localPosition.y, masuX, masuY);
             }
         }
     }
 }
}
