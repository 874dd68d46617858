/*
 * Links the two sidekick slot purchases, the 5th and the 6th, to the enchant screen. For a slot
 * whose receipt IAPMgr_Title already holds, Start runs three steps: it turns on the bought marker,
 * updates CurrentData and tells csEnchant_PosManager to reveal the slot. The buy buttons start a
 * non-consumable purchase, and its callback repeats the same three steps when the returned string
 * equals the product id. The 6th slot can be bought only once the 5th is owned.
 */
using UnityEngine;

public class csEnchantSceneManager : MonoBehaviour
{

    public GameObject m_5thBought;
    public GameObject m_6thBought;

    void Start()
    {
        // The 5th check runs before the 6th. Each Done call reveals the child at index (capacity −
        // 1), reading the capacity from CurrentData after its Result call.
        if ( csSingleton<IAPMgr_Title>.instance.CheckReceipt("sr_buy_sidekick_5th_position"))
        {
            m_5thBought.SetActive(true);
            csSingleton<CurrentData>.instance.Result_5thAdd();
            FindObjectOfType<csEnchant_PosManager>().On5th_Add_Done();
        }

        if (csSingleton<IAPMgr_Title>.instance.CheckReceipt("sr_buy_sidekick_6th_position"))
        {
            m_6thBought.SetActive(true);
            csSingleton<CurrentData>.instance.Result_6thAdd();
            FindObjectOfType<csEnchant_PosManager>().On6th_Add_Done();
        }
    }

    public void On6thAdd()
    {

        // Without the 5th slot receipt, a popup tells the player to buy it first, and no purchase
        // starts.
        if (!csSingleton<IAPMgr_Title>.instance.CheckReceipt("sr_buy_sidekick_5th_position"))
        {
            //5이 안사져 있으면 구매 요청 하지 말고, 5사달라는 말을 해야해
            GameObject popup = Instantiate(Resources.Load("Prefabs/UI/pfPopup")) as GameObject;
            popup.GetComponent<csPopup>().InitPopup("5번째를 먼저 구입하세요", "5번째 동료 슬롯을 먼저 사세요.", null, null);
            return;
        }

        // An owned 6th slot only shows an "already bought" popup; otherwise the purchase starts
        // with Callback_6thPos as its result handler.
        if (csSingleton<IAPMgr_Title>.instance.CheckReceipt("sr_buy_sidekick_6th_position"))
        {
            //이미 샀다는 메세지
            GameObject popup = Instantiate(Resources.Load("Prefabs/UI/pfPopup")) as GameObject;
            popup.GetComponent<csPopup>().InitPopup("이미 구매함", "6번째 동료 슬롯은 이미 구매했습니다.", null, null);
        }
        else
        {
            //6에 해당하는 구매 절차를 진행하자
            csSingleton<IAPMgr_Title>.instance.OnTry_BuyNonConsumable("sr_buy_sidekick_6th_position", Callback_6thPos);
        }
    }

    public void On5thAdd()
    {
        // Same pattern as the 6th slot but with no prerequisite: owned shows a popup, otherwise
        // the purchase starts with Callback_5thPos.
        if (csSingleton<IAPMgr_Title>.instance.CheckReceipt("sr_buy_sidekick_5th_position"))
        {
            //이미 샀다는 메세지
            GameObject popup = Instantiate(Resources.Load("Prefabs/UI/pfPopup")) as GameObject;
            popup.GetComponent<csPopup>().InitPopup("이미 구매함", "5번째 동료 슬롯은 이미 구매했습니다.", null, null);
        }
        else
        {
            //5에 해당하는 구매 절차를 진행하자
            csSingleton<IAPMgr_Title>.instance.OnTry_BuyNonConsumable("sr_buy_sidekick_5th_position", Callback_5thPos);
        }
    }


    public void Callback_5thPos(string result)
    {
        print("Callback _ 5thPos : " +result);

        // Only a result equal to the product id counts as success; any other string is just
        // printed.
        if (result == "sr_buy_sidekick_5th_position")
        {
            m_5thBought.SetActive(true);

            //데이터 정보 갱신
            csSingleton<CurrentData>.instance.Result_5thAdd();

            FindObjectOfType<csEnchant_PosManager>().On5th_Add_Done();
        }
    }

    public void Callback_6thPos(string result)
    {
        print("Callback _ 6thPos : " + result);

        // Mirrors Callback_5thPos for the 6th slot: marker, CurrentData update, then the manager
        // reveals the next child.
        if (result == "sr_buy_sidekick_6th_position")
        {
            m_6thBought.SetActive(true);

            csSingleton<CurrentData>.instance.Result_6thAdd();
            FindObjectOfType<csEnchant_PosManager>().On6th_Add_Done();
        }
    }
}
