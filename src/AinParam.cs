/*
 * Holds one companion unit's stats and skill tables, and turns table lookups into costs and
 * damage. GetAinParam loads the unit by id first: from the save store if a record exists,
 * otherwise from the master data on the "PlayerParam" object. It then copies the given slot's row
 * of wakuParm into the base* fields. The other methods are independent lookups: evolution level
 * caps and costs from EvoLvLists, BigInteger DPS and summon cost from paired value and digit
 * tables, and a timed on-screen notice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;

public class AinParam : Token
{
    /// <summary>
    /// One row per slot number; GetWakuParam reads columns 0 to 4 of the row. With 31 rows, valid
    /// slots are 0 to 30, and row 0 is all zeros. Example: slot 10 gives baseAtk 10, baseUpAtk 11,
    /// baseSummonMoney 1000, baseNeedMoney 55 and baseNeedMoneyUp 20.
    /// </summary>
    private Int32[,] wakuParm = new int[,] {{0,0,0,0,0}, {1, 2, 100, 10, 10}, {2, 3,
200,
15,
10
}, {3, 4,
300,
20,
10
}, {4, 5,
400,
25,
10
}, {5, 6,
500,
30,
15
}, {6, 7,
600,
35,
15
}, {7, 8,
700,
40,
15
}, {8, 9,
800,
45,
15
}, {9, 10,
900,
50,
15
}, {10, 11, 1000, 55, 20}, {11, 12, 1200, 70, 20}, {12, 13, 1400, 85, 20}, {13, 14, 1600, 100, 20}, {14, 15, 1800, 115, 20}, {15, 16, 2000, 130, 20}, {16, 17, 2500, 150, 30}, {17, 18, 3000, 170, 30}, {18, 19, 3500, 190, 30}, {19, 20, 4000, 210, 30}, {20, 21, 4500, 230, 30}, {21, 22, 5000, 230, 40}, {22, 23, 5500, 250, 40}, {23, 24, 6000, 270, 40}, {24, 25, 6500, 290, 40}, {25, 26, 7000, 310, 40}, {26, 27, 7500, 330, 40}, {27, 28, 8000, 350, 40}, {28, 29, 8500, 370, 40}, {29, 30, 9000, 390, 40}, {30, 31, 9500, 410, 40}};
    /// <summary>
    /// Rows are indexed by evolution level 0 to 5. GetMaxLv reads column 0 and GetNeedKakera reads
    /// column 1; for example, level 2 gives a cap of 2000 and a cost of 100.
    /// </summary>
    private Int32[,] EvoLvLists = new int[6, 2] {{500,1}, {1000,10}, {2000,100}, {3000,500}, {4000,1000}, {5000,0}};
    public int lv;
    public float maxlv;
    public int evolv;
    public float atk;
    public float waitTime;
    public string unitName;
    public int type;
    public int[][] pSkillList = new int[6][];
    [NonSerialized]
    public String[] PSkillNames = new String[7]{"0", "ダメージUP【自分】", "ダメージUP【タップ】", "ダメージUP【なかま】", "クリティカル率アップ", "ダメージUP【クリティカル】", "獲得銀貨アップ"};
    [NonSerialized]
    public String[] PSkillText = new String[7]{"0", "ダメージ", "タップダメージ", "なかま全てのダメージ", "クリティカル率", "クリティカルダメージ", "獲得銀貨"};
    /// <summary>
    /// levels[i] becomes the first element of pSkillList[i] when a unit is built from master data,
    /// so its five entries match the five skills the loop fills.
    /// </summary>
    public int[] levels = new int[5] {10, 25, 50, 100, 500};
    public int baseAtk;
    public int baseUpAtk;
    public float baseSummonMoney; //召喚
    public float baseNeedMoney; //強化
    public float baseNeedMoneyUp;
    public int[][] eSkillList = new int[6][];
    public string[][] eSkillListDetail = new string[5][];

    void Awake()
    {
    }
    /// <summary>
    /// Unit data is resolved before the slot data, and the slot fields are overwritten the same way
    /// on both the saved and the fresh path.
    /// </summary>
    public void GetAinParam(int no, int id)
    {
        GetUnitParam(id);
        GetWakuParam(no);
    }

    void GetUnitParam(int id)
    {

        // Saved records are keyed by the id's decimal string.
        if (SingletonMonoBehaviour<SaveManager>.Instance.ExistsAinParam(id.ToString()))
        {
            SingletonMonoBehaviour<SaveManager>.Instance.LoadAinParamData(id.ToString());
        }
        else
        {
            // GameObject.Find returns null if no object has this name, and the GetComponent call
            // then throws.
            GameParam gameParam = GameObject.Find("PlayerParam").GetComponent<GameParam>();
            lv = 1;
            evolv = 0;
            waitTime = 3f;
            unitName = gameParam.unitData[id][GameDefines.MasterData.UnitName];
            type = int.Parse(gameParam.unitData[id][GameDefines.MasterData.UnitType]);
            // Only indices 0 to 4 are filled, so pSkillList[5] and eSkillList[5] stay null on this
            // path.
            for (int i = 0; i < 5; i++)
            {
                string[] pSkillData = (String[])gameParam.pSkillData[gameParam.unitPSkill[id][i]].Clone();
                // Layout: unlock level, skill type, skill value and a trailing 0. Int32.Parse
                // throws if the master value is not numeric.
                pSkillList[i] = new int[]{levels[i], Int32.Parse(pSkillData[GameDefines.MasterData.PSkillType]), Int32.Parse(pSkillData[GameDefines.MasterData.PSkillVal]), 0};
                int[] eSkillData = (int[])gameParam.unitESkill[id][i].Clone();
                // Layout: learn level, skill id and two zero slots.
                eSkillList[i] = new int[]{eSkillData[GameDefines.MasterData.ESkillLearnLv], eSkillData[GameDefines.MasterData.ESkillId], 0, 0};
                // The skill id just stored in eSkillList[i] selects this skill's master row.
                string[] eSkillParam = gameParam.eSkillData[eSkillList[i][GameDefines.MasterData.ESkillId]];
                // Eight strings; the two target values come from the int row and are converted
                // with ToString.
                eSkillListDetail[i] = new string[]{eSkillParam[GameDefines.MasterData.ESkillName], eSkillParam[GameDefines.MasterData.ESkillDes], eSkillParam[GameDefines.MasterData.ESkillType], eSkillParam[GameDefines.MasterData.ESkillDefParam], eSkillParam[GameDefines.MasterData.ESkillUpVal], eSkillParam[GameDefines.MasterData.ESkillMaxLv], eSkillData[GameDefines.MasterData.ESkillTarget1].ToString(), eSkillData[GameDefines.MasterData.ESkillTarget2].ToString()};
            }
        }
    }
    /// <summary>
    /// An out-of-range no throws IndexOutOfRangeException before any field is set.
    /// </summary>
    void GetWakuParam(int no)
    {
        baseAtk = wakuParm[no, 0];
        baseUpAtk = wakuParm[no, 1];
        baseSummonMoney = wakuParm[no, 2];
        baseNeedMoney = wakuParm[no, 3];
        baseNeedMoneyUp = wakuParm[no, 4];
    }


    /// <summary>
    /// Must be run with StartCoroutine. It shows "&lt;skillName&gt;を習得" on the info canvas for 1.5
    /// seconds, then destroys the view.
    /// </summary>
    public IEnumerator DispInfo(string skillName)
    {
        GameObject InfoCanvas = GameObject.Find("InfoCanvas");
        GameObject prefab = null;
        prefab = GetPrefab(prefab, "AnimateText");
        var view = Instantiate(prefab);
        var textComp = view.transform.FindChild("Text").GetComponent<Text>();
        textComp.text = skillName + "を習得";
        // Passing false keeps the prefab's local layout relative to the canvas instead of its
        // world position.
        view.transform.SetParent(InfoCanvas.transform, false);
        yield return new WaitForSeconds(1.5f);
        Destroy(view);

    }

    /// <summary>
    /// nowEvoLv must be between 0 and 5.
    /// </summary>
    public int GetNeedKakera(int nowEvoLv)
    {
        return EvoLvLists[nowEvoLv,1];
    }
    public int GetMaxLv(int nowEvoLv)
    {
        return EvoLvLists[nowEvoLv,0];
    }

    //なかまキャラクターの基礎DPSを計算する
    public BigInteger CalcBaseDps(int wakuNum)
    {
        // Each slot pairs a value with a digit count. When the count is 0 the value is used as is;
        // for example, slot 0 gives 14. Otherwise the value is multiplied by
        // DigitManager.ConCalDigit(count); for example, slot 6 uses 173 and count 1. The 30
        // entries allow wakuNum 0 to 29.
        int[] LongBaseAtk = new int[]{14,23,36,71,177,553,173,679,267,877,543,531,260,254,248,243,109,194,170,145,121,991,396,566,181,207,527,482,879,573};
        int[] NumBaseAtk =    new int[]{0, 0, 0, 0, 0, 0, 1, 1, 2, 2, 3, 4, 5, 6, 7,8,13,18,24,31,39,47,58,73,94,119,149,184,229,279};
        BigInteger baseDps = new BigInteger(0);
        baseDps = (NumBaseAtk[wakuNum] != 0 )? LongBaseAtk[wakuNum] * SingletonMonoBehaviour<DigitManager>.Instance.ConCalDigit(NumBaseAtk[wakuNum]):LongBaseAtk[wakuNum];
        return baseDps;
    }

    //次元の召喚の際に必要な銀貨を計算する
    public BigInteger CalcSummonMoney(int wakuNum)
    {
        // Same scheme as CalcBaseDps; for example, slot 4 has count 0 and yields 340.
        int[] LongSummon = new int[]{30, 45, 60,128,340,110,365,151,622,321, 208,213,216,220,224,227,210,194,170,145,121,991, 792, 566, 362, 207, 105, 482, 176, 573};
        int[] NumSummon =     new int[]{0, 0, 0, 0, 0, 1, 1, 2, 2, 3, 4, 5, 6, 7, 8,9,14,19,25,32,40,48,58,73,93,118,148,182,227, 276};
        BigInteger summonMoney = new BigInteger(0);
        summonMoney = (NumSummon[wakuNum] != 0 )? LongSummon[wakuNum] * SingletonMonoBehaviour<DigitManager>.Instance.ConCalDigit(NumSummon[wakuNum]):LongSummon[wakuNum];
        return summonMoney;
    }
}
