/*
 * Spawns floating text popups for money events. A delivery creates one amount popup at the
 * delivery point, followed by one tip popup per extra follower. A negative score change creates a
 * fine popup at the player. Each popup comes from a prefab, gets its text and colour, and is
 * started with FloatUp.Float if that component is present.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;

public class MoneyPopup : Popup
{
    private Color32 blue = new Color32(0,255,250,255);
    private Color32 pink = new Color32(255,86,215,255);
    private Color32 purple = new Color32(103,78,255,255);
    private Color32 yellow = new Color32(255,237,0,255);
    private Color32 golden = new Color32(255,255,38,255);

    private Subscription<OrderDelivered> delivery_subscription;
    private Subscription<AlterScore> alterscore_subscription;

    [SerializeField] private GameObject moneyPopupPrefab;
    [SerializeField] private GameObject tipPopupPrefab;
    [SerializeField] private GameObject finePopupPrefab;
    /// <summary>
    /// Vertical offset above the delivery point where delivery and tip popups appear.
    /// </summary>
    [SerializeField] private float popupHeight;

    /// <summary>
    /// Holds the latest delivery popup; each delivery overwrites it.
    /// </summary>
    private GameObject popup;

    void Awake()
    {
        delivery_subscription =
            EventBus.Subscribe<OrderDelivered>(_OnDelivery);
        alterscore_subscription = 
            EventBus.Subscribe<AlterScore>(_OnAlterScore);
    }

    private void _OnDelivery(OrderDelivered e)
    {
        Order deliveredOrder = e.order.GetComponent<Order>();
        int playerIndex = e.player.GetComponent<PlayerInput>().playerIndex;
        // Follower count minus one, so a trail of 3 followers gives 2 tips; 1 follower gives 0,
        // and an empty trail gives -1, which the tip loop treats as none.
        int tipCount = e.player.GetComponentInChildren<Trail>().FollowersCount() - 1;
        DeliveryPoint deliveryPoint = deliveredOrder.GetDeliveryPoint();
        int amount = deliveredOrder.points;

        // The popup will spawn at the delivery point
        Vector3 spawnLoc = deliveryPoint.transform.position
            + new Vector3(0, popupHeight, 0);
        popup = Instantiate(moneyPopupPrefab, spawnLoc, Quaternion.identity);
        TMPro.TextMeshPro popupTMP = popup.GetComponent<TMPro.TextMeshPro>();

        // Stolen orders show twice the points in purple, e.g. 50 points reads "+$100"; child 1 is
        // moved up for special orders and hidden otherwise.
        if (deliveredOrder.stolen)
        {
            if (deliveredOrder.isSpecial)
            {
                popup.transform.GetChild(1).transform.localPosition = new Vector3(0f, 2.6f, 0f);
                popupTMP.color = purple;
                popupTMP.fontSize = 25;
                popupTMP.text = "+$" + (amount*2).ToString();
            }
            else
            {
                popup.transform.GetChild(1).gameObject.SetActive(false);
                popupTMP.color = purple;
                popupTMP.fontSize = 25;
                popupTMP.text = "+$" + (amount*2).ToString();
            }
        }
        else if (deliveredOrder.isSpecial)
        {
            // Non-stolen special orders hide child 0 and show the amount in yellow.
            popup.transform.GetChild(0).gameObject.SetActive(false);
            popupTMP.color = yellow;
            popupTMP.fontSize = 25;
            popupTMP.text = "+$" + amount.ToString();
        }
        else
        {
            popup.transform.GetChild(0).gameObject.SetActive(false);
            popup.transform.GetChild(1).gameObject.SetActive(false);
            // Only player indices 0 and 1 get a colour; other players keep the prefab's text
            // colour.
            if (playerIndex == 0)
            {
                popupTMP.color = blue;
            }
            else if (playerIndex == 1)
            {
                popupTMP.color = pink;
            }
            popupTMP.text = "+$" + amount.ToString();

        }

        FloatUp popupFloatUp = popup.GetComponent<FloatUp>();
        if (popupFloatUp) { popupFloatUp.Float(); }

        // The tip popups will spawn at the delivery point after a delay
        StartCoroutine(TipPopups(tipCount, spawnLoc, deliveredOrder.tipAmount));
    }

    private void _OnAlterScore(AlterScore e)
    {
        // Gains and zero changes show nothing; only deductions get a popup.
        if (e.amountAltered >= 0)
        {
            return;
        }
        // The popup will spawn at the player
        GameObject popup = Instantiate(finePopupPrefab,
                                       e.playerAltered.transform.position,
                                       Quaternion.identity);
        // Negates the amount for display, e.g. -30 becomes "-$30".
        popup.GetComponent<TMPro.TextMeshPro>().text =
            "-$" + (e.amountAltered*-1).ToString();

        FloatUp popupFloatUp = popup.GetComponent<FloatUp>();
        if (popupFloatUp) { popupFloatUp.Float(); }
    }

    // Spawns popups every 0.4 seconds
    private IEnumerator TipPopups(int tipCount, Vector3 spawnLoc, int tipAmount)
    {
        // The first tip popup appears 0.5 s after the delivery (0.1 s plus 0.4 s), then one
        // follows every 0.4 s, each showing the order's tipAmount.
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < tipCount; i++)
        {
            yield return new WaitForSeconds(0.4f);
            GameObject popup = Instantiate(tipPopupPrefab, spawnLoc, Quaternion.identity);
            popup.GetComponent<TMPro.TextMeshPro>().text =
            string.Format("+${0} TIP!", tipAmount);

            FloatUp popupFloatUp = popup.GetComponent<FloatUp>();
            if (popupFloatUp) { popupFloatUp.Float(); }
        }
        yield return null;
    }

}
