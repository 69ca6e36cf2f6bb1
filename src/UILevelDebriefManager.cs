/*
 * Runs the end-of-level debrief. On start it reports the level outcome as a Google Play event,
 * picks a tip and a news text, computes the score, victory, time and accuracy bonuses and their
 * total, and saves that total. Update then reveals the figures one stage at a time, counting each
 * one up from zero with addCtr and waiting CTR seconds before each stage, and ends with a grade
 * and a random nickname. A call to quickShow sets quickshow, which stops Update, and fills in
 * every final value at once. hideText runs in Start so that each row appears only when its stage
 * begins.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UILevelDebriefManager : MonoBehaviour
{
    /// <summary>
    /// Seconds Update waits on ctr before it starts counting each stage, so it is also the pause
    /// between stages.
    /// </summary>
    const float CTR = 0.5f;
    /// <summary>
    /// Once true, Update returns at once; only quickShow sets it.
    /// </summary>
    bool quickshow;

    public Text txt_score;
    public Text txt_victory;
    public Text txt_time;
    public Text lbl_accuracy;
    public Text txt_accuracy;
    public Text txt_total;
    public Text txt_grade;
    public Text txt_nick;

    public Text lbl_score;
    public Text lbl_victory;
    public Text lbl_time;
    public Text lbl_total;
    public Text lbl_grade;
    public Text lbl_nick;

	public Text lbl_pts1;
    public Text lbl_pts2;
    public Text lbl_pts3;
    public Text lbl_pts5;
	public Text lbl_pts9;
    public Text lbl_hit;
	public Text txt_gradeletter;

    public Text lbl_calculating;
    public Text txttip;
    public Text txtnews;

    public GameObject go_radio;    
    public GameObject go_confidential;

    /* bonuses and points */
    int total;
    int score;
    int victorybonus;
    /// <summary>
    /// Time bonus: 10000 minus ten points per whole second of play, never below zero.
    /// </summary>
    int bonustime;
    /// <summary>
    /// Accuracy bonus: 250 points per whole percent of hits, so at most 25000 at 100%.
    /// </summary>
    int acbonus;
    int hit, shot;

    /// <summary>
    /// Count-up counters, one per stage. Each starts at 0 and ends one above its target, and that
    /// overshoot is how Update moves on to the next stage.
    /// </summary>
    int ctrtotal;
    int ctrscore;
    int ctrvictorybonus;
    int ctrbonustime;
    int ctracbonus;

    /// <summary>
    /// Seconds since the current stage became eligible. It is reset to 0 when a stage finishes, so
    /// the next stage waits CTR again.
    /// </summary>
    float ctr;
    /// <summary>
    /// Seconds spent in the final stage. The grade appears after 1 second and the nickname after 2.
    /// </summary>
    float ctrnick;

    /// <summary>
    /// These flags make the grade and the nickname get set only once in Update.
    /// </summary>
    bool showgrade;
    bool shownick;
    /// <summary>
    /// True once the current stage's rows have been turned on, and cleared when a stage ends. In
    /// the accuracy stage it also keeps the achievement calls to the first frame of that stage.
    /// </summary>
    bool textactivated;

    GooglePlayServicesManagement gps;
    Globals g;
    /// <summary>
    /// Whole-number accuracy kept for the achievement thresholds. It stays 0 when no shots were
    /// fired.
    /// </summary>
    int accuracypercentage;

	/// <summary>
	/// Indexed by the level number and shown on defeat.
	/// </summary>
	string[] newslose = 
	{
		"We break our regular program for this emergency broadcast!  \n\nEnemy fighter planes have been spotted in British airspace.  We strongly advice you to return to your homes and remain indoors.  \n\nFollow this frequency for regular updates!",

        "Good evening Ladies and Gentleman!\n\nToday we have seen the first serious attack on our capital.  Army intelligence confirms the growing fear that this is just the beginning. \n\nGod save the Queen and may he save us all!!",

		"This is another emergency broadcast brought to you by Radio London!\n\nUnseen German Rocket technology has just been used on our city.  Attacks are building up and becoming more frequent.  Citizens are recommended to leave their belongings and sign up at the city shelters.",

		"Good evening listeners, this is your evening news with a special update on the increasing attacks on our capital.   \n\nUnfortunately today , London Squadron, our most important line of defensc was unable stop the enemy and keep the immense tragedy from happening.",

        "Doctors log April 3rd, 1945:  \nThe patient was electrocuted by a for now unknown technological source.  The electricity remains in his body and at random times shoots out to nearby equipment, effectively making it stronger and more powerful.  More research needs to be done to begin understanding this unseen phenomena ..."
    };
	
		/// <summary>
		/// Indexed by the level number and shown on victory.
		/// </summary>
		string[] newswin = 
	{
		"We break our regular program for this emergency broadcast!  \n\nEnemy fighter planes have been spotted in British airspace.  We strongly advice you to return to your homes and remain indoors.  \n\nFollow this frequency for regular updates!",

        "Good evening Ladies and Gentleman!\n\nToday we have seen the first serious attack on our capital.  Army intelligence confirms the growing fear that this is just the beginning. \n\nGod save the Queen and may he save us all!!",

		"This is another emergency broadcast brought to you by Radio London!\n\nUnseen German Rocket technology has just been used on our city.  Attacks are building up and becoming more frequent.  Citizens are recommended to leave their belongings and sign up at the city shelters.",

		"Good evening listeners, this is you evening news with a special update on the increasing attacks on our capital.   \n\nBut first we wish to express our sincerest gratitude for our first line of defence.  London Squadron you have once again done an amazing job keeping all of us safe!",

        "Doctors log April 3rd, 1945:  \nThe patient was electrocuted by a for now unknown technological source.  The electricity remains in his body and at random times shoots out to nearby equipment, effectively making it stronger and more powerful.  More research needs to be done to begin understanding this unseen phenomena ..."
    };


    /// <summary>
    /// Indexed by the level number, one tip per level.
    /// </summary>
    string[] tips =
    {
        "You can change sound, camera and control settings in \ngame, by pressing the back button.",
        "Evade enemy fire with a barrel roll by pulling the \njoystick left or right or by tapping it.",
        "Missile kills don't earn you upgrade points but are great\nto get you out of a pinch when many are on your tail.",
        "A U-Turn can get you out of a sticky situation, while a\nLooping is great to get you in a tactical position.",
        "You can try replaying a level to improve your score.  \nYour best score will never be overwritten."
    };

    /// <summary>
    /// Entries alternate: an even index holds a nickname and the odd index after it holds its
    /// description. Only even indices are ever displayed.
    /// </summary>
    string[] nicknames =
    {
		"Awful Terrible 6" , "North American Harvard trainer" , "Banana Jet" , "Blackburn Buccaneer" , "Beer Barrel" , "Brewster Buffalo" , "Belinda" , "Barrage balloon" , "Biff" , "Bristol F.2 Fighter" , "Blenburger" , "Bristol Blenheim" , "Bloody Pariliser" , "Handley Page O/90/400" , "Boeing Queen" , "Boeing Flying Fortress" , "Brick" , "Blackburn Buccaneer" , "Brisfit" , "Bristol Fighter (1918 -1932)" , "Bug Smasher" , "Beechcraft Expediter" , "Champagne Glass" , "Handley Page Halifax" , "Crab" , "Avro 504" , "Daffy" , "Boulton Paul Defiant" , "Dragmaster" , "Javelin" , "Double Ugly" , "F4 Phantom" , "Egg whisk" , "any Autogyro" , "Faithful Annie" , "Avro Anson" , "Fat Albert" , "Lockheed C-130 Hercules Transport" , "Flying Banana" , "Chinook Transport" , "Flying Barn Door" , "Armstrong Whitworth Whitley" , "Flying Christmas tree" , "F111" , "Flying Coffin" , "Lockheed Starfighter(a plane renowned for the number of times it crashed)" , "Flying Carrot" , "Westland Lysander" , "Flying Flat Iron" , "Javelin" , "Flying Fuel Leak" , "English Electric Lightning" , "Flying Pencil" , "Dornier bomber" , "Flying Shoebox" , "Short Skyvan" , "Flying Suitcase" , "Handley Page Hampden" , "Flying Tin Opener" , "Typhoon or Hurricane, in anti tank role" , "Fork tailed Devil" , "Lockheed Lightning ( a translation from the enemy)" , "Frightening" , "English Electric Lightning" , "Fritz" , "Messerschmit 109F" , "Frog" , "Martin Mariner seaplane" , "Ginny" , "Vickers Virginia" , "Gooney Bird" , "C47 Dakota" , "Gossage" , "A Barrage balloon (after the head of the balloon corps)" , "Harry Tate" , "RE 8WWI" , "Helibag" , "Handley Page Halifax" , "Helldiver" , "Curtiss Tomahawk" , "Hurryback" , "Hawker Hurricane" , "Jug" , "P-47 Thunderbolt" , "Jump Jet" , "BAE Harrier II" , "Junkstream" , "Scottish Aviation Jetstream trainer" , "Lead Sled" , "Super Sabre" , "Lizzie" , "Westland Lysander" , "Meatbox" , "Gloucester Meteor" , "Mossie" , "De Havilland Mosquito" , "Mother Riley's Cardboard Aeroplane" , "the MRCA Multi Role Combat Aircraft. An expensive government project that never became operational." , "Rhino" , "F4 Phantom" , "Scooter" , "Skyhawk" , "Shagbat" , "Supermarine Walrus air sea rescue amphibian" , "Shar" , "carrier borne Hawker Siddley Harrier" , "Silver Sausage" , "Barrage balloon" , "Snake" , "Lockheed Neptune" , "Snarlgasher" , "RCAF trainer" , "Spamcan" , "North American Mustang" , "Steaming pigeon" , "Supermarine Walrus" , "Stringbag" , "Fairey Swordfish" , "Tiffy" , "Hawker Typhoon (a name not liked by all)" , "Timmy" , "Lockheed Tristar transport" , "Tincan" , "Tucano trainer" , "Tin Mossie" , "Vickers 432 (high altitude fighter only one built)" , "Tin Triangle" , "Avro Vulcan" , "Tommy" , "Tristar (freight version)" , "Tonka" , "Panavia Tornado" , "Toom" , "McDonnell Douglas F-4_Phantom II" , "Torbeau" , "Beaufighter TFX torpedo plane" , "Tripehound" , "Sopwith Triplane (1918 only)" , "Tse-Tse" , "Mosquito FB Mk XVIII" , "Turkey" , "F14 Tomcat" , "Tweet" , "T37" , "Ugly" , "Apache gunship" , "Vicky 10" , "VC10" , "Warthog" , "A10Thunderbolt"
    };

    void Start()
    {
        quickshow = false;

        MusicManagement.Instance.playNewTomorrow();

        g = Globals.Instance;
        gps = GooglePlayServicesManagement.Instance;

        // game score
        total = 0;
        // Levels 0 to 4 map to the LEVEL1 to LEVEL5 event names below.
        int level = Globals.Instance.playinglevel;
        // Diehard events need the mode both unlocked and switched on.
        bool diehard = (Globals.Instance.diehardunlocked && Globals.Instance.diehardmode);
        // Each of levels 0 to 4 reports exactly one of four events, chosen by outcome and mode.
        // Any other level reports none.
        switch (level)
        {
            case 0: if (g.victory) {if (diehard) gps.incrementEvent("EVENT_LEVEL1_WIN_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL1_WIN");}  else {if (diehard) gps.incrementEvent("EVENT_LEVEL1_LOSE_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL1_LOSE"); }break;
            case 1: if (g.victory) {if (diehard) gps.incrementEvent("EVENT_LEVEL2_WIN_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL2_WIN");}  else {if (diehard) gps.incrementEvent("EVENT_LEVEL2_LOSE_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL2_LOSE"); }break;
            case 2: if (g.victory) {if (diehard) gps.incrementEvent("EVENT_LEVEL3_WIN_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL3_WIN");}  else {if (diehard) gps.incrementEvent("EVENT_LEVEL3_LOSE_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL3_LOSE"); }break;
            case 3: if (g.victory) {if (diehard) gps.incrementEvent("EVENT_LEVEL4_WIN_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL4_WIN");}  else {if (diehard) gps.incrementEvent("EVENT_LEVEL4_LOSE_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL4_LOSE"); }break;
            case 4: if (g.victory) {if (diehard) gps.incrementEvent("EVENT_LEVEL5_WIN_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL5_WIN");}  else {if (diehard) gps.incrementEvent("EVENT_LEVEL5_LOSE_DIEHARD"); else gps.incrementEvent("EVENT_LEVEL5_LOSE"); }break;
        }

        txttip.text = tips[level];
        if (g.victory)
            txtnews.text = newswin[level];
        else
            txtnews.text = newslose[level];
        // The Blitz level shows the confidential panel in place of the radio.
        if (level == Globals.Instance.LEVEL_5_BLITZ)
        {
            go_confidential.SetActive(true);
            go_radio.SetActive(false);
        }
        else
        {
            go_confidential.SetActive(false);
            go_radio.SetActive(true);
        }

        score = g.playerscore;
        total+=g.playerscore;

        bonustime = 10000;
        // The cast applies before the multiplication. For example, playtime 345.7 becomes 345,
        // giving 10000 - 3450 = 6550. A playtime of 1000 seconds or more is clamped to 0 below.
        bonustime-=(int)g.playtime*10;
        if (bonustime<0) bonustime=0;
        total+=bonustime;

		victorybonus=0;
        // On defeat the bonus stays 0 and the label reads DEFEAT.
        if (!g.victory)
            lbl_victory.text = "DEFEAT";
        else victorybonus = 10000;
        total+=victorybonus;

        hit=g.bulletshit;
        shot=g.bulletsshot;
        accuracypercentage = 0;
        // With no shots fired the bonus stays 0 and lbl_accuracy keeps whatever text it already
        // had.
        if (shot!=0)
        {
            // The value is truncated. For example, 137 hits of 200 shots is 68.5, giving 68, the
            // label "68% ACCURACY BONUS" and 68 * 250 = 17000 points. PadLeft turns 5 into "05".
            int percentage=(int)((float)hit/(float)shot*100.0f);
            lbl_accuracy.text=percentage.ToString().PadLeft(2,'0')+"% ACCURACY BONUS";
            acbonus=percentage*250;
            accuracypercentage = percentage;
        }
        else acbonus=0;
        total+=acbonus;


        txt_grade.text=string.Empty;
        txt_nick.text=string.Empty;


        ctr=0;
        hideText();
        textactivated=false;

        // The total goes to saveLevelScore here, before any animation runs, so saving does not
        // depend on Update or quickShow.
        Globals.Instance.saveLevelScore(total, g.victory);  
    }

    void Update()
    {
        if (quickshow) return;

        ctr+=Time.deltaTime;
        // Each else-if branch runs while its counter has not passed its target, so the stages run
        // in order: score, victory, time, accuracy, then total. A negative target fails the test
        // at once and its stage is skipped.
        if (ctrscore<=score)
		{
			if (ctr>CTR)
			{
				if (!textactivated) {
					textactivated = true;
                    // The first stage replaces lbl_calculating's text with the skip hint.
                    lbl_calculating.text="TAP TO SKIP";
					lbl_score.gameObject.SetActive(true);
					txt_score.gameObject.SetActive(true);
					lbl_pts1.gameObject.SetActive(true);
				}
				// The value is displayed before the step. addCtr lands exactly on the target and
				// then steps one past it, so the last value shown is the target itself, and the
				// stage ends on that same frame.
				txt_score.text=ctrscore.ToString();
				ctrscore=addCtr(ctrscore,score);
				if (ctrscore>score)
				{
					// Restarting the timer makes the next stage wait another CTR seconds.
					ctr=0;
					textactivated=false;
				}
			}
		}
		else if (ctrvictorybonus<=victorybonus)
		{
			if (ctr>CTR)
			{
				if (!textactivated) {
					lbl_victory.gameObject.SetActive(true);
					txt_victory.gameObject.SetActive(true);
					lbl_pts2.gameObject.SetActive(true);
				}
				txt_victory.text=ctrvictorybonus.ToString();
				ctrvictorybonus=addCtr(ctrvictorybonus,victorybonus);
				if (ctrvictorybonus>victorybonus)
				{
					ctr=0;
					textactivated=false;
				}
			}
		}
		else if (ctrbonustime<=bonustime)
		{
			if (ctr>CTR)
			{
				if (!textactivated){
					lbl_time.gameObject.SetActive(true);
					txt_time.gameObject.SetActive(true);
					lbl_pts3.gameObject.SetActive(true);
					// The skip hint is hidden from the time stage onward.
					lbl_calculating.gameObject.SetActive(false);
				}
				txt_time.text=ctrbonustime.ToString();
				ctrbonustime=addCtr(ctrbonustime,bonustime);
				if (ctrbonustime>bonustime)
				{
					ctr=0;
					textactivated=false;
				}
			}
		}
		else if (ctracbonus<=acbonus)
		{
			if (ctr>CTR)
			{
                if (!textactivated)
                {
                    // Setting the flag first keeps the achievement block below to a single frame.
                    textactivated = true;
                    lbl_accuracy.gameObject.SetActive(true);
                    txt_accuracy.gameObject.SetActive(true);
                    lbl_hit.gameObject.SetActive(true);
                    lbl_hit.text = hit.ToString() + "/" + shot.ToString();
                    lbl_pts5.gameObject.SetActive(true);
                    // Accuracy achievements need more than 100 shots. The 70 and 60 checks exclude
                    // each other, but the 50 check is separate. So 75% sends both the 70 and the
                    // 50 achievement, 65% sends 60 and 50, and 55% sends only 50.
                    if (shot > 100)
                    {
                        if (accuracypercentage >= 70)
                        {
                            if (Globals.Instance.diehardmode)
                                gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY70_DIEHARD", "EVENT_ACCURACY70_DIEHARD");
                            else
                                gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY70", "EVENT_ACCURACY70");
                        }
                        else if (accuracypercentage >= 60)
                        {
                            if (Globals.Instance.diehardmode)
                                gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY60_DIEHARD", "EVENT_ACCURACY60_DIEHARD");
                            else
                                gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY60", "EVENT_ACCURACY60");
                        }           
                        if (accuracypercentage >= 50)
                        {
                            if (Globals.Instance.diehardmode)
                                gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY50_DIEHARD", "EVENT_ACCURACY50_DIEHARD");
                            else
                                gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY50", "EVENT_ACCURACY50");
                        }
                    }
                }
				txt_accuracy.text=ctracbonus.ToString();
				ctracbonus=addCtr(ctracbonus,acbonus);
				if (ctracbonus>acbonus)
				{
					ctr=0;
					textactivated=false;
				}
			}
		}
		else if (ctrtotal<=total)
		{
			if (ctr>CTR)
			{
				if (!textactivated) {
					lbl_total.gameObject.SetActive(true);
					txt_total.gameObject.SetActive(true);
					lbl_pts9.gameObject.SetActive(true);
				}
				txt_total.text=ctrtotal.ToString();
				ctrtotal=addCtr(ctrtotal,total);
				if (ctrtotal>total)
				{
					ctr=0;
					textactivated=false;
				}
			}
		}
		else
		{
			// Keeping ctr at zero leaves the final stage timed only by ctrnick.
			ctr=0;
			ctrnick+=Time.deltaTime;
			
			// Thresholds are strict. A total of 50000 gets A, not A+; 32000 gets B; a total of 0
			// or less gets F.
			if (ctrnick>1 && !showgrade)
			{
				lbl_grade.gameObject.SetActive(true);
				txt_grade.gameObject.SetActive(true);
				txt_gradeletter.gameObject.SetActive(true);
				if (total>50000) {txt_grade.text="Ace"; txt_gradeletter.text="A+";}
				else if (total>45000) {txt_grade.text="Piece of nice"; txt_gradeletter.text="A";}
				else if (total>40000) {txt_grade.text="Daisy Cutter"; txt_gradeletter.text="A-";}
                else if (total>35000) {txt_grade.text="Rang the bell"; txt_gradeletter.text="B+";}
                else if (total>30000) {txt_grade.text="Throttle Jockey"; txt_gradeletter.text="B";}
                else if (total>25000) {txt_grade.text="Plonk"; txt_gradeletter.text="B-";}
                else if (total>20000) {txt_grade.text="Rook"; txt_gradeletter.text="C+";}
                else if (total>15000) {txt_grade.text="Mantress"; txt_gradeletter.text="C";}
                else if (total>10000) {txt_grade.text="Gremlin"; txt_gradeletter.text="C-";}
                else if (total>5000) {txt_grade.text="Desert Lily"; txt_gradeletter.text="D";}
                else if (total>0) {txt_grade.text="Five Finger Spread"; txt_gradeletter.text="E";}
                else {txt_grade.text="Burton"; txt_gradeletter.text="F";}
                showgrade=true;
			}
			else if (ctrnick>2 && !shownick)
			{
				lbl_nick.gameObject.SetActive(true);
				txt_nick.gameObject.SetActive(true);
                shownick =true;
				// Number of pairs; for example 150 entries give 75 pairs, and Range(0, 75) as a
				// float returns at most 75, which Mathf.Min takes to 74, so the index stays at or
				// below 148.
				int max = nicknames.GetLength(0)/2;
				int id =(int)Mathf.Min(randomNumber(0,max),max-1)*2;
				// Doubling the pair number always lands on a nickname, never on its description.
				txt_nick.text=nicknames[id];
			}
		}
    }
    /// <summary>
    /// Skips the animation. It sets quickshow so Update stops, then shows every row with its final
    /// value, plus the grade and a nickname, in one call. A second call returns at once.
    /// </summary>
    public void quickShow()
    {
        if (quickshow) return;
        quickshow = true;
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
        txt_time.text = bonustime.ToString();

        lbl_accuracy.gameObject.SetActive(true);
        txt_accuracy.gameObject.SetActive(true);
        lbl_hit.gameObject.SetActive(true);
        lbl_hit.text = hit.ToString() + "/" + shot.ToString();
		   lbl_pts5.gameObject.SetActive(true);
        // ctracbonus is still 0 only if the accuracy stage has not counted a single frame, because
        // addCtr always raises it from 0. This keeps Update and quickShow from both sending the
        // accuracy achievements.
        if (shot > 100 && ctracbonus == 0)
        {
            if (accuracypercentage >= 70)
            {
                if (Globals.Instance.diehardmode)
                    gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY70_DIEHARD", "EVENT_ACCURACY70_DIEHARD");
                else
                    gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY70", "EVENT_ACCURACY70");
            }
            else if (accuracypercentage >= 60)
            {
                if (Globals.Instance.diehardmode)
                    gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY60_DIEHARD", "EVENT_ACCURACY60_DIEHARD");
                else
                    gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY60", "EVENT_ACCURACY60");
            }

            if (accuracypercentage >= 50)
            {
                if (Globals.Instance.diehardmode)
                    gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY50_DIEHARD", "EVENT_ACCURACY50_DIEHARD");
                else
                    gps.doAchievementAndEvent("ACHIEVEMENT_ACCURACY50", "EVENT_ACCURACY50");
            }
        }

        txt_accuracy.text = acbonus.ToString();

        lbl_total.gameObject.SetActive(true);
        txt_total.gameObject.SetActive(true);
		    lbl_pts9.gameObject.SetActive(true);
        txt_total.text = total.ToString();

        lbl_grade.gameObject.SetActive(true);
        txt_grade.gameObject.SetActive(true);
        txt_gradeletter.gameObject.SetActive(true);
        // Same thresholds as the final stage in Update.
        if (total > 50000) { txt_grade.text = "Ace"; txt_gradeletter.text = "A+"; }
        else if (total > 45000) { txt_grade.text = "Piece of nice"; txt_gradeletter.text = "A"; }
        else if (total > 40000) { txt_grade.text = "Daisy Cutter"; txt_gradeletter.text = "A-"; }
        else if (total > 35000) { txt_grade.text = "Rang the bell"; txt_gradeletter.text = "B+"; }
        else if (total > 30000) { txt_grade.text = "Throttle Jockey"; txt_gradeletter.text = "B"; }
        else if (total > 25000) { txt_grade.text = "Plonk"; txt_gradeletter.text = "B-"; }
        else if (total > 20000) { txt_grade.text = "Rook"; txt_gradeletter.text = "C+"; }
        else if (total > 15000) { txt_grade.text = "Mantress"; txt_gradeletter.text = "C"; }
        else if (total > 10000) { txt_grade.text = "Gremlin"; txt_gradeletter.text = "C-"; }
        else if (total > 5000) { txt_grade.text = "Desert Lily"; txt_gradeletter.text = "D"; }
        else if (total > 0) { txt_grade.text = "Five Finger Spread"; txt_gradeletter.text = "E"; }
        else { txt_grade.text = "Burton"; txt_gradeletter.text = "F"; }

        lbl_nick.gameObject.SetActive(true);
        txt_nick.gameObject.SetActive(true);
        shownick = true;
        int max = nicknames.GetLength(0) / 2;
        // This is a fresh random pick, so any nickname Update already showed is replaced.
        int id = (int)Mathf.Min(randomNumber(0, max), max - 1) * 2;
        txt_nick.text = nicknames[id];
    }

    /// <summary>
    /// With the defaults it returns a float between 0 and 1.
    /// </summary>
    float randomNumber(float low=0, float high=1)
    {
        return UnityEngine.Random.Range(low,high);
    }

    /// <summary>
    /// Turns off every score row, points label, grade and nickname object. lbl_calculating, txttip
    /// and txtnews are left as they are.
    /// </summary>
    public void hideText()
    {
        txt_score.gameObject.SetActive(false);
        txt_victory.gameObject.SetActive(false);
        txt_time.gameObject.SetActive(false);
        lbl_accuracy.gameObject.SetActive(false);
        txt_accuracy.gameObject.SetActive(false);
        txt_total.gameObject.SetActive(false);
        txt_grade.gameObject.SetActive(false);
        txt_nick.gameObject.SetActive(false);

        lbl_score.gameObject.SetActive(false);
        lbl_victory.gameObject.SetActive(false);
        lbl_time.gameObject.SetActive(false);
        lbl_accuracy.gameObject.SetActive(false);
        lbl_total.gameObject.SetActive(false);
        lbl_grade.gameObject.SetActive(false);
        lbl_nick.gameObject.SetActive(false);
		
		lbl_pts1.gameObject.SetActive(false);
        lbl_pts2.gameObject.SetActive(false);
        lbl_pts3.gameObject.SetActive(false);
        lbl_pts5.gameObject.SetActive(false);
		lbl_pts9.gameObject.SetActive(false);
        lbl_hit.gameObject.SetActive(false);
		txt_gradeletter.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the next count-up value toward max: large steps while far away, smaller ones as ctr
    /// nears max. From 0 toward 12345 it adds 5000, 500, 50, 5 and 1 to give 5556, and the next
    /// call gives 6112. The smaller steps together add at most 556, so the count never skips past
    /// max.
    /// </summary>
    public int addCtr(int ctr,int max)
    {
        if (ctr+10000<max)
            ctr+=5000;
        if (ctr+1000<max)
            ctr+=500;
        if (ctr+100<max)
            ctr+=50;
        if (ctr+10<max)
            ctr+=5;
        // This final +1 pushes the result above max once ctr equals it, which Update uses to end
        // the stage. With max 0, the first call returns 1.
        if (ctr<=max)
            ctr++;
        return ctr;
    }
}
