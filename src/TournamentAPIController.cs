/*
 * Fills the tournament lobby from a web API and opens a chosen tournament's detail scene. Start
 * consumes the rate-us flag, then TournamentAPI loads list "2" into the all-tab slots, while
 * ShowAPI2 loads list "1" into the playing-tab slots. Each request is signed by AES-encrypting the
 * first 32 characters of the PrivateKey pref plus an endpoint suffix. Per-tournament top score and
 * entry fee go to PlayerPrefs keyed by tournament id; CheckActiveORNot fetches the TID tournament,
 * writes its fields to PlayerPrefs and the static leaderboard lists, and loads TournamentDetails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System;
using LitJson;
using System.Linq;
using UnityEngine.SceneManagement;


public class TournamentAPIController : MonoBehaviour
{
    private GameObject selectedContest;
    public GameObject parentObject,parentObject2;
    public GameObject childObject,childObject2;
    private GameObject prefebs;
    private GameObject displayImage;
    private GameObject title;
    private GameObject price;
    private GameObject timeLeft;
    private GameObject topScore;
    private int count = 0;
    private int count_two = 0;
 
    public GameObject playingAll,all,playingLine,allLine; 
    public GameObject loading;
    /// <summary>
    /// Set by the first instance to run Start; later instances leave it pointing at the first.
    /// </summary>
    public static TournamentAPIController Instance;
    public GameObject notEnoughCoins;
    public GameObject activeBooster;
    public GameObject noTimeLeft;
    public Text coins;
    public GameObject[] allBar,playingBar;
    public GameObject[] allProductImage;
    public GameObject[] allTitle;
    public GameObject[] allPrice;
    public GameObject[] allTime;
    public GameObject[] allScore;
    public GameObject[] playingProductImage;
    public GameObject[] playingTitle;
    public GameObject[] playingPrice;
    public GameObject[] playingTime;
    public GameObject[] playingScore;
    /// <summary>
    /// Static, so values outlive scene loads; both list coroutines append one TimeSpan text per
    /// shown tournament, e.g. "1.01:01:01", without clearing.
    /// </summary>
    public static List<string> timeLeftList = new List<string>();
    /// <summary>
    /// Leaderboard columns filled from the same row index, so name[k], score[k] and rank[k] belong
    /// together as the lists grow in step.
    /// </summary>
    public static List<string> name = new List<string>();
    public static List<string> score = new List<string>();
    public static List<string> rank = new List<string>();
    public Text notificationDone;
    public GameObject rateUs;

    // Start is called before the first frame update
    void Start()
    {
        if(!PlayerPrefs.HasKey("NotificationRateus"))
        {
            PlayerPrefs.SetString("NotificationRateus","false");
        }

        // A stored "true" is consumed: it is reset to "false" before the rate-us dialog shows, so
        // the dialog appears once for each time the flag becomes true.
        if("true".Equals(PlayerPrefs.GetString("NotificationRateus")))
        {
            PlayerPrefs.SetString("NotificationRateus","false");
            rateUs.SetActive(true);
        }
        if(!PlayerPrefs.HasKey("EntryFees"))
        {
            PlayerPrefs.SetInt("EntryFees",0);
        }
        if(Instance == null)
        {
            Instance = this;
        }
        coins.text = string.Empty + PlayerPrefs.GetInt("Coins");
        string selectedetab = PlayerPrefs.GetString("TabID");
        StartCoroutine(TournamentAPI(selectedetab));
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// UI handler: takes the clicked object from the event system and reloads the all-tab list;
    /// currentSelectedGameObject must be non-null or the name lookup throws.
    /// </summary>
    public void ShowTournamentAPI()
    {
         Debug.Log("Hello Yournament");
         selectedContest = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
         StartCoroutine(TournamentAPI(selectedContest.name));
    }

    /// <summary>
    /// UI handler for the playing tab: swaps which panel and underline are visible, then loads list
    /// "1" into the playing slots.
    /// </summary>
    public void ShowAPI2()
    {
         playingAll.SetActive(true);
         all.SetActive(false);
         playingLine.SetActive(true);
         allLine.SetActive(false);
         StartCoroutine(TournamentAPI2("2"));
    }

    /// <summary>
    /// Shows the loading overlay and all tab, posts a signed request for key "2" page 1, then fills
    /// up to four allBar slots; on a network error it only hides the overlay, leaving earlier slot
    /// contents as they were.
    /// </summary>
    IEnumerator TournamentAPI(string selectedObject)
    {
        loading.SetActive(true);
         playingAll.SetActive(false);
         all.SetActive(true);
         playingLine.SetActive(false);
         allLine.SetActive(true);
        // PrivateKey must hold at least 32 characters or Substring throws before any request;
        // spaces are stripped after the cut, so a key containing spaces yields a shorter prefix.
        string final_key = PlayerPrefs.GetString("PrivateKey").Substring(0,32);
        final_key = final_key.Replace(" ",string.Empty);
        string message = final_key+":post21";

        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_CHAR_SECRET_KEY!");
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(message);

        // AES with the fixed 32-byte key (256-bit), ECB and PKCS7: e.g. 32 ASCII key characters
        // plus ":post21" are 39 bytes, padded to 48, which Base64 turns into a 64-character sig.
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);


        string signature = Convert.ToBase64String(resultArray, 0, resultArray.Length);
        string tournamentAPI = "http://203.0.113.10:80/v1/trnts/";


        WWWForm tournamentForm = new WWWForm();
        // The key field selects the list: "2" here fills the all tab, "1" in TournamentAPI2 fills
        // the playing tab; only page 1 is requested.
        tournamentForm.AddField("key","2");
        tournamentForm.AddField("page","1");
        tournamentForm.AddField("sig",signature);

        WWW tournamentAPIWWW = new WWW(tournamentAPI,tournamentForm);
        yield return tournamentAPIWWW;
        if(!string.IsNullOrEmpty(tournamentAPIWWW.error))
        {
            loading.SetActive(false);
            yield break;
        }

        Debug.Log(tournamentAPIWWW.text);  
        JsonData tournamentData = JsonMapper.ToObject(tournamentAPIWWW.text);

        WWW imageURL = null;

        for(int i=0;i<tournamentData["tournaments"].Count;i++)
        {
            // Only indices 0 to 3 are used because slots are filled by index; later entries are
            // skipped, so each slot array needs as many elements as the smaller of four and the
            // reply's count.
            if(i > 3)
            {
                continue;
            }
             // Each image is downloaded before its slot is filled, so rows appear one by one; the
             // sprite spans the whole texture with its pivot at the bottom-left corner.
             imageURL = new WWW((tournamentData["tournaments"][i]["image"]).ToString());
                yield return imageURL;
                Sprite imageURLSprite = Sprite.Create(imageURL.texture, new Rect(0.0f,0.0f,imageURL.texture.width,imageURL.texture.height),Vector2.zero);

            allBar[i].SetActive(true);

            allProductImage[i].GetComponent<Image>().sprite = imageURLSprite;
            allBar[i].name = (tournamentData["tournaments"][i]["id"]).ToString();
            allTitle[i].GetComponent<Text>().text = (tournamentData["tournaments"][i]["title"]).ToString();
            allPrice[i].GetComponent<Text>().text = (tournamentData["tournaments"][i]["prize_money"]).ToString();
            // EntryFees holds this row's fee only until it is copied to the per-id key at the end
            // of the loop, so afterwards it keeps the last shown row's fee. A non-integer fee
            // makes Int32.Parse throw, ending the coroutine with the overlay still shown.
            PlayerPrefs.SetInt("EntryFees",Int32.Parse((tournamentData["tournaments"][i]["entry_fees"]).ToString()));
            // time_left is in seconds; e.g. 90061 becomes 1.01:01:01 and shows as "25h:01m",
            // because whole TotalHours (25) are used rather than the hours field.
            TimeSpan time = TimeSpan.FromSeconds(Double.Parse((tournamentData["tournaments"][i]["time_left"]).ToString()));
            timeLeftList.Add(""+time);
            string timeLeft = string.Format("{0:D2}h:{1:D2}m", (int)time.TotalHours,time.Minutes);
            allTime[i].GetComponent<Text>().text = "Time Left: "+timeLeft;
            allScore[i].GetComponent<Text>().text = (tournamentData["tournaments"][i]["title"]).ToString();
            if(!PlayerPrefs.HasKey("TopScore"))
            {
                PlayerPrefs.SetString("TopScore","0");
            }
            // Both a null JsonData and a value whose text is "null" show and store 0; otherwise
            // the value is shown and kept in the shared TopScore key.
            if((tournamentData["tournaments"][i]["top_score"]) == null)
            {
                allScore[i].GetComponent<Text>().text = "Top Score: 0";
                PlayerPrefs.SetString("TopScore",("0"));
            }
            else if(((tournamentData["tournaments"][i]["top_score"]).ToString()).Equals("null"))
            {
                allScore[i].GetComponent<Text>().text = "Top Score: 0";
                PlayerPrefs.SetString("TopScore",("0"));
            }
            else
            {
                allScore[i].GetComponent<Text>().text = "Top Score: "+(tournamentData["tournaments"][i]["top_score"]).ToString();
                PlayerPrefs.SetString("TopScore",((tournamentData["tournaments"][i]["top_score"]).ToString()));
            }
            // Copies the row's score and fee from the shared keys to keys suffixed with the
            // tournament id, e.g. TopScore42 and EntryFees42 for id 42.
            PlayerPrefs.SetString("TopScore"+allBar[i].name,PlayerPrefs.GetString("TopScore"));
            PlayerPrefs.SetInt("EntryFees"+allBar[i].name,PlayerPrefs.GetInt("EntryFees"));
            
    }

        Debug.Log(tournamentAPIWWW.text);
            loading.SetActive(false);

    
    }

     /// <summary>
     /// Same steps as TournamentAPI for the playing tab, with suffix ":post11" and key "1"; a
     /// tournament in both lists has its per-id keys set by whichever load ran last.
     /// </summary>
     IEnumerator TournamentAPI2(string selectedObject)
    {
        loading.SetActive(true);
        string final_key = PlayerPrefs.GetString("PrivateKey").Substring(0,32);
        final_key = final_key.Replace(" ",string.Empty);
        string message = final_key+":post11";

        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_CHAR_SECRET_KEY!");
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(message);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);


        string signature = Convert.ToBase64String(resultArray, 0, resultArray.Length);
        string tournamentAPI = "http://203.0.113.10:80/v1/trnts/";


        WWWForm tournamentForm = new WWWForm();
        tournamentForm.AddField("key","1");
        tournamentForm.AddField("page","1");
        tournamentForm.AddField("sig",signature);

        WWW tournamentAPIWWW = new WWW(tournamentAPI,tournamentForm);
        yield return tournamentAPIWWW;
        if(!string.IsNullOrEmpty(tournamentAPIWWW.error))
        {
            loading.SetActive(false);
            yield break;
        }

        Debug.Log(tournamentAPIWWW.text);  
        JsonData tournamentData = JsonMapper.ToObject(tournamentAPIWWW.text);

        WWW imageURL = null;

        for(int i=0;i<tournamentData["tournaments"].Count;i++)
        {
            if(i > 3)
            {
                continue;
            }
            imageURL = new WWW((tournamentData["tournaments"][i]["image"]).ToString());
                yield return imageURL;
                Sprite imageURLSprite = Sprite.Create(imageURL.texture, new Rect(0.0f,0.0f,imageURL.texture.width,imageURL.texture.height),Vector2.zero);

            playingBar[i].SetActive(true);

            playingProductImage[i].GetComponent<Image>().sprite = imageURLSprite;
            playingBar[i].name = (tournamentData["tournaments"][i]["id"]).ToString();
            playingTitle[i].GetComponent<Text>().text = (tournamentData["tournaments"][i]["title"]).ToString();
            playingPrice[i].GetComponent<Text>().text = (tournamentData["tournaments"][i]["prize_money"]).ToString();
            PlayerPrefs.SetInt("EntryFees",Int32.Parse((tournamentData["tournaments"][i]["entry_fees"]).ToString()));
            TimeSpan time = TimeSpan.FromSeconds(Double.Parse((tournamentData["tournaments"][i]["time_left"]).ToString()));
            timeLeftList.Add(""+time);
            string timeLeft = string.Format("{0:D2}h:{1:D2}m", (int)time.TotalHours,time.Minutes);
            playingTime[i].GetComponent<Text>().text = "Time Left: "+timeLeft;
            playingScore[i].GetComponent<Text>().text = (tournamentData["tournaments"][i]["title"]).ToString();

            if(!PlayerPrefs.HasKey("TopScore"))
            {
                PlayerPrefs.SetString("TopScore","0");
            }
            if((tournamentData["tournaments"][i]["top_score"]) == null)
            {
                playingScore[i].GetComponent<Text>().text = "Top Score: 0";
                PlayerPrefs.SetString("TopScore",("0"));
            }
            else if(((tournamentData["tournaments"][i]["top_score"]).ToString()).Equals("null"))
            {
                playingScore[i].GetComponent<Text>().text = "Top Score: 0";
                PlayerPrefs.SetString("TopScore",("0"));
            }
            else
            {
                
                playingScore[i].GetComponent<Text>().text = "Top Score: "+(tournamentData["tournaments"][i]["top_score"]).ToString();
                PlayerPrefs.SetString("TopScore",((tournamentData["tournaments"][i]["top_score"]).ToString()));
            }
            PlayerPrefs.SetString("TopScore"+playingBar[i].name,PlayerPrefs.GetString("TopScore"));
            PlayerPrefs.SetInt("EntryFees"+playingBar[i].name,PlayerPrefs.GetInt("EntryFees"));
            
    }

        Debug.Log(tournamentAPIWWW.text);
        loading.SetActive(false);

    
    }

    /// <summary>
    /// Entry point for opening a tournament; the id comes from the TID pref, not from the clicked
    /// object.
    /// </summary>
    public void CheckActiveORNot()
    {
        string tid = PlayerPrefs.GetString("TID");
        StartCoroutine(TournamentDetialAPI(tid));
    }

    /// <summary>
    /// Reads the reply's tournament array by position; success writes detail prefs and leaderboard
    /// lists, then loads TournamentDetails, while failure shows the first child of the NotActive
    /// object.
    /// </summary>
    IEnumerator TournamentDetialAPI(string tid)
    {
        // Looked up before the request so both failure paths can show its first child; an object
        // named NotActive must exist in the scene.
        GameObject notActive = GameObject.Find("NotActive");
        string final_key = PlayerPrefs.GetString("PrivateKey").Substring(0,32);
        final_key = final_key.Replace(" ",string.Empty);
        // E.g. tid "42" signs the key prefix plus ":post42", so unlike the list calls the
        // signature depends on the requested id.
        string message = final_key+":post"+tid;

        byte[] keyArray = System.Text.Encoding.UTF8.GetBytes("REPLACE_WITH_32_CHAR_SECRET_KEY!");
        byte[] toEncryptArray = System.Text.Encoding.UTF8.GetBytes(message);

        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);


        string signature = Convert.ToBase64String(resultArray, 0, resultArray.Length);


        Debug.Log("Hello TID"+tid);
        string tournamentAPI = "http://203.0.113.10:80/v1/tournaments/";


        WWWForm tournamentForm = new WWWForm();
        tournamentForm.AddField("tid",tid);
        tournamentForm.AddField("sig",signature);

        WWW tournamentAPIWWW = new WWW(tournamentAPI,tournamentForm);
        yield return tournamentAPIWWW;

        Debug.Log(tournamentAPIWWW.text);  
        JsonData tournamentData = JsonMapper.ToObject(tournamentAPIWWW.text);
        
        // Reading index 6 is the activity test: if tournament is absent or shorter than seven
        // entries, the exception shows the not-active message and the coroutine stops.
        try
        {
            Debug.Log(tournamentData["tournament"].Count);
            PlayerPrefs.SetString("TDisplayImage",(tournamentData["tournament"][6]).ToString());
        }
        catch(Exception e)
        {
            Debug.Log("Tournament Log: "+e.Message);
            notActive.transform.GetChild(0).gameObject.SetActive(true);
            yield break;
        }

        if(!PlayerPrefs.HasKey("GameoverImage"))
        {
            PlayerPrefs.SetString("GameoverImage",(tournamentData["tournament"][6]).ToString());
        }
        else
        {
            PlayerPrefs.SetString("GameoverImage",(tournamentData["tournament"][6]).ToString());
        }

        
        // The tournament array is read by position: 1 goes to TTitle, 5 to TPrice, 6 to the image
        // keys, and 7 is seconds left, formatted like the list rows.
        PlayerPrefs.SetString("TTitle",(tournamentData["tournament"][1]).ToString());
        PlayerPrefs.SetString("TPrice",(tournamentData["tournament"][5]).ToString());
        
                TimeSpan time = TimeSpan.FromSeconds(Double.Parse((tournamentData["tournament"][7]).ToString()));
                string timeLeft = string.Format("{0:D2}h:{1:D2}m", (int)time.TotalHours,time.Minutes);
                PlayerPrefs.SetString("TTimeLeft",timeLeft);

        // TTopScore comes from the shared TopScore key set during the list loads; this reply's
        // data is not used for it.
        PlayerPrefs.SetString("TTopScore",PlayerPrefs.GetString("TopScore"));

        try
        {
        // Leaderboard rows are read by position: 2 is the name, 1 the score and 3 the rank; the
        // row count goes to TBoardCount as text.
        PlayerPrefs.SetString("TBoardCount",string.Empty+tournamentData["leaderboard"].Count);

        for(int i=0;i<tournamentData["leaderboard"].Count;i++)
        {
            // Appends to the static lists, which this class never clears, so each call adds its
            // rows after those from earlier calls, including rows added before a failed access.
            name.Add((tournamentData["leaderboard"][i][2]).ToString());
            score.Add((tournamentData["leaderboard"][i][1]).ToString());
            rank.Add((tournamentData["leaderboard"][i][3]).ToString());
        }


        // Reached only when every leaderboard row was read, since a thrown access skips the scene
        // load and shows the not-active message instead.
        SceneManager.LoadScene("TournamentDetails");

        }
        catch(Exception e)
        {
            Debug.Log("Tournament Log: "+e.Message);
            notActive.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Close handlers for the three alert panels; each only hides its panel.
    /// </summary>
    public void NotEnoughCoins()
    {
        notEnoughCoins.SetActive(false);
    }
    public void ActiveBooster()
    {
        activeBooster.SetActive(false);
    }

    public void NoTimeLeft()
    {
        noTimeLeft.SetActive(false);
    }

    public void RateUS()
    {
        if (EasyMobile.MobileNativeRatingRequest.CanRequestRating())
            EasyMobile.MobileNativeRatingRequest.RequestRating();
        else
            EasyMobile.MobileNativeUI.Alert("Alert", "The rating popup could not be shown because it was disabled or the display constraints are not satisfied.");
    }

    public void FacebookShare()
    {
        FacebookManager.Share();
    }
}
