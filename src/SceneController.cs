/*
 * Signs the user in with Google and then logs them in to a web service. A tap in OnGUI or a call
 * to Login starts the plugin sign-in. On success, the LoginUser coroutine posts account and device
 * details along with any Firebase invitation id received earlier. It stores the token, share text
 * and coins from the JSON response in PlayerPrefs. It then AES-decrypts the token into privateKey,
 * stores that too, and loads HomeScreen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using LitJson;
using Firebase.Invites;

public class SceneController : MonoBehaviour
{


	private const string WEB_CLIENT_ID = "YOUR_WEB_CLIENT_ID.apps.googleusercontent.com";

	/// <summary>
	/// The ASCII bytes become the AES-256 key, so the string must stay exactly 32 ASCII characters.
	/// </summary>
	private static string Key = "REPLACE_WITH_32_CHAR_AES_KEY_000";


	/// <summary>
	/// Used as the AES IV, so it must stay exactly 16 ASCII characters to match the 128-bit block.
	/// </summary>
	private static string IV = "REPLACE_WITH_IV_";

	/// <summary>
	/// Once true, OnGUI stops drawing the start button.
	/// </summary>
	private bool _loginStarted = false;
	private string _token;
	private string _errorMsg;
	private AndroidGoogleSignIn _pluginScript;

	private string signature = string.Empty;





	/// <summary>
	/// Only one state is drawn, checked in order: not started, then token, then error.
	/// </summary>
	void OnGUI()
	{
		if (!_loginStarted)
		{
			var style = new GUIStyle();
			style.fontSize = 100;


			// The flag is set before sign-in so the button is gone on the next frame and cannot
			// start a second sign-in.
			if (GUI.Button(new Rect(20, 10, (Screen.width - 20), 50), string.Empty, style))
			{
				_loginStarted = true;
				GoogleLogin();
			}

		}
		else if (!string.IsNullOrEmpty(_token))
		{
			var style = new GUIStyle();
			style.fontSize = 100;
			GUI.Label(new Rect(10, 50, (Screen.width - 10), 100), _token, style);
		}
		else if (!string.IsNullOrEmpty(_errorMsg))
		{
			var style = new GUIStyle();
			style.fontSize = 100;
			GUI.Label(new Rect(10, 10, (Screen.width - 10), 50), _errorMsg, style);
		}
	}

	/// <summary>
	/// LoginUser sets token from the server reply and decrypts it into privateKey.
	/// </summary>
	private string token = string.Empty;
	private string privateKey;
	private string tournamentID;

	/// <summary>
	/// Stays empty until an invite arrives, and is sent as "key7" at login.
	/// </summary>
	private string invitationID = string.Empty;


	void Start()
	{
		_pluginScript = AndroidGoogleSignIn.Init(gameObject);






		// OnDestroy removes these same three handlers.
		FirebaseInvites.InviteReceived += OnInviteReceived;
		FirebaseInvites.InviteNotReceived += OnInviteNotReceived;
		FirebaseInvites.ErrorReceived += OnErrorReceived;



	}

	void OnDestroy()
	{
		FirebaseInvites.InviteReceived -= OnInviteReceived;
		FirebaseInvites.InviteNotReceived -= OnInviteNotReceived;
		FirebaseInvites.ErrorReceived -= OnErrorReceived;
	}

	void OnInviteReceived(object sender, InviteReceivedEventArgs e) {
		// Only a non-empty id replaces the stored one.
		if (e.InvitationId != string.Empty) {
			Debug.Log("Invite received: Invitation ID: " + e.InvitationId);
			invitationID = e.InvitationId;
		}
		if (e.DeepLink.ToString() != string.Empty) {
			Debug.Log("Invite received: Deep Link: " + e.DeepLink);
		}
	}
	


	void OnInviteNotReceived(object sender, EventArgs e) {
		Debug.Log("No Invite or Deep Link received on start up");
	}
	


	void OnErrorReceived(object sender, InviteErrorReceivedEventArgs e) {
		Debug.LogError("Error occurred received the invite: " + e.ErrorMessage);
	}









	#region 
	#region GOOGLE



	private void GoogleLogin()
	{
		_pluginScript.SignIn(WEB_CLIENT_ID, GoogleSuccessCallback, GoogleErrorCallback);
	}

	private void GoogleSuccessCallback(AndroidGoogleSignInAccount result)
	{
		// Clears any token from an earlier login before the new request.
		token = "";
		// Either branch leaves TabID as "1".
		if (!PlayerPrefs.HasKey("TabID"))
		{
			PlayerPrefs.SetString("TabID", "1");
		}
		else{
			PlayerPrefs.SetString("TabID", "1");
		}
		// The last name is sent empty, and the account Id is sent as source_id.
		StartCoroutine(LoginUser(result.Email, result.DisplayName, string.Empty, result.Id, result.PhotoUrl));
	}

	private void GoogleErrorCallback(string errorMsg)
	{
		// The plugin's message is replaced by fixed text for OnGUI.
		_errorMsg = "Google Sign in Failed";
	}
	#endregion
	#endregion








	/// <summary>
	/// Does the same as tapping the OnGUI button.
	/// </summary>
	public void Login()
	{
		_loginStarted = true;
		GoogleLogin();
	}


	private IEnumerator LoginUser(string email, string firstName, string lastName, string sourceID, string imageURL)
	{
		string loginAPI = "http://203.0.113.10:80/v1/login";
		WWWForm signupForm = new WWWForm();
		signupForm.AddField("email", email);
		signupForm.AddField("first_name", firstName);
		signupForm.AddField("last_name", lastName);
		signupForm.AddField("source_id", sourceID);
		signupForm.AddField("image", imageURL);
		signupForm.AddField("key6", "Google");



		// Sends whatever invitation id has arrived so far, which is empty if no invite came before
		// login.
		signupForm.AddField("key7", invitationID);
		signupForm.AddField("dob", "23/07/1994");
		signupForm.AddField("key9", "Male");
		signupForm.AddField("model", SystemInfo.deviceModel);
		signupForm.AddField("os", SystemInfo.operatingSystem);
		signupForm.AddField("imei", SystemInfo.deviceUniqueIdentifier);
		signupForm.AddField("key13", SystemInfo.deviceUniqueIdentifier);
		signupForm.AddField("key14", "312568795311356");
		signupForm.AddField("app_version", Application.version);
		try
		{
			// Any exception from this lookup falls back to a fixed id, so the form always has the
			// field.
			OSPermissionSubscriptionState status = OneSignal.GetPermissionSubscriptionState();
			signupForm.AddField("onesignal_id", status.subscriptionStatus.userId);
		}
		catch (Exception)
		{
			signupForm.AddField("onesignal_id", "00000000-0000-0000-0000-000000000000");
		}

		
		WWW loginWWW = new WWW(loginAPI, signupForm);
		yield return loginWWW;
		// On a network error nothing is stored and the scene does not change.
		if (!string.IsNullOrEmpty(loginWWW.error))
		{
			_errorMsg = "Login Failed";
			yield break;
		}

		// The reply must contain "token", "share_text" and "coins"; if a lookup or parse throws,
		// the coroutine stops and later steps are skipped.
		JsonData jsonObject = JsonMapper.ToObject(loginWWW.text);
		token = jsonObject["token"].ToString();

		if (PlayerPrefs.HasKey("InvitationID") ){
			PlayerPrefs.SetString("InvitationID", jsonObject["share_text"].ToString());
		}
		else{
			PlayerPrefs.SetString("InvitationID", jsonObject["share_text"].ToString());
		}
        



		// Only the first login stores TokenStore, while PrivateKey is rewritten on every login.
		if (!PlayerPrefs.HasKey("TokenStore"))
		{
			PlayerPrefs.SetString("TokenStore", token);
		}


		if (!PlayerPrefs.HasKey("Coins"))
		{
			// int.Parse throws if "coins" is not an integer string.
			PlayerPrefs.SetInt("Coins", int.Parse(jsonObject["coins"].ToString()) );
		}
		else
		{
			PlayerPrefs.SetInt("Coins",  int.Parse(jsonObject["coins"].ToString()));
			Debug.Log("Coins" + PlayerPrefs.GetInt("Coins"));
		}

		// The token must be Base64. It is decrypted with AES-CBC and PKCS7 padding, and wrong
		// bytes or key make TransformFinalBlock throw.
		byte[] encryptedbytes = Convert.FromBase64String(token);
		var aes = Aes.Create();
		aes.BlockSize = 128;
		aes.KeySize = 256;
		aes.Key = Encoding.ASCII.GetBytes(Key);
		aes.IV = Encoding.ASCII.GetBytes(IV);
		aes.Padding = PaddingMode.PKCS7;
		aes.Mode = CipherMode.CBC;
        
		var crypto = aes.CreateDecryptor(aes.Key, aes.IV);
		byte[] secret = crypto.TransformFinalBlock(encryptedbytes, 0, encryptedbytes.Length);
		crypto.Dispose();

		privateKey = Encoding.ASCII.GetString(secret);

		if (!PlayerPrefs.HasKey("PrivateKey"))
		{
			PlayerPrefs.SetString("PrivateKey", privateKey);
		}
		else
		{
			PlayerPrefs.SetString("PrivateKey", privateKey);
		}
		// The flag is written only after every earlier step has succeeded, just before HomeScreen
		// loads.
		PlayerPrefs.SetString("LoginCompleted", "yes");


		SceneManager.LoadScene("HomeScreen");

	}






}
