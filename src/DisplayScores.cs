/*
 * Fills the end-of-round screen from the two static scores: the title names the higher scorer, or
 * a tie, in that side's colour. The button layout depends on whether a next level follows the most
 * recent one.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DisplayScores : MonoBehaviour
{

    private Color32 blueLight = new Color32(0, 255, 250, 184);
    private Color32 pinkLight = new Color32(255, 128, 225, 184);
    private Color32 whiteLight = new Color32(255, 255, 255, 255);
    private Color32 blueTitle = new Color32(36, 135, 132, 255);
    private Color32 pinkTitle = new Color32(156, 80, 136, 255);
    private Color32 grayTitle = new Color32(110, 102, 137, 255);

    private string blueWinText = "BLUE WINS!";
    private string pinkWinText = "PINK WINS!";
    private string tieText = "TIE!";
    
    [SerializeField]
    private TextMeshProUGUI title;
    
    [SerializeField]
    private TextMeshProUGUI blueScore;
    
    [SerializeField]
    private TextMeshProUGUI pinkScore;

    [SerializeField]
    private Button nextLevelButton;
    [SerializeField]
    private Button retryButton;
    [SerializeField]
    private Button mainMenuButton;

    void Start()
    {
        SetScoreData(ScoreTracker.scoreP1, ScoreTracker.scoreP2);
    }

    public void SetScoreData(int scoreP1, int scoreP2)
    {
        // Player 1's total is blue and player 2's is pink; for example, 12 against 9 shows the
        // blue win text, and 7 against 7 shows TIE.
        if (scoreP1 > scoreP2)
        {
            title.color = blueTitle;
            title.text = blueWinText;
        }
        else if (scoreP1 < scoreP2)
        {
            title.color = pinkTitle;
            title.text = pinkWinText;
        }
        else
        {
            title.color = grayTitle;
            title.text = tieText;
        }

        // From level index MAX_LEVEL - 2 upward, the next-level button is hidden and the two
        // remaining buttons move up. Each layout stacks its buttons 110 units apart, starting at
        // y=50.
        if (LevelTracker.mostRecentLevel >= LevelTracker.MAX_LEVEL - 2)
        {
            nextLevelButton.gameObject.SetActive(false);
            retryButton.gameObject.transform.localPosition = new Vector3(0f, 50f, 0f);
            mainMenuButton.gameObject.transform.localPosition = new Vector3(0f, -60f, 0f);
        }
        else
        {
            nextLevelButton.gameObject.SetActive(true);
            nextLevelButton.gameObject.transform.localPosition = new Vector3(0f, 50f, 0f);
            retryButton.gameObject.transform.localPosition = new Vector3(0f, -60f, 0f);
            mainMenuButton.gameObject.transform.localPosition = new Vector3(0f, -170f, 0f);
        }
    }

}
