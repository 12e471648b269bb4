using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class AfterRoundTests
{
    [Fact]
    public void TheRoundEndsInRatingsTheWinnerAndReviews()
    {
        Game.Load("Level1", playtest: true, seconds: 4f);
        GameObject[] riders = Game.PlaytestRiders();
        var ratings = Game.Record<RatingUpdate>();
        Order order = Game.Collect(riders[0]);
        Game.Deliver(riders[0], order);
        Game.Place(riders[0], 40, 0);
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "TimesUp", 15f));
        Host.Frame();

        Assert.Equal(2, ratings.Count);
        Assert.InRange(ScoreTracker.ratingP1, 1f, 4.5f);
        Assert.Equal(0f, ScoreTracker.ratingP2);
        TextMeshProUGUI title = GameObject.Find("Title").GetComponent<TextMeshProUGUI>();
        Assert.Equal("BLUE WINS!", title.text);
        Assert.Equal((Color)new Color32(36, 135, 132, 255), title.color);

        List<Review> reviews = Object.FindObjectOfType<ReviewBank>().GetReviews(ScoreTracker.ratingP1);
        Assert.Equal(5, reviews.Count);
        Assert.All(reviews, r => Assert.InRange(r.stars, 1, 5));
    }

    [Fact]
    public void ATieAndTheButtonsFollowTheLevelPlayed()
    {
        Game.Load("Level1", seconds: 1f);
        Assert.True(Host.RunUntil(() => Game.ActiveScene == "TimesUp", 15f));
        Host.Frame();
        Assert.Equal("TIE!", GameObject.Find("Title").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(4, LevelTracker.mostRecentLevel);
        Assert.Equal(new Vector3(0, 50, 0), GameObject.Find("NextLevel").transform.localPosition);
        Assert.Equal(new Vector3(0, -60, 0), GameObject.Find("Retry").transform.localPosition);
        Assert.Equal(new Vector3(0, -170, 0), GameObject.Find("MainMenu").transform.localPosition);

        Host.LoadScene("Level2");
        Host.Frame();
        Host.LoadScene("TimesUp");
        Host.Frame();
        Assert.Null(GameObject.Find("NextLevel"));
        Assert.Equal(new Vector3(0, 50, 0), GameObject.Find("Retry").transform.localPosition);
        Assert.Equal(new Vector3(0, -60, 0), GameObject.Find("MainMenu").transform.localPosition);
    }

    [Fact]
    public void TheCoinSpinsInTheRatingBonus()
    {
        Game.Load("TimesUp");
        ScoreTracker.scoreP2 = 57;
        CoinSpinBehavior coin = GameObject.Find("Coin 1").GetComponent<CoinSpinBehavior>();
        Host.Frame();
        coin.StartCoroutine(coin.SpinAndIncrementRatingBonus());
        Host.Run(0.2f);
        Assert.NotEqual(new Quaternion(0.70711f, 0, 0, 0.70711f), coin.transform.rotation);
        Host.Run(0.3f);
        Assert.Equal("62", coin.GetComponentInChildren<TextMeshProUGUI>().text);
    }

    [Fact]
    public void ReviewsComeFromTheRatingsBandsAndPoolsRefill()
    {
        Game.Load("TimesUp");
        Host.Frame();
        ReviewBank bank = Object.FindObjectOfType<ReviewBank>();
        string Stars(float rating) => string.Join("", bank.GetReviews(rating).Select(r => r.stars).OrderByDescending(s => s));
        Assert.Equal("55555", Stars(4.76f));
        Assert.Equal("55544", Stars(4.75f));
        Assert.Equal("54444", Stars(4.5f));
        Assert.Equal("54443", Stars(4.25f));
        Assert.Equal("44433", Stars(4f));
        Assert.Equal("43333", Stars(3.5f));
        Assert.Equal("33222", Stars(3f));
        Assert.Equal("32222", Stars(2.5f));
        Assert.Equal("22111", Stars(2f));
        Assert.Equal("21111", Stars(1.5f));
        Assert.Equal("21111", Stars(0f));

        int before = ReviewBank.fiveStars.Count;
        bank.GetReviews(5f);
        Assert.Equal(before - 5, ReviewBank.fiveStars.Count);
        while (ReviewBank.fiveStars.Count >= 5) bank.GetReviews(5f);
        Assert.Equal(5, bank.GetReviews(5f).Select(r => r.reviewer + r.reviewText).Distinct().Count());
        Assert.Equal(Game.Static<List<Review>>(typeof(ReviewBank), "fiveStarBackup").Count - 5, ReviewBank.fiveStars.Count);
    }
}
