/*
 * Drives one stat row (slider, up button, value text and price text) for the position chosen on
 * the enchant screen. 담당스탯 names the stat and is compared with "hp", "atk", "spd", "angle" and
 * "atkSpd". InitStat loads a stored step and ClearStat disables the row. Slider changes update the
 * text and go up through csEnchant_Parent_StatModifier to csEnchant_PosManager, which stores and
 * saves them. Raising a step costs gold after a confirmation popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class csEnchant_StatModifier : MonoBehaviour
{
    public string 담당스탯;

    Slider m_slider;
    Button m_btnUp;
    Button m_btnDown;
    Text m_text;
    public Text m_priceText;

    public GameObject m_maxButton;

    /// <summary>
    /// Price of the next step, indexed by the current step clamped to 0..14: at step 3 the next
    /// step costs 2500, and at step 15 or more the last price, 500000, is shown.
    /// </summary>
    int[] m_upgPrice ={
       500,1000, 1500, 2500, 5000, 10000,
       20000,40000, 60000, 100000, 150000, 200000,	250000, 350000, 500000
    };

    //슬라이더 바는 값이 바뀔 때 마다 계속 온체인지드가 돌소 인덱스가 1인 포메이션 변화가 어느새 0이 될 수 있다.
    int m_curEditIndex = -1;

    public void ClearStat()
    {
        // The index is set to -1 before the slider is zeroed, so the resulting change event is
        // ignored instead of writing 0 into the previously edited position.
        m_curEditIndex = -1;
        m_text.text = string.Empty;
        m_slider.value = 0f;
        m_btnUp.interactable = false;
        m_slider.interactable = false;
    }

    public void InitStat(_position posData, int index)
    {
        m_btnUp.interactable = true;
        // The index is set before the slider, so the change event fired by a new value writes that
        // same stored value back through the manager and saves.
        m_curEditIndex = index;
        
        if (담당스탯 == "hp")
        {
            m_slider.value = posData.stepHp;
        }
        if (담당스탯 == "atk")
        {
            m_slider.value = posData.stepAtk;
        }
        if (담당스탯 == "spd")
        {
            m_slider.value = posData.stepSpd;
        }
        if (담당스탯 == "angle")
        {
            m_slider.value = posData.stepAngle;
        }
        if (담당스탯 == "atkSpd")
        {
            m_slider.value = posData.stepAtkSpd;
        }
        // Called directly because setting the slider to its current value fires no change event.
        UpdateText((int)m_slider.value);

    }

    // Use this for initialization
    void Awake()
    {
        // Uses the first Slider below this object, the last child Button whose name contains "Up",
        // and the first Text under the slider.
        m_slider = GetComponentInChildren<Slider>();
        
        Button[] btns = GetComponentsInChildren<Button>();
        foreach (Button btn in btns)
        {
            if (btn.gameObject.name.Contains("Up")) { m_btnUp = btn; }
        }

        m_text = m_slider.GetComponentInChildren<Text>();
        m_text.text = string.Empty;

        // These listeners are removed again in OnDestroy.
        m_slider.onValueChanged.AddListener(OnSliderChanged);
        m_btnUp.onClick.AddListener(OnBtnClick_Up);
    }

   

    void UpdateText(int v)
    {
        string symbol = "+";
        // With a modifier of 10, step 2 shows "+20", step 0 shows "0" and step -1 shows "-10",
        // since negatives carry their own minus sign.
        if (v <= 0) { symbol = string.Empty; }

        if (담당스탯 == "hp")
        {
            m_text.text = symbol+(v* csSingleton<CurrentData>.instance.sidekick_modify_hp);
        }
        if (담당스탯 == "atk")
        {
            m_text.text = symbol+(v* csSingleton<CurrentData>.instance.sidekick_modify_atk);
        }
        if (담당스탯 == "spd")
        {
            m_text.text = symbol+(v* csSingleton<CurrentData>.instance.sidekick_modify_spd);
        }
        if (담당스탯 == "angle")
        {
            m_text.text = symbol+(v* csSingleton<CurrentData>.instance.sidekick_modify_angle);
        }
        if (담당스탯 == "atkSpd")
        {
            m_text.text = symbol+(v*csSingleton<CurrentData>.instance.sidekick_modify_atkSpd);
        }

        // At 15 the max marker replaces the up button; below 15 the up button comes back.
        if (m_slider.value >= 15)
        {
            m_maxButton.SetActive(true);
            m_btnUp.gameObject.SetActive(false);
        }
        else
        {
            m_maxButton.SetActive(false);
            m_btnUp.gameObject.SetActive(true);
        }

        // Uses the slider's value rather than v; in the calls made from this class the two are
        // equal.
        int index = Mathf.Clamp((int)m_slider.value,0,14);
        int price = m_upgPrice[index];

        m_priceText.text = price.ToString();

    }

    public void OnSliderChanged(float v)
    {
        // -1 means no position is being edited, set by the field default and by ClearStat.
        if (m_curEditIndex == -1)
            return;

        //내 값을 바꾼다.
        UpdateText((int)v);
        // The parent is looked up on every change, so this row must be a direct child of the
        // csEnchant_Parent_StatModifier.
        transform.parent.GetComponent<csEnchant_Parent_StatModifier>().OnStepChanged(v,m_curEditIndex,담당스탯);
    }

    public void OnBtnClick_Up()
    {

        //돈이 많으면
        int index = Mathf.Clamp((int)m_slider.value,0,14);
        int price = m_upgPrice[index];

        // The comparison is strict: with a price of 500 and exactly 500 gold, the not-enough popup
        // is shown.
        if (csSingleton<CurrentData>.instance.GetGold() > price)
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UI/pfPopup")) as GameObject;
            popup.GetComponent<csPopup>().InitPopup(csSingleton<GameTextManager>.instance.GetTextFromTable("StatUpgrade"),
                                                    string.Format(csSingleton<GameTextManager>.instance.GetTextFromTable("UPGRADE_ASK_GOLD"),price),
                                                    callback_Stat_Up_YES,
                                                    callback_Stat_Up_NO);
        }
        else
        {
            GameObject popup = Instantiate(Resources.Load("Prefabs/UI/pfPopup")) as GameObject;
            popup.GetComponent<csPopup>().InitPopup(csSingleton<GameTextManager>.instance.GetTextFromTable("StatUpgrade"),
                                                    string.Format(csSingleton<GameTextManager>.instance.GetTextFromTable("UPGRADE_NOT_ENOUGH_GOLD"),price),
                                                    null,
                                                    null);
        }
    }

    public void callback_Stat_Up_YES()
    {
        //돈을 뺀다
        int index = Mathf.Clamp((int)m_slider.value,0,14);
        int price = m_upgPrice[index];
        // The price is recomputed from the current slider value at confirm time. Gold is
        // subtracted and saved before the slider is raised, and that raise fires OnSliderChanged,
        // which stores and saves the new step.
        csSingleton<CurrentData>.instance.OnGoldChange(-price, 0);

        //서버에 내 돈을 저장한다.
        csSingleton<CurrentData>.instance.SaveGold(string.Empty);
        
        //버튼 적용     
        m_slider.value ++;
    }

    public void callback_Stat_Up_NO()
    {
    }

    public void OnBtnClick_Down()
    {
        // Lowering goes through the same slider change path and involves no gold.
        m_slider.value--;
    }

    void OnDestroy()
    {
        // Removes the same method-group listeners that Awake added.
        m_slider.onValueChanged.RemoveListener(OnSliderChanged);
        m_btnUp.onClick.RemoveListener(OnBtnClick_Up);
    }
}
