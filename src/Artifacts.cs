/*
 * Keeps a fixed table of artifacts as string rows and computes upgrade costs and effect values
 * from it. Each method parses columns by position on every call: CalcNeedGodPeace uses column 6,
 * CalcArtRate uses columns 3 and 4, and CalcValAtkBonus uses column 8.
 */
using UnityEngine;
using System;
public class Artifacts : MonoBehaviour
{

    /// <summary>
    /// Each row's column 0 equals its index, so an artifact id indexes this array directly. Every
    /// numeric column is stored as text and parsed where it is used.
    /// </summary>
    public string[][] artifactList = new string [][]
    {
        /*番号,     名前,                  説明,       出現Lv,  出現Up,   Max, 比較, 効果Lv, 効果Up */
        new string[]{"0", "正義の剣カーテナ",     "レイオブザラストのリキャスト短縮", "5",    "2",      "36",  "1",  "-", "100"},
        new string[]{"1", "聖騎士の小手",       "インフィニティフェザーの発動時間UP", "10",   "10",     "200", "1",  "+", "30"},
        new string[]{"2", "天使の羽",         "インフィニティフェザーのリキャスト短縮",   "5",    "2",      "36",  "1",  "-", "30"},
        new string[]{"3", "賢者の杖",           "オールオブフォースの発動時間UP", "10",   "10",     "200", "1",  "+", "50"},
        new string[]{"4", "ルーンソード",       "オールオブフォースのリキャスト短縮",   "5",    "2",      "36",  "1",  "-", "50"},
        new string[]{"5", "ヴァルキリーヘルム",   "突撃の号令の発動時間UP",            "10",   "10",     "200", "1",  "+", "50"},
        new string[]{"6", "戦乙女の証",         "突撃の号令のリキャスト短縮",          "5",    "2",      "36",  "1",  "-", "50"},
        new string[]{"7", "太陽の杖",          "黄金の剣の発動時間UP",              "10",   "10",     "200", "1",  "+", "50"},
        new string[]{"8", "栄光の印",          "黄金の剣のリキャスト短縮",           "5",    "2",      "36",  "1",  "-", "50"},
        new string[]{"9", "ヴァルキリースピア",   "なかま数だけタップダメージUP", "10",   "10",    "10",  "4",  "+", "20"},
        new string[]{"10", "断罪の剣",         "ボスの最大HPをDOWN",           "2",    "2",      "25",  "3",  "-", "75"},
        new string[]{"11", "一撃の刃",         "クリティカル率UP",             "1",    "1",      "20",  "3",  "+", "30"},
        new string[]{"12", "戦神の槍",         "クリティカルダメージUP",           "20",    "20",      "100",  "2",  "+", "30"},
        new string[]{"13", "天使のヘアバンド",         "魂ボスの獲得<color=blue>魂のかけら</color>UP",           "20",    "20",      "25",  "2",  "+", "100"},
        new string[]{"14", "黄金石",         "キングジェムの獲得<color=blue>銀貨</color>UP",           "5",    "5",      "100",  "2",  "+", "30"},
        new string[]{"15", "金の千枚通し",         "キングジェムの出現率UP",           "1",    "1",      "50",  "3",  "+", "30"},
        new string[]{"16", "妖精のリボン",         "転生時の獲得<color=blue>魂のかけら</color>をUP",           "5",    "5",      "100",  "3",  "+", "20"},
        new string[]{"17", "聖石",         "転生時の獲得<color=blue>神器のかけら</color>をUP",           "5",    "5",      "100",  "3",  "+", "20"},
        new string[]{"18", "黄金の髪飾り",         "獲得銀貨UP",           "10",    "10",      "100",  "1",  "+", "30"},
        new string[]{"19", "王家の紋章",         "放置時の獲得銀貨UP",           "20",    "20",      "25",  "1",  "+", "50"},
        new string[]{"20", "光のオーブ",         "なかま進化スキルの必殺技確率補正",           "5",    "5",      "15",  "2",  "+", "150"},
    };


    //次に必要な聖杯の数を返す
    [NonSerialized]
    public int[] NeedGetGodPeace = new int[]{
        1, 5, 8, 12, 18, 27, 41, 62, 93, 140, 210, 315, 473, 710, 1065, 1598, 2397, 3596, 5394, 8091, 12137, 18206
  };

    /// <summary>
    /// Up to level 10 the cost is column 6 times (lv-1)², with level 1 using 1 instead of 0. Above
    /// 10 it is column 6 × 81 × 1.05^(lv-10), so the two branches meet at level 10. For id 9
    /// (column 6 is 4): level 3 gives 16, level 10 gives 324, and level 12 gives floor(324 ×
    /// 1.1025) = 357.
    /// </summary>
    public int CalcNeedGodPeace(int lv, int skillId)
    {
        string[] artList = (string[])artifactList[skillId].Clone();
        int upVal;
        if (lv <= 10)
        {
            float qua = (Mathf.Pow(lv - 1, 2) > 0) ? Mathf.Pow(lv - 1, 2) : 1;
            upVal = Mathf.FloorToInt(Int32.Parse(artList[6]) * qua);
        }
        else {
            float exp = (Mathf.Pow(lv - 1, 2) > 0) ? Mathf.Pow(1.05f, lv - 10) : 1;
            upVal = Mathf.FloorToInt(Int32.Parse(artList[6]) * 81 * exp);
        }
        return upVal;
    }
    //成金のアーティファクトときなど、倍増系の効果を計算するようなもの
    public int CalcArtRate(int id, int lv)
    {
        int calVal;

        // The level 1 branch gives the same result as the general formula, base + (lv-1) × step.
        // Example for id 1: level 3 gives 10 + 2 × 10 = 30.
        if (lv == 1)
        {
            calVal = Int32.Parse(artifactList[id][3]);
        }
        else
        {
            calVal = Int32.Parse(artifactList[id][3]) + ((lv - 1) * (Int32.Parse(artifactList[id][4])));
        }
        return calVal;
    }
    //スキルの効果量のboost値計算
    public int CalcValAtkBonus(int id, int lv)
    {
        // Linear in level with no cap from the Max column; for example, id 20 at level 2 gives 150
        // × 2 = 300.
        int boost = Int32.Parse(artifactList[id][8]) * lv;

        return boost;
    }

}
