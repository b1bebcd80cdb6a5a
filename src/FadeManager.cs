/*
 * Covers the screen with a full-size RawImage whose alpha fades in and out under FadeCanvas,
 * around either a reload of the Main scene or a simple pause. LoadLevel first disables the valkiry
 * Unit, the Boss and three UI canvases, and then picks a coroutine. The black field holds the
 * overlay made by SetFadeObject and is destroyed at the end of either coroutine. JustReload turns
 * those same parts back on. ReloadScene does not, and leaves the freshly loaded scene as it is.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

/// <summary>
/// 画面トランジション用マネージャー
/// </summary>
public class FadeManager : SingletonMonoBehaviour<FadeManager>
{
    //=====================================================================
    // 宣言
    //=====================================================================

    GameObject black;

    //=====================================================================
    // 初期化
    //=====================================================================

    public void Awake()
    {
        if (this != SingletonMonoBehaviour<FadeManager>.Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    //=====================================================================
    // 画面アニメーション
    //=====================================================================

    public void LoadLevel(float interval, bool reload = false)
    {
        // Turning these components off stops their updates while the screen is covered. All of
        // these objects are found by name and must exist.
        var unit = GameObject.Find("UnitCanvas").transform.FindChild("valkiry").GetComponent<Unit>();
        unit.enabled = false;

        var boss = GameObject.Find("UnitCanvas").transform.FindChild("Boss").GetComponent<Boss>();
        boss.enabled = false;
        
        GameObject.Find("UICanvas").GetComponent<Canvas>().enabled = false;
        GameObject.Find("MenuCanvas").GetComponent<Canvas>().enabled = false;
        GameObject.Find("TouchCanvas").GetComponent<Canvas>().enabled = false;

        // A false reload loads the scene again. A true reload only fades out, waits and fades back
        // in.
        if (!reload)
        {
            StartCoroutine(ReloadScene(interval));
        }
        else
        {
            StartCoroutine(JustReload(interval));
        }
    }

    //=====================================================================
    // リロード
    //=====================================================================

    private IEnumerator ReloadScene(float interval)
    {
        float time = 0;
        RawImage raw = SetFadeObject();

        while (time <= interval)
        {
            // With no texture, the RawImage shows a plain white rectangle whose alpha rises from 0
            // to 1 over interval seconds of scaled time.
            raw.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, (time / interval)));
            time += Time.deltaTime;
            yield return 0;
        }

        // Game time is frozen during the load and restored once the new scene reports itself as
        // loaded. The loop waits on frames, not on deltaTime.
        Time.timeScale = 0;
        Application.LoadLevel("Main");

        while (Application.loadedLevelName != "Main")
        {
            yield return 0;
        }        
        Time.timeScale = 1;

        time = 0;

        while (time <= interval)
        {
            // The first overlay sat under the old scene's FadeCanvas and is destroyed with it.
            // Unity then reports the reference as null, so a new overlay is made under the new
            // scene's FadeCanvas.
            if (raw == null)
            {
                raw = SetFadeObject();
            }

            raw.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, (time / interval)));
            time += Time.deltaTime;
            yield return 0;
        }

        // black holds the most recent overlay, which is the one made after the load if one was
        // needed.
        Destroy(black);
    }

    //=====================================================================
    // リロードだけ
    //=====================================================================

    private IEnumerator JustReload(float interval)
    {
        float time = 0;
        RawImage raw = SetFadeObject();

        while (time <= interval)
        {
            raw.color = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 1f, (time / interval)));
            time += Time.deltaTime;
            yield return 0;
        }

        // The screen stays fully covered for one scaled second before fading back.
        yield return new WaitForSeconds(1f);

        time = 0;

        while(time <= interval)
        {
            raw.color = new Color(1f, 1f, 1f, Mathf.Lerp(1f, 0f, (time / interval)));
            time += Time.deltaTime;
            yield return 0;
        }

        // Restores exactly what LoadLevel disabled, once the overlay has fully faded.
        var unit = GameObject.Find("UnitCanvas").transform.FindChild("valkiry").GetComponent<Unit>();
        unit.enabled = true;

        var boss = GameObject.Find("UnitCanvas").transform.FindChild("Boss").GetComponent<Boss>();
        boss.enabled = true;

        GameObject.Find("UICanvas").GetComponent<Canvas>().enabled = true;
        GameObject.Find("MenuCanvas").GetComponent<Canvas>().enabled = true;
        GameObject.Find("TouchCanvas").GetComponent<Canvas>().enabled = true;

        Destroy(black);
    }

    RawImage SetFadeObject()
    {
        // Each call replaces the black reference, so the caller must destroy the previous overlay
        // before making a new one.
        black = new GameObject();
        black.name = "FadeObject";
        black.transform.SetParent(GameObject.Find("FadeCanvas").transform);

        var tm = black.AddComponent<RectTransform>();
        // Anchors from (0,0) to (1,1) with a zero offset stretch the overlay over the whole
        // FadeCanvas.
        tm.anchorMax = new Vector2(1f, 1f);
        tm.anchorMin = new Vector2(0f, 0f);
        tm.anchoredPosition = new Vector2(0f, 0f);

        return black.AddComponent<RawImage>();
    }
}
