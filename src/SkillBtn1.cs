/*
 * Drives a skill button whose settings come from row num of the parent Skills tables. Start reads
 * the recast time, required level and damage rates, then works out any cooldown left from the
 * saved use time. Update keeps retrying that calculation while isWaitTime is set, starts one
 * countdown coroutine when time remains, and re-checks usability every 20 frames. Pressing the
 * button saves the use time, plays effects unless low-spec mode is on, and starts DamageAdjust,
 * which restarts the cooldown at once and hits the boss after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Numerics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// レイオブザラストを管理するとこ
/// </summary>
public class SkillBtn1 : MonoBehaviour {

    Skills Skills;
    SkillEffect Effect;
    UsuallyFind Usually;
    Button btn;
    Text time;
    Image btnImage;
    GameObject timeText;

    public int needLv;
    public string skillName;
    int recastTime;
    float defRate;
    float upRate;
    public float nowRate;
    public int timeLeft;
    bool isRecast;
    int execTime;
    /// <summary>
    /// Row index shared by every lookup into the Skills tables and save data.
    /// </summary>
    int num = 0;
    /// <summary>
    /// Set when no awake time is stored yet, so Update keeps calling doInitTime until one appears.
    /// </summary>
    bool isWaitTime;
    // Use this for initialization
    void Start() {
        Usually = GameObject.Find("PlayerParam").GetComponent<UsuallyFind>();
        Effect = transform.parent.GetComponent<SkillEffect>();
        btn = GetComponent<Button>();
        btnImage = GetComponent<Image>();
        timeText = transform.FindChild("Text").gameObject;
        time = timeText.GetComponent<Text>();

        Skills = transform.parent.GetComponent<Skills>();
        recastTime = Skills.skillTime[num, 1];
        skillName = global::Skills.skillName[num];
        needLv = Skills.needLv[num];
        defRate = Skills.skillRate[num, 0];
        upRate = Skills.skillRate[num, 1];

        // With no network, doInitTime is not run and isWaitTime stays false, so no retry happens.
        if (SingletonMonoBehaviour<HttpManager>.Instance.GetNetworkStatus())
        {
            doInitTime();
        }
        else
        {
            timeLeft = 0;
        }

        // Rate is computed once here for the current skill level; other code must call calcEffect
        // again after a level change.
        calcEffect(Skills.nowLv[num]);
    }

    void doInitTime()
    {
        if (!PlayerPrefs.HasKey(NameDefines.AWAKE_TIME))
        {
            timeLeft = 0;
            isWaitTime = true;
            return;
        }

        execTime = SingletonMonoBehaviour<SaveManager>.Instance.LoadSkillTimeData(num);
        // Seconds elapsed since the last use; e.g. awake time 1000 and saved use 900 give 100.
        timeLeft = PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) - execTime;

        // Once elapsed time passes the recast time the skill is ready; otherwise the rest remains,
        // e.g. recast 300 minus 100 elapsed leaves 200.
        if (timeLeft > recastTime)
        {
            timeLeft = 0;
        }
        else
        {
            timeLeft = recastTime - timeLeft;
        }

        isWaitTime = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (isWaitTime)
        {
            doInitTime();
        }
        else
        {
            // isRecast stops a second countdown chain from starting while one is still running.
            if (timeLeft > 0 && timeText.activeSelf && !isRecast)
            {
                isRecast = true;
                StartCoroutine("calcTime");
            }

            if (Time.frameCount % 20 == 0)
            {
                CheckUse();
            }
        }

        // Re-reads the recast time every frame, so a change in the Skills table takes effect at
        // the next use.
        if(recastTime != Skills.skillTime[num, 1])
        {
            recastTime = Skills.skillTime[num, 1];
        }
    }

    void CheckUse()
    {
        // The level check is the only failing condition that also hides the button image and the
        // timer text; cooldown, skill level below 1 or no network only make it unclickable.
        if (Skills.nowLv[num] < 1 || timeLeft > 0 || needLv > Usually.Unit.lv || SingletonMonoBehaviour<HttpManager>.Instance.GetNetworkStatus() == false)
        {
            if (needLv > Usually.Unit.lv)
            {
                btnImage.enabled = false;
                timeText.SetActive(false);
            }
            btn.interactable = false;

        }
        else
        {
            if (btnImage.enabled == false)
            {
                btnImage.enabled = true;
            }
            timeText.SetActive(true);
            btn.interactable = true;
        }
    }

    public void calcEffect(int lv)
    {
        // Linear growth per level, then scaled to a percent; e.g. defRate 0.5, upRate 0.1, lv 3
        // give 0.7, stored as 70.
        nowRate = defRate + upRate * (lv - 1);
        nowRate *= 100;
    }

    IEnumerator calcTime()
    {
        // Ends the chain: clears the flag so Update may start a new countdown, refreshes the
        // button, and blanks the text.
        if (timeLeft <= 0)
        {
            timeLeft = 0;
            isRecast = false;
            CheckUse();
            time.text = null;
            yield break;
        }

        // timeLeft / 60 is integer division before Floor; e.g. 125 gives m = 2 and s = 5, shown as
        // "02:05".
        float m = Mathf.Floor(timeLeft / 60);
        float s = timeLeft - m * 60;

        time.text = m.ToString().PadLeft(2, '0') + ":" + s.ToString().PadLeft(2, '0');
        yield return new WaitForSeconds(1f);
        timeLeft = timeLeft - 1;
        // Each tick waits one second, decrements, then runs itself again until timeLeft reaches 0.
        yield return StartCoroutine(calcTime());
    }

    public void doSkill()
    {
        if (!btn.interactable)
        {
            return;
        }

        if (Usually.Boss.nowHp > 0)
        {
            // The saved value is the stored awake time plus seconds since startup, which
            // doInitTime later subtracts from the awake time.
            int execTime = PlayerPrefs.GetInt(NameDefines.AWAKE_TIME) + (int)Time.realtimeSinceStartup;
            SingletonMonoBehaviour<SaveManager>.Instance.SaveSkillTimeData(num ,execTime);
            if (Usually.Game.isLowSpec == 0)
            {
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.SKILL_SE);
                SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(NameDefines.SKILL_EFFECT_SE,0.5f);
                StartCoroutine(SingletonMonoBehaviour<EffectManager>.Instance.Particle2(GameObject.Find("UICanvas"),new Vector2(87.5f,268)));
                Effect.UseSkill(SkillEffect.EFFECT_TYPE.RAY_OF_LAST);
            }
            // Multiplication happens before the division, so the result is truncated once; e.g.
            // atk 1000 and nowRate 70 give 1000 + 700 = 1700.
            BigInteger dm = Usually.Unit.atk + Usually.Unit.atk * (int)nowRate / 100;
            StartCoroutine(DamageAdjust(dm));
        }
    }

    IEnumerator DamageAdjust(BigInteger dm)
    {

        if (Usually.Boss.nowHp > 0)
        {
            // Setting the cooldown and calling CheckUse before the wait disables the button at
            // once, so taps during the delay are rejected by doSkill.
            timeLeft = recastTime;
            CheckUse();
            Usually.Mission.UpdateParam(GameDefines.MissionDefine.MissionSkill, 1);
            yield return new WaitForSeconds(1.1f);
            // Damage lands 1.1 seconds after the press; the boss HP check ran before the wait.
            Usually.Boss.Damage(dm, 0, 1, false, false);
            Skills.addDps(dm);
        }
    }

    public BigInteger GetRayDam()
    {
        // Returns atk times the truncated percent without dividing by 100 or adding base atk; e.g.
        // atk 1000 and rate 70 give 70000.
        return Usually.Unit.atk * (int)nowRate;
    }

    public void BtnOff()
    {
        // CheckUse may turn the button back on at its next 20-frame check.
        btn.interactable = false;
    }
}
