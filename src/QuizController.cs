/*
 * Runs the game-over screen. On start it reads the saved coins and remaining seconds from
 * PlayerPrefs, then a coroutine downloads the saved image and fills in the score, total score and
 * rank texts. Update counts the remaining time down each frame and shows it as hours, minutes and
 * seconds. When BackController.isPurchased is set, the screen also posts a signed booster request
 * and replaces the shown scores with the server's reply.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System;
using System.Collections;
using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Text;

public class QuizController : MonoBehaviour
{
   
    public Text gameoverScore, timeLeft, totalScore, rank;
    public Image displayImage;

    private string time;

    public GameObject loading;
    public Text coins;
    public GameObject boosterButton;
    public static bool isGameOverScreen;
    public GameObject inAPPDialog;
    public GameObject  playButton;


    /// <summary>
    /// Seconds remaining. Start seeds it and Update lowers it.
    /// </summary>
    private float timer;
    // Use this for initialization
    void Start()
    {
        // The booster button is clickable only when no purchase is recorded.
        if (BackController.isPurchased)
        {
            boosterButton.GetComponent<Button>().enabled = false;
        }
        else
        {
            boosterButton.GetComponent<Button>().enabled = true;
        }

        coins.text = string.Empty +  PlayerPrefs.GetInt("Coins") ;
            time = PlayerPrefs.GetString("GameoverTimeLeft");
        Debug.Log("Time Left IS First: " + time);

        // The saved string must parse as seconds. For example, 3725 formats as 01h:02m:05s:
        // TotalHours is 1.03, which is cast to 1, then 2 minutes and 5 seconds.
        TimeSpan t = TimeSpan.FromSeconds(double.Parse(time));
        string formattedTimeLeft = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
                        (int)t.TotalHours,
                        t.Minutes,
                        t.Seconds);

        timer = float.Parse(time);
        Debug.Log("Time Left IS Second : " + formattedTimeLeft);
        StartCoroutine(GameOver());


    }

    // Update is called once per frame
    public void Update()
    {
        // Once the timer reaches zero it is no longer lowered, so the label keeps its last shown
        // value.
        if (timer <= 0.00f)
        {
            
            Debug.Log("Time Left IS: 00:00");
        }
        else
        {
            timer = timer - Time.deltaTime;
            TimeSpan t = TimeSpan.FromSeconds(timer);
            string formattedTimeLeft = string.Format("{0:D2}h:{1:D2}m:{2:D2}s",
                        (int)t.TotalHours,
                        t.Minutes,
                        t.Seconds);
            Debug.Log("Time Left IS: " + formattedTimeLeft);
            timeLeft.text = formattedTimeLeft;
        }
    }



IEnumerator GameOver()
    {
        loading.SetActive(true);
        WWW imageURL = new WWW(PlayerPrefs.GetString("GameoverImage"));

        // Waits for the download to finish before the texture is read.
        yield return imageURL;
        // The sprite covers the whole texture, with its pivot at the bottom-left corner.
        Sprite sprite = Sprite.Create(imageURL.texture, new Rect(0, 0, imageURL.texture.width, imageURL.texture.height), Vector2.zero);
        displayImage.GetComponent<Image>().sprite = sprite;
        gameoverScore.text = PlayerPrefs.GetString("GameoverScore");
        totalScore.text = PlayerPrefs.GetString("GameoverTotalScore");
        rank.text = PlayerPrefs.GetString("GameoverRank");
        playButton.GetComponent<Text>().text = "Play Again(" + PlayerPrefs.GetInt("EntryFees") + " Coins)";

        // The booster starts only after the saved values are shown, so its reply overwrites them.
        if (BackController.isPurchased)
        {
            StartCoroutine(Booster());

        }
        isGameOverScreen = true;
        loading.SetActive(false);

    }
    /// <summary>
    /// Does nothing when a purchase is recorded. Otherwise it opens the first child of the in-app
    /// dialog.
    /// </summary>
    public void ApplyBooster()
    {
        if (BackController.isPurchased)
        {
            
        }
        else
        {
            isGameOverScreen = true;
            inAPPDialog.transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    IEnumerator Booster()
    {
        loading.SetActive(true);
        string productID = PlayerPrefs.GetString("Product_ID");
        string gameID = PlayerPrefs.GetString("GameID");
        // Takes the first 32 characters before spaces are removed. A shorter saved value makes
        // Substring throw.
        string privateKey = PlayerPrefs.GetString("PrivateKey").Substring(0, 32);

        privateKey = privateKey.Replace(" ", string.Empty);
        // The signed text is the key, then ":post", then the product ID, then the game ID.
        string message = privateKey + ":post" + productID + gameID;
        byte[] keyArray = Encoding.UTF8.GetBytes("YOUR_32_BYTE_AES_KEY_PLACEHOLDER");

        byte[] toEncryptArray = Encoding.UTF8.GetBytes(message);

        // Encrypts with the 32-byte key in ECB mode with PKCS7 padding. The Base64 of the result
        // is sent as the sig field.
        RijndaelManaged rDel = new RijndaelManaged();
        rDel.Key = keyArray;
        rDel.Mode = CipherMode.ECB;
        rDel.Padding = PaddingMode.PKCS7;

        ICryptoTransform cTransform = rDel.CreateEncryptor();
        byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
        string signature = Convert.ToBase64String(resultArray, 0, resultArray.Length);
        Debug.Log("signature: " + signature);

        string boosterAPI = "http://203.0.113.10:80/v1/quiz/power";

        WWWForm boosterForm = new WWWForm();
        boosterForm.AddField("game_id", gameID);
        boosterForm.AddField("booster", productID);
        boosterForm.AddField("sig", signature);
        WWW boosterAPIWWW = new WWW(boosterAPI, boosterForm);
        yield return boosterAPIWWW;
        try
        {
            Debug.Log(boosterAPIWWW.text);
            // The reply must hold "score" and "totalscore". Any parse or lookup failure skips to
            // the catch, which leaves the old scores and the saved Product_ID in place.
            JsonData boosterJSON = JsonMapper.ToObject(boosterAPIWWW.text);
            gameoverScore.text = boosterJSON["score"].ToString();
            totalScore.text = boosterJSON["totalscore"].ToString();
            PlayerPrefs.SetString("Product_ID", string.Empty);
        }
        catch (Exception e)
        {

            loading.SetActive(false);

        }
        // Hides the loading view on both the success and failure paths.
        loading.SetActive(false);
    }

}
