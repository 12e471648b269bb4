/*
 * Spins and scales one player's coin icon and refreshes its score text when that player's score
 * changes or they deliver an order. Each handler starts SpinAndIncrementCoin, which runs two
 * 0.4-second phases by raising flags that Update reads to interpolate rotation and scale. The text
 * is refreshed between the two phases. elapsedTime is shared by both phases and both coroutines
 * and is reset between phases, while spinning keeps a second spin from starting while one is
 * running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;

public class CoinSpinBehavior : MonoBehaviour
{
    [SerializeField]
    private int playerIndex;

    [SerializeField]
    private TextMeshProUGUI coinText;
    
    [SerializeField]
    private Vector3 regularScale = new Vector3(160f, 100f, 95f);
    
    [SerializeField]
    private Vector3 largeScale = new Vector3(180f, 100f, 110f);

    [SerializeField]
    private bool stayLarge;

    /// <summary>
    /// The first phase turns the coin from the first pose to the second, and the second phase turns
    /// it from the second pose to the third.
    /// </summary>
    private Quaternion firstRotation = new Quaternion(0.707110f, 0.000000f, 0.000000f, 0.707110f);
    private Quaternion secondRotation = new Quaternion(0.000000f, -0.707110f, 0.707110f, 0.000000f);
    private Quaternion thirdRotation = new Quaternion(-0.707110f, 0.000000f, 0.000000f, -0.707110f);

    private Subscription<AlterScore> scoreAlteredSubscription;
    private Subscription<OrderDelivered> orderDeliveredSubscription;

    private float elapsedTime = 0f;

    private bool runningFirstRotation = false;
    private bool runningSecondRotation = false;

    private bool spinning = false;

    void Start()
    {
        scoreAlteredSubscription = EventBus.Subscribe<AlterScore>(OnAlterScore);
        orderDeliveredSubscription = EventBus.Subscribe<OrderDelivered>(OnOrderDelivered);
    }

    void OnAlterScore(AlterScore e)
    {
        // The event's player is matched to this coin through its PlayerInput index, so events for
        // the other player are ignored.
        if (e.playerAltered.GetComponent<PlayerInput>().playerIndex == playerIndex)
        {
            StartCoroutine(SpinAndIncrementCoin());
        }
    }

    void OnOrderDelivered(OrderDelivered e)
    {
        if (e.player.GetComponent<PlayerInput>().playerIndex == playerIndex)
        {
            StartCoroutine(SpinAndIncrementCoin());
        }
    }

    public IEnumerator SpinAndIncrementCoin()
    {
        // For example, score events at t=0 and t=0.2 give a single spin: the second event only
        // refreshes the text at t=0.2, and the first refreshes it again at t=0.4.
        if (!spinning)
        {
            spinning = true;
            runningFirstRotation = true;
            yield return new WaitForSeconds(0.4f);
            runningFirstRotation = false;
            // The text changes at the midpoint, when the coin has reached the second pose and its
            // large scale.
            IncrementCoin();
            elapsedTime = 0f;
            runningSecondRotation = true;
            yield return new WaitForSeconds(0.4f);
            runningSecondRotation = false;
            elapsedTime = 0f;
            spinning = false;
        }
        else
        {
            IncrementCoin();
        }
    }
    /// <summary>
    /// The text comes from the static ScoreTracker totals, not from the event's amount, so it
    /// always shows the current total. A negative total shows as "0", and a playerIndex other than
    /// 0 or 1 leaves the text unchanged.
    /// </summary>
    void IncrementCoin()
    {
        if (playerIndex == 0)
        {
            coinText.text = ScoreTracker.scoreP1.ToString();
            if (ScoreTracker.scoreP1 < 0)
            {
                coinText.text = "0";
            }
        }
        else if (playerIndex == 1)
        {
            coinText.text = ScoreTracker.scoreP2.ToString();
            if (ScoreTracker.scoreP2 < 0)
            {
                coinText.text = "0";
            }
        }
    }

    void Update()
    {
        if (runningFirstRotation)
        {
            elapsedTime += Time.deltaTime;
            // Slerp clamps its fraction to 0..1, so a frame that overshoots 0.4 s lands exactly on
            // the end pose; for example, elapsedTime 0.42 gives 1.05, which clamps to 1.
            float completedPercentage = elapsedTime / 0.4f;
            transform.rotation = Quaternion.Slerp(firstRotation, secondRotation, completedPercentage);
            transform.localScale = Vector3.Slerp(regularScale, largeScale, completedPercentage);
        }
        else if (runningSecondRotation)
        {
            elapsedTime += Time.deltaTime;
            float completedPercentage = elapsedTime / 0.4f;
            transform.rotation = Quaternion.Slerp(secondRotation, thirdRotation, completedPercentage);
            // With stayLarge set, the coin keeps largeScale after the spin.
            if (!stayLarge)
            {
                transform.localScale = Vector3.Slerp(largeScale, regularScale, completedPercentage);
            }
        }
    }

    /// <summary>
    /// Shows the score times 1.1, truncated, without changing ScoreTracker; for example, 45 gives
    /// 49.5, shown as 49. It does not check spinning, and it clears elapsedTime first.
    /// </summary>
    public IEnumerator SpinAndIncrementRatingBonus()
    {
        elapsedTime = 0f;
        spinning = true;
        runningFirstRotation = true;
        yield return new WaitForSeconds(0.4f);
        runningFirstRotation = false;
        if (playerIndex == 0)
        {
            coinText.text = ((int) (ScoreTracker.scoreP1 * 1.1f)).ToString();
        }
        else if (playerIndex == 1)
        {
            coinText.text = ((int) (ScoreTracker.scoreP2 * 1.1f)).ToString();
        }
        elapsedTime = 0f;
        runningSecondRotation = true;
        yield return new WaitForSeconds(0.4f);
        runningSecondRotation = false;
        elapsedTime = 0f;
        spinning = false;
    }
}
