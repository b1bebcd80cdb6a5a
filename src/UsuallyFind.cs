/*
 * Caches references to often-used components and scene objects so other scripts can reach them
 * through one component, and handles the shared menu and button actions. Start fills the fields
 * from this GameObject or by name in the scene, then calls SaveManager.Instance.GetObject. The
 * other methods open and close menus, change active or interactable state only when it differs,
 * and route the back and share buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using GameDefines;

/*
@brief
	良く使うオブジェクトやスクリプトの第一発見者哀でした。
*/
public class UsuallyFind : MonoBehaviour 
{
	// ユニット系
	public Unit Unit;
	// プレイヤー
	public PlayerParam Player;
	// ボス系
	public Boss Boss;
	// ミッション
	public MissionStatus Mission;
	// ゲームパスラメータ格納
	public GameParam Game;
	// 年中スキルパラメータ格納
	public UpRateSkill UpRateSkill;
	// SPスキルパラメータ格納
	public Skills Skills;
	// アイン
	public AinParam AinParam;
	// 計算式
	public FormulaSum Formula;
	// ＲａｙＯｆＬａｓｔＳｋｉｌｌＢｔｎ
	public SkillBtn1 RayOfLast;

	// 購入確認メニュー
	private BuyConfMenu BuyConfMenu;

	// 大きなメニュー塊一覧
	private GameObject BigMenus;

	// 良く使う、メニューセットの上位オブジェクト
	private GameObject ScrollMenuMain;

	// ScrollMenu側のＸボタン等の大元
	private GameObject TopBar;

	// 購入確認のメニュー
	private GameObject BuyConf;

	private void Start()
	{
		// Components on this same GameObject; PlayerParam reads Skills, Boss, Unit and Game from
		// here in its Start.
		UpRateSkill = GetComponent<UpRateSkill>();
		Player 		= GetComponent<PlayerParam>();
		Game 		= GetComponent<GameParam>();
		AinParam 	= GetComponent<AinParam>();
		Formula 	= GetComponent<FormulaSum>();
		Mission		= GetComponent<MissionStatus>();
		// These are found by scene name and child path, so renaming any of those objects breaks
		// the lookup.
		Skills 		= GameObject.Find("SkillBtns").GetComponent<Skills>();
		Unit		= GameObject.Find("UnitCanvas").transform.FindChild("valkiry").GetComponent<Unit>();
		Boss		= GameObject.Find("Boss").GetComponent<Boss>();
		RayOfLast	= GameObject.Find("UICanvas").transform.FindChild("SkillBtns/SkillBtn1").GetComponent<SkillBtn1>();
		BigMenus	= GameObject.Find("BigMenus");
		ScrollMenuMain = GameObject.Find("ScrollMenuMain");
		TopBar		= ScrollMenuMain.transform.FindChild("TopBar").gameObject;
		BuyConf 	= GameObject.Find("InfoCanvas").transform.FindChild("BuyConf").gameObject;
		BuyConfMenu = BuyConf.GetComponent<BuyConfMenu>();

		// Called last, after every field has been assigned.
		SaveManager.Instance.GetObject();
	}



/**
*	@fn
*
*	@brief Action: OpenBigMenu
*
*	@detail
*/
	public void OpenBigMenu(string MenuName)
	{
		// BigMenus is looked up again on each call instead of using the value cached in Start.
		BigMenus = GameObject.Find("BigMenus");

		// The named menu toggles, so pressing its button while it is open closes it; every other
		// child is closed.
		foreach(Transform Menu in BigMenus.transform)
		{
			// もし、押したボタンのコンテンツが押した瞬間に開いている場合
			if(Menu.name == MenuName)
			{
				if(Menu.gameObject.activeSelf){
					Menu.gameObject.SetActive(false);
				}else{
					Menu.gameObject.SetActive(true);
				}
			}
			// もし、他のメニューを開こうとしている場合
			else
			{
				if(Menu.gameObject.activeSelf)
				{
					Menu.gameObject.SetActive(false);
				}
			}
			
		}
		
		
		// Opening a big menu also closes each open scroll menu and hides the shared TopBar.
		foreach (Transform Menu in ScrollMenuMain.transform)
		{
			if(Menu.gameObject.activeSelf)
			{
				Menu.gameObject.SetActive(false);
				
				TopBar.gameObject.SetActive(false);
			}
		}
	}
	
	/**
	 * ObjectがtypeがactiveSelfでない時に最は発動する→無駄な再描画の軽減（はず
	 **/
	public void ObjSetActive(GameObject Obj, bool type)
	{
		int	oppositeInt;
		bool oppositeState;


		if(type)
		{
			oppositeInt = 0;
		}
		else
		{
			oppositeInt = 1;
		}

		oppositeState = ((oppositeInt != 0));


		// SetActive is called only when the state actually changes: activeSelf equals oppositeState only
		// when it differs from type.
		if(Obj.activeSelf == oppositeState)
		{
			Obj.SetActive(type);
		}
	}


/*Interactableを操作させる*/
	public void ObjInteractable(Button ButtonObj, bool type)
	{

		// Same pattern as ObjSetActive: interactable is written only when it differs from type.
		int  oppositeInt;
		bool oppositeState;


		if(type)
		{
			oppositeInt = 0;
		}
		else
		{
			oppositeInt = 1;
		}

		oppositeState = ((oppositeInt != 0));


		if(ButtonObj.interactable == oppositeState)
		{
			ButtonObj.interactable = type;
		}
	}
	
	/// <summary>
	/// The panel is activated before InitParam fills it.
	/// </summary>
	public void OpenBuyConf(int type, int id, GameObject obj){
		BuyConf.SetActive(true);
		BuyConfMenu.InitParam(type, id, obj);
	}



	//戻るボタン
	public void PushReturnBtn()
	{
		// Each press handles one level, in order: close open scroll menus, else remove a ShareConf
		// dialog, else hide AppliCloseMenu, else show it.
		bool ScrollMenubackFlag = true;

		foreach(Transform obj in ScrollMenuMain.transform)
		{
			if(obj.gameObject.activeSelf)
			{
				// Every open scroll menu closes in the same press, and the menu bar is told not to
				// reopen for a while.
				obj.gameObject.SetActive(false);

				//メニュボタンが開くのを一定時間撤廃
				var menuScript = ScrollMenuMain.transform.parent.transform.FindChild("MenuBarPanel").GetComponent<MenuBtn>();
				menuScript.isStopOpenBar = true;

				//次の項目には移らない。
				ScrollMenubackFlag = false;
			}
		}
		

		{
			GameObject InfoCanvas = GameObject.Find("InfoCanvas");

			// FindChild returns null when ShareConf is absent, and a null Transform tests false.
			if(ScrollMenubackFlag && InfoCanvas.transform.FindChild("ShareConf"))
			{
				Destroy(InfoCanvas.transform.FindChild("ShareConf").gameObject);
				
				
				ScrollMenubackFlag = false;
			}
			
			if(ScrollMenubackFlag && InfoCanvas.transform.FindChild("AppliCloseMenu").gameObject.activeSelf)
			{
				InfoCanvas.transform.FindChild("AppliCloseMenu").gameObject.SetActive(false);
				
				ScrollMenubackFlag = false;
			}






			if(ScrollMenubackFlag)
			{
				// Nothing else was open, so this press shows AppliCloseMenu.
				InfoCanvas.transform.FindChild("AppliCloseMenu").gameObject.SetActive(true);
			}
		}
	}









// SS付き投稿
	public void PushShareBtnSS(int type)
	{
		GameObject InfoCanvas = GameObject.Find("InfoCanvas");

		// A share dialog already present blocks a second screenshot share.
		if(InfoCanvas.transform.FindChild("ShareConf"))
		{
			return ;
		}

		SocialManager.Instance.PushShareBtn(type);
	}


	// SSなし投稿
	public void PushShareBtnNoSS(int type)
	{
		// Unlike the screenshot path, this does not check for an open ShareConf.
		SocialManager.Instance.ForceTweet(type);
	}
}
