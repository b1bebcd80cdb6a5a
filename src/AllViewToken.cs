/*
 * Drives several menu panels from shared player and game data. Most panels get a UsuallyFind
 * component from the "PlayerParam" object and use its ObjSetActive and ObjInteractable helpers to
 * toggle widgets. ScrollViewAin and ScrollViewVal poll player values in Update and redraw only
 * when a cached value differs. ScrollViewShop and ScrollViewWeapon build prefab nodes under their
 * own transform in Start. ScrollViewWeapon also shuffles a copy of the artifact table and awards
 * the first unowned entry when it is bought. SettingHelp pages through help sprites with a slide
 * animation and locks its arrow buttons while a slide runs.
 */
using GameDataEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/* メインメニュー用 */
public class ScrollViewAin : Token
{
    // スクロール内オブジェクト
    private GameObject Content;

    /// <summary>
    /// Found on the "PlayerParam" object in Start; player is read from it, and all showing, hiding
    /// and enabling below goes through its helpers.
    /// </summary>
    private UsuallyFind Usually;

    private PlayerParam player;

    private GameObject InfoMark;

    private GameObject SummonNode;

    private GameObject NeedStage;

    private Button SummonBtn;

    /// <summary>
    /// NowWaku and NowWakuMax hold the counts last drawn; Update compares them with the player's
    /// live values, so DispParam runs only when one of them changes.
    /// </summary>
    public int NowWaku;

    public int NowWakuMax;

    /// <summary>
    /// Taken from Content's RectTransform height once in Start; nothing in this class changes it
    /// afterwards.
    /// </summary>
    public float WindowHeight;

    //================
    // Private
    //================
    void Start()
    {
        // プレイヤー情報所得
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        player = Usually.Player;

        // 必要オブジェクト初期化
        Content = transform.FindChild("Content").gameObject;
        SummonNode = Content.transform.FindChild("MenuAinSummon").gameObject;
        SummonBtn = SummonNode.transform.FindChild("SummonBtn").GetComponent<Button>();
        NeedStage = SummonNode.transform.FindChild("SummonBtn/AtText").gameObject;
        InfoMark = GameObject.Find("HeroMenuBtn").transform.FindChild("Info").gameObject;

        NowWaku = 0;

        // スクロールビュー初期化
        WindowHeight = Content.GetComponent<RectTransform>().sizeDelta.y;

        // なかまノード表示
        DispParam();
    }

    /// <summary>
    /// Polls every frame and reads player, which Start sets; Unity runs Start before the first
    /// Update.
    /// </summary>
    void Update()
    {
        if (NowWaku != player.NowUnitWaku || NowWakuMax != player.NowUnitWakuM)
        {
            // 召喚数変動か、召喚数最大値変動判定
            DispParam();
        }
    }

    /// <summary>
    /// 情報変動によってなかまノードの表示を変更
    /// </summary>
    void DispParam()
    {
        // Copying both counts first makes the Update comparison stop firing until the player's
        // values change again.
        NowWaku = player.NowUnitWaku;
        NowWakuMax = player.NowUnitWakuM;

        // Only an exact 30 hides the summon node and skips everything else; any other count,
        // including one above 30, falls through to the branches below.
        if (NowWaku == 30)
        {
            // 召喚演出が非表示
            Usually.ObjSetActive(SummonNode, false);
            return;
        }

        // Example: NowWaku 3 and NowWakuMax 5 enable the button and offer the 4th companion; with
        // 5 and 5 the else branch locks it and shows the required stage instead.
        if (NowWaku < NowWakuMax)
        {
            // 召喚できる状態
            Usually.ObjInteractable(SummonBtn, true);
            Usually.ObjSetActive(NeedStage, true);
            Usually.ObjSetActive(InfoMark, true);

            // 再計算処理の若干の隙間が生じるのでノードを一番上に表示させておく
            SummonNode.transform.SetAsLastSibling();
            NeedStage.GetComponent<Text>().text = (player.NowUnitWaku + 1) + "体目の<color=red>なかま</color>を召喚できます";

            // The PUSH_SUMMON key is written before the mark is shown, so the NEW mark and
            // EndSubTuto call happen once per saved PlayerPrefs, not once per session.
            if (!PlayerPrefs.HasKey(NameDefines.PUSH_SUMMON))
            {
                // 初回のみ召喚ボタンにNEWマーク表示
                PlayerPrefs.SetInt(NameDefines.PUSH_SUMMON, 1);
                // The mark is shown through the player's coroutine, with this panel's object
                // passed as the target.
                StartCoroutine(player.DispNewMark(170, new Vector2(452, -64), new Vector3(0.6f, 0.6f, 1), gameObject));
                GameObject.Find("MenuBarPanel").GetComponent<MenuBtn>().EndSubTuto();
            }
        }
        else
        {
            // あとなかまXX体ステージXXで召喚が解放
            Usually.ObjInteractable(SummonBtn, false);
            Usually.ObjSetActive(NeedStage, true);
            Usually.ObjSetActive(InfoMark, false);

            // なかまノードを一番上へ
            SummonNode.transform.SetAsLastSibling();
            // In the locked state the button is disabled and the info mark hidden, but NeedStage
            // stays visible to show player.needStage.
            NeedStage.GetComponent<Text>().text = "ステージ<size=26><color=red>" + player.needStage + "</color></size>で" + (player.NowUnitWaku + 1) + "体目のなかまを召喚";
        }
    }
}

/* ショップ画面 */
public class ScrollViewShop : Token
{
    private UsuallyFind Usually;

    private PlayerParam Player;

    private GameParam Game;

    /// <summary>
    /// Rows come from Game.shopData; column 0 names the thumbnail sprite, 3 selects the button
    /// type, 4 is the button text and 5 the node name, and the whole row is handed to
    /// CheckShopNode.
    /// </summary>
    private string[][] shopData;

    private Sprite[] shopIcons;

    //================
    // Private
    //================
    void Start()
    {
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        Game = Usually.Game;

        // 画像読み込み
        shopIcons = Resources.LoadAll<Sprite>("Atlas/ShopItem");
        shopData = Game.shopData;

        // ノード生成
        InitShopList();
    }

    private void InitShopList()
    {
        // One node per row, created in row order and parented to this transform.
        foreach (string[] list in shopData)
        {
            // 商品詳細オブジェクト複製
            GameObject _prefab = null;
            _prefab = GetPrefabPass(_prefab, "MenuNodeShop", "Node");
            GameObject Node = Instantiate(_prefab);

            // オブジェクト名を商品名(？)に設定
            Node.name = list[5];

            // オブジェクトの親の設置
            Node.transform.SetParent(transform, false);

            // 商品情報コンポーネントに商品情報を送信
            Node.GetComponent<CheckShopNode>().item = list; // 新商品情報送信
            // InitParam is called only after item is assigned, so it runs with this row already
            // set.
            Node.GetComponent<CheckShopNode>().InitParam();

            // サムネ表示
            Node.transform.FindChild("ThumNail").GetComponent<Image>().sprite = Array.Find(shopIcons, sprite => sprite.name.Equals(list[0].ToString()));

            // 価格によって表示するボタンを決定
            GameObject obj;
            // Only the exact string "0" picks UseBtn; any other value, e.g. "120", picks BuyBtn.
            if (list[3] == "0")
            {
                // ジェムなら使用ボタン
                obj = Node.transform.FindChild("UseBtn").gameObject;
            }
            else
            {
                // 課金ならお買い物ボタン
                obj = Node.transform.FindChild("BuyBtn").gameObject;
            }
            // Only the chosen button is switched on; the other keeps whatever active state the
            // prefab had.
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }
            // ボタンに値段を表示
            obj.transform.FindChild("Text").GetComponent<Text>().text = list[4];

        }
    }

    //課金ストア開く
    public void OpenBuyCoinMenu()
    {
        // Hides this panel, shows the sibling "CoinContent" and calls its PurchaseController.Setup
        // on every open; OpenShopMenu reverses the swap without calling Setup.
        GameObject contentStore = transform.parent.transform.FindChild("CoinContent").gameObject;
        Usually.ObjSetActive(gameObject, false);
        Usually.ObjSetActive(contentStore, true);
        contentStore.GetComponent<PurchaseController>().Setup();
    }

    //ショップ開く
    public void OpenShopMenu()
    {
        GameObject contentCoin = transform.parent.transform.FindChild("CoinContent").gameObject;
        Usually.ObjSetActive(contentCoin, false);
        Usually.ObjSetActive(gameObject, true);
    }
}

/* 強化 */
public class ScrollViewVal : Token
{
    private Unit Unit;

    //強化、転生を表示するテキスト
    private Text BtnText;

    private Button ReinBtn;

    /// <summary>
    /// Starts at 0, so the first Update redraws the button unless Unit.lv is also 0, in which case
    /// the prefab's text and state remain until the level changes.
    /// </summary>
    private int nowLv;

    //================
    // Private
    //================
    void Start()
    {
        Unit = GameObject.Find("valkiry").GetComponent<Unit>();
        BtnText = transform.FindChild("MenuValRein" + "/ReinBtn/Text").GetComponent<Text>();
        ReinBtn = transform.FindChild("MenuValRein" + "/ReinBtn").GetComponent<Button>();
        nowLv = 0;
    }

    void Update()
    {
        if (nowLv != Unit.lv)
        {
            // The rebirth threshold is 500: level 500 or more shows "転生" and enables the button;
            // 499 shows the requirement text and disables it.
            if (Unit.lv >= 500)
            {
                BtnText.text = "転生";
                ReinBtn.interactable = true;
            }
            else
            {
                BtnText.text = "Lv" + 500 + "\n\nで転生";
                ReinBtn.interactable = false;
            }
            nowLv = Unit.lv;
        }
    }
}

/* 聖遺物画面 */
public class ScrollViewWeapon : Token
{
    private UsuallyFind Usually;

    private PlayerParam Player;

    private Artifacts Artifacts;

    //入手ボタン
    private GameObject ArtGet;

    //入手に使用する「神月」
    private Text needGodPeace;

    //入手ボタン
    private Button ArtGetBtn;

    //聖遺物の画像
    private Sprite[] artIcons;

    //覚える聖遺物をランダムにするのに使用
    private string[][] learningTable;

    //================
    // Private
    //================
    private void Start()
    {
        // プレイヤー情報取得
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        Player = Usually.Player;

        // 聖遺物データ取得
        Artifacts = GameObject.Find("PlayerParam").GetComponent<Artifacts>();
        artIcons = Resources.LoadAll<Sprite>("Atlas/ArtIcon");

        //聖遺物入手用のボタンを初期化
        ArtGet = transform.FindChild("MenuNodeArtGet").gameObject;
        ArtGetBtn = ArtGet.transform.FindChild("Button1").GetComponent<Button>();
        needGodPeace = ArtGet.transform.FindChild("Button1").transform.FindChild("NeedPeace").GetComponent<Text>();

        //聖遺物のテーブル取得
        learningTable = (string[][])Artifacts.artifactList.Clone();
        // Array.Clone copies only the outer array, so the shuffle reorders the copy while
        // artifactList keeps its order; the row arrays themselves are shared.
        MakeLearningTable();

        //ノードを初期化
        InitDisp();
    }

    //神月の量に応じて聖遺物獲得ボタンの状態と聖遺物獲得ボタンの[必須 ###の表示を切り替える
    private void Update()
    {
        // 全ての聖遺物を所持したら表示しない
        if (Player.artifactLists.Count == Artifacts.artifactList.Length)
        {
            // Once the owned count reaches the table length, the get button is hidden; indexing
            // NeedGetGodPeace by that count would run past the cost list.
            if (ArtGet.activeSelf)
            {
                ArtGet.SetActive(false);
            }
        }
        else
        {
            //神月が購入に必要な量をこえる場合ボタンを有効にする
            if (Player.godPeace >= Artifacts.NeedGetGodPeace[Player.artifactLists.Count])
            {
                ArtGetBtn.interactable = true;
                // The first time the player can afford an artifact, the WEAPON_INFO key is saved
                // and the info menu is shown once.
                if (!PlayerPrefs.HasKey(NameDefines.WEAPON_INFO))
                {
                    PlayerPrefs.SetInt(NameDefines.WEAPON_INFO, 1);
                    GameObject.Find("InfoCanvas").transform.FindChild("InfoMenu").GetComponent<InfoMenu>().DispStart(NameDefines.WEAPON_INFO);
                }
            }
            else
            {
                ArtGetBtn.interactable = false;
            }

            //ボタンのテキストを購入に必要な量に設定
            needGodPeace.text = Artifacts.NeedGetGodPeace[Player.artifactLists.Count].ToString();
        }
    }

    //聖遺物を所持していた場合は生成して表示する
    private void InitDisp()
    {
        // Each owned artifact's key becomes the id passed to DispNode, and the node is drawn
        // without the effect.
        foreach (KeyValuePair<int, int> pair in Player.artifactLists)
        {
            StartCoroutine(DispNode(pair.Key, false));
        }
    }

    //対象の聖遺物をノードに表示する
    public IEnumerator DispNode(int id, bool isEffect)
    {
        // id is used both as the row index into artifactList and as the key into
        // Player.artifactLists, while the node's name and sprite come from the row's column 0.
        string[] skill = Artifacts.artifactList[id];
        int skillId = int.Parse(skill[0]);

        GameObject _prefab = null;
        _prefab = GetPrefabPass(_prefab, "MenuNodeArt", "Node");
        GameObject Node = Instantiate(_prefab);
        Node.GetComponent<CheckArtNode>().skillId = skillId;
        Node.name = "Artifact" + skillId;

        //聖遺物の名前
        Node.transform.FindChild("Name").GetComponent<Text>().text = skill[1];

        //聖遺物の現在のレベル
        Node.transform.FindChild("Param1").GetComponent<Text>().text = Player.artifactLists[id].ToString();

        //聖遺物の解説
        Node.transform.FindChild("SkillText").transform.FindChild("Text").GetComponent<Text>().text = skill[2] + "(<color=red>" + skill[7] + Artifacts.CalcArtRate(skillId, Player.artifactLists[id]) + "</color>%)";
        // Appends the tap damage bonus to the description just set, both computed from the
        // artifact's current level.
        Node.transform.FindChild("SkillText").transform.FindChild("Text").GetComponent<Text>().text += " タップダメージボーナス(<color=red>" + Artifacts.CalcValAtkBonus(skillId, Player.artifactLists[id]) + "</color>%)";

        //レベルアップに必要な「神月」
        Node.transform.FindChild("LvUpBtn").transform.FindChild("Text").GetComponent<Text>().text = Artifacts.CalcNeedGodPeace(Player.artifactLists[id], id).ToString();

        //画像を表示
        Node.transform.FindChild("ThumNail").GetComponent<Image>().sprite = Array.Find(artIcons, sprite => sprite.name.Equals(skillId.ToString()));

        //親をノードスクロールにセット
        Node.transform.SetParent(transform, false);

        //2番目の子に設定
        Node.transform.SetSiblingIndex(1);

        // Only GetNewArtifact passes true, so nodes restored at start appear without the particle
        // effect.
        if (isEffect)
        {
            //エフェクトを表示
            StartCoroutine(SingletonMonoBehaviour<EffectManager>.Instance.Particle(Node.gameObject, Node.transform.FindChild("ThumNail").GetComponent<RectTransform>()));
        }

        // There is no earlier yield, so the whole node is built during the StartCoroutine call.
        yield break;
    }

    //ランダムで覚える聖遺物を選んで表示する
    public void GetNewArtifact()
    {
        // Scans the shuffled table and stops at the first id the player does not own; if every id
        // is owned, the loop ends holding the last row's id.
        int skillId = 0;
        for (int i = 0; i < learningTable.Length; i++)
        {
            skillId = int.Parse(learningTable[i][0]);
            if (!Player.artifactLists.ContainsKey(skillId))
            {
                break;
            }
        }

        // SE再生
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.ART_GET_SE, 0f);

        //入手に必要な神月を消費
        Player.AddGodPeace(-Artifacts.NeedGetGodPeace[Player.artifactLists.Count]);
        // The cost is read with the owned count before LearningArtifact runs, so a player owning 2
        // artifacts pays NeedGetGodPeace[2].
        Player.LearningArtifact(skillId);

        //覚える聖遺物を表示
        StartCoroutine(DispNode(skillId, true));
    }

    //表示する聖遺物をランダムにする
    private void MakeLearningTable()
    {
        // Fisher-Yates shuffle: n walks down from Length-1 to 1, swapping slot n with a random
        // slot 0..n. For 3 rows, n=2 picks k in 0..2, then n=1 picks k in 0..1.
        System.Random rng = new System.Random();
        int n = learningTable.Length;
        while (n > 1)
        {
            n--;
            //値を取得
            int k = rng.Next(n + 1);
            string[] value = learningTable[k];
            learningTable[k] = learningTable[n];
            learningTable[n] = value;
        }
    }
}

public class SettingHelp : MonoBehaviour
{
    private UsuallyFind Usually;

    private SlideObject SlideObject;

    private Button PrevBtn;

    private Button NextBtn;

    private GameObject ImageObj;

    private Image Image;

    /// <summary>
    /// Index into helps; reset to 0 on each enable, so the help always reopens on the first image.
    /// </summary>
    private int helpNum;

    private Sprite[] helps;

    //================
    // Private
    //================
    private void OnEnable()
    {
        helpNum = 0;

        // References are looked up only on the first enable; later enables reuse them because the
        // buttons are no longer null.
        if (PrevBtn == null || NextBtn == null)
        {
            // プレイヤー情報取得
            Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();

            SlideObject = GetComponent<SlideObject>();

            // ヘルプ画像のリストを取得
            helps = Resources.LoadAll<Sprite>("Image/Setting/Help");

            // 必要なオブジェクト取得
            PrevBtn = transform.FindChild("PrevBtn").GetComponent<Button>();
            NextBtn = transform.FindChild("NextBtn").GetComponent<Button>();
            ImageObj = transform.FindChild("Image").gameObject;
            Image = ImageObj.GetComponent<Image>();
        }

        // 矢印ボタンを表示するか
        DispBtn();
        // Resets the image's world position, since a slide may have been interrupted when the
        // panel was last closed.
        ImageObj.GetComponent<RectTransform>().position = new Vector3(0.7f, 2.5f, 90f);
        DispImage();
    }

    //前後画像の矢印表示判定
    private void DispBtn()
    {
        if (helpNum == 0)
        {
            Usually.ObjInteractable(PrevBtn, false);
        }
        else
        {
            Usually.ObjInteractable(PrevBtn, true);
        }
        // With a single help sprite, both arrows end up disabled.
        if (helpNum >= helps.Length - 1)
        {
            Usually.ObjInteractable(NextBtn, false);
        }
        else
        {
            Usually.ObjInteractable(NextBtn, true);
        }
    }

    //写真を入れ替える
    private void DispImage()
    {
        Image.sprite = helps[helpNum];
    }

    //閉じる
    public void CloseHelp()
    {
        Usually.ObjSetActive(gameObject, false);
    }

    //1個前の画像を表示
    public void DispPrev()
    {
        // Both arrows stay disabled until MoveStart finishes, so clicks during a slide return here
        // without changing helpNum.
        if (!PrevBtn.interactable)
        {
            return;
        }
        Usually.ObjInteractable(PrevBtn, false);
        Usually.ObjInteractable(NextBtn, false);
        helpNum--;

        // Slides the old image out to the right, jumps to the left edge, then slides back in;
        // DispNext mirrors these positions.
        Vector3 pos = new Vector3(450, 0, 0);
        Vector3 afterPos = new Vector3(-450, 0, 0);
        Vector3 defPos = new Vector3(-1, 0, 0);
        StartCoroutine(MoveStart(pos, afterPos, defPos));
    }

    //1個先の画像を表示
    public void DispNext()
    {
        if (!NextBtn.interactable)
        {
            return;
        }
        Usually.ObjInteractable(PrevBtn, false);
        Usually.ObjInteractable(NextBtn, false);
        helpNum++;

        Vector3 pos = new Vector3(-450, 0, 0);
        Vector3 afterPos = new Vector3(450, 0, 0);
        Vector3 defPos = new Vector3(-1, 0, 0);
        StartCoroutine(MoveStart(pos, afterPos, defPos));
    }

    //前後画像への移動演出
    private IEnumerator MoveStart(Vector3 pos, Vector3 afterPos, Vector3 defPos)
    {
        // helpNum has already changed, so the sprite swap happens while the image sits off screen,
        // and DispBtn re-enables the arrows only after the second slide ends.
        yield return StartCoroutine(SlideObject.DoSlider(ImageObj.gameObject, pos));
        ImageObj.transform.localPosition = afterPos;
        DispImage();
        yield return StartCoroutine(SlideObject.DoSlider(ImageObj.gameObject, defPos));
        DispBtn();
    }
}
