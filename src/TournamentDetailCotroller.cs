/*
 * Drives the tournament detail screen. Start reads the coin balance and the id stored under TID,
 * then runs TournamentDetialAPIMethod, which posts the id with an encrypted signature, parses the
 * JSON reply, loads the display image and fills title, price, time left, top score and leaderboard
 * rows. It caches those values in PlayerPrefs under T-prefixed keys, which TournamentDetialAPI
 * reads back to redraw without a tournament request. The loading object stays visible while either
 * coroutine runs.
 */
using EasyMobile;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TournamentDetailCotroller : MonoBehaviour
{

	public GameObject displayImage;
	public GameObject title;
	public GameObject price;
	public GameObject timeLeft;
	public GameObject topScore;
	public GameObject loading;
	public Text coins;
	public GameObject notActive;
	public GameObject leaderboardDialog;
	/// <summary>
	/// Parallel with name, score and rank: index i in each belongs to the same leaderboard row.
	/// </summary>
	public GameObject[] rowData;

	/// <summary>
	/// This field hides the name property inherited from Object, so name[i] here indexes the array.
	/// </summary>
	public Text[] name;
	public Text[] score;
	public Text[] rank;
	public GameObject errorMessage;
	public GameObject playButton;
	public GameObject boosterDialog;

	void Start()
	{
		coins.text = "" + PlayerPrefs.GetInt("Coins");
		string tid = PlayerPrefs.GetString("TID");

			StartCoroutine(TournamentDetialAPIMethod(tid));


	}


	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Redraws from values TournamentDetialAPIMethod cached (TTitle, TPrice, TTimeLeft,
	/// TBoardCount) and from the TournamentAPIController name, score and rank lists.
	/// </summary>
	IEnumerator TournamentDetialAPI(string tid)
	{
		loading.SetActive(true);
		WWW imageURL = null;
		try
		{
			imageURL = new WWW(PlayerPrefs.GetString("TDisplayImage"));

		}
		catch (Exception e)
		{
			loading.SetActive(false);
		}
		playButton.GetComponent<Text>().text = "Play(" + PlayerPrefs.GetInt("EntryFees") + " Coins)";
		imageURL = new WWW(PlayerPrefs.GetString("TDisplayImage"));
		if (!PlayerPrefs.HasKey("GameoverImage"))
		{
			PlayerPrefs.SetString("GameoverImage", PlayerPrefs.GetString("TDisplayImage"));
		}
		else
		{
			PlayerPrefs.SetString("GameoverImage", PlayerPrefs.GetString("TDisplayImage"));

		}
		yield return imageURL;
		Sprite sprite = Sprite.Create(imageURL.texture, new Rect(0, 0, imageURL.texture.width, imageURL.texture.height), Vector2.zero);
		displayImage.GetComponent<Image>().sprite = sprite;

		title.GetComponent<Text>().text = PlayerPrefs.GetString("TTitle");
		price.GetComponent<Text>().text = "" + PlayerPrefs.GetString("TPrice");


		timeLeft.GetComponent<Text>().text = "Time Left: " + PlayerPrefs.GetString("TTimeLeft");
		topScore.GetComponent<Text>().text = "Top Score: " + PlayerPrefs.GetString("TopScore");
		// TBoardCount is stored as text; int.Parse throws if it was never saved, because GetString
		// then returns an empty string.
		int countLeaderBoard = int.Parse(PlayerPrefs.GetString("TBoardCount"));
		try
		{
			// If a list or row array is shorter than the count, indexing throws, errorMessage
			// appears, and rows filled so far stay.
			for (int i = 0; i < countLeaderBoard; i++)
			{
				rowData[i].SetActive(true);

				name[i].text = TournamentAPIController.name[i];
				score[i].text = TournamentAPIController.score[i];
				rank[i].text = TournamentAPIController.rank[i];


			}
		}
		catch (Exception er)
		{
			errorMessage.SetActive(true);
		}

		loading.SetActive(false);

	}
	/// <summary>
	/// Empties the shared TournamentAPIController lists, then loads Gameplay; PlayWithBooster does
	/// not clear them.
	/// </summary>
	public void Play()
	{
		TournamentAPIController.name.Clear();
		TournamentAPIController.score.Clear();
		TournamentAPIController.rank.Clear();

		SceneManager.LoadScene("Gameplay");
	}
	public void PlayWithBooster()
	{
		String id = PlayerPrefs.GetString("Product_ID");

		// An empty Product_ID, which GetString also returns for a missing key, opens the booster
		// dialog instead of starting the game.
		if (string.Empty.Equals(id))
		{
			boosterDialog.SetActive(true);
		}
		else
		{
			SceneManager.LoadScene("Gameplay");
		}
	}
	public void Leaderboard()
	{
		leaderboardDialog.SetActive(true);
	}
	public void LeaderboardClose()
	{
		leaderboardDialog.SetActive(false);
	}
	IEnumerator TournamentDetialAPIMethod(string tid)
	{
		loading.SetActive(true);
		// Per-tournament values win: for tid "12" it reads TopScore12 and EntryFees12, falling
		// back to the generic keys, then writes the result into those generic keys.
		PlayerPrefs.SetString("TopScore", PlayerPrefs.GetString("TopScore" + tid, PlayerPrefs.GetString("TopScore")));
		PlayerPrefs.SetInt("EntryFees", PlayerPrefs.GetInt("EntryFees" + tid, PlayerPrefs.GetInt("EntryFees")));
		// Substring needs the stored PrivateKey to hold at least 32 characters or it throws and
		// the coroutine stops; spaces are removed after cutting, so the prefix can end shorter.
		string privateKey = PlayerPrefs.GetString("PrivateKey").Substring(0, 32);
		privateKey = privateKey.Replace(" ", string.Empty);

		// For tid "12" the plaintext is the key prefix plus ":post12", Rijndael-encrypted in ECB
		// mode with PKCS7 padding under the fixed key bytes, then Base64-encoded as sig.
		string message = privateKey + ":post" + tid;
		byte[] keyArray = UTF8Encoding.UTF8.GetBytes("YOUR_32_CHARACTER_SIGNING_KEY___");
		byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(message);
		RijndaelManaged rDel = new RijndaelManaged();
		rDel.Key = keyArray;
		rDel.Mode = CipherMode.ECB;
		rDel.Padding = PaddingMode.PKCS7;
		ICryptoTransform cTransform = rDel.CreateEncryptor();
		byte[] resultArray = cTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

		string signature = System.Convert.ToBase64String(resultArray, 0, resultArray.Length);
		Debug.Log("Hello TID" + tid);
		string tournamentAPI = "http://203.0.113.10:80/v1/tournaments/";

		WWWForm tournamentForm = new WWWForm();
		tournamentForm.AddField("tid", tid);
		tournamentForm.AddField("sig", signature);


		WWW tournamentAPIWWW = new WWW(tournamentAPI, tournamentForm);
		yield return tournamentAPIWWW;
		// On a request error the spinner is hidden and nothing is drawn or cached.
		if (!string.IsNullOrEmpty(tournamentAPIWWW.error))
		{
			loading.SetActive(false);
			yield break;
		}
		Debug.Log(tournamentAPIWWW.text);
		// The "tournament" value is read by position: 1 title, 5 price, 6 image URL, 7 seconds
		// left; each "leaderboard" entry holds score at 1, name at 2, rank at 3.
		LitJson.JsonData tournamentData = LitJson.JsonMapper.ToObject(tournamentAPIWWW.text);
		WWW imageURL = null;
		try
		{
			imageURL = new WWW(tournamentData["tournament"][6].ToString());

		}
		catch (Exception e)
		{
			loading.SetActive(false);
			yield break;
		}
		playButton.GetComponent<Text>().text = "Play(" + PlayerPrefs.GetInt("EntryFees") + " Coins)";
		yield return imageURL;
		Sprite sprite = Sprite.Create(imageURL.texture, new Rect(0, 0, imageURL.texture.width, imageURL.texture.height), Vector2.zero);
		displayImage.GetComponent<Image>().sprite = sprite;




		title.GetComponent<Text>().text = tournamentData["tournament"][1].ToString();
		price.GetComponent<Text>().text = "" + tournamentData["tournament"][5].ToString();

		if (!PlayerPrefs.HasKey("GameoverImage"))
		{
			PlayerPrefs.SetString("GameoverImage", tournamentData["tournament"][6].ToString());
		}
		else
		{
			PlayerPrefs.SetString("GameoverImage", tournamentData["tournament"][6].ToString());

		}
		PlayerPrefs.SetString("TTitle", tournamentData["tournament"][1].ToString());
		PlayerPrefs.SetString("TPrice", tournamentData["tournament"][5].ToString());
		// TotalHours folds whole days into the hour count, so 93784 seconds gives 26h:03m, with
		// leftover seconds dropped.
		TimeSpan t = TimeSpan.FromSeconds(double.Parse(tournamentData["tournament"][7].ToString()));

		string formattedTimeLeft = string.Format("{0:D2}h:{1:D2}m",
					(int)t.TotalHours,
					t.Minutes);

		PlayerPrefs.SetString("TTimeLeft", formattedTimeLeft);
		PlayerPrefs.SetString("TTopScore", PlayerPrefs.GetString("TopScore"));
		timeLeft.GetComponent<Text>().text = "Time Left: " + formattedTimeLeft;
		topScore.GetComponent<Text>().text = "Top Score: " + PlayerPrefs.GetString("TopScore");
		int countLeaderBoard = tournamentData["leaderboard"].Count;
		try
		{
			// The count is saved first so a later redraw knows how many rows to show; an index
			// past the row arrays throws, and the empty catch keeps rows filled so far.
			PlayerPrefs.SetString("TBoardCount", "" + tournamentData["leaderboard"].Count);
			for (int i = 0; i < tournamentData["leaderboard"].Count; i++)
			{
				rowData[i].SetActive(true);

				name[i].text = tournamentData["leaderboard"][i][2].ToString();
				score[i].text = tournamentData["leaderboard"][i][1].ToString();
				rank[i].text = tournamentData["leaderboard"][i][3].ToString();


			}
		}
		catch (Exception er)
		{

		}

		loading.SetActive(false);

		// A missing flag defaults to "false"; a "true" value is reset before the leaderboard
		// dialog opens, so it shows once per set.
		if (!PlayerPrefs.HasKey("NotificationLeaderboard"))
		{
			PlayerPrefs.SetString("NotificationLeaderboard", "false");
		}
		if ("true".Equals(PlayerPrefs.GetString("NotificationLeaderboard")))
		{
			PlayerPrefs.SetString("NotificationLeaderboard", "false");
			leaderboardDialog.SetActive(true);

		}
	}
	public void Share()
	{
		string link = PlayerPrefs.GetString("InvitationID");
		Debug.Log(link);
		MobileNativeShare.ShareURL(link, string.Empty);

	}
}
