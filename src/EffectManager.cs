/*
 * Spawns short-lived UI effects under a given parent and removes them after fixed delays in
 * coroutines. Particle, Particle2 and SpBlow must be run with StartCoroutine by the caller.
 * GetCoinSup and DispEffectText start their own coroutines. Coins come from an object pool and
 * repeat in a timed chain, one sound each. Popup texts are stacked by sibling index once a second
 * until their time runs out, and then they play an end animation and are destroyed.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System;

/// <summary>
/// エフェクト生成管理用マネージャー
/// </summary>
public class EffectManager : SingletonMonoBehaviour<EffectManager>
{
    //=====================================================================
    // 初期化
    //=====================================================================

    public void Awake()
    {
        // Only the first instance survives. Later copies destroy their whole GameObject.
        if (this != SingletonMonoBehaviour<EffectManager>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    //=====================================================================
    // パーティクル
    //=====================================================================

    public IEnumerator Particle(GameObject target, RectTransform rect)
    {
        // The position is read before the wait, so later movement of rect does not move the
        // effect.
        var pos = rect.anchoredPosition;

        GameObject _prefab = null;
        _prefab = Token.GetPrefabPass(_prefab, "Particle", "Effect/Fade");

        GameObject Anime=null;
        Anime = Instantiate(_prefab);
        // Passing false keeps the prefab's local layout, so the anchoredPosition set next is
        // relative to target.
        Anime.transform.SetParent(target.transform, false);
        Anime.transform.GetComponent<RectTransform>().anchoredPosition = pos;
        Anime.name = "Particle";

        // The effect lives 0.7 scaled seconds. Particle2 uses 0.5 and SpBlow 1.5.
        yield return new WaitForSeconds(0.7f);
        Destroy(Anime);
    }

    public IEnumerator Particle2(GameObject target, Vector2 pos)
    {
        GameObject _prefab = null;
        _prefab = Token.GetPrefabPass(_prefab, "Button", "Effect/Front");

        GameObject Anime = null;
        Anime = Instantiate(_prefab);
        Anime.transform.SetParent(target.transform, false);
        Anime.transform.GetComponent<RectTransform>().anchoredPosition = pos;

        yield return new WaitForSeconds(0.5f);
        Destroy(Anime);
    }

    public IEnumerator SpBlow(GameObject target, Transform rect)
    {
        // The world position of rect is taken, and its z is dropped when it is assigned to
        // anchoredPosition below.
        var pos = rect.position;

        GameObject _prefab = null;
        _prefab = Token.GetPrefabPass(_prefab, "EffectHitCritical", "Effect/Front");

        GameObject Anime = null;
        Anime = Instantiate(_prefab);
        Anime.transform.SetParent(target.transform, false);
        Anime.transform.GetComponent<RectTransform>().anchoredPosition = pos;

        yield return new WaitForSeconds(1.5f);
        Destroy(Anime);
    }

    //=====================================================================
    // コイン取得用
    //=====================================================================

    public void GetCoinSup(int batchNum = 0, bool isLeft = false)
    {
        // Lets callers that are not coroutines start a coin drop.
        StartCoroutine(GetCoin(batchNum,isLeft));
    }

    /// <summary>
    /// Spawns batchNum + 1 coins in total, 0.08 seconds apart. Each one starts the next as a
    /// separate coroutine instead of waiting for it, so batchNum 3 gives 4 coins over 0.24 s.
    /// </summary>
    public IEnumerator GetCoin(int batchNum = 0, bool isLeft = false)
    {
        // The coin comes from the pool and is placed under UICanvas, so that object must exist in
        // the scene.
        GameObject DropCoin = SingletonMonoBehaviour<ObjectPoolManager>.Instance.GetPoolObj("DropCoin", "UI", GameObject.Find("UICanvas").transform);

        var pos = new Vector3(180, 0, 0);

        // The left option replaces the default spot (180, 0) with (-450, 170).
        if(isLeft)
        {
            pos = new Vector3(-450, 170, 0);
        }


        AddPositionTarget(DropCoin, pos.x, pos.y);


        // A sound plays for every coin in the chain, not once per batch.
        SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.COIN_DROP_SE, 0f);

        if (batchNum > 0)
        {
            yield return new WaitForSeconds(0.08f);
            StartCoroutine(GetCoin(batchNum - 1, isLeft));
        }
        else
        {
            yield return null;
        }
       
    }

    //=====================================================================
    // オマケ機能関連
    //=====================================================================

    public void DispEffectText(string msg,string imgPass,bool isCenter = false)
    {       
        // MonitorArea subtracts 1 each second and ends when the value reaches 0 or less. 2.6
        // becomes 1.6, 0.6 and then -0.4, so the popup is placed three times, about 3 s in all,
        // plus 0.5 s for its end animation.
        var playTime = 2.6f;
        var autoList = GameObject.Find("ShopText");
        var _prefab = Token.GetPrefab(null, "AnimateText2");

        // Centered popups use a different parent object and prefab. Both parents are found by name
        // and must exist.
        if (isCenter)
        {
            autoList = GameObject.Find("OmakeText");
            _prefab = Token.GetPrefab(null, "OtasukeText");
        }

        var Omake = Instantiate(_prefab);
        Omake.transform.SetParent(autoList.transform, false);

        var msgText = Omake.transform.FindChild("Text").GetComponent<Text>();
        msgText.text = msg;

        // Loads every sprite in the UI atlas on each call, only to pick the one named "coin".
        // Array.Find returns null if no sprite has that name.
        var SpriteSet = Resources.LoadAll<Sprite>("Atlas/UI");

        var piyoryPic = Omake.transform.FindChild("Icon").GetComponent<Image>();

        var coinSprite = Array.Find(SpriteSet, (Sprite sprite) => sprite.name.Equals("coin"));
        piyoryPic.sprite = coinSprite;

        StartCoroutine(MonitorArea(Omake, playTime));
    }

    //領域カウント
    private IEnumerator MonitorArea(GameObject Omake,float timeLeft)
    {
        // Out of time: the End trigger starts the closing animation, and the object is destroyed
        // 0.5 s later.
        if (timeLeft <= 0)
        {
            timeLeft = 0f;

            Omake.GetComponent<Animator>().SetTrigger("End");
            yield return new WaitForSeconds(0.5f);

            Destroy(Omake);       
            yield break;
        }

        // The position follows sibling order: y = index*45 - 204. Index 0 sits at -204 and index 2
        // at -114, so popups added later stack higher.
        var no = Omake.transform.GetSiblingIndex();
        SetPositionTarget(Omake, Omake.transform.localPosition.x, no * 45 - 204);

        yield return new WaitForSeconds(1f);

        timeLeft--;

        // Recurses once per second, and each level waits for the next one, until the branch above
        // ends the chain.
        yield return StartCoroutine(MonitorArea(Omake,timeLeft));
    }
}
