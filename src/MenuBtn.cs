/*
 * Runs the menu bar: each button opens or closes one panel under ScrollMenuMain, closing another
 * open panel, and swaps button sprites between their On and Off versions to match. Panels opened
 * with the top bar show it after a short delay through the OpenTopBar coroutine, which other code
 * can cancel once by setting isStopOpenBar. On start it hides buttons until tutorial PlayerPrefs
 * keys exist and shows info badges for hero slots or missions.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;

public class MenuBtn : Token {
	GameObject ScrollMenuMain;
	GameObject TopBar;
	UsuallyFind Usually;
	SettingMenu SettingMenu;
	/// <summary>
	/// Keyed by the names of ScrollMenuMain's children; duplicate child names make Dictionary.Add
	/// throw in Start.
	/// </summary>
	Dictionary<string, GameObject> menuList = new Dictionary<string, GameObject>();
	Dictionary<string, Image> menuBtns = new Dictionary<string, Image>();
	public Animator anim;
	Sprite[] MenuBtns;
	public bool isStopOpenBar;		
	
	void Start () {
		Usually = GameObject.Find ("PlayerParam").GetComponent<UsuallyFind>();
		ScrollMenuMain = GameObject.Find ("ScrollMenuMain");
		TopBar = ScrollMenuMain.transform.FindChild ("TopBar").gameObject;
		MenuBtns = Resources.LoadAll<Sprite>("Atlas/MenuBtn");
		SettingMenu = ScrollMenuMain.transform.FindChild ("SettingMenu").GetComponent<SettingMenu>();
		CheckSubTuto();
		// A difference between these two values marks the hero button with its Info badge.
		if (Usually.Player.NowUnitWaku != Usually.Player.NowUnitWakuM) {
			Usually.ObjSetActive((transform.FindChild ("HeroMenuBtn").transform.FindChild ("Info")).gameObject,true);
		}
		if (PlayerPrefs.HasKey ("MIS_INFO_KEY")) {
			Usually.ObjSetActive((GameObject.Find ("MisMenuBtn").transform.FindChild ("Info")).gameObject,true);
		}

		foreach (Transform child in ScrollMenuMain.transform) {
			menuList.Add (child.name,child.gameObject);		
		}
		foreach (Transform child in transform) {
			menuBtns.Add (child.name, child.gameObject.GetComponent<Image>());
		}
	}
	public void OpneMenuWindow(string MenuName){
		OpneWindow(MenuName,true);
	}
	public void OpneBigWindow(string MenuName){
		OpneWindow(MenuName,false);
	}
	public void OpneWindow(string MenuName,bool isTopBar){		
		TopBar.gameObject.SetActive (false);
		// MenuName must be a key of menuList; the same call closes an open panel and opens a
		// closed one.
		if (menuList [MenuName].activeSelf) {
			menuList [MenuName].SetActive (false);
			// The coroutine is started and stopped by the same string, which Unity needs before
			// StopCoroutine can cancel a pending top bar.
			StopCoroutine ("OpenTopBar");
		} else {
			AudioManager.Instance.PlaySE(NameDefines.MENU_SELECT_SE);
			menuList [MenuName].SetActive (true);
            if (isTopBar)
            {
                StartCoroutine("OpenTopBar");
            }
			else {
				StopCoroutine ("OpenTopBar");
			}
			if (menuList [MenuName].name == "SettingMenu") {
				SettingMenu.ChangeMenu(0);
			}
			if (menuList [MenuName].name == "ScrollViewShop") {
				// The shop always reopens on its item list rather than its coin list.
				menuList [MenuName].transform.FindChild ("CoinContent").gameObject.SetActive (false);
				menuList [MenuName].transform.FindChild ("Content").gameObject.SetActive (true);
			}
		}
		// The break closes just the first other active panel; opening ScrollViewShop while
		// ScrollViewVal is open closes ScrollViewVal.
		foreach (Transform child in ScrollMenuMain.transform) {				
			if(child.name != MenuName && child.gameObject.activeSelf){
				child.gameObject.SetActive(false);
				break;
			}
		}
		ChangeBtn();
	}
	IEnumerator OpenTopBar(){
		yield return new WaitForSeconds(0.16f);
		// The flag cancels only this one pending reveal and is then reset.
		if(isStopOpenBar){
			isStopOpenBar = false;
			yield break;
		}
		TopBar.gameObject.SetActive (true);
	}
	void ChangeBtn(){
		foreach (Transform child in transform) {	
			// These two buttons get no sprite swap; every other button name must be one of the
			// four mapped below.
			if(child.name == "SettingMenuBtn"|| child.name == "MisssionMenuBtn") continue;
			GameObject nowObj = null;
			if(child.name == "ValMenuBtn"){
				nowObj = ScrollMenuMain.transform.FindChild("ScrollViewVal").gameObject;
			}else if(child.name == "HeroMenuBtn"){
				nowObj = ScrollMenuMain.transform.FindChild("ScrollViewAin").gameObject;				
			}else if(child.name == "WeaponMenuBtn"){
				nowObj = ScrollMenuMain.transform.FindChild("ScrollViewWeapon").gameObject;	
			}else if(child.name == "ShopMenuBtn"){
				nowObj = ScrollMenuMain.transform.FindChild("ScrollViewShop").gameObject;	
			}
			if(!nowObj.gameObject.activeSelf){
				// Sprite names are the button name plus Off or On, for example ValMenuBtnOn.
				child.GetComponent<Image>().sprite = Array.Find(MenuBtns,sprite => sprite.name.Equals(child.name + "Off"));
			}else{
				child.GetComponent<Image>().sprite = Array.Find(MenuBtns,sprite => sprite.name.Equals(child.name + "On"));
			}
			
		}
	}
	void CheckSubTuto(){
		// Until PUSH_SUMMON is saved, the value and hero buttons appear only once their own keys
		// exist, and weapon and shop stay hidden until EndSubTuto.
		if (!PlayerPrefs.HasKey (NameDefines.PUSH_SUMMON)) {
			if (!PlayerPrefs.HasKey(NameDefines.VAL_CAN_LVUP)) {
				transform.FindChild ("ValMenuBtn").gameObject.SetActive (false);
			}
			if (!PlayerPrefs.HasKey (NameDefines.CAN_SUMMON)) {
				transform.FindChild ("HeroMenuBtn").gameObject.SetActive (false);
			}
			transform.FindChild ("WeaponMenuBtn").gameObject.SetActive (false);
			transform.FindChild ("ShopMenuBtn").gameObject.SetActive (false);
		} else {
			Usually.ObjSetActive(transform.FindChild ("ValMenuBtn").gameObject,true);
			Usually.ObjSetActive(transform.FindChild ("HeroMenuBtn").gameObject,true);
			Usually.ObjSetActive(transform.FindChild ("WeaponMenuBtn").gameObject.gameObject,true);
			Usually.ObjSetActive(transform.FindChild ("ShopMenuBtn").gameObject.gameObject,true);
		}
	}
	public void EndSubTuto(){
		Usually.ObjSetActive (transform.FindChild ("WeaponMenuBtn").gameObject.gameObject, true);
		Usually.ObjSetActive (transform.FindChild ("ShopMenuBtn").gameObject.gameObject, true);
	}
    private IEnumerator DispParticle(string name)
    {
        GameObject _prefab = null;
        _prefab = GetPrefabPass(_prefab, "Particle", "Effect/Fade");
        GameObject Anime = null;
        Anime = Instantiate(_prefab);
        Anime.transform.SetParent(transform.parent.transform, false);
        // Fixed offset inside the parent; the effect is destroyed half a second later.
        Anime.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(-450f, -285f);
        yield return new WaitForSeconds(0.5f);
        Destroy(Anime);
    }

}
