/*
 * Shows one hero's detail panel: name, portrait, description, level, attack, evolution level, five
 * passive skill rows, five evolution skill rows and an evolve button. InitParam must run first,
 * because it finds the hero under "Heros" by id, caches this panel's UI children, loads the two
 * skill icon atlases and then draws everything through DispParam. Update refreshes the currency
 * text every frame and calls DispEvoBtn, which rewrites the button only when the values it shows
 * change. PushEvo and PushESkillUp start the Character coroutines that raise levels, then redraw
 * the stats and the five evolution rows through DispDefParam, DispSkillText and CheckLearn. A
 * small popup naming a skill's target unit is shown by OpenSkillTarget1 and OpenSkillTarget2 and
 * hidden by StopSkillTargetMenu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharaMenu : Token
{
    private GameObject Hero;
    private GameObject Lv;
    private GameObject Dps;
    /// <summary>
    /// Five passive skill rows, found by the child names "0" to "4"; index i matches
    /// HeroParam.pSkillLists[i].
    /// </summary>
    private GameObject[] SkillList;
    /// <summary>
    /// Five evolution skill rows; index matches eSkillList, eSkillListDetail and the num or skillId
    /// passed to PushESkillUp and OpenSkillTarget1/2.
    /// </summary>
    private GameObject[] EvoSkillList;
    private GameObject evoBtn;
    private Text TargetName;
    private Text kakera;
    private Text Rate;
    private Text evoLv;
    private Text Description;
    /// <summary>
    /// Besides being the label, its text is compared in DispEvoBtn as the last needKakera value
    /// drawn.
    /// </summary>
    private Text EvoBtnText;
    private Image charaIcon;
    private GameObject InfoMark;
    private GameObject HeroObj;
    /// <summary>
    /// Popup for a skill's target unit; OpenTargetMenu moves it beside the chosen evolution row.
    /// </summary>
    private GameObject TargetCharaMenu;
    /// <summary>
    /// Source of every shown value; its evolution and skill levels are changed by its own
    /// coroutines started from PushEvo and PushESkillUp.
    /// </summary>
    private Character HeroParam;
    private UsuallyFind Usually;
    private string id;
    /// <summary>
    /// Set only in InitParam here, so it keeps the evolution level the hero had when the panel was
    /// opened.
    /// </summary>
    public int nowEvoLv;
    /// <summary>
    /// Passive skill icons, matched by sprite name against the passive skill type number.
    /// </summary>
    private Sprite[] skillIconAin;
    /// <summary>
    /// Evolution skill icons, matched by sprite name against HeroParam.iconImg.
    /// </summary>
    private Sprite[] evoSkillIcons;

    /// <summary>
    /// charaId must name a child of "Heros" and must also parse as an int for DispParam; a missing
    /// child makes FindChild return null and the following .gameObject throws a
    /// NullReferenceException.
    /// </summary>
    public void InitParam( string charaId )
    {
        this.id = charaId;
        this.HeroObj = GameObject.Find( "Heros" ).transform.FindChild( this.id ).gameObject;
        this.HeroParam = this.HeroObj.GetComponent<Character>();
        this.nowEvoLv = this.HeroParam.evolv;
        this.Usually = GameObject.Find( "PlayerParam" ).GetComponent<UsuallyFind>();
        // Every path from here on is relative to this panel, so the panel's hierarchy must keep
        // these exact child names.
        var targetChara = this.transform.FindChild( "TargetChara/Content" ).gameObject;
        this.TargetName = this.transform.FindChild( "PageTitle/Text" ).GetComponent<Text>();
        this.kakera = this.transform.FindChild( "HaveKakera/Money" ).GetComponent<Text>();
        this.Lv = targetChara.transform.FindChild( "LvBg/TextField/Lv" ).gameObject;
        this.evoLv = targetChara.transform.FindChild( "EvoLvBg/TextField/EvoLv" ).GetComponent<Text>();
        this.Dps = targetChara.transform.FindChild( "DpsBg/TextField/Dps" ).gameObject;
        this.Rate = targetChara.transform.FindChild( "RateBg/TextField/Text" ).GetComponent<Text>();
        this.charaIcon = targetChara.transform.FindChild( "ThumNail" ).GetComponent<Image>();
        this.Description = targetChara.transform.FindChild( "TextBg/Text" ).GetComponent<Text>();
        this.evoBtn = this.transform.FindChild( "EvoBtn" ).gameObject;
        this.EvoBtnText = this.evoBtn.transform.FindChild( "Text" ).GetComponent<Text>();
        this.InfoMark = this.transform.FindChild( "InfoMark" ).gameObject;
        this.TargetCharaMenu = this.transform.FindChild( "TargetCharaMenu" ).gameObject;
        var skillBg = transform.FindChild( "SkillBg" ).transform.FindChild( "SkillList" ).gameObject;
        // Both loops expect exactly five rows named "0" to "4"; a missing row throws on
        // .gameObject.
        this.SkillList = new GameObject[5];
        for( var i = 0 ; i < 5 ; i ++ )
        {
            this.SkillList[i] = skillBg.transform.FindChild( i.ToString() ).gameObject;
        }
        var evoSkillBg = this.transform.FindChild( "EvoSkillBg" ).transform.FindChild( "SkillList" ).gameObject;
        this.EvoSkillList = new GameObject[5];
        for( var i = 0 ; i < 5 ; i ++ )
        {
            this.EvoSkillList[i] = evoSkillBg.transform.FindChild( i.ToString() ).gameObject;
        }
        // Loaded on every InitParam call and searched by name in DispParam.
        this.skillIconAin = Resources.LoadAll<Sprite>( "Atlas/SkillIconAin" );
        this.evoSkillIcons = Resources.LoadAll<Sprite>( "Atlas/EvoSkillIcon" );
        // Drawn last because it reads every reference cached above.
        this.DispParam();
    }

    /// <summary>
    /// Removes the child named Particle under TargetChara/Content, the same parent PushEvo and
    /// PushESkillUp pass to EffectManager.Particle, so a running effect does not remain when the
    /// panel is reopened; only the first match is destroyed.
    /// </summary>
    private void OnDisable()
    {
        if( transform.FindChild( "TargetChara/Content/Particle" ) )
        {
            Destroy( transform.FindChild( "TargetChara/Content/Particle" ).gameObject );
        }
    }

    /// <summary>
    /// The spilit value is re-read every frame so spending elsewhere shows at once; DispEvoBtn is
    /// cheap here because of its change check.
    /// </summary>
    private void Update()
    {
        this.kakera.text = this.Usually.Player.spilit.ToString();
        this.DispEvoBtn();
    }

    private void DispParam()
    {
        this.TargetName.text = this.HeroParam.unitName;
        this.charaIcon.sprite = Resources.Load<Sprite>( "Image/Unit/" + this.HeroParam.unitImg[this.HeroParam.evolv] );
        // unitData is indexed by the numeric id, so an id such as "12" reads row 12.
        this.Description.text = this.Usually.Game.unitData[ int.Parse( this.id ) ][GameDefines.MasterData.UnitDes];
        this.DispDefParam();
        // Each pass fills passive row i and evolution row i together.
        for( var i = 0 ; i < 5 ; i ++ )
        {
            var Lv = this.HeroParam.pSkillLists[i][GameDefines.MasterData.PSkillAfLv];
            var pSkillType = this.HeroParam.pSkillLists[i][GameDefines.MasterData.PSkillAfType];
            var pSkillVal = this.HeroParam.pSkillLists[i][GameDefines.MasterData.PSkillAfVal];
            var pSkillLearn = this.HeroParam.pSkillLists[i][GameDefines.MasterData.PSkillAfLearn];
            // pSkillType indexes both the name and text tables and is also the sprite name
            // searched for below.
            this.SkillList[i].transform.FindChild( "SkillName" ).GetComponent<Text>().text = this.Usually.AinParam.PSkillNames[pSkillType];
            // For value 10 this builds the skill text followed by
            // "を<color=red><size=18>10</size></color>%UP".
            var pSkillText = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ this.Usually.AinParam.PSkillText[pSkillType], "を<color=red><size=18>", pSkillVal.ToString(), "</size></color>%UP" } );
            this.SkillList[i].transform.FindChild( "SkillText/Text" ).GetComponent<Text>().text = pSkillText;
            // Array.Find returns null when no sprite has the type's name, for example "3" for type
            // 3.
            this.SkillList[i].transform.FindChild( "SkillIcon" ).GetComponent<Image>().sprite = Array.Find( this.skillIconAin, ( sprite ) =>
            {
                return sprite.name.Equals( pSkillType.ToString() );
            } );
            // A learn flag of 1 shows the Learning marker; otherwise the Learn marker shows the
            // required level. The activeSelf checks only skip redundant SetActive calls.
            if( pSkillLearn == 1 )
            {
                this.SkillList[i].transform.FindChild( "Learning" ).gameObject.SetActive( true );
                if( this.SkillList[i].transform.FindChild( "Learn" ).gameObject.activeSelf )
                {
                    this.SkillList[i].transform.FindChild( "Learn" ).gameObject.SetActive( false );
                }
            }
            else
            {
                this.SkillList[i].transform.FindChild( "Learn" ).gameObject.SetActive( true );
                this.SkillList[i].transform.FindChild( "Learn/Lv" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "Lv <color=red>", Lv.ToString(), "</color>" } );
                if( this.SkillList[i].transform.FindChild( "Learning" ).gameObject.activeSelf )
                {
                    this.SkillList[i].transform.FindChild( "Learning" ).gameObject.SetActive( false );
                }
            }
            // Column 0 of the detail row holds the evolution skill's display name.
            this.EvoSkillList[i].transform.FindChild( "SkillName" ).GetComponent<Text>().text = this.HeroParam.eSkillListDetail[i][0];
            this.DispSkillText( i );
            this.EvoSkillList[i].transform.FindChild( "SkillIcon" ).GetComponent<Image>().sprite = Array.Find( this.evoSkillIcons, ( sprite ) =>
            {
                return sprite.name.Equals( this.HeroParam.iconImg[i].ToString() );
            } );
            this.CheckLearn( i );
            // Inside the loop this runs five times; after the first call the change check finds
            // nothing new to redraw.
            this.DispEvoBtn();
        }
    }

    /// <summary>
    /// Draws evolution row num in one of three layouts: text only (objList[0]), one icon plus text
    /// (objList[1]) or two icons plus text (objList[2]).
    /// </summary>
    private void DispSkillText( int num )
    {
        var evoList = this.EvoSkillList[ num ].gameObject;
        // Array.Clone gives shallow copies, so changing skillVal or the local arrays does not
        // touch the Character's arrays.
        var thisSkillData = ( int[] )this.HeroParam.eSkillList[ num ].Clone();
        var thisSkillDataDetail = ( string[] )this.HeroParam.eSkillListDetail[ num ].Clone();
        var skillVal = thisSkillData[GameDefines.MasterData.ESkillAfVal];
        // For example, an AfVal of 0 with a default param of "5" shows 5, so a skill that has not
        // been raised still shows a value.
        if( skillVal <= 0 )
        {
            //押されたレベルだけでなく初期値も取る
            skillVal = int.Parse( thisSkillDataDetail[GameDefines.MasterData.ESkillDDefParam] );
        }
        var objList = new []
        {
            evoList.transform.FindChild( "SkillText" ).gameObject,
            evoList.transform.FindChild( "SkillTextPic1" ).gameObject,
            evoList.transform.FindChild( "SkillTextPic2" ).gameObject
        };
        // All three layouts are hidden first and each case below turns exactly one back on, so a
        // row that changes type keeps no stale layout.
        this.Usually.ObjSetActive( objList[0], false );
        this.Usually.ObjSetActive( objList[1], false );
        this.Usually.ObjSetActive( objList[2], false );
        // The type is stored as a string; a value that is not numeric makes int.Parse throw a
        // FormatException.
        switch( int.Parse( thisSkillDataDetail[GameDefines.MasterData.ESkillDType] ) )
        {
        case (int)GameDefines.EvoSkillType.ATK_UP_TO_certain:
            //属性攻撃力UP
            this.Usually.ObjSetActive( objList[1], true );
            // Unit portraits use image index 0 of the target unit from Game.unitImg, whatever that
            // unit's own evolution level is.
            objList[1].transform.FindChild( "CharaIcon/Image" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "Image/Unit/" + this.Usually.Game.unitImg[ int.Parse( thisSkillDataDetail[GameDefines.MasterData.ESkillDTarget1] ) ][0] );
            objList[1].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "のダメージを<color=red><size=18>", skillVal.ToString(), "</size></color>%UP" } );
            break;
        case (int)GameDefines.EvoSkillType.ATK_UP_TO_TWO_RESULT:
            //組み合わせダメージアップ
            this.Usually.ObjSetActive( objList[2], true );
            objList[2].transform.FindChild( "CharaIcon/Image" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "Image/Unit/" + this.Usually.Game.unitImg[ int.Parse( thisSkillDataDetail[GameDefines.MasterData.ESkillDTarget1] ) ][0] );
            objList[2].transform.FindChild( "CharaIcon2/Image" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "Image/Unit/" + this.Usually.Game.unitImg[ int.Parse( thisSkillDataDetail[GameDefines.MasterData.ESkillDTarget2] ) ][0] );
            objList[2].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "のダメージを<color=red><size=18>", skillVal.ToString(), "</size></color>%UP" } );
            break;
        case (int)GameDefines.EvoSkillType.ATK_UP_TO_TYPE:
            //タイプ攻撃力UP
            this.Usually.ObjSetActive( objList[1], true );
            // In this case Target1 is read as a type icon file name, not a unit id;
            // OpenSkillTarget1 relies on the same reading.
            objList[1].transform.FindChild( "CharaIcon/Image" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "Image/Icon/TypeIcon/" + thisSkillDataDetail[GameDefines.MasterData.ESkillDTarget1] );
            objList[1].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "のダメージを<color=red><size=18>", skillVal.ToString(), "</size></color>%UP" } );
            break;
        case (int)GameDefines.EvoSkillType.ATK_UP_IN_CHARA:
            //標的on攻撃力UP
            this.Usually.ObjSetActive( objList[1], true );
            objList[1].transform.FindChild( "CharaIcon/Image" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "Image/Unit/" + this.Usually.Game.unitImg[ int.Parse( thisSkillDataDetail[GameDefines.MasterData.ESkillDTarget1] ) ][0] );
            objList[1].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "がいるとダメージ<color=red><size=18>", skillVal.ToString(), "</size></color>%UP" } );
            break;
        case (int)GameDefines.EvoSkillType.SUMMON_COST_DOWN:
            //悪魔対応コスト軽減
            this.Usually.ObjSetActive( objList[1], true );
            objList[1].transform.FindChild( "CharaIcon/Image" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "Image/Icon/TypeIcon/" + thisSkillDataDetail[GameDefines.MasterData.ESkillDTarget1] );
            objList[1].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "の銀貨消費コスト<color=red><size=18>", skillVal.ToString(), "</size></color>%DOWN" } );
            break;
        case (int)GameDefines.EvoSkillType.ATK_UP_SELF_TAPDMG:
            //敵ドロップ量
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ thisSkillDataDetail[GameDefines.MasterData.ESkillDDes], "<color=red><size=18>", skillVal.ToString(), "</size></color>%" } );
            break;
        case (int)GameDefines.EvoSkillType.SCHATZ_COST_DOWN:
        case (int)GameDefines.EvoSkillType.STONE_COST_DOWN:
            //設置時間短縮/ボスダメージ割合
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ thisSkillDataDetail[GameDefines.MasterData.ESkillDDes], "<color=red><size=18>", skillVal.ToString(), "</size></color>%DOWN" } );
            break;
        case (int)GameDefines.EvoSkillType.DIRECT_MAX_HP:
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "敵最大HPの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" } );
            break;
        case (int)GameDefines.EvoSkillType.DIRECT_EMPATHY:
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "レイオブザラストの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" } );
            break;
        case (int)GameDefines.EvoSkillType.DIRECT_SUMMON:
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "なかま攻撃力の", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" } );
            break;
        case (int)GameDefines.EvoSkillType.DIRECT_ATK:
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "自身の攻撃力の", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" } );
            break;
        case (int)GameDefines.EvoSkillType.DIRECT_TAP:
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "タップダメージの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" } );
            break;
        case (int)GameDefines.EvoSkillType.DIRECT_CRI:
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "クリティカルダメージの", "<color=red><size=18>", skillVal.ToString(), "</size></color>%分のダメージを与える" } );
            break;
        case (int)GameDefines.EvoSkillType.INSTANT_KILL:
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ "<color=red><size=18>", skillVal.ToString(), "</size></color>%の確率でモンスターを即死させる(ボスは無効)" } );
            break;
        // Any type not listed uses the description plus "%UP", for example value 20 gives the
        // description then "20%UP".
        default:
            //通常の倍率
            this.Usually.ObjSetActive( objList[0], true );
            objList[0].transform.FindChild( "Text" ).GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.StringBuilder( new []{ thisSkillDataDetail[GameDefines.MasterData.ESkillDDes], "<color=red><size=18>", skillVal.ToString(), "</size></color>%UP" } );
            break;
        }
    }

    /// <summary>
    /// A skill counts as unlocked once evolv reaches the skill's learn level: with NeedLv 2, evolv
    /// 2 shows the level-up button and evolv 1 shows the Learn marker with "進化Lv 2".
    /// </summary>
    private void CheckLearn( int i )
    {
        var LearnedLv = this.HeroParam.eSkillList[i][GameDefines.MasterData.ESkillLv];
        var NeedLv = this.HeroParam.eSkillList[i][GameDefines.MasterData.ESkillLearnLv];
        if( this.HeroParam.evolv >= NeedLv )
        {
            this.EvoSkillList[i].transform.FindChild( "DispLv" ).gameObject.SetActive( true );
            this.EvoSkillList[i].transform.FindChild( "Button" ).gameObject.SetActive( true );
            this.EvoSkillList[i].transform.FindChild( "Learn" ).gameObject.SetActive( false );
            var needKakera = this.HeroParam.getNeedKakeraLvUp( i );
            // The cost is written first so that the max-level label below can overwrite it.
            this.EvoSkillList[i].transform.FindChild( "Button/Text" ).GetComponent<Text>().text = needKakera.ToString();
            this.EvoSkillList[i].transform.FindChild( "DispLv/Lv" ).GetComponent<Text>().text = LearnedLv.ToString();
            if( this.HeroParam.CheckCanESkillUp( i ) )
            {
                this.EvoSkillList[i].transform.FindChild( "Button" ).GetComponent<Button>().interactable = true;
            }
            else
            {
                this.EvoSkillList[i].transform.FindChild( "Button" ).GetComponent<Button>().interactable = false;
                // A disabled button keeps showing the cost unless the learned level has reached
                // the max level parsed from master data, in which case the label reads "最大Lv".
                if( LearnedLv >= int.Parse( this.HeroParam.eSkillListDetail[i][GameDefines.MasterData.ESkillDMaxLv] ) )
                {
                    this.EvoSkillList[i].transform.FindChild( "Button/Text" ).GetComponent<Text>().text = "最大Lv";
                }
            }
        }
        else
        {
            this.EvoSkillList[i].transform.FindChild( "Learn" ).gameObject.SetActive( true );
            this.Usually.ObjSetActive( this.EvoSkillList[i].transform.FindChild( "Button" ).gameObject, false );
            this.Usually.ObjSetActive( this.EvoSkillList[i].transform.FindChild( "DispLv" ).gameObject, false );
            this.EvoSkillList[i].transform.FindChild( "Learn/Lv" ).GetComponent<Text>().text = "進化Lv <color=red>" + NeedLv + "</color>";
        }
    }

    private void DispEvoBtn()
    {
        // Evolution level 5 and above hides both the button and the info mark.
        if( HeroParam.evolv < 5 )
        {
            this.Usually.ObjSetActive( this.evoBtn, true );
            // The label text and the button state are change markers: the button state, the info
            // mark and the one-time notice are refreshed only when needKakera differs from the
            // shown text or CheckCanEvo from the button, so Update does not redo this work every frame.
            if( this.EvoBtnText.text != HeroParam.needKakera.ToString() || this.evoBtn.GetComponent<Button>().interactable != this.HeroParam.CheckCanEvo() )
            {
                this.evoBtn.transform.FindChild( "Text" ).GetComponent<Text>().text = HeroParam.needKakera.ToString();
                if( this.HeroParam.CheckCanEvo() )
                {
                    this.evoBtn.GetComponent<Button>().interactable = true;
                    this.Usually.ObjSetActive( this.InfoMark, true );
                    // PlayerPrefs keeps CAN_EVO across sessions and the key is shared by every
                    // hero, so the InfoMenu notice appears only the first time any hero can
                    // evolve.
                    if( !PlayerPrefs.HasKey( NameDefines.CAN_EVO ) )
                    {
                        PlayerPrefs.SetInt( NameDefines.CAN_EVO, 1 );
                        GameObject.Find( "InfoCanvas" ).transform.FindChild( "InfoMenu" ).GetComponent<InfoMenu>().DispStart( NameDefines.CAN_EVO );
                    }
                }
                else
                {
                    this.evoBtn.GetComponent<Button>().interactable = false;
                    this.Usually.ObjSetActive( this.InfoMark, false );
                }
                // EvoBtnText is the same Text written above, so both assignments store the current
                // cost for the next comparison.
                this.EvoBtnText.text = HeroParam.needKakera.ToString();
            }
        }
        else
        {
            this.Usually.ObjSetActive( this.evoBtn, false );
            this.Usually.ObjSetActive( this.InfoMark, false );
        }
    }

    /// <summary>
    /// Redraws level, attack, evolution level and attack-up rate; called on open and after each
    /// evolution or skill level-up.
    /// </summary>
    private void DispDefParam()
    {
        this.Lv.GetComponent<Text>().text = HeroParam.lv.ToString();
        // The attack value goes through DigitManager.ConDigitText for formatting instead of a
        // plain ToString.
        this.Dps.GetComponent<Text>().text = SingletonMonoBehaviour<DigitManager>.Instance.ConDigitText( HeroParam.atk );
        this.evoLv.text = HeroParam.evolv.ToString();
        // For example evolv 2 becomes "<size=24><color=red>2</color></size>", while 0 becomes
        // "<size=20>0</size>".
        if( this.HeroParam.evolv > 0 )
        {
            this.evoLv.text = "<size=24><color=red>" + this.evoLv.text + "</color></size>";
        }
        else
        {
            this.evoLv.text = "<size=20>" + this.evoLv.text + "</size>";
        }
        this.Rate.text = HeroParam.GetOwnAtkUpRate() + "%";
    }

    /// <summary>
    /// Bound to the evolve button; does nothing unless CheckCanEvo passes at the time of the press.
    /// </summary>
    public void PushEvo()
    {
        if( this.HeroParam.CheckCanEvo() )
        {
            // The next stage's image is read before EvoLvUp starts, from unitImg[evolv + 1].
            var imageLoadPath = HeroParam.unitImg[HeroParam.evolv + 1].ToString();
            this.HeroParam.ReloadAnimation( imageLoadPath );
            // StartCoroutine runs EvoLvUp up to its first yield before returning, so the reads of
            // evolv below see only what that first part has changed.
            StartCoroutine( HeroParam.EvoLvUp() );
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE( NameDefines.EVOUP_SE, 0f );
            var thumbNail = this.gameObject.transform.FindChild( "TargetChara/Content/ThumNail" ).gameObject;
            StartCoroutine( SingletonMonoBehaviour<EffectManager>.Instance.Particle( thumbNail.transform.parent.gameObject, thumbNail.GetComponent<RectTransform>() ) );
            this.charaIcon.sprite = Resources.Load<Sprite>( "Image/Unit/" + HeroParam.unitImg[HeroParam.evolv] );
            // DispEvoBtn is not called here; Update's change check redraws the button on the next
            // frame.
            this.DispDefParam();
            // Only the evolution rows are redrawn, since evolv decides which of them are unlocked.
            for( var i = 0 ; i < 5 ; i ++ )
            {
                this.DispSkillText( i );
                this.CheckLearn( i );
            }
        }
    }

    /// <summary>
    /// num is the evolution row index 0 to 4; the request is ignored unless CheckCanESkillUp
    /// passes.
    /// </summary>
    public void PushESkillUp( int num )
    {
        if( this.HeroParam.CheckCanESkillUp( num ) )
        {
            StartCoroutine( HeroParam.EvoSkillLvUp( num ) );
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE( NameDefines.LVUP_SE, 0f );
            var thumbNail = this.gameObject.transform.FindChild( "TargetChara/Content/ThumNail" ).gameObject;
            StartCoroutine( SingletonMonoBehaviour<EffectManager>.Instance.Particle( thumbNail.transform.parent.gameObject, thumbNail.GetComponent<RectTransform>() ) );
            // Stats and all five evolution rows are redrawn because a skill level can change shown
            // values such as the attack rate.
            this.DispDefParam();
            for( var i = 0 ; i < 5 ; i ++ )
            {
                this.DispSkillText( i );
                this.CheckLearn( i );
            }
        }
    }

    /// <summary>
    /// Opens the target popup for the first icon of evolution row skillId.
    /// </summary>
    public void OpenSkillTarget1( int skillId )
    {
        var skillType = int.Parse( this.HeroParam.eSkillListDetail[skillId][GameDefines.MasterData.ESkillDType] );
        // These two types store a type icon name in Target1, not a unit id, so there is no unit to
        // show and parsing it as an id would not fit.
        if( skillType == (int)GameDefines.EvoSkillType.ATK_UP_TO_TYPE || skillType == (int)GameDefines.EvoSkillType.SUMMON_COST_DOWN )
        {
            return;
        }
        var targetId = int.Parse( this.HeroParam.eSkillListDetail[skillId][GameDefines.MasterData.ESkillDTarget1] );
        this.OpenTargetMenu( skillId, targetId );
    }

    /// <summary>
    /// Target2 is only drawn for the two-icon layout, so this is meant for that row type.
    /// </summary>
    public void OpenSkillTarget2( int skillId )
    {
        var targetId = int.Parse( this.HeroParam.eSkillListDetail[skillId][GameDefines.MasterData.ESkillDTarget2] );
        this.OpenTargetMenu( skillId, targetId );
    }

    /// <summary>
    /// Fills the popup with the target unit's first image and name from master data and places it
    /// beside the row.
    /// </summary>
    private void OpenTargetMenu( int skillId, int targetId )
    {
        this.Usually.ObjSetActive( this.TargetCharaMenu, true );
        const float x = 768f;
        const int y1 = -200;
        const int y2 = -70;
        var rect = this.TargetCharaMenu.GetComponent<RectTransform>();
        // The popup moves down 70 units per row: row 0 sits at y -200 and row 4 at -200 + -70 × 4
        // = -480, always at x 768.
        rect.anchoredPosition = new Vector2( x, y1 + y2 * skillId );
        this.TargetCharaMenu.transform.FindChild( "TargetIcon" ).GetComponent<Image>().sprite = Resources.Load<Sprite>( "Image/Unit/" + this.Usually.Game.unitImg[ targetId ][0] );
        this.TargetCharaMenu.transform.FindChild( "TargetName" ).GetComponent<Text>().text = this.Usually.Game.unitData[ targetId ][GameDefines.MasterData.UnitName];
    }

    /// <summary>
    /// Only hides the popup; its icon and name stay until the next OpenTargetMenu call overwrites
    /// them.
    /// </summary>
    public void StopSkillTargetMenu()
    {
        this.Usually.ObjSetActive( this.TargetCharaMenu, false );
    }
}
