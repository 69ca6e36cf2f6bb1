/*
 * Shows one fact at a time from a built-in list in random order, with a button that opens that
 * fact's source link. Start syncs the sound toggles with Globals when it exists, shuffles the fact
 * numbers once with GetRandomNumbers, and shows the first fact. nextFact walks that shuffled list
 * and wraps around, and openFactSource opens the link stored for the fact on screen. Start and
 * nextFact both set the shown text and the stored link from the same pair in facts, so the button
 * matches the text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;      // set of list of numbers

public class UIFactsManager : MonoBehaviour {
	public Toggle toggle_sfx;
    public Toggle toggle_music;
	public Text txt_welcome;
	public Text lbl_fact;
	public Text txt_fact;
	public Text lbl_learnmore;
    public Text lbl_source;
    public Button btn_source;
    /// <summary>
    /// Link for the fact now on screen, read by openFactSource. It is set next to txt_fact in both
    /// Start and nextFact.
    /// </summary>
    private string factsource;

    // create random list
    private int currentfactid;
    /// <summary>
    /// Number of text/link pairs, which is half the length of facts. nextFact wraps currentfactid
    /// back to 0 once it reaches this value.
    /// </summary>
    private int afacts;
    /// <summary>
    /// A shuffled ordering of 0 to afacts - 1, built once in Start. Positions in it are stepped
    /// through by currentfactid, and each value times two is an index into facts. After a wrap the
    /// same order is reused, so the sequence repeats identically.
    /// </summary>
    private List<int> shuffledfactslist;

    // sfx feedback
    public AudioClip buttonclick;

    /// <summary>
    /// Entries come in pairs: an even index holds the fact text and the next odd index holds its
    /// source link. Any addition must keep that pairing. With an odd length, Count / 2 truncates
    /// and the final lone entry is never shown. A pair missing its link would shift every later
    /// text into a link slot.
    /// </summary>
    string[] facts = new string[]
    {
        "Japan and Russia still haven't signed a peace treaty to end World War II due to the Kuril Islands dispute.",
        "http://www.deliveringdata.com/2010/12/world-war-ii-is-not-over-yet.html",
        "The number of Chinese killed by the Japanese during WWII is greater than the number of Jews killed in the Holocaust.", 
        "http://en.wikipedia.org/wiki/Japanese_war_crimes#Mass_killings",
        "2 million German women aged 13-70 were allegedly physically abused by the Red Army on WWII.",
        "http://en.wikipedia.org/wiki/Rape_during_the_occupation_of_Germany",
        "80% of all Soviet males born in 1923 died in World War II.",
        "http://www.arsenalofdemocracy.org/images/WWIIlibrary/stats.pdf",
        "Hitler never visited a single concentration camp. ",
        "http://www.telegraph.co.uk/news/uknews/1481809/Hitler-kept-himself-aloof-from-the-dirtiest-work.html",
        "The Mosque of Paris helped Jews escape the Nazis by giving them Muslim IDs during WWII.",
        "http://www.messynessychic.com/2013/05/17/that-time-the-paris-mosque-helped-jews-escape-the-nazis-by-supplying-them-with-muslim-ids/",
        "Queen Elizabeth II served as a mechanic and driver in World War II.",
        "http://www.dailymail.co.uk/news/article-2149307/Ever-seen-The-Queen-change-car-tyre-Unseen-pictures-Her-Majesty-serving-World-War-II.html",
        "A Japanese Soldier didn't surrender until 29 years after WWII was over, in 1974.", 
        "https://en.wikipedia.org/wiki/Hiroo_Onoda",
        "During WWII, Japan bombed China with fleas infected with bubonic plague",
        "http://web.archive.org/web/20070105003810/http://news.bbc.co.uk/2/hi/asia-pacific/1135368.stm",
        "Winston Churchill lost the 1945 election right after winning WWII.",
        "http://en.wikipedia.org/wiki/Winston_Churchill#Leader_of_the_opposition", 
        "Hitler bombed his nephew's house in Liverpool, so he joined the US NAVY to fight him.",
        "http://en.wikipedia.org/wiki/William_Patrick_Hitler", 
        "A Japanese man survived both the Hiroshima and Nagasaki atomic bombings during WWII.",
        "http://en.wikipedia.org/wiki/Tsutomu_Yamaguchi",
        "WWII Flight Sergeant Nicholas Alkemade survived a fall from 18,000 feet (5,500 m) without a parachute, suffering only a sprained leg.",
        "http://en.wikipedia.org/wiki/Nicholas_Alkemade", 
        "During WWII, Japan received Jewish refugees and rejected the resulting Nazi German protests.", 
        "http://en.wikipedia.org/wiki/Hideki_T%C5%8Dj%C5%8D#As_general", 
        "During WWII, when Hitler visited Paris, the French cut the lift cables on the Eiffel Tower so that Hitler would have to climb the steps if he wanted to reach the top.",
        "http://en.wikipedia.org/wiki/Eiffel_Tower#Subsequent_events", 
        "Fanta originated in Germany as a result of difficulties importing Coca-Cola syrup into Nazi Germany during WWII.",
        "http://en.wikipedia.org/wiki/Fanta#History", 
        "During WWII, the Oscars' statuettes were made of painted plaster due to a metal shortage.",
        "http://www.oscars.org/awards/academyawards/about/awards/oscar.html", 
        "At least 1.1 million Jewish children were murdered during the Holocaust.",
        "http://www.ushmm.org/wlc/en/article.php?ModuleId=10007952", 
        "About a third of all Jewish people alive at that time were murdered in the Holocaust.",
        "http://www.jewishvirtuallibrary.org/jsource/Holocaust/history.html", 
        "In October 1941, more than 50,000 Jews were killed by Romanian troops in what is now known as the 'Odessa massacre'.", 
        "http://en.wikipedia.org/wiki/Babi_Yar",
        "Hitler planned to collect thousands of Jewish artifacts to build a 'Museum of An Extinct Race' after the war.",
        "http://www.independent.co.uk/news/world/europe/tough-lessons-how-teachers-are-seeking-answers-at-auschwitz-2067788.html",
        "When Hitler informed the Czech president of the imminent invasion of his country, the man suffered a heart attack and had to be kept awake to sign his surrender.",
        "http://en.wikipedia.org/wiki/Emil_H%C3%A1cha#President",
        "Hitler's plan for Moscow was to kill all its residents and cover it with an artificial lake.",
        "http://en.wikipedia.org/wiki/Reichskommissariat_Moskowien",
        "Some 5,500 WWII bombs are discovered in Germany every year and defused, an average of 15 per day.",
        "http://news.discovery.com/history/wwii-bombs-lie-hidden-in-plain-sight-120831.htm",
        "In one of the last battles of WW2, American and German soldiers fought together as allies against an SS division to defend an Austrian castle.",
        "http://www.thedailybeast.com/articles/2013/05/12/world-war-ii-s-strangest-battle-when-americans-and-germans-fought-together.html",
        "After the attack on Pearl Harbor during WWII, Canada declared war on Japan before the U.S. did.",
        "http://publications.gc.ca/collections/Collection-R/LoPBdP/BP/bp303-e.htm#3.%20Japan",
        "The only casualty of the first bomb in WWII to fall on British soil was a rabbit.",
        "http://www.bbc.co.uk/history/ww2peopleswar/stories/32/a7957632.wikipedia.org/wiki/Double-Cross_System",
        "During WWII, an American pilot fell over 20,000 feet (6,700 m) and survived by crashing through the glass roof of a train station.",
        "http://en.wikipedia.org/wiki/Alan_Magee",
        "A Japanese pilot who attacked a town in Oregon during WWII returned years later to present his family's 400-year-old sword as a symbol of regret.",
        "http://www.nytimes.com/1997/10/03/world/nobuo-fujita-85-is-dead-only-foe-to-bomb-america.html", 
        "Edward VIII, King of the UK in 1936, was a Nazi sympathiser and later argued that bombing England could bring peace by ending WWII.",
        "http://www.belfasttelegraph.co.uk/news/uk/nazi-sympathiser-and-former-king-the-duke-of-windsor-wanted-england-bombed-archives-reveal-31287014.html",
        "After John F. Kennedy's WWII PT boat was sunk, he wrote a message on a coconut asking for help. It worked. Kennedy kept the coconut and it became a Presidential paperweight.",
        "http://www.lettersofnote.com/2011/04/11-aliveneed-small-boatkennedy.html", 
        "During the outbreak of WWII, London Zoo killed all their venomous animals in case the zoo was bombed and the animals escaped.",
        "http://www.zsl.org/about-us/zsl-library-collection/zsl-london-zoo-during-world-war-two", 
        "During WWII, a Japanese Consul saved 6,000 Jews from the Holocaust by writing them all Visas to Japan even after the government told him not to.",
        "https://en.wikipedia.org/wiki/Chiune_Sugihara",
        "The SS officer who captured Anne Frank and her family became a member of West Germany's intelligence service after WWII. He bought Anne Frank's book to see if he was mentioned.",
        "http://www.haaretz.com/print-edition/news/ss-man-who-arrested-anne-frank-became-intel-officer-in-postwar-west-germany-1.355221",
        "A bear fought in the Polish Army in WWII. He carried shells to the frontline and was taught to salute.",
        "https://en.wikipedia.org/wiki/Wojtek_%28bear%29",
        "During WWII, Canada gave out buttons to people who tried to enlist but were refused due to medical reasons to show their willingness to fight.",
        "http://www.veterans.gc.ca/eng/remembrance/medals-decorations/war-service-badges/afeef",
        "More people died in Auschwitz than the British and American losses of WWII combined.",
        "http://www.bbc.co.uk/pressoffice/pressreleases/stories/2004/12_december/03/auschwitz_facts.shtml",
        "Nutella was invented during WWII, when an Italian pastry maker mixed hazelnuts into chocolate to extend his cocoa supply. ",
        "http://www.nutellausa.com/history.htm",
        "During WWII, the lights of Big Ben were dimmed so that German bombers could not use it for reference.",
        "http://www.itats.org/big-ben-deserves-big-hand/",
        "The 'keep calm and carry on' slogan was originally dreamt up as a way of preserving morale in the event of a Nazi invasion of Britain.",
        "http://www.bbc.com/future/story/20150820-the-bad-things-that-happen-when-algorithms-run-online-shops?ocid=global_future_rss",
        "A secret radio belonging to a British POW in WWII was kept so well hidden that, when he visited the camp 62 years later, it was still there.",
        "http://www.bbc.co.uk/programmes/p00lt3ng",
        "In 1944, by a huge coincidence, a crossword puzzle was printed with answers all containing D-Day operation 'code names', which sent MI-5 into a panic thinking their invasion plans had been discovered.",
        "http://www.historic-uk.com/HistoryUK/HistoryofBritain/Crossword-Panic-of-1944/",
        "During WWII, a Dutch warship was disguised as a tropical island to escape detection by the Japanese. It was the only ship of its class to survive.",
        "http://en.wikipedia.org/wiki/HNLMS_Abraham_Crijnssen_(1936)#Early_service",
        "London only reached its pre-WWII population level in January, 2015.",
        "http://www.citymetric.com/skylines/week-when-londons-population-will-finally-overtake-its-previous-peak-606",
        "The American secret service tried to spike Hitler's food with female hormones to feminize him",
        "http://www.telegraph.co.uk/history/world-war-two/8701034/Revealed-sex-hormone-plan-to-feminise-Hitler.html",
        "The first German serviceman killed in the war was killed by the Japanese.",
        "http://www.wartrivia.example/wwii.htm",
        "Over 100,000 Allied bomber crewmen were killed over Europe.",
        "http://www.warstats.example/stats.html",
        "Polish Catholic midwife Stanisława Leszczyńska delivered 3,000 babies at the Auschwitz concentration camp during the Holocaust in occupied Poland.",
        "https://en.wikipedia.org/wiki/Stanis%C5%82awa_Leszczy%C5%84ska",
        "Four of every five German soldiers killed in the war died on the Eastern Front.",
        "https://en.wikipedia.org/wiki/German_casualties_in_World_War_II",
        "Only 20% of the males born in the Soviet Union in 1923 survived the war.",
        "http://www.arsenalofdemocracy.org/images/WWIIlibrary/stats.pdf",
        "Only one out of every four men serving on U-boats survived.",
        "http://www.veteranstories.example/He_Came_Home_But.html",
        "The Siege of Stalingrad resulted in more Russian deaths (military and civilian) than the US and Britain sustained (combined) in all of World War II.",
        "https://www.linkedin.com/pulse/battle-stalingrad-turning-point-wwii-jane-doe?forceNoSplash=true",
        "To avoid using the German sounding name ‘hamburger’ during World War II, Americans used the name ‘Liberty Steak.’",
        "https://en.wikipedia.org/wiki/Talk%3AFreedom_fries#World_War_I_Reference",
        "Adolph Hitler and Henry Ford each kept a framed picture of the other on his desk.",
        "https://en.wikipedia.org/wiki/Henry_Ford",
        "During World War II, the largest Japanese spy ring was actually located in Mexico.",
        "https://en.wikipedia.org/wiki/Kempeitai",
        "Total casualties for World War II were between 50 and 70 million people, 80% of who came form only four countries — Russia, China, Germany, and Poland. Over 50% of the casualties were civilians, with the majority of those being women and children.",
        "https://en.wikipedia.org/wiki/World_War_II_casualties"
   };

    /// <summary>
    /// Builds a random ordering of the integers 0 to count - 1. It draws from the integer Range(0,
    /// count), whose upper bound is exclusive, and redraws whenever the value is already in the
    /// list. Because only unused values are accepted, the list ends with each value exactly once,
    /// and the last picks may need many redraws since few values remain free. A count of 0 returns
    /// an empty list. For example, with count 3 the draws 2, 2, 0, 1 give the list 2, 0, 1, because
    /// the second 2 is rejected.
    /// </summary>
    public static List<int> GetRandomNumbers(int count)
    {
        List<int> numlist = new List<int>();
        for (int i = 0; i < count; i++)
        {
            int num;
            do
            {
                num = UnityEngine.Random.Range(0, count);
            }
            while (numlist.Contains(num));
            numlist.Add(num);
        }
        return numlist;
    }

    // Use this for initialization
    void Start () {
        // Sound and music setup is skipped when no Globals instance exists, so the toggles keep
        // their scene values. Starting the track also needs a MusicManagement instance.
        if (Globals.Instance != null) {
            toggle_sfx.isOn = !Globals.Instance.nosfx;
            toggle_music.isOn = !Globals.Instance.nomusic;
            toggle_music.gameObject.SetActive(Globals.Instance.musicloaded);
            if (!Globals.Instance.nomusic && MusicManagement.Instance!=null) {
                MusicManagement.Instance.playNewTomorrow();
            }
        }

        // Count() is the LINQ extension on the array and equals its Length. Halving it gives the
        // number of text/link pairs.
        afacts = facts.Count() / 2;
        shuffledfactslist = GetRandomNumbers(afacts);
        currentfactid = 0;
        // Maps the first shuffled pair number to its text slot. If the first shuffled value is 3,
        // i is 6, so the text comes from facts[6] and the link from facts[7].
        int i = (shuffledfactslist.ElementAt(currentfactid))*2;
        txt_fact.text = facts[i];
        factsource = facts[i+1];

        // Turns on the fact text, its label, the source label and the source button once the first
        // fact is in place.
        txt_fact.gameObject.SetActive(true);
        lbl_fact.gameObject.SetActive(true);
        lbl_source.gameObject.SetActive(true);
        btn_source.gameObject.SetActive(true);
    }
	
	/// <summary>
	/// Plays the click, then steps to the next shuffled position. Past the last position it returns
	/// to 0 and shows the same order again. For example, if afacts were 10, position 9 would step
	/// to 10, which equals afacts, so it becomes 0. The index is then doubled to read the text and
	/// its link as a pair.
	/// </summary>
	public void nextFact () {
        playOneShot(buttonclick);
        currentfactid++;
        if (currentfactid >= afacts)
        {
            currentfactid = 0;
        }
        int i = (shuffledfactslist.ElementAt(currentfactid)) * 2;
        txt_fact.text = facts[i];
        factsource = facts[i + 1];
    }

    /// <summary>
    /// Plays the clip once through this object's AudioSource at full volume. It does nothing when
    /// there is no Globals instance or no AudioSource, or when sound effects are switched off. A
    /// null clip falls back to buttonclick, which lets callers pass null for the default click.
    /// </summary>
    public void playOneShot(AudioClip ac)
    {
        if (Globals.Instance == null) { return; }
        if (GetComponent<AudioSource>() == null) { return; }
        if (ac == null) { ac = buttonclick; }
        if (Globals.Instance.nosfx == false) { GetComponent<AudioSource>().PlayOneShot(ac, 1f); }

    }

    /// <summary>
    /// Hands the link of the fact on screen to Application.OpenURL.
    /// </summary>
    public void openFactSource() {
        Application.OpenURL(factsource);
    }

    /// <summary>
    /// Flips the shared sound-effects flag, then plays a click through the UIManagement component
    /// on this same GameObject, which must be present there. The whole body is skipped when no
    /// Globals instance exists.
    /// </summary>
    public void toggleSfxStory()
    {
        if (Globals.Instance != null) {
            Globals.Instance.nosfx = !Globals.Instance.nosfx;
            gameObject.GetComponent<UIManagement>().playOneShot(null);
        }
    }
}
