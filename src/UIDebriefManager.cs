/*
 * Runs the end-of-battle debrief. Start reads the run's results from Globals, records this level's
 * score, adds each bonus into total, posts that total and hides every result line. Update then
 * reveals the lines one stage at a time, counting each shown value up from zero through addCtr,
 * and ends with a grade band and a random nickname. The public quickShow jumps straight to the
 * final screen and sets quickshow so Update stops animating. Both paths report achievements and
 * events through gps; the per-stage counters and shownick tell quickShow which of those calls the
 * animation has already made.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebriefManager : MonoBehaviour
{
    /// <summary>
    /// Seconds ctr must pass before a stage starts counting. Because ctr is reset to zero whenever
    /// a stage ends, it is also the pause between one line and the next.
    /// </summary>
    private const float CTR = 0.5f;
    /// <summary>
    /// Set once by quickShow. From then on Update returns at once, and quickShow ignores any later
    /// call.
    /// </summary>
    private bool quickshow;

    public Text txt_score;
    public Text txt_victory;
    public Text txt_time;
    public Text nr_london;
    public Text txt_london;
    public Text lbl_accuracy;
    public Text txt_accuracy;
    public Text nr_cr32;
    public Text txt_cr32;
    public Text nr_zep;
    public Text txt_zep;
    public Text nr_xb35;
    public Text txt_xb35;
    public Text txt_total;
    public Text txt_grade;
    public Text txt_nick;
    public Text lbl_score;
    public Text lbl_victory;
    public Text lbl_time;
    public Text lbl_london;
    public Text lbl_cr32;
    public Text lbl_zep;
    public Text lbl_xb35;
    public Text lbl_total;
    public Text lbl_grade;
    public Text lbl_nick;
    public Text lbl_pts1;
    public Text lbl_pts2;
    public Text lbl_pts3;
    public Text lbl_pts4;
    public Text lbl_pts5;
    public Text lbl_pts6;
    public Text lbl_pts7;
    public Text lbl_pts8;
    public Text lbl_pts9;
    public Text lbl_hit;
    public Text txt_gradeletter;

    public Text lbl_calculating;

    /// <summary>
    /// Start makes only one of win and lose active, chosen by g.victory.
    /// </summary>
    public GameObject win;
    public GameObject lose;

    /// <summary>
    /// Final values computed once in Start. total is the sum of score and every bonus below, and it
    /// is the value posted and graded.
    /// </summary>
    private int total;
    private int score;
    private int victorybonus;
    private int bonustime;
    private int londonbonus;
    private int acbonus;
    private int hit;
    private int shot;
    private int cr32downbonus;
    private int zepdownbonus;
    private int xb35downbonus;
    /// <summary>
    /// Raw kill counts shown beside the bonus lines. The zep and xb35 bonuses also count engines
    /// and guns, which these counts do not include.
    /// </summary>
    private int cr32down;
    private int zepdown;
    private int xb35down;

    /// <summary>
    /// Display counters, one per line, each climbing from 0 toward its target. A stage is finished
    /// once its counter exceeds the target, and quickShow tests some of them for zero to learn
    /// whether a stage has begun.
    /// </summary>
    private int ctrtotal;
    private int ctrscore;
    private int ctrvictorybonus;
    private int ctrbonustime;
    private int ctrlondonbonus;
    private int ctracbonus;
    private int ctrcr32downbonus;
    private int ctrzepdownbonus;
    private int ctrxb35downbonus;

    /// <summary>
    /// Time accumulated in the current stage, compared against CTR.
    /// </summary>
    private float ctr;
    /// <summary>
    /// Time spent after the total has finished counting. The grade appears once it passes 1 second
    /// and the nickname once it passes 2 seconds.
    /// </summary>
    private float ctrnick;
    private bool showgrade;
    private bool shownick;
    /// <summary>
    /// True once the current stage has revealed its labels. It is cleared when a stage ends, so the
    /// next stage runs its reveal on its first tick.
    /// </summary>
    private bool textactivated;

    /// <summary>
    /// Receives every incrementEvent, doAchievementAndEvent and postScore call made by the debrief.
    /// </summary>
    private GooglePlayServicesManagement gps;
    private Globals g;
    /// <summary>
    /// Truncated hit percentage, kept for the accuracy achievement tiers. It stays 0 when no shots
    /// were fired.
    /// </summary>
    private int accuracypercentage;
    private int londonsaved;


    /// <summary>
    /// Flat list of pairs: each even index holds a nickname and the next odd index its description.
    /// Only even entries are ever displayed, so entries must be added two at a time to keep the
    /// pairing intact.
    /// </summary>
    string[] nicknames = { "Awful Terrible 6","North American Harvard trainer",
		 "Banana Jet","Blackburn Buccaneer",
		 "Beer Barrel", "Brewster Buffalo",
		 "Belinda","Barrage balloon",
		 "Biff","Bristol F.2 Fighter",
		 "Blenburger","Bristol Blenheim",
		 "Bloody Pariliser","Handley Page O/90/400",
		 "Boeing Queen","Boeing Flying Fortress",
		 "Brick","Blackburn Buccaneer",
		 "Brisfit","Bristol Fighter (1918 -1932)",
		 "Bug Smasher","Beechcraft Expediter",
		 "Champagne Glass","Handley Page Halifax",
		 "Crab","Avro 504",
		 "Daffy","Boulton Paul Defiant",
		 "Dragmaster","Javelin",
		 "Double Ugly","F4 Phantom",
		 "Egg whisk","any Autogyro",
		 "Faithful Annie","Avro Anson",
		 "Fat Albert","Lockheed C-130 Hercules Transport",
		 "Flying Banana","Chinook Transport",
		 "Flying Barn Door","Armstrong Whitworth Whitley",
		 "Flying Christmas tree","F111",
		 "Flying Coffin","Lockheed Starfighter(a plane renowned for the number of times it crashed)",
		 "Flying Carrot","Westland Lysander",
		 "Flying Flat Iron","Javelin",
		 "Flying Fuel Leak","English Electric Lightning",
		 "Flying Pencil","Dornier bomber",
		 "Flying Shoebox","Short Skyvan",
		 "Flying Suitcase","Handley Page Hampden",
		 "Flying Tin Opener","Typhoon or Hurricane, in anti tank role",
		 "Fork tailed Devil","Lockheed Lightning ( a translation from the enemy)",
		 "Frightening","English Electric Lightning",
		 "Fritz","Messerschmit 109F",
		 "Frog","Martin Mariner seaplane",
		 "Ginny","Vickers Virginia",
		 "Gooney Bird","C47 Dakota",
		 "Gossage","A Barrage balloon (after the head of the balloon corps)",
		 "Harry Tate","RE 8WWI",
		 "Helibag","Handley Page Halifax",
		 "Helldiver","Curtiss Tomahawk",
		 "Hurryback","Hawker Hurricane",
		 "Jug","P-47 Thunderbolt",
		 "Jump Jet", "BAE Harrier II",
		 "Junkstream", "Scottish Aviation Jetstream trainer",
		 "Lead Sled", "Super Sabre",
		 "Lizzie", "Westland Lysander",
		 "Meatbox", "Gloucester Meteor",
		 "Mossie", "De Havilland Mosquito",
		 "Mother Riley's Cardboard Aeroplane", "the MRCA Multi Role Combat Aircraft. An expensive government project that never became operational.",
		 "Rhino", "F4 Phantom",
		 "Scooter", "Skyhawk",
		 "Shagbat", "Supermarine Walrus air sea rescue amphibian",
		 "Shar", "carrier borne Hawker Siddley Harrier",
		 "Silver Sausage", "Barrage balloon",
		 "Snake", "Lockheed Neptune",
		 "Snarlgasher", "RCAF trainer",
		 "Spamcan", "North American Mustang",
		 "Steaming pigeon", "Supermarine Walrus",
		 "Stringbag", "Fairey Swordfish",
		 "Tiffy", "Hawker Typhoon (a name not liked by all)",
		 "Timmy", "Lockheed Tristar transport",
		 "Tincan", "Tucano trainer",
		 "Tin Mossie", "Vickers 432 (high altitude fighter only one built)",
		 "Tin Triangle", "Avro Vulcan",
		 "Tommy", "Tristar (freight version)",
		 "Tonka", "Panavia Tornado",
		 "Toom", "McDonnell Douglas F-4_Phantom II",
		 "Torbeau", "Beaufighter TFX torpedo plane",
		 "Tripehound", "Sopwith Triplane (1918 only)",
		 "Tse-Tse", "Mosquito FB Mk XVIII",
		 "Turkey", "F14 Tomcat",
		 "Tweet", "T37",
		 "Ugly", "Apache gunship",
		 "Vicky 10", "VC10",
		 "Warthog", "A10Thunderbolt"};


	/// <summary>
	/// Every displayed value is computed here exactly once; Update and quickShow only display them,
	/// so any change to the scoring belongs in this method.
	/// </summary>
	void Start()
    {
        quickshow = false;
        MusicManagement.Instance.playNewTomorrow();
        g = Globals.Instance;
        gps = GooglePlayServicesManagement.Instance;
        total = 0;

        // Exactly one of the two result panels is shown, and it stays that way for the whole
        // debrief.
        if (g.victory)
        {
            win.SetActive(true);
            lose.SetActive(false);
        }
        else
        {
            win.SetActive(false);
            lose.SetActive(true);
        }

        // Here diehard needs both the unlock flag and the mode flag, whereas the later achievement
        // calls test diehardmode alone. The event reported depends on win or loss crossed with
        // this flag.
        bool diehard = (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode);
        if (g.victory)
        {
            if (diehard)
            {
                gps.incrementEvent("CgkIpMrLtsMbEAIQtwE");
            }
            else
            {
                gps.incrementEvent("CgkIpMrLtsMbEAIQtgE");
            }
        }
        else
        {
            if (diehard)
            {
                gps.incrementEvent("CgkIpMrLtsMbEAIQwwE");
            }
            else
            {
                gps.incrementEvent("CgkIpMrLtsMbEAIQwgE");
            }
        }

        // The run's score is saved for this level first. score is then replaced by
        // getLevelScoresTotal, so the score line and total use that returned value rather than
        // this run's own score.
        score = g.playerscore;
        g.saveLevelScore(Globals.Instance.LEVEL_6_MAINBATTLE, score, g.victory);
        score = g.getLevelScoresTotal();
        total += score;

        // A win, or a loss after more than 600 seconds, earns the full 6000. A shorter loss earns
        // 10 per whole second: a loss at 45.7 s gives (int)45.7 * 10 = 450.
        bonustime = 6000;
        if (g.playtime > 600 || g.victory)
        {
            bonustime = 6000;
        }
        else
        {
            bonustime = (int)g.playtime * 10;
        }
        total += bonustime;

        // The 20000 start value is replaced in both branches below. A defeat zeroes both bonuses
        // and relabels the victory line. A win gives 25000, plus 200 per point of londonlife: 80
        // gives 16000 and shows "80%".
        londonbonus = 20000;
        londonsaved = g.londonlife;
        victorybonus = 0;
        if (!g.victory)
        {
            londonbonus = 0;
            lbl_victory.text = "DEFEAT";
        }
        else
        {
            victorybonus = 25000;
            londonbonus = 200 * londonsaved;
            nr_london.text = londonsaved.ToString() + "%";
        }
        total += londonbonus;
        total += victorybonus;

        hit = g.bulletshit;
        shot = g.bulletsshot;
        accuracypercentage = 0;
        // Checking shot first avoids dividing by zero. With no shots the bonus is 0 and the
        // accuracy label keeps whatever text it already had.
        if (shot != 0)
        {
            // The percentage is truncated, not rounded: 37 hits from 120 shots is 30.83, giving 30
            // and a bonus of 30 * 250 = 7500. PadLeft turns a single digit into two, so 5 shows as
            // "05".
            int perc = (int)(((float)hit / (float)shot) * 100);
            lbl_accuracy.text = perc.ToString().PadLeft(2, '0') + "% ACCURACY BONUS";
            acbonus = perc * 250;
            accuracypercentage = perc;
        }
        else
        {
            acbonus = 0;
        }
        total += acbonus;

        // Each cr32 kill is worth a flat 250; only kills count for this line.
        cr32down = g.cr32down;
        cr32downbonus = g.cr32down * 250;
        total += cr32downbonus;

        // Partial damage also scores. With zepdown 2, zepenginedown 3 and zepgundown 4 the bonus
        // is 500 + 450 + 200 = 1150. The xb35 line below uses the same weights.
        zepdownbonus = g.zepdown * 250 + g.zepenginedown * 150 + g.zepgundown * 50;
        zepdown = g.zepdown;
        total += zepdownbonus;

        xb35downbonus = g.xb35down * 250 + g.xb35enginedown * 150 + g.xb35gundown * 50;
        xb35down = g.xb35down;
        total += xb35downbonus;

        // Every line starts hidden, and Update reveals them in turn. textactivated starts false so
        // the first stage runs its reveal.
        txt_grade.text = string.Empty;
        txt_nick.text = string.Empty;
        ctr = 0;
        hideText();
        textactivated = false;

        // Posted once, with the full total, before any animation runs.
        GooglePlayServicesManagement.Instance.postScore(total);

    }

    /// <summary>
    /// A chain of else-if stages, one per line, in display order: score, victory, time, London,
    /// accuracy, cr32, zep, xb35, total, then grade and nickname. A stage stays active while its
    /// counter is at or below its target, so even a zero target runs one tick and its line is
    /// revealed. Each tick displays the counter before advancing it, so the exact target is shown
    /// before the stage ends.
    /// </summary>
    void Update()
    {
        if (quickshow)
            return;
        // ctr keeps growing during a stage, so once it passes CTR every frame advances the
        // counter. It is reset only when a stage ends.
        ctr += Time.deltaTime;
        if (ctrscore <= score)
        {
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    textactivated = true;
                    // The first stage replaces the placeholder text with a skip hint. The time
                    // stage hides that hint again.
                    lbl_calculating.text = "TAP TO SKIP";
                    lbl_score.gameObject.SetActive(true);
                    txt_score.gameObject.SetActive(true);
                    lbl_pts1.gameObject.SetActive(true);
                }
                txt_score.text = ctrscore.ToString();
                ctrscore = addCtr(ctrscore, score);
                // When the counter passes the target, resetting ctr makes the next stage wait CTR
                // seconds, and clearing textactivated lets that stage run its reveal.
                if (ctrscore > score)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctrvictorybonus <= victorybonus)
        {
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    lbl_victory.gameObject.SetActive(true);
                    txt_victory.gameObject.SetActive(true);
                    lbl_pts2.gameObject.SetActive(true);
                }
                txt_victory.text = ctrvictorybonus.ToString();
                ctrvictorybonus = addCtr(ctrvictorybonus, victorybonus);
                if (ctrvictorybonus > victorybonus)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctrbonustime <= bonustime)
        {
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    textactivated = true;
                    lbl_time.gameObject.SetActive(true);
                    txt_time.gameObject.SetActive(true);
                    lbl_pts3.gameObject.SetActive(true);
                    lbl_calculating.gameObject.SetActive(false);


                    // These calls sit inside the reveal, so they run once, on this stage's first
                    // tick. quickShow repeats them only while ctrbonustime is still 0.
                    if ((g.victory)&&(Globals.Instance.playtime < 900))
                    {
                        if (Globals.Instance.diehardmode)
                        {
                            gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXQ", "CgkIpMrLtsMbEAIQhgE");
                        }
                        else
                        {
                            gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQPg", "CgkIpMrLtsMbEAIQhQE");
                        }
                    }
                }
                txt_time.text = ctrbonustime.ToString();
                ctrbonustime = addCtr(ctrbonustime, bonustime);
                if (ctrbonustime > bonustime)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctrlondonbonus <= londonbonus)
        {
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    textactivated = true;
                    lbl_london.gameObject.SetActive(true);
                    nr_london.gameObject.SetActive(true);
                    txt_london.gameObject.SetActive(true);
                    lbl_pts4.gameObject.SetActive(true);
                    // Needs both a win and a londonsaved value of at least 75.
                    if ((g.victory)&&(londonsaved >= 75))
                    {
                        if (Globals.Instance.diehardmode)
                        {
                            gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXA", "CgkIpMrLtsMbEAIQhAE");
                        }
                        else
                        {
                            gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQPQ", "CgkIpMrLtsMbEAIQgwE");
                        }
                    }
                }
                txt_london.text = ctrlondonbonus.ToString();
                ctrlondonbonus = addCtr(ctrlondonbonus, londonbonus);
                if (ctrlondonbonus > londonbonus)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctracbonus <= acbonus)
        {
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    textactivated = true;
                    lbl_accuracy.gameObject.SetActive(true);
                    txt_accuracy.gameObject.SetActive(true);
                    lbl_hit.gameObject.SetActive(true);
                    lbl_hit.text = hit.ToString() + "/" + shot.ToString();
                    lbl_pts5.gameObject.SetActive(true);
                    // Needs more than 100 shots. The 70 and 60 tiers exclude each other, but the
                    // 50 tier is tested on its own. So 75% reports two achievements, the 70 one
                    // and the 50 one, while 65% reports the 60 and 50 ones.
                    if (shot > 100)
                    {
                        if (accuracypercentage >= 70)
                        {
                            if (Globals.Instance.diehardmode)
                            {
                                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQYA", "CgkIpMrLtsMbEAIQjAE");
                            }
                            else
                            {
                                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQQ", "CgkIpMrLtsMbEAIQiwE");
                            }
                        }
                        else if (accuracypercentage >= 60)
                        {
                            if (Globals.Instance.diehardmode)
                            {
                                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXw", "CgkIpMrLtsMbEAIQigE");
                            }
                            else
                            {
                                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQA", "CgkIpMrLtsMbEAIQiQE");
                            }
                        }

                        if (accuracypercentage >= 50)
                        {
                            if (Globals.Instance.diehardmode)
                            {
                                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXg", "CgkIpMrLtsMbEAIQiAE");
                            }
                            else
                            {
                                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQPw", "CgkIpMrLtsMbEAIQhwE");
                            }
                        }


                    }
                }
                txt_accuracy.text = ctracbonus.ToString();
                ctracbonus = addCtr(ctracbonus, acbonus);
                if (ctracbonus > acbonus)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctrcr32downbonus <= cr32downbonus)
        {
            // The kill stages also fill in the count beside the bonus when they reveal their line.
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    lbl_cr32.gameObject.SetActive(true);
                    nr_cr32.gameObject.SetActive(true);
                    nr_cr32.text = cr32down.ToString();
                    txt_cr32.gameObject.SetActive(true);
                    lbl_pts6.gameObject.SetActive(true);
                }
                txt_cr32.text = ctrcr32downbonus.ToString();
                ctrcr32downbonus = addCtr(ctrcr32downbonus, cr32downbonus);
                if (ctrcr32downbonus > cr32downbonus)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctrzepdownbonus <= zepdownbonus)
        {
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    lbl_zep.gameObject.SetActive(true);
                    nr_zep.gameObject.SetActive(true);
                    nr_zep.text = zepdown.ToString();
                    txt_zep.gameObject.SetActive(true);
                    lbl_pts7.gameObject.SetActive(true);
                }
                txt_zep.text = ctrzepdownbonus.ToString();
                ctrzepdownbonus = addCtr(ctrzepdownbonus, zepdownbonus);
                if (ctrzepdownbonus > zepdownbonus)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctrxb35downbonus <= xb35downbonus)
        {
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    lbl_xb35.gameObject.SetActive(true);
                    nr_xb35.gameObject.SetActive(true);
                    nr_xb35.text = xb35down.ToString();
                    txt_xb35.gameObject.SetActive(true);
                    lbl_pts8.gameObject.SetActive(true);
                }
                txt_xb35.text = ctrxb35downbonus.ToString();
                ctrxb35downbonus = addCtr(ctrxb35downbonus, xb35downbonus);
                if (ctrxb35downbonus > xb35downbonus)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else if (ctrtotal <= total)
        {
            // The total counts up last, after every component line has finished.
            if (ctr > CTR)
            {
                if (!textactivated)
                {
                    lbl_total.gameObject.SetActive(true);
                    txt_total.gameObject.SetActive(true);
                    lbl_pts9.gameObject.SetActive(true);
                }
                txt_total.text = ctrtotal.ToString();
                ctrtotal = addCtr(ctrtotal, total);
                if (ctrtotal > total)
                {
                    ctr = 0;
                    textactivated = false;
                }
            }
        }
        else
        {
            // Keeping ctr at zero leaves the earlier stages untouched; ctrnick alone times this
            // phase. Only one branch runs per call, so the grade and the nickname appear on
            // different frames.
            ctr = 0;
            ctrnick += Time.deltaTime;
            if (ctrnick > 1 && !showgrade)
            {
                lbl_grade.gameObject.SetActive(true);
                txt_grade.gameObject.SetActive(true);
                txt_gradeletter.gameObject.SetActive(true);
                // The bands use strictly greater than, so exactly 300000 grades "A", not "A+".
                // quickShow holds the same table, and both copies must change together.
                if (total > 300000)
                {
                    txt_grade.text = "Ace";
                    txt_gradeletter.text = "A+";
                }
                else if (total > 275000)
                {
                    txt_grade.text = "Piece of nice";
                    txt_gradeletter.text = "A";
                }
                else if (total > 250000)
                {
                    txt_grade.text = "Daisy Cutter";
                    txt_gradeletter.text = "A-";
                }
                else if (total > 200000)
                {
                    txt_grade.text = "Rang the bell";
                    txt_gradeletter.text = "B+";
                }
                else if (total > 150000)
                {
                    txt_grade.text = "Throttle Jockey";
                    txt_gradeletter.text = "B";
                }
                else if (total > 100000)
                {
                    txt_grade.text = "Plonk";
                    txt_gradeletter.text = "B-";
                }
                else if (total > 75000)
                {
                    txt_grade.text = "Rook";
                    txt_gradeletter.text = "C+";
                }
                else if (total > 55000)
                {
                    txt_grade.text = "Mantress";
                    txt_gradeletter.text = "C";
                }
                else if (total > 45000)
                {
                    txt_grade.text = "Gremlin";
                    txt_gradeletter.text = "C-";
                }
                else if (total > 35000)
                {
                    txt_grade.text = "Desert Lily";
                    txt_gradeletter.text = "D";
                }
                else if (total > 25000)
                {
                    txt_grade.text = "Five Finger Spread";
                    txt_gradeletter.text = "E";
                }
                else
                {
                    txt_grade.text = "Burton";
                    txt_gradeletter.text = "F";
                }
                showgrade = true;
            }
            else if (ctrnick > 2 && !shownick)
            {
                lbl_nick.gameObject.SetActive(true);
                txt_nick.gameObject.SetActive(true);
                shownick = true;
                // max is the number of pairs. Unity's float Random.Range can return its upper
                // bound, so Min caps the result at max - 1. The int cast then floors it and * 2
                // lands on a nickname's even index: 37.8 becomes 37 and then index 74.
                int max = nicknames.GetLength(0) / 2;
                int i = (int)Mathf.Min(randomNumber(0, max), max - 1) * 2;
                txt_nick.text = nicknames[i];

                // Zero deaths and one to five deaths report different achievements. The else-if
                // keeps them exclusive, and both need a win.
                if ((g.victory) && (Globals.Instance.playerdied == 0))
                {
                    if (Globals.Instance.diehardmode)
                    {
                        gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQYg", "CgkIpMrLtsMbEAIQkAE");
                    }
                    else
                    {
                        gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQw", "CgkIpMrLtsMbEAIQjwE");
                    }
                }
                else if ((g.victory) && (Globals.Instance.playerdied <= 5))
                {
                    if (Globals.Instance.diehardmode)
                    {
                        gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQYQ", "CgkIpMrLtsMbEAIQjgE");
                    }
                    else
                    {
                        gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQg", "CgkIpMrLtsMbEAIQjQE");
                    }
                }

            }
        }
    }

    /// <summary>
    /// Shows every final value at once and fires the same achievements as the animated path, less
    /// those whose line Update has already shown. The quickshow flag makes repeated taps do nothing
    /// and stops Update from animating afterwards.
    /// </summary>
    public void quickShow()
    {
        if (quickshow)
            return;
        quickshow = true;

        // Lines are filled in the same order as in Update, using the final values instead of
        // counters.
        lbl_calculating.gameObject.SetActive(false);
        lbl_score.gameObject.SetActive(true);
        txt_score.gameObject.SetActive(true);
        lbl_pts1.gameObject.SetActive(true);
        txt_score.text = score.ToString();

        lbl_victory.gameObject.SetActive(true);
        txt_victory.gameObject.SetActive(true);
        lbl_pts2.gameObject.SetActive(true);
        txt_victory.text = victorybonus.ToString();

        lbl_time.gameObject.SetActive(true);
        txt_time.gameObject.SetActive(true);
        lbl_pts3.gameObject.SetActive(true);
        // ctrbonustime is 0 only if the time stage never ticked, because the first addCtr from 0
        // always adds at least 1. So calls Update has already made are not repeated.
        if ((g.victory) && (Globals.Instance.playtime < 900) && ctrbonustime == 0)
        {
            if (Globals.Instance.diehardmode)
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXQ", "CgkIpMrLtsMbEAIQhgE");
            }
            else
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQPg", "CgkIpMrLtsMbEAIQhQE");
            }
        }
        txt_time.text = bonustime.ToString();

        lbl_london.gameObject.SetActive(true);
        nr_london.gameObject.SetActive(true);
        txt_london.gameObject.SetActive(true);
        lbl_pts4.gameObject.SetActive(true);
        // The same check as above, using ctrlondonbonus for the London stage.
        if ((g.victory) && (londonsaved >= 75) && ctrlondonbonus == 0)
        {
            if (Globals.Instance.diehardmode)
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXA", "CgkIpMrLtsMbEAIQhAE");
            }
            else
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQPQ", "CgkIpMrLtsMbEAIQgwE");
            }
        }
        txt_london.text = londonbonus.ToString();

        lbl_accuracy.gameObject.SetActive(true);
        txt_accuracy.gameObject.SetActive(true);
        lbl_hit.gameObject.SetActive(true);
        lbl_hit.text = hit.ToString() + "/" + shot.ToString();
        lbl_pts5.gameObject.SetActive(true);
        // A ctracbonus of 0 means the accuracy reveal, together with its achievement calls, has
        // not happened yet.
        if (shot > 100 && ctracbonus == 0)
        {
            if (accuracypercentage >= 70)
            {
                if (Globals.Instance.diehardmode)
                {
                    gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQYA", "CgkIpMrLtsMbEAIQjAE");
                }
                else
                {
                    gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQQ", "CgkIpMrLtsMbEAIQiwE");
                }
            }
            else if (accuracypercentage >= 60)
            {
                if (Globals.Instance.diehardmode)
                {
                    gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXw", "CgkIpMrLtsMbEAIQigE");
                }
                else
                {
                    gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQA", "CgkIpMrLtsMbEAIQiQE");
                }
            }

            if (accuracypercentage >= 50)
            {
                if (Globals.Instance.diehardmode)
                {
                    gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQXg", "CgkIpMrLtsMbEAIQiAE");
                }
                else
                {
                    gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQPw", "CgkIpMrLtsMbEAIQhwE");
                }
            }
        }
        txt_accuracy.text = acbonus.ToString();

        lbl_cr32.gameObject.SetActive(true);
        nr_cr32.gameObject.SetActive(true);
        nr_cr32.text = cr32down.ToString();
        txt_cr32.gameObject.SetActive(true);
        lbl_pts6.gameObject.SetActive(true);
        txt_cr32.text = cr32downbonus.ToString();

        lbl_zep.gameObject.SetActive(true);
        nr_zep.gameObject.SetActive(true);
        nr_zep.text = zepdown.ToString();
        txt_zep.gameObject.SetActive(true);
        lbl_pts7.gameObject.SetActive(true);
        txt_zep.text = zepdownbonus.ToString();

        lbl_xb35.gameObject.SetActive(true);
        nr_xb35.gameObject.SetActive(true);
        nr_xb35.text = xb35down.ToString();
        txt_xb35.gameObject.SetActive(true);
        lbl_pts8.gameObject.SetActive(true);
        txt_xb35.text = xb35downbonus.ToString();

        lbl_total.gameObject.SetActive(true);
        txt_total.gameObject.SetActive(true);
        lbl_pts9.gameObject.SetActive(true);
        txt_total.text = total.ToString();

        lbl_grade.gameObject.SetActive(true);
        txt_grade.gameObject.SetActive(true);
        txt_gradeletter.gameObject.SetActive(true);
        // This must match the grade table in Update.
        if (total > 300000)
        {
            txt_grade.text = "Ace";
            txt_gradeletter.text = "A+";
        }
        else if (total > 275000)
        {
            txt_grade.text = "Piece of nice";
            txt_gradeletter.text = "A";
        }
        else if (total > 250000)
        {
            txt_grade.text = "Daisy Cutter";
            txt_gradeletter.text = "A-";
        }
        else if (total > 200000)
        {
            txt_grade.text = "Rang the bell";
            txt_gradeletter.text = "B+";
        }
        else if (total > 150000)
        {
            txt_grade.text = "Throttle Jockey";
            txt_gradeletter.text = "B";
        }
        else if (total > 100000)
        {
            txt_grade.text = "Plonk";
            txt_gradeletter.text = "B-";
        }
        else if (total > 75000)
        {
            txt_grade.text = "Rook";
            txt_gradeletter.text = "C+";
        }
        else if (total > 55000)
        {
            txt_grade.text = "Mantress";
            txt_gradeletter.text = "C";
        }
        else if (total > 45000)
        {
            txt_grade.text = "Gremlin";
            txt_gradeletter.text = "C-";
        }
        else if (total > 35000)
        {
            txt_grade.text = "Desert Lily";
            txt_gradeletter.text = "D";
        }
        else if (total > 25000)
        {
            txt_grade.text = "Five Finger Spread";
            txt_gradeletter.text = "E";
        }
        else
        {
            txt_grade.text = "Burton";
            txt_gradeletter.text = "F";
        }

        lbl_nick.gameObject.SetActive(true);
        txt_nick.gameObject.SetActive(true);
        // shownick is read before it is set, so the death-count achievements are skipped if Update
        // already showed a nickname. The nickname itself is drawn again, so it may change when the
        // player skips.
        bool nickshown = shownick;
        shownick = true;
        int max = nicknames.GetLength(0) / 2;
        int i = (int)Mathf.Min(randomNumber(0, max), max - 1) * 2;
        txt_nick.text = nicknames[i];

        if ((g.victory) && (Globals.Instance.playerdied == 0) && !nickshown)
        {
            if (Globals.Instance.diehardmode)
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQYg", "CgkIpMrLtsMbEAIQkAE");
            }
            else
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQw", "CgkIpMrLtsMbEAIQjwE");
            }
        }
        else if ((g.victory) && (Globals.Instance.playerdied <= 5) && !nickshown)
        {
            if (Globals.Instance.diehardmode)
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQYQ", "CgkIpMrLtsMbEAIQjgE");
            }
            else
            {
                gps.doAchievementAndEvent("CgkIpMrLtsMbEAIQQg", "CgkIpMrLtsMbEAIQjQE");
            }
        }

    }
    /// <summary>
    /// Thin wrapper over Unity's float Random.Range; callers cast and clamp the result themselves.
    /// </summary>
    private float randomNumber(float low = 0, float high = 1)
    {
        return UnityEngine.Random.Range(low, high);
    }

    /// <summary>
    /// Hides every label and value line. win, lose and lbl_calculating are left as they are.
    /// </summary>
    public void hideText()
    {
        txt_score.gameObject.SetActive(false);
        txt_victory.gameObject.SetActive(false);
        txt_time.gameObject.SetActive(false);
        nr_london.gameObject.SetActive(false);
        txt_london.gameObject.SetActive(false);
        lbl_accuracy.gameObject.SetActive(false);
        txt_accuracy.gameObject.SetActive(false);
        nr_cr32.gameObject.SetActive(false);
        txt_cr32.gameObject.SetActive(false);
        nr_zep.gameObject.SetActive(false);
        txt_zep.gameObject.SetActive(false);
        nr_xb35.gameObject.SetActive(false);
        txt_xb35.gameObject.SetActive(false);
        txt_total.gameObject.SetActive(false);
        txt_grade.gameObject.SetActive(false);
        txt_nick.gameObject.SetActive(false);
        lbl_score.gameObject.SetActive(false);
        lbl_victory.gameObject.SetActive(false);
        lbl_time.gameObject.SetActive(false);
        lbl_london.gameObject.SetActive(false);
        lbl_accuracy.gameObject.SetActive(false);
        lbl_cr32.gameObject.SetActive(false);
        lbl_zep.gameObject.SetActive(false);
        lbl_xb35.gameObject.SetActive(false);
        lbl_total.gameObject.SetActive(false);
        lbl_grade.gameObject.SetActive(false);
        lbl_nick.gameObject.SetActive(false);
        lbl_pts1.gameObject.SetActive(false);
        lbl_pts2.gameObject.SetActive(false);
        lbl_pts3.gameObject.SetActive(false);
        lbl_pts4.gameObject.SetActive(false);
        lbl_pts5.gameObject.SetActive(false);
        lbl_pts6.gameObject.SetActive(false);
        lbl_pts7.gameObject.SetActive(false);
        lbl_pts8.gameObject.SetActive(false);
        lbl_pts9.gameObject.SetActive(false);
        lbl_hit.gameObject.SetActive(false);
        txt_gradeletter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves a display counter toward max in smaller steps as it gets closer, and each bigger step
    /// is taken only if it keeps ctr below max. From 0 toward 25000, one call goes 5000, 5500,
    /// 5550, 5555 and returns 5556. The result therefore never passes max, except that a call made
    /// at exactly max returns max + 1, which is what ends a stage in Update.
    /// </summary>
    public int addCtr(int ctr, int max)
    {
        if (ctr + 10000 < max)
            ctr += 5000;
        if (ctr + 1000 < max)
            ctr += 500;
        if (ctr + 100 < max)
            ctr += 50;
        if (ctr + 10 < max)
            ctr += 5;
        // If ctr is already above max nothing is added, and the value comes back unchanged.
        if (ctr <= max)
            ctr += 1;
        return ctr;
    }
}
