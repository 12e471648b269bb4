/*
 * Serves randomized customer reviews for a delivery rating. A static constructor fills five static
 * pools, one per star count. Start copies them once into static backups, guarded by a flag, so
 * every ReviewBank instance and every scene shares the same pools. GetReviews maps any non-NaN
 * rating to five reviews taken from nearby star pools, drawing each through AddReviewsFrom.
 * AddReviewsFrom removes what it draws, so a review does not repeat until its pool runs short and
 * is rebuilt from the backup. The collected reviews are then shuffled so the star mix arrives in
 * random order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReviewBank : MonoBehaviour
{
    /// <summary>
    /// These are draw pools keyed by star count. AddReviewsFrom removes each review it hands out
    /// and swaps in a fresh copy of the backup when a pool runs short. The fields are therefore
    /// reassigned at runtime, and a reference held elsewhere can go stale after a refill.
    /// </summary>
    public static List<Review> oneStars;
    public static List<Review> twoStars;
    public static List<Review> threeStars;
    public static List<Review> fourStars;
    public static List<Review> fiveStars;
    /// <summary>
    /// C# runs a static constructor once, before the type is first used, so the pools are filled
    /// before any instance exists. Each Review's star value matches the pool it is added to. The
    /// backups start empty and only Start fills them.
    /// </summary>
    static ReviewBank()
    {
        oneStars = new List<Review>();
        oneStars.Add(new Review(1, "Harry P", "you said it was... stolen? how does that even happen? so weak..."));
        oneStars.Add(new Review(1, "James D", "my food was ICE COLD. FRIGID!"));
        oneStars.Add(new Review(1, "Jody E", "THEY PUT RATS IN MY FOOD! THERE ARE RATS! they're out to get me..."));
        oneStars.Add(new Review(1, "Rick L", "food was fine. i just... didn't like your vibe."));
        oneStars.Add(new Review(1, "Larry G", "thought you could get away with reckless driving, huh? WRONG!"));
        oneStars.Add(new Review(1, "Rocco E", "one star."));
        oneStars.Add(new Review(1, "Bella C", "i remember you. you hit my sister with your scooter once."));
        oneStars.Add(new Review(1, "Gerald T", "my pizza reeks of exhaust fumes. unappetizing"));
        oneStars.Add(new Review(1, "Marigold M", "I think this was meant for my dad.... something just feels wrong now."));
        oneStars.Add(new Review(1, "Donna A", "Well, I never. You WILL be hearing from my lawyer. -Donna"));
        oneStars.Add(new Review(1, "Poppy A", "next time i'll just get it myself."));
        oneStars.Add(new Review(1, "Miles M", "Nah, imma do my own thing... this driver sucks."));
        oneStars.Add(new Review(1, "Evan H", "forgot the nuggets...now my baby has to go hungry! :("));
        oneStars.Add(new Review(1, "Westley P", "my food was a weird shade of green."));
        oneStars.Add(new Review(1, "Joe G", "i was watching you... bet you couldn't see me... you're a bad driver, btw"));
        oneStars.Add(new Review(1, "Aaron C", "five stars! (that's what i would say if you were good at your job)"));
        oneStars.Add(new Review(1, "Adam G", "The driver took the entire day to deliver my order..."));
        oneStars.Add(new Review(1, "Mel I", "my hamster could deliver better than you..."));
        oneStars.Add(new Review(1, "Herb G", "gross."));
        oneStars.Add(new Review(1, "Bekah G", "Soggy fries. Felt like eating sad rain."));
        oneStars.Add(new Review(1, "Now Homeless", "Found my house. Must've thought it was a drive thru."));
        oneStars.Add(new Review(1, "Lexi R", "Someone ate my food off my doorstep and left the bag."));
        twoStars = new List<Review>();
        twoStars.Add(new Review(2, "George W", "would it kill you to bring a side of ketchup? just once?"));
        twoStars.Add(new Review(2, "Alex The Conqueror", "suitable cuisine, my friend! but alas, a horse would be a nobler steed..."));
        twoStars.Add(new Review(2, "Sasha Z", "there was a hair in my food..."));
        twoStars.Add(new Review(2, "Parker H", "two stars. meh."));
        twoStars.Add(new Review(2, "Wendy T", "i think i aged fifty years just waiting for you. and waiting, and waiting..."));
        twoStars.Add(new Review(2, "Robin W", "Tasted ok... covered in feathers though?"));
        twoStars.Add(new Review(2, "Hannibal L", "i like my burgers like i like my people. rare."));
        twoStars.Add(new Review(2, "Patrick B", "pathetic rendition of swordfish meat loaf with onion marmalade"));
        twoStars.Add(new Review(2, "Raphael T", "Expected a hero in a half shell, got a snail instead."));
        twoStars.Add(new Review(2, "Emma B", "you could've at least brought it up the stairs..."));
        twoStars.Add(new Review(2, "Amanda I", "my soup was so wet... you didn't spit in it, did you?"));
        twoStars.Add(new Review(2, "Lexi R", "Thanks.... but I hate hot dogs"));
        twoStars.Add(new Review(2, "Kevin Z", "at least you... brought it? i guess?"));
        twoStars.Add(new Review(2, "Yannis A", "did i see you stealing from someone? that's pretty rude..."));
        twoStars.Add(new Review(2, "Rowley J", "don't call me... don't come by my house... oh wait, i ordered?"));
        twoStars.Add(new Review(2, "Ashley K", "You really didn't need to throw it at my head. :/"));
        twoStars.Add(new Review(2, "Archibald Q", "Turned a 10-minute drive into a mini-series."));
        twoStars.Add(new Review(2, "Karl Y", "Not sure if those scooters are street legal..."));


        threeStars = new List<Review>();
        threeStars.Add(new Review(3, "Marilyn B", "pretty sure i saw you hit a pedestrian. fast delivery though."));
        threeStars.Add(new Review(3, "Shane G", "i mean, if it gets here it gets here. and it got here."));
        threeStars.Add(new Review(3, "Errol S", "got the job done. thanks."));
        threeStars.Add(new Review(3, "Gene P", "i hate hot dogs. but it was my fault for ordering it, so... 3 stars?"));
        threeStars.Add(new Review(3, "Phillip P", "three stars."));
        threeStars.Add(new Review(3, "Beth A", "saw you from my window...  you sure you've ridden a scooter before?"));
        threeStars.Add(new Review(3, "Stella C", "i think i know you from somewhere..."));
        threeStars.Add(new Review(3, "Hank G", "W***#(#).#((# ssesfloo aa ffd225sdf3 ~!sd ==sdf (my cat's review)."));
        threeStars.Add(new Review(3, "Pacman", "01100111 01101000 01101111 01110011 01110100 01110011"));
        threeStars.Add(new Review(3, "Farley V", "i mean, you could've been a liiiitttllleeee faster..."));
        threeStars.Add(new Review(3, "Red C", "you did okay. i probably could've done better."));
        threeStars.Add(new Review(3, "Greg H", "was allergic to my food. could've given a man a warning..."));
        threeStars.Add(new Review(3, "Hannah G", "my order was a little lackluster. or... too lustrous? like, gold?"));
        threeStars.Add(new Review(3, "Umer C", "pretty sure my driver drank half my milkshake. other half slapped."));
        threeStars.Add(new Review(3, "Harold M", "Satisfactory."));
        threeStars.Add(new Review(3, "Mary-Ann O", "my food was cold and also hot. too medium. eugh."));
        threeStars.Add(new Review(3, "Jerry E", "delivery was adequate."));
        threeStars.Add(new Review(3, "Ollie S", "wish you hadn't hurled my food into my door, but whatever."));
        threeStars.Add(new Review(3, "Chase S", "I would do anything, and I mean anything, for the driver's hat."));
        threeStars.Add(new Review(3, "Maddy M", "Watched the driver hit a poor woman. Prognosis not good. Fast tho!"));
        threeStars.Add(new Review(3, "Howie M", "Could've been 5 stars, but I'm having a trash day. Share the wealth."));
        threeStars.Add(new Review(3, "Ellie M", "Was that chicken or a rubber duck?"));
        threeStars.Add(new Review(3, "Kendall W", "delivery was whatever. eh."));


        fourStars = new List<Review>();
        fourStars.Add(new Review(4, "Quinn F", "talk about speedy! my soup was still burning hot! kinda stung..."));
        fourStars.Add(new Review(4, "Eustace K", "fast. communicative. easy. good job."));
        fourStars.Add(new Review(4, "Pippa M", "four stars. thanks!"));
        fourStars.Add(new Review(4, "Biff", "..."));
        fourStars.Add(new Review(4, "Elvis P", "thank you verrah much"));
        fourStars.Add(new Review(4, "Donatello T", "Pizza tastes great with the sewer ambiance."));
        fourStars.Add(new Review(4, "Gary P", "great job! can't fault ya. well, maybe i can. but only one star."));
        fourStars.Add(new Review(4, "Brandon D", "you selling that scooter? i like it. nice color."));
        fourStars.Add(new Review(4, "Fiona F", "nice wheels!"));
        fourStars.Add(new Review(4, "Will R", "that was pretty good!"));
        fourStars.Add(new Review(4, "Ken L", "you're the first person i've seen in months... wanna hang?"));
        fourStars.Add(new Review(4, "Vera F", "pretty fast, thanks!"));
        fourStars.Add(new Review(4, "Belle Y", "loved your enthusiasm! pretty sure you shattered my window!"));
        fourStars.Add(new Review(4, "Cindy R", "Driver taste-tested my fries. Should I be flattered?"));
        fourStars.Add(new Review(4, "Hun Ger E", "Driver's scooter was covered in dents... I wonder what happened..."));
        fourStars.Add(new Review(4, "Jimmy J", "I didn't order a XXXXXL Redbull can but I'm not complaining."));
        fourStars.Add(new Review(4, "Al G", "I have the same hat! Nice!"));
        fourStars.Add(new Review(4, "Kenny A", "You're good at delivering or something. I guess."));
        fourStars.Add(new Review(4, "Owen T", "You ever thought about scooter racing as a career? You should."));
        fourStars.Add(new Review(4, "Peter P", "delivery so fast i think my food has a motion blur. awesome."));
        fourStars.Add(new Review(4, "Johnny P", "nice job!"));



        fiveStars = new List<Review>();
        fiveStars.Add(new Review(5, "Judy A", "driver said they took it from someone just to get to me faster. SWOON!"));
        fiveStars.Add(new Review(5, "Pete Y", "food came flying through my window and landed right in my lap! nice!"));
        fiveStars.Add(new Review(5, "Bandit Billy", "i approve of theft."));
        fiveStars.Add(new Review(5, "Sarah S", "five stars!!!"));
        fiveStars.Add(new Review(5, "Lynn Y", "WOW! are you an astronaut? 'cause that scooter's a rocketship!"));
        fiveStars.Add(new Review(5, "Count Vlad", "the food smelled great... as did you... so alive... delicious... "));
        fiveStars.Add(new Review(5, "Midas M", "Shiny! Just how I like it."));
        fiveStars.Add(new Review(5, "Hannibal L", "i like my burgers like i like my people. rare."));
        fiveStars.Add(new Review(5, "Santa C", "milk was cold and cookies were warm!"));
        fiveStars.Add(new Review(5, "Glass J", "Merci beaucoup, j'adore mes baguettes"));
        fiveStars.Add(new Review(5, "Joey C", "I think I could have had about 70 more but the one was good"));
        fiveStars.Add(new Review(5, "Mikey T", "Cowabunga!"));
        fiveStars.Add(new Review(5, "Leonardo T", "Delivery as fast as a ninja."));
        fiveStars.Add(new Review(5, "Colin O", "ONE, TWO, THREE, FOUR, FIVE, COUNT 'EM, FIVE STARS!"));
        fiveStars.Add(new Review(5, "Miranda G", "my cat and i LOVED the salmon!"));
        fiveStars.Add(new Review(5, "Walter C", "I like fire trucks and moster trucks. walter"));
        fiveStars.Add(new Review(5, "Donna J", "i'm going to write a love ballad about this burger. fantastic!"));
        fiveStars.Add(new Review(5, "Anne K", "you're like an artist on the asphalt... amazing..."));
        fiveStars.Add(new Review(5, "Westley P", "your scooter burnouts are just dazzling."));
        fiveStars.Add(new Review(5, "Henry T", "didn't see you violate any traffic laws!! zero!! no- negative zero!!"));
        fiveStars.Add(new Review(5, "Jenn R", "my word! my food was practically sparkling!"));
        fiveStars.Add(new Review(5, "Frank G", "Pizza came with a joke. Cheesy but appreciated"));
        fiveStars.Add(new Review(5, "Bob H", "Speedy delivery guy. Food appeared, he vanished"));
        fiveStars.Add(new Review(5, "Manny K", "Great pizza! Even the box tasted good!"));
        fiveStars.Add(new Review(5, "Bill D", "i love joe's landscaping! my lawn looks great! wait, is this- ah, whatever."));
        fiveStars.Add(new Review(5, "Wes J", "the way you drive... gorgeous... like a swan... if they rode scooters..."));
        fiveStars.Add(new Review(5, "Ella F", "really liked your hat. a lot. say, are you, uh, pretty attached to it, or..."));

        // These stay empty until Start copies the pools into them. The refill in AddReviewsFrom
        // copies from these lists, so it relies on Start having run first.
        oneStarBackup = new List<Review>();
        twoStarBackup = new List<Review>();
        threeStarBackup = new List<Review>();
        fourStarBackup = new List<Review>();
        fiveStarBackup = new List<Review>();
        haveMadeBackups = false;

    }

    /// <summary>
    /// Takes a copy of the full pools the first time any ReviewBank starts. The static flag stops
    /// later instances, such as one in a reloaded scene, from copying pools that have already been
    /// drawn down.
    /// </summary>
    void Start()
    {
        if (!haveMadeBackups) {
            // The List copy constructor puts the same Review references into a new list, so later
            // RemoveAt calls on the pools leave the backups whole.
            oneStarBackup = new List<Review>(oneStars);
            twoStarBackup = new List<Review>(twoStars);
            threeStarBackup = new List<Review>(threeStars);
            fourStarBackup = new List<Review>(fourStars);
            fiveStarBackup = new List<Review>(fiveStars);

            haveMadeBackups = true;
        }
    }

    private static List<Review> oneStarBackup;
    private static List<Review> twoStarBackup;
    private static List<Review> threeStarBackup;
    private static List<Review> fourStarBackup;
    private static List<Review> fiveStarBackup;
    /// <summary>
    /// Because it is static, this stays true across scene loads for the rest of the run.
    /// </summary>
    private static bool haveMadeBackups;
    /// <summary>
    /// Picks how many reviews to take from each star pool by rating band, then shuffles the result.
    /// Every band uses a strict greater-than on its lower edge, so a boundary value falls into the
    /// band below. Every band draws five reviews in total. For example, 4.6 yields three five-star
    /// and two four-star reviews, and exactly 4.75 lands in that same band rather than the
    /// all-five-star one. A NaN rating fails every comparison, including the final &lt;= 1.5, so it
    /// returns an empty list.
    /// </summary>
    public List<Review> GetReviews(float rating)
    {

        List<Review> possibleReviews = new List<Review>();

        if (rating > 2.5f)
        {
            // Only ratings above 4.75 get an all-five-star set.
            if (rating > 4.75f)
            {
                AddReviewsFrom(5, 5, possibleReviews);
            }
            else if (rating > 4.5f)
            {
                AddReviewsFrom(5, 3, possibleReviews);
                AddReviewsFrom(4, 2, possibleReviews);
            }
            else if (rating > 4.25f)
            {
                // Covers (4.25, 4.5]: four four-star reviews plus one five-star review.
                AddReviewsFrom(4, 4, possibleReviews);
                AddReviewsFrom(5, 1, possibleReviews);
            }
            else if (rating > 4.0f)
            {
                // Covers (4.0, 4.25]: the only band that draws from three pools.
                AddReviewsFrom(4, 3, possibleReviews);
                AddReviewsFrom(5, 1, possibleReviews);
                AddReviewsFrom(3, 1, possibleReviews);
            }
            else if (rating > 3.5f)
            {
                // Covers (3.5, 4.0]: three four-star and two three-star reviews.
                AddReviewsFrom(4, 3, possibleReviews);
                AddReviewsFrom(3, 2, possibleReviews);
            }
            else if (rating > 3.0f)
            {
                // Covers (3.0, 3.5]: four three-star reviews and one four-star review.
                AddReviewsFrom(3, 4, possibleReviews);
                AddReviewsFrom(4, 1, possibleReviews);
            }
            else
            {
                // Covers (2.5, 3.0] and leans low: three two-star and two three-star reviews.
                AddReviewsFrom(2, 3, possibleReviews);
                AddReviewsFrom(3, 2, possibleReviews);
            }
        } else if (rating > 1.5f)
        {
            // Covers (2.0, 2.5]. A rating of exactly 2.5 lands here because the outer test is
            // strict.
            if (rating > 2.0f)
            {
                AddReviewsFrom(2, 4, possibleReviews);
                AddReviewsFrom(3, 1, possibleReviews);
            } else
            {
                // Covers (1.5, 2.0]: three one-star and two two-star reviews.
                AddReviewsFrom(1, 3, possibleReviews);
                AddReviewsFrom(2, 2, possibleReviews);
            }
        } else if (rating <= 1.5f)
        {
            // Takes everything at or below 1.5, including zero and negative ratings.
            AddReviewsFrom(1, 4, possibleReviews);
            AddReviewsFrom(2, 1, possibleReviews);
        }

        // Scramble the orders
        for (int i = possibleReviews.Count; i > 1; i--)
        {
            // Each pass picks one of the first i entries, which are still unshuffled, and moves it
            // to the end, so the tail fills with random picks. Random.Range with int arguments
            // excludes the max, so index stays below i. With five reviews the passes use i = 5, 4,
            // 3, 2, and the one entry left stays at index 0. Without this step the reviews would
            // come out grouped by star count, in the order AddReviewsFrom was called.
            int index = Random.Range(0, i);
            Review temp = possibleReviews[index];
            possibleReviews.RemoveAt(index);
            possibleReviews.Add(temp);
        }

        return possibleReviews;
    }

    /// <summary>
    /// Moves numReviews randomly chosen reviews from the static pool for rank into reviewList. The
    /// five cases differ only in which pool they touch, and a rank outside 1 to 5 adds nothing.
    /// </summary>
    private void AddReviewsFrom(int rank, int numReviews, List<Review> reviewList)
    {
        switch (rank) {
            case 1:
                // A refill happens only when the pool cannot supply the whole request. For
                // example, a pool with 2 left and a request of 3 is replaced by a full copy of its
                // backup, and the 2 leftovers are dropped with the old list. A request equal to
                // the remaining count empties the pool without refilling.
                if (numReviews > oneStars.Count)
                {
                    oneStars = new List<Review>(oneStarBackup);
                }
                for (int i = 0; i < numReviews; i++)
                {
                    // This draws without replacement. The RemoveAt below keeps a review from being
                    // handed out twice before the next refill, across calls and across instances,
                    // since the pool is static.
                    int indexToAdd = Random.Range(0, oneStars.Count);
                    reviewList.Add(oneStars[indexToAdd]);
                    oneStars.RemoveAt(indexToAdd);
                }
                break;
            case 2:
                if (numReviews > twoStars.Count)
                {
                    twoStars = new List<Review>(twoStarBackup);
                }
                for (int i = 0; i < numReviews; i++)
                {
                    int indexToAdd = Random.Range(0, twoStars.Count);
                    reviewList.Add(twoStars[indexToAdd]);
                    twoStars.RemoveAt(indexToAdd);
                }
                break;
            case 3:
                if (numReviews > threeStars.Count)
                {
                    threeStars = new List<Review>(threeStarBackup);
                }
                for (int i = 0; i < numReviews; i++)
                {
                    int indexToAdd = Random.Range(0, threeStars.Count);
                    reviewList.Add(threeStars[indexToAdd]);
                    threeStars.RemoveAt(indexToAdd);
                }
                break;
            case 4:
                if (numReviews > fourStars.Count)
                {
                    fourStars = new List<Review>(fourStarBackup);
                }
                for (int i = 0; i < numReviews; i++)
                {
                    int indexToAdd = Random.Range(0, fourStars.Count);
                    reviewList.Add(fourStars[indexToAdd]);
                    fourStars.RemoveAt(indexToAdd);
                }
                break;
            case 5:
                if (numReviews > fiveStars.Count)
                {
                    fiveStars = new List<Review>(fiveStarBackup);
                }
                for (int i = 0; i < numReviews; i++)
                {
                    int indexToAdd = Random.Range(0, fiveStars.Count);
                    reviewList.Add(fiveStars[indexToAdd]);
                    fiveStars.RemoveAt(indexToAdd);
                }
                break;
        }
    }
}

/// <summary>
/// Plain data record for one review. The stars value is stored as given and is not checked against
/// the pool it sits in.
/// </summary>
public class Review
{
    public int stars;
    public string reviewer;
    public string reviewText;

    public Review(int _stars, string _reviewer, string _reviewText)
    {
        stars = _stars;
        reviewer = _reviewer;
        reviewText = _reviewText;
    }
}
